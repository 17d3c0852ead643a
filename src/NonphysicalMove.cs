using UnityEngine;

/// <summary>
/// 非物理方式，机器人物体的就平移控制代码.
/// </summary>
public class NonphysicalMove : MonoBehaviour
{
}
