/*
 * Byte-backed enum with the same six block categories, Ground through Objects.
 */
namespace Game.BELBEREL_Engine.Scripts.Data.Types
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
