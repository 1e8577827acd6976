/*
 * Empty platform that Helper.GetPlatform creates from "SamsungKids" through its Others-namespace
 * fallback.
 */
namespace DRATEREX.Deploy.Platforms.Others
{
    public class SamsungKids : IPlatform
    {
        public SamsungKids()
        {
        }
    }
}
