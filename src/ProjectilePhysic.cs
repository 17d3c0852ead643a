using UnityEngine;

/// <summary>
/// A bullet in flight; ownerID is the simulator user id of the robot that fired it.
/// </summary>
public class ProjectilePhysic : MonoBehaviour
{
    public int ownerID;
}
