/*
 * Forwards collisions with BulletCopy-tagged objects to the parent RefereeSystem, which counts
 * them as bullet pickups; with no parent set, they are ignored.
 */
using UnityEngine;

public class RobotMagazine : MonoBehaviour {

    public RefereeSystem parent;
	// Use this for initialization
	void Start () {
		
	}


    private void OnCollisionEnter(Collision collision)
    {
        if(parent == null)
        {
            return;
        }
        if(collision.gameObject.CompareTag("BulletCopy"))
        {
            parent.OnComponetTriggerEnter(collision.collider);
        }
    }

}
