/*
 * Moves a hovering aerial robot and drives its animation. Update runs KeepHover every frame, which
 * either turns gravity off and lifts the body while it is below a height of 3, or hands the body
 * back to the Rigidbody. Move is the input entry point: it shapes throttle and roll through
 * curves, slides the body in its own plane, and turns the Gimbal and its Head child for yaw and
 * pitch. Start must run first, because it caches the Rigidbody, Gimbal, Head and AerialAnimation
 * that both paths use.
 */
using UnityEngine;

public class AerialPhysic : MonoBehaviour
{
    private bool mIsControlSelf;

    [SerializeField]
    private float MaxSpeed = 1.0f;

    [SerializeField]
    private float PitchMaxForce = 100.0f;

    [SerializeField]
    private Transform Gimbal;

    [SerializeField]
    private Transform Pitch;

    private Rigidbody mAerialRigidbody;

    public bool IsControlSelf
    {
        get
        {
            return mIsControlSelf;
        }

        set
        {
            mIsControlSelf = value;
        }
    }

    [SerializeField]
    private AnimationCurve mThrottleCurve;

    [SerializeField]
    private AnimationCurve mRollCurve;

    [SerializeField]
    private AnimationCurve mYawCurve;

    [SerializeField]
    private AnimationCurve mPitchCurve;

    private AngleMeter yawEncoder;

    private float maxThrottle;
    private float maxRoll;





    void Start()
    {
        mAerialRigidbody = transform.GetComponent<Rigidbody>();

        if(Gimbal == null)
        {
            Gimbal = transform.Find("Gimbal");
        }
        yawEncoder = Gimbal.GetComponent<AngleMeter>();

        if (yawEncoder == null)
            Debug.LogError("Cannot Find Yaw Encoder");

        // Pitch is always replaced by the Gimbal's Head child, even when it is set in the
        // inspector.
        Pitch = Gimbal.Find("Head");
        mAerialAnimation = GetComponent<AerialAnimation>();
 
    }
      

    // Update is called once per frame
    void Update()
    {
        KeepHover();
    }



    public void Move(float throttle, float roll, float pitch, float yaw)
    {
        // Get Max
        maxThrottle = mThrottleCurve.keys[mThrottleCurve.keys.Length - 1].value;
        // The curve is read at the input's magnitude divided by the value of its last key, and the
        // sign is restored afterwards. For example, with a last key value of 2, a throttle of -1
        // reads the curve at 0.5 and negates the result.
        throttle = mThrottleCurve.Evaluate(Mathf.Abs(throttle) / maxThrottle)* (throttle > 0 ? 1.0f : -1.0f);

        maxRoll = mRollCurve.keys[mRollCurve.keys.Length - 1].value;
        roll = mRollCurve.Evaluate(Mathf.Abs(roll) / maxRoll) * (roll > 0 ? 1.0f : -1.0f);

        var move = transform.forward * throttle + transform.right * roll;
        move.y = 0;

        // Aerial don't have to change orientation
        transform.Translate(new Vector3(roll * 0.1f, 0, throttle * 0.1f), Space.Self);
        // Scaling by deltaTime*60 makes yaw and pitch count as degrees per 1/60 s, so at 30 fps an
        // input of 1 turns 2 degrees per frame.
        yaw *= Time.deltaTime * 60;
        pitch *= Time.deltaTime * 60;
        var rot = Gimbal.transform.localEulerAngles;

        rot.y = yaw + yawEncoder.totalAngle;
        Gimbal.transform.Rotate(new Vector3(0.0f, yaw, 0.0f));
        Pitch.Rotate(new Vector3(pitch, 0, 0));


        
        // Maps the shaped value, clamped to -1..1, onto 0..1 for the animator: -1 gives 0, 0 gives
        // 0.5 and 1 gives 1.
        float AnimatedMoveX = 0.5f * Mathf.Clamp(throttle, -1.0f, 1.0f) + 0.5f;
        float AnimatedMoveZ = 0.5f * Mathf.Clamp(roll, -1.0f, 1.0f) + 0.5f;
        mAerialAnimation.AnimationVx = AnimatedMoveX;
        mAerialAnimation.AnimationVz = AnimatedMoveZ;
    }


    public float RisingSpeed = 0.01f;
    AerialAnimation mAerialAnimation;


    private void KeepHover()
    {
        if (bHover)
        {   
            mAerialRigidbody.useGravity = false;
            if (transform.position.y < 3.0f)
            {
                // The climb is a fixed step per frame and is not scaled by time, so 0.01 at 60 fps
                // rises about 0.6 units per second. Pitch and roll are zeroed on each climbing
                // frame.
                transform.Translate(new Vector3(0.0f, RisingSpeed, 0.0f), Space.World);
                AttitudeCorrect();
            }
            mAerialAnimation.AnimationHeight = 1.0f;
              
        }
        else
        {
            // let it fall down.
            mAerialRigidbody.useGravity = true;
            // Outside hover, the height parameter drops by 0.1 per frame and is clamped, so it
            // falls from 1 to 0 in ten frames.
            mAerialAnimation.AnimationHeight -= 0.1f;
            mAerialAnimation.AnimationHeight = Mathf.Clamp(mAerialAnimation.AnimationHeight, 0.0f, 1.0f);
        }

  
    }

    private void AttitudeCorrect()
    {
        Vector3 vTmp = transform.eulerAngles;
        vTmp.x = 0;
        vTmp.z = 0;
        transform.localEulerAngles = vTmp;
    }

    private bool bHover;
    public void SwitchHover(bool _bHover)
    {
        bHover = _bHover;
    }
}
