/*
 * Drives a rigidbody from the arrow keys by replacing its velocity on every physics step with the
 * sum of world-axis unit vectors for the keys held.
 */
using UnityEngine;

public class BoxWheel : MonoBehaviour
{
    private Rigidbody mRigidbody;
    // Use this for initialization
    void Start()
    {
        mRigidbody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        Vector3 vc = Vector3.zero;
        if (Input.GetKey(KeyCode.UpArrow))
        {
            vc += Vector3.forward;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            vc += Vector3.back;
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            vc += Vector3.left;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            vc += Vector3.right;
        }

        // Two keys at right angles give a speed of about 1.41; with no key held the body stops,
        // vertical velocity included.
        mRigidbody.velocity = vc;
    }
}
