/*
 * Red and blue shield, airplane and guard state, packed side by side with no padding. Each team
 * has the same set of fields in the same order.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SundryInfo
{
    public bool redHasShield;
    public int redShield;
    public bool blueHasShield;
    public int blueShield;

    public bool redHasAirplane;
    public bool redAirplanePowerOn;
    public int redAirplaneEnergy;
    public int redAirplaneBullets;
    public bool redAirplaneAlive;
    public float redAirplaneShootime;

    public bool blueHasAirplane;
    public bool blueAirplanePowerOn;
    public int blueAirplaneEnergy;
    public int blueAirplaneBullets;
    public bool blueAirplaneAlive;
    public float blueAirplaneShootime;

    /// <summary>
    /// These two hold single values that both teams share, unlike the paired red and blue fields.
    /// </summary>
    public float fixAirplaneShootime;
    public int fixAirplaneEnergy;

    public bool redHasGuard;
    public int redGuardBullets;
    public float curRedDefenceTime;

    public bool blueHasGuard;
    public int blueGuardBullets;
    public float curBlueDefenceTime;
}
