/*
 * Empty platform that Helper.GetPlatform creates from "KDDI" through its Others-namespace
 * fallback.
 */
namespace DRATEREX.Deploy.Platforms.Others
{
    public class KDDI : IPlatform
    {
        public KDDI()
        {
        }
    }
}
