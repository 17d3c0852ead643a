using UnityEngine;

namespace Components{
/// <summary>
/// 子弹发射器
/// </summary>
public class ShootComponent{
}

}
