/*
 * Forwards a remaining-block count to whichever IRecommendWay is assigned and reads back its star
 * count. Both members dereference it, so it must be set first.
 */
namespace Game.Scripts.Game.RecommendLevel
{
    public class RecommendedStarsManager
    {
        public IRecommendWay RecommendStarsWay { private get; set; }
        public int RecommendedStarsAmount => RecommendStarsWay.RecommendedStarsAmount;
        public void ExecuteRecommendWay(int remainingBlocks)
        {
            RecommendStarsWay.CalculateRecommendedStars(remainingBlocks);
        }
    }
}
