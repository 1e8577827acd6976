/*
 * Empty platform that Helper.GetPlatform creates from "Standalone" through its Others-namespace
 * fallback.
 */
namespace DRATEREX.Deploy.Platforms.Others
{
    public class Standalone : IPlatform
    {
        public Standalone()
        {
            
        }
    }
}
