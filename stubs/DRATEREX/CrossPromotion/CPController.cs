// Stand-in for the publisher SDK's cross promotion (an ad service, not rebuilt): it shows nothing, so there is
// nothing to animate out.
namespace DRATEREX.CrossPromotion
{
    public static class CPController
    {
        public static void AnimateCrossPromotionOut()
        {
        }
    }
}
