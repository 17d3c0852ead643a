using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// One shot as it goes through the OnRPCShoot RPC: muzzle position, direction and speed.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct FireParamPack
{
    public float x;
    public float y;
    public float z;
    public float dirx;
    public float diry;
    public float dirz;
    public float speed;

    public static FireParamPack FireParamPackInit(Vector3 pos, Vector3 dir, int speed)
    {
        FireParamPack pack = new FireParamPack();
        pack.x = pos.x;
        pack.y = pos.y;
        pack.z = pos.z;
        pack.dirx = dir.x;
        pack.diry = dir.y;
        pack.dirz = dir.z;
        pack.speed = speed;
        return pack;
    }
}
