/// <summary>
/// Values of MainGame.GameState that the controls compare against.
/// </summary>
public static class GameStates
{
    public const byte GameInProgress = 51;
    public const byte GamePaused = 53;
    public const byte GameOver = 55;
}
