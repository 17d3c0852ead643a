/*
 * Gives the local player a first-person and a third-person camera, instantiated in Start from
 * PrefabManager prefabs under the two mount points. Exactly one of them is enabled, according to
 * bFPS, and SwitchCamera flips between them. Remote robots create no cameras.
 */
using UnityEngine;
[RequireComponent(typeof(NetworkIdentity))]
public class RobotCamera : MonoBehaviour {

    private NetworkIdentity networkID;

   [SerializeField]
    private Transform FPSCamPoint;
   [SerializeField]
    private Transform TPSCamPoint;
    private Camera FPSCam;
    private Camera TPSCam;

    private bool bFPS = true;

	// Use this for initialization
	void Start () {
        networkID = GetComponent<NetworkIdentity>();
        if (networkID.bLocalPlayer)
        {
            FPSCam = GameObject.Instantiate(PrefabManager.prefabFPSCamera, FPSCamPoint).GetComponent<Camera>();
            TPSCam = GameObject.Instantiate(PrefabManager.prefabTPSCamera, TPSCamPoint).GetComponent<Camera>();
            SetCamera();
        }
    }
	
    public void SwitchCamera()
    {
        bFPS = !bFPS;
        SetCamera();
    }

    private void SetCamera()
    {
        if (bFPS)
        {
            FPSCam.enabled = true;
            TPSCam.enabled = false;
        }
        else
        {
            FPSCam.enabled = false;
            TPSCam.enabled = true;
        }
    }
    public void testmyCamera() 
    {
        // Disables both cameras, leaving neither view active until SwitchCamera calls SetCamera
        // again.
        TPSCam.enabled = false;
        FPSCam.enabled = false;
    }

    void OnDestroy()
    {
        // TPSCam is set only on the local player, so remote robots skip this; both camera objects
        // are destroyed together.
        if (TPSCam != null)
        {
            Destroy(TPSCam.gameObject);
            Destroy(FPSCam.gameObject);
        }
    }

}
