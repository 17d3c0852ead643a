/*
 * Destroys its own GameObject tick seconds after Start runs.
 */
using UnityEngine;

public class CountdownDestroy : MonoBehaviour {
    public float tick;

    void Start()
    {
        Object.Destroy(base.gameObject, tick);
    }

}
