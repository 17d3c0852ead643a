using UnityEngine;

using Components;

/// <summary>
/// 机器人相机选择控制组件
/// </summary>
public class CameraChooseComponent
{
}
