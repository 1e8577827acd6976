/*
 * Empty platform that Helper.GetPlatform creates from "Unknown" through its Others-namespace
 * fallback.
 */
namespace DRATEREX.Deploy.Platforms.Others
{
    public class Unknown : IPlatform
    {
        public Unknown()
        {
        }
    }
}
