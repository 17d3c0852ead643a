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
        // Each step moves 0.2 of the mouse axis; running in FixedUpdate ties the response to the
        // physics rate rather than frame rate.
        float speed = Input.GetAxis("Mouse X") * 0.2f;
        // The Mouse Y axis is negated so moving the mouse up pitches the camera up.
        float hei = -Input.GetAxis("Mouse Y") * 0.2f;

        bool bRight = Input.GetMouseButton(0);
        if (bRight)
        {
            // Editing Euler angles directly can jump when pitch passes 90 degrees.
            Vector3 rot = CamTrans.localEulerAngles;
            rot.x += hei;
            rot.y += speed;
            CamTrans.localEulerAngles = rot;
        }

        bool bUp = Input.GetKey(KeyCode.W);
        bool bDown = Input.GetKey(KeyCode.S);
        bool bLeft = Input.GetKey(KeyCode.A);
        bool bRight2 = Input.GetKey(KeyCode.D);

        bool bx = Input.GetKey(KeyCode.Space);
        bool by = Input.GetKey(KeyCode.LeftAlt);

        // Space and Left Alt move along local z, and W, A, S, D move along local y and x, 0.2
        // units per physics step.
        Vector3 pos = CamTrans.localPosition;
        if (bx)
        {
            pos.z += 0.2f;
        }
        if (by)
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
        if (bRight2)
        {
            pos.x += 0.2f;
        }
        CamTrans.localPosition = pos;
    }

}
