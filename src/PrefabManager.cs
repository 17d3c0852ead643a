using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs the scene gives the simulated robots: their cameras, and the object of each
/// network object type that the simulator server has created.
/// </summary>
public static class PrefabManager
{
    public static GameObject prefabFPSCamera;
    public static GameObject prefabTPSCamera;
    public static Dictionary<int, GameObject> prefabNetObjects = new Dictionary<int, GameObject>();
}
