// Stand-in for the publisher SDK's cross promotion (an ad service, not rebuilt): the kinds of "about us" block.
namespace DRATEREX.CrossPromotion
{
    public enum AboutUsBlockType
    {
    }
}
