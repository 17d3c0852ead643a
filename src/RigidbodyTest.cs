/*
 * Logs the rigidbody's velocity, then sets its X and Z velocity to speed, which grows by 0.0001
 * each physics step.
 */
using UnityEngine;

public class RigidbodyTest : MonoBehaviour
{
    public float speed;
    public Rigidbody rid;

    void Start()
    {
       
    }

    void FixedUpdate()
    {
        Debug.Log("rid velocity: x: " + rid.velocity.x + " y: " + rid.velocity.y + " z: " + rid.velocity.z);
        Vector3 velo = new Vector3(this.speed, 0, this.speed);
        speed += 0.0001f;
        rid.velocity = velo;
    }

    void Update()
    {

    }
}
