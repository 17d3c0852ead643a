namespace common {
    /// <summary>
    /// Type codes of the other records; they follow JsonData.EJsonDataType and stay apart from
    /// RobotType's.
    /// </summary>
    public enum SingleGameObjectType {
        BombMechanism = 7,
        Dafu = 11,
        Bullet = 12,
        GameState = 14,
        TimeStamp = 15,
        EndGame = 17,
    }
}
