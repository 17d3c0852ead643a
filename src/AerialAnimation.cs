using UnityEngine;

/// <summary>
/// The drone's animation state: forward and sideways motion and height, each in 0..1.
/// </summary>
public class AerialAnimation : MonoBehaviour
{
    public float AnimationVx;
    public float AnimationVz;
    public float AnimationHeight;
}
