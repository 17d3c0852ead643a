using UnityEngine;

public class CollisionDetect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// These callbacks fire only if one of the colliding bodies has a non-kinematic Rigidbody.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Enter Collision");
    }

    void OnCollisionExit(Collision collision)
    {
        Debug.Log("Collision Exit");
    }

    void OnCollisionStay(Collision collision)
    {
        Debug.Log("Collision sTAY");
    }
}
