/*
 * Names two kinds of body: Coins and Gems.
 */
namespace QuadeVo.AtoB
{
    public enum BodyType
    {
        /// <summary>
        /// Coins is 0, so default(BodyType) is Coins.
        /// </summary>
        Coins,
        Gems
    }
}
