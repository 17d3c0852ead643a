using UnityEngine;

/// <summary>
/// Identity of an object on the simulator server: the user that owns it, whether that is this
/// client, and the server's object id. SimulatorNetworkManager fills it when the object is created.
/// </summary>
public class NetworkIdentity : MonoBehaviour
{
    public int userid;
    public bool bLocalPlayer;
    public int networkIdentity;
}
