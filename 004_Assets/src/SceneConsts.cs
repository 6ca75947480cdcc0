/// <summary>
/// Integer identifiers for the loader and game scenes.
/// </summary>
public static class SceneConsts
{
    public const int Loader = 1;
    
    public const int Game = 2;
}
