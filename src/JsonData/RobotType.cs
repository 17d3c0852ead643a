namespace common {
    /// <summary>
    /// Type codes of the robot records; they follow JsonData.EJsonDataType.
    /// </summary>
    public enum RobotType {
        STANDARD = 1,
        HERO = 2,
        ENGINEER = 3,
        SENTRY = 4,
        AERIAL = 5,
        STRONGHOLD = 6,
    }
}
