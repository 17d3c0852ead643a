/*
 * Turns a two-joint gimbal from mouse motion, setting each hinge motor's target velocity to ten
 * times the mouse axis on every physics step.
 */
using UnityEngine;

public class GimbalTest : MonoBehaviour
{
    public Transform GimYaw;
    public HingeJoint JointYaw;
    public Transform GimPitch;
    public HingeJoint JointPitch;


    public const int MAX_FORCE = 100;//最大扭力
    public const int MAX_VELOCITY = 10;//最大速度

    public JointMotor motorYaw;
    public JointMotor motorPitch;
    // Use this for initialization
    void Start()
    {
        motorYaw = JointYaw.motor;
        motorPitch = JointPitch.motor;
    }

    void FixedUpdate()
    {
        //设置速度，X正方向为逆时针正向，Y正方向为顺时针
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");
        motorYaw.targetVelocity = mouseX 
            * 10;
        motorPitch.targetVelocity = mouseY
            * 10;

        // JointMotor is a struct, so the edited copies only take effect once they are written back
        // to the joints.
        JointYaw.motor = motorYaw;
        JointPitch.motor = motorPitch;

    }

    void Update()
    {

    }
}
