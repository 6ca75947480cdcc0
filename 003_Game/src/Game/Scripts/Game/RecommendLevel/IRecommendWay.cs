/*
 * Holds a recommended star count, computed from the number of blocks remaining.
 */
namespace Game.Scripts.Game.RecommendLevel
{
    public interface IRecommendWay
    {
        int RecommendedStarsAmount { get; set; }
        void CalculateRecommendedStars(int remainingBlocks);
    }
}
