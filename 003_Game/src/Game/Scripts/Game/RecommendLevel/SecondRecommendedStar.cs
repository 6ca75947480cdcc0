/*
 * Recommends two stars when the paid coins on hand strictly exceed decoration cost times the given
 * block count, and one otherwise, so it never answers zero. With a cost of 10 and 4 blocks the
 * price is 40: 41 coins give 2, and 40 give 1.
 */
namespace Game.Scripts.Game.RecommendLevel
{
    public class SecondRecommendedStar : IRecommendWay
    {
        private readonly double _currentPaidCoinsAmount;
        private readonly long _decorationCost; 
        private readonly int _maxRecommendedStars = 2;
        
        public SecondRecommendedStar(double currentPaidCoinsAmount, long decorationCost)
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
                : 1;
        }
    }
}
