/// <summary>
/// Named values of MainGame.GameState: play, pause and game over.
/// </summary>
public static class GameStates
{
    public const byte GameInProgress = 51;
    public const byte GamePaused = 53;
    public const byte GameOver = 55;
}
