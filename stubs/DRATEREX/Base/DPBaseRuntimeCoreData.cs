// Stand-in for the publisher SDK's runtime data (not rebuilt): the core data that DPBaseRuntimeSettings holds.
namespace DRATEREX.Base
{
    public class DPBaseRuntimeCoreData
    {
    }
}
