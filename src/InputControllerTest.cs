/*
 * Flies a camera transform: while the left mouse button is held, mouse motion turns it, and keys
 * shift its local position by a fixed 0.2 units per physics step on each axis.
 */
using UnityEngine;

public class InputControllerTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public Transform CamTrans;

    void FixedUpdate()
    {
        float yawStep = Input.GetAxis("Mouse X") * 0.2f;
        // Mouse Y is negated so moving the mouse up lowers the X angle, which pitches the view
        // upward.
        float pitchStep = -Input.GetAxis("Mouse Y") * 0.2f;

        bool bLeftButton = Input.GetMouseButton(0);
        if (bLeftButton)
        {
            Vector3 rot = CamTrans.localEulerAngles;
            rot.x += pitchStep;
            rot.y += yawStep;
            CamTrans.localEulerAngles = rot;
        }

        bool bUp = Input.GetKey(KeyCode.W);
        bool bDown = Input.GetKey(KeyCode.S);
        bool bLeft = Input.GetKey(KeyCode.A);
        bool bRight = Input.GetKey(KeyCode.D);

        bool bForward = Input.GetKey(KeyCode.Space);
        bool bBack = Input.GetKey(KeyCode.LeftAlt);

        // Opposite keys held together cancel; since steps are applied per physics tick, the speed
        // follows the fixed timestep.
        Vector3 pos = CamTrans.localPosition;
        if (bForward)
        {
            pos.z += 0.2f;
        }
        if (bBack)
        {
            pos.z -= 0.2f;
        }

        if (bUp)
        {
            pos.y += 0.2f;
        }
        if (bDown)
        {
            pos.y -= 0.2f;
        }
        if (bLeft)
        {
            pos.x -= 0.2f;
        }
        if (bRight)
        {
            pos.x += 0.2f;
        }
        CamTrans.localPosition = pos;
    }

}
