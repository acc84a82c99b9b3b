/// <summary>
/// The game's phases; SCR_Player acts only during READY and PLAY.
/// </summary>
public enum GameState
{
    MENU,
    READY,
    PLAY,
    GAME_OVER,
    LEVEL_CLEARED,
    REPLAY
}
