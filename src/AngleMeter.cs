using UnityEngine;

/// <summary>
/// Multi-turn yaw encoder: totalAngle counts every degree its object turns about its local y axis,
/// past 360 and below 0.
/// </summary>
public class AngleMeter : MonoBehaviour
{
    public float totalAngle;

    float m_lastYaw;

    void Start()
    {
        m_lastYaw = transform.localEulerAngles.y;
    }

    void Update()
    {
        float yaw = transform.localEulerAngles.y;
        float delta = yaw - m_lastYaw;
        if (delta > 180.0f)
        {
            delta -= 360.0f;
        }
        else if (delta < -180.0f)
        {
            delta += 360.0f;
        }
        totalAngle += delta;
        m_lastYaw = yaw;
    }
}
