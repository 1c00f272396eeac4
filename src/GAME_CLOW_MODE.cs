/// <summary>
/// What the claw room shows: watching, playing a round, waiting to continue after a miss or after
/// a catch, a machine taken by another player, the bonus wheel.
/// </summary>
public enum GAME_CLOW_MODE
{
    AUDIENCE,
    PLAYING,
    CONTINUE,
    CONTINUE_CATCH,
    OCCUPIED,
    BONUS_GAME
}
