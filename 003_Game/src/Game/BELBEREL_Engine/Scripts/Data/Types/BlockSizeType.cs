/*
 * Byte-backed enum with the same two block sizes, one-by-one and two-by-two.
 */
namespace Game.BELBEREL_Engine.Scripts.Data.Types
{
    public enum BlockSizeType : byte
    {
        OneByOne,
        TwoByTwo
    }
}
