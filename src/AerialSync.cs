/*
 * Caches the robot's AerialAnimation in Start; Update returns early for the local player and
 * otherwise does nothing.
 */
using UnityEngine;
public class AerialSync : RobotSync {

    AerialAnimation mAnimationController;

    void Awake()
    {
    }
	void Start () {
        mAnimationController = GetComponent<AerialAnimation>();
    }
	
	// Update is called once per frame
	void Update () {
		
        if(networkId.bLocalPlayer)
        {
            return;
        }
	}
}
