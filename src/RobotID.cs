/// <summary>
/// Robot ids at the ends of each team's range: red 1-8, blue 11-18, the base last.
/// </summary>
public enum RobotID
{
    ID_RED_HERO = 1,
    ID_RED_BASE = 8,
    ID_BLUE_HERO = 11,
    ID_BLUE_BASE = 18,
}
