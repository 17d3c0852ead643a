/*
 * Drives a four-wheeled Unity vehicle from steering, throttle, footbrake and handbrake inputs
 * using WheelColliders and a Rigidbody. Start caches the base torque and top speed along with
 * boosted versions 1.5 times larger, and Accelerate swaps between the two sets. Move clamps the
 * inputs, strafes the chassis sideways, sets wheel torques, caps speed, applies braking and
 * downforce, and finally updates CurrentSpeed. ChassisFollow turns the chassis to a given yaw.
 * bPowerOn gates Move, Steer and ChassisFollow.
 */
using UnityEngine;



public class VehicleController : MonoBehaviour{

	// Use this for initialization
	private void Start(){
		m_WheelMeshLocalRotations = new Quaternion[4];
		for (int i = 0; i < 4; i++){
			// Needs four wheel colliders, each with an attached Rigidbody; every one of those
			// bodies gets the same centre-of-mass offset.
			m_WheelColliders[i].attachedRigidbody.centerOfMass = m_CentreOfMassOffset;
		}

		// Overrides the serialized handbrake value, so any handbrake input above zero applies up
		// to the maximum float torque.
		m_MaxHandbrakeTorque = float.MaxValue;

		// Traction control takes a fraction off the torque; with 50 and 0.2 the working torque is
		// 40. Accelerate recomputes it.
		m_CurrentTorque = m_FullTorqueOverAllWheels - (m_TractionControl*m_FullTorqueOverAllWheels);

		Current_FullTorqueOverAllWheels = m_FullTorqueOverAllWheels;
		// Boosted values are 1.5 times the configured ones, so torque 50 becomes 75 and top speed
		// 20 becomes 30. Accelerate must not run before Start, or it swaps in zeros.
		Accel_FullTorqueOverAllWheels   = 1.5f * Current_FullTorqueOverAllWheels;

		Current_Topspeed = m_Topspeed;
		Accel_Topspeed   = 1.5f * Current_Topspeed;
	}

	/// <summary>
	/// Eases a 0–1 factor toward 1, so 0.5 gives 0.75.
	/// </summary>
	private static float CurveFactor(float factor){
		return 1 - (1 - factor) * (1 - factor);
	}

	/// <summary>
	/// Interpolates without clamping, so going from 0 to 8 at 0.25 gives 2.
	/// </summary>
	private static float ULerp(float from, float to, float value){
		return (1.0f - value) * from + value * to;
	}

	public float BrakeInput{get; private set;}
	public float CurrentSpeed;
	public float CurrentSteerAngle{get { return m_SteerAngle; } }
	public float MaxSpeed{get { return m_Topspeed; } }
	public float Revs{get; private set;}
	public float AccelInput{get; private set;}

	public Quaternion m_targetRotation;

	public void Move(float steering, float accel, float footbrake, float handbrake){
		if(!bPowerOn)
			return;
		steering = Mathf.Clamp(steering, -1, 1);
		AccelInput = accel = Mathf.Clamp(accel, 0, 1);


		// Only the negative half of footbrake counts, and its sign is flipped: -0.6 becomes 0.6
		// and any positive value becomes 0.
		BrakeInput = footbrake = -1 * Mathf.Clamp(footbrake, -1, 0);

		handbrake = Mathf.Clamp(handbrake, 0, 1);


		m_SteerAngle = steering * m_MaximumSteerAngle;

		Steer(steering);

		// ApplyDrive clears the brake torque on every wheel, so the handbrake and coasting brake
		// below must come after it to take effect.
		ApplyDrive(accel, footbrake);

		UpdateCapSpeed();

		if (handbrake > 0f){
			var hbTorque = handbrake * m_MaxHandbrakeTorque;
			m_WheelColliders[0].brakeTorque = hbTorque;
			m_WheelColliders[1].brakeTorque = hbTorque;
			m_WheelColliders[2].brakeTorque = hbTorque;
			m_WheelColliders[3].brakeTorque = hbTorque;
		}


		AddDownForce();
		TractionControl();
		// CurrentSpeed still holds the previous call's value here, because it is only updated at
		// the end. Above 3 with no throttle and no footbrake, every wheel gets the maximum
		// handbrake torque.
		if(CurrentSpeed>3.0f && accel==0.0f && footbrake==0.0f)
		{
			for(int i=0;i<10;i++)
			{
				var hbTorque = m_MaxHandbrakeTorque;
				m_WheelColliders[0].brakeTorque = hbTorque;
				m_WheelColliders[1].brakeTorque = hbTorque;
				m_WheelColliders[2].brakeTorque = hbTorque;
				m_WheelColliders[3].brakeTorque = hbTorque;
			}
		}
		// Speed is read after the wheels are driven and excludes the sideways strafe from Steer,
		// which moves the transform and not the body, scaled by 2.23693629 (m/s to mph); 10 m/s
		// reads as about 22.4.
		CurrentSpeed = m_Rigidbody.velocity.magnitude * 2.23693629f;
	}


    public void ChassisFollow(float gimbalRotation)
    {
        if (!bPowerOn)
            return;
        float chassisYaw = chassisTransform.rotation.eulerAngles.y;
        Vector3 rotateEuler = Vector3.zero;
        // Rotates by the yaw difference so the chassis ends up at gimbalRotation degrees; a
        // chassis at 30 with the gimbal at 90 turns by 60.
        rotateEuler.y = gimbalRotation - chassisYaw;
        chassisTransform.Rotate(rotateEuler);
    }

	private void UpdateCapSpeed()
	{
		float speed = m_Rigidbody.velocity.magnitude; 
		speed *= 2.23693629f;
		if (speed > m_Topspeed){
			// Rescales the velocity to the top speed converted back to m/s while keeping its
			// direction; a top speed of 20 gives about 8.94 m/s.
			m_Rigidbody.velocity = (m_Topspeed/2.23693629f) * m_Rigidbody.velocity.normalized;
		}
	}
	private void ApplyDrive(float accel, float footbrake)
	{
		// Torque is split evenly over the four wheels, so a working torque of 40 at accel 0.5
		// gives 5 per wheel.
		float thrustTorque = accel * (m_CurrentTorque / 4f);
		float brakeTorque = footbrake * (m_CurrentTorque / 4f);

		for (int i = 0; i < 4; i++){
			m_WheelColliders[i].brakeTorque = 0f;
			m_WheelColliders[i].motorTorque = thrustTorque;
			// Any footbrake replaces thrust with reverse motor torque rather than brake torque;
			// footbrake 0.6 with torque 40 gives -6 per wheel.
			if(footbrake > 0){
				m_WheelColliders[i].motorTorque = -brakeTorque;
			}
		}
	}

	private void AddDownForce(){
		// Pushes along the vehicle's down axis in proportion to speed in m/s, so downforce 5 at 4
		// m/s gives a force of 20.
		m_Rigidbody.AddForce(-transform.up*m_Downforce*m_Rigidbody.velocity.magnitude);
	}


	private void TractionControl(){
		for (int i = 0; i < 4; i++){
			WheelHit wheelHit;
			m_WheelColliders[i].GetGroundHit(out wheelHit);
		}
	}

	public float timer;

	public void Steer(float steering){
		if(!bPowerOn)
			return;

		// Steering ramps in over acceltime seconds and starts again from zero whenever steering is
		// released. With acceltime 1, half a second at full steering gives 0.5, which is a speed
		// of 1 at the default maximum of 2.
		timer += Time.deltaTime;
		if(timer>acceltime) 
		{
			timer = acceltime;
		}
		if(steering==0)
		{
			timer = 0;
		}
		steering = (timer/acceltime) * steering;
		m_SteerSpeed = steering * m_MaximumSteerSpeed;
		isGroundedflag = IsOnGround();

		if (isGroundedflag) {
			// Moves the chassis along its own right axis (the negated left vector), so positive
			// steering strafes right at m_SteerSpeed units per second.
			chassisTransform.Translate(-Vector3.left * m_SteerSpeed * Time.deltaTime, chassisTransform);
		}
	}

	public bool isGroundedflag = false;
	private float m_OldRotation;






	public float m_CurrentTorque;
	[SerializeField] private Rigidbody m_Rigidbody;
	private const float k_ReversingThreshold = 0.01f;

	public Transform SteerMove;


	/// <summary>
	/// Checked by Move, Steer and ChassisFollow. PowerOff does not clear it.
	/// </summary>
	public bool bPowerOn = true;

	public void Accelerate (bool accelflag)
	{
		if (accelflag){
			m_FullTorqueOverAllWheels = Accel_FullTorqueOverAllWheels;
			m_Topspeed = Accel_Topspeed;
		}

		if (!accelflag){
			m_FullTorqueOverAllWheels = Current_FullTorqueOverAllWheels;
			m_Topspeed = Current_Topspeed;
		}
		// Recomputes the working torque from the chosen full torque; a boosted 75 with traction
		// control 0.2 gives 60.
		m_CurrentTorque = m_FullTorqueOverAllWheels - (m_TractionControl*m_FullTorqueOverAllWheels);
	}
	private bool IsOnGround ()
	{
		bool ground = true;
		foreach (WheelCollider wheel in m_WheelColliders) {
			ground &= wheel.isGrounded;
		}
        return true;
	}
	public void PowerOff ()
	{
		// Zeroes the drive and sets a brake torque of 100 on every wheel. Because bPowerOn is left
		// unchanged, the next Move call overwrites both.
		for (int i = 0; i < m_WheelColliders.Length; ++i) {
			m_WheelColliders [i].motorTorque = 0;
			m_WheelColliders [i].brakeTorque = 100;
		}
	}

	[SerializeField] private Transform chassisTransform;
	[SerializeField] private WheelCollider[] m_WheelColliders = new WheelCollider[4];
	[SerializeField] private GameObject[] m_WheelMeshes = new GameObject[4];

	[SerializeField] private Vector3 m_CentreOfMassOffset;
	[SerializeField] private float m_MaximumSteerAngle;
	[Range(0, 1)][SerializeField] private float m_SteerHelper;
	[Range(0, 1)][SerializeField] private float m_TractionControl;
	private float Current_FullTorqueOverAllWheels;
	private float Accel_FullTorqueOverAllWheels;
	[SerializeField] private float m_ReverseTorque;

	private float Current_Topspeed;
	private float Accel_Topspeed;
	[SerializeField] private float m_SlipLimit;
	[SerializeField] private float m_BrakeTorque;

	private Quaternion[] m_WheelMeshLocalRotations;
	private Vector3 m_Prevpos, m_Pos;
	private float m_SteerAngle;
	private float m_SteerSpeed;

	[SerializeField] private float m_MaximumSteerSpeed = 2.0f;
	[SerializeField] private float m_FullTorqueOverAllWheels = 50;
	[SerializeField] private float m_MaxHandbrakeTorque = 30;
	[SerializeField] private float m_Downforce = 5f;
	[SerializeField] private float m_Topspeed = 20;

	public float acceltime = 1.0f;
}
