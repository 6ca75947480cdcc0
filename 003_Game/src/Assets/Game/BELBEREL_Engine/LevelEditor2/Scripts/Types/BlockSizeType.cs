/*
 * Byte-backed enum of two block sizes, OneByOne and TwoByTwo.
 */
namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Types
{
    public enum BlockSizeType : byte
    {
        OneByOne,
        TwoByTwo
    }
}
