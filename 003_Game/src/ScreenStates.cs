/// <summary>
/// Two screen states, World and Game.
/// </summary>
public enum ScreenStates
{
    World,
    Game
}
