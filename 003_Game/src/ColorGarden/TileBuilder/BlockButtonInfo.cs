/*
 * Holds the input to BlockButton.Initialize: the block, its completed flag and its price.
 */
namespace ColorGarden.TileBuilder
{
    public class BlockButtonInfo
    {
        public BlockData BlockData;
        public bool IsCompleted;
        public long Price;
    }
}
