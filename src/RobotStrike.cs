/*
 * Acts as an armor plate. A Bullet-tagged object entering its trigger or colliding with it makes
 * the RefereeSystem send a hit notice for StrikeID, and the public SendHitNotify lets other code
 * report a hit the same way. Nothing is sent without a RefereeSystem.
 */
using UnityEngine;


public class RobotStrike : MonoBehaviour {
    [SerializeField]
    RefereeSystem refereeSysm;

    [SerializeField]
    int StrikeID;
	// Use this for initialization
	void Start () {
		
	}


    private void OnTriggerEnter(Collider other)
    {

        if(other.CompareTag("Bullet") && refereeSysm != null)
        {
            refereeSysm.SendHitNotify(StrikeID);
        }
    }


    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Bullet") && refereeSysm != null)
        {
            refereeSysm.SendHitNotify(StrikeID);
            
        }
    }

    /// <summary>
    /// For Sentry Acts.
    /// </summary>
    public void SendHitNotify()
    {
        if (refereeSysm != null)
        {
            refereeSysm.SendHitNotify(StrikeID);
        }
    }
}
