// Stand-in for the publisher SDK's deploy platforms (not rebuilt): what a platform class is; the platform classes
// declare nothing, so it has no members.
namespace DRATEREX.Deploy.Platforms
{
    public interface IPlatform
    {
    }
}
