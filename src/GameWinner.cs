/// <summary>
/// Winner of a match (ResultDataInfo.winner).
/// </summary>
public enum GameWinner
{
    GAME_WINNER_RED = 1,
    GAME_WINNER_BLUE = 2,
    GAME_WINNER_DRAW = 3,
}
