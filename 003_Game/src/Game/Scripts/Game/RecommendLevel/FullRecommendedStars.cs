/*
 * Recommends three stars when the paid coins on hand strictly exceed decoration cost times
 * remaining blocks, and zero otherwise, storing the answer in RecommendedStarsAmount. With a cost
 * of 10 and 5 blocks the price is 50: 60 coins give 3, and exactly 50 give 0.
 */
namespace Game.Scripts.Game.RecommendLevel
{
    public class FullRecommendedStars : IRecommendWay
    {
        private readonly double _currentPaidCoinsAmount;
        private readonly long _decorationCost; 
        private readonly int _maxRecommendedStars = 3;
        
        public FullRecommendedStars(double currentPaidCoinsAmount, long decorationCost)
        {
            _currentPaidCoinsAmount = currentPaidCoinsAmount;
            _decorationCost = decorationCost;
        }
        
        public int RecommendedStarsAmount { get; set; }
        public void CalculateRecommendedStars(int remainingBlocks)
        {
            var costToColorAllCurrentLevelBlocks = _decorationCost * remainingBlocks;
            RecommendedStarsAmount = costToColorAllCurrentLevelBlocks < _currentPaidCoinsAmount
                ? _maxRecommendedStars
                : 0;
        }
    }
}
