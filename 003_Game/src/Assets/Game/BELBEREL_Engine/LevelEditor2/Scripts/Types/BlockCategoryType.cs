/*
 * Byte-backed enum listing six block categories, from Ground to Objects.
 */
namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Types
{
    public enum BlockCategoryType : byte
    {
        Ground,
        Animals,
        People,
        Plants,
        Buildings,
        Objects
    }
}
