using UnityEngine;

/// <summary>
/// Keeps a robot's RobotNetData the same on every client: the local robot sends the fields that
/// are due each frame, and SimulatorNetworkManager hands what arrives to the other clients' copies.
/// </summary>
public class RobotSync : MonoBehaviour
{
    public RobotNetData robotNetData = new RobotNetData();

    NetworkIdentity m_networkId;

    /// <summary>
    /// Looked up on first use, so subclasses that hide Awake, Start or Update still have it.
    /// </summary>
    public NetworkIdentity networkId
    {
        get
        {
            if (m_networkId == null)
            {
                m_networkId = GetComponent<NetworkIdentity>();
            }
            return m_networkId;
        }
    }

    void Update()
    {
        if (networkId.bLocalPlayer)
        {
            string json = robotNetData.Serialize();
            if (json != null)
            {
                SimulatorNetworkManager.Instance.SendSyncProto(networkId.networkIdentity, json);
            }
        }
    }
}
