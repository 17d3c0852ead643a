/// <summary>
/// Match phases, the values of ClientDataManager.GameProgressStatus.
/// </summary>
public static class GameStatus
{
    public const int GAME_STATUS_FREE = 1;
    public const int GAME_STATUS_PREPARING = 2;
    public const int GAME_STATUS_CHECK = 3;
    public const int GAME_STATUS_FROZEN = 4;
    public const int GAME_STATUS_FIGHTING = 5;
    public const int GAME_STATUS_VALIDATING = 6;
}
