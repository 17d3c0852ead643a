using UnityEngine;

/// <summary>
/// A script Nested in robot chassis, is for flex collision of components.
/// </summary>
public class ChassisCollision : MonoBehaviour
{
    public RefereeSystem parent;

    // Use this for initialization
    void Start ()
    {
		
	}

    /// <summary>
    /// Forwards trigger stay and enter from chassis colliders to the referee system. Without a
    /// parent, both are dropped.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if(parent == null)
        {
            return;
        }

        if(parent)
            parent.OnTriggerStay(other);
    }
    private void OnTriggerEnter(Collider other)
    {
        if(parent == null)
        {
            return;
        }

        parent.OnComponetTriggerEnter(other);
    }
}
