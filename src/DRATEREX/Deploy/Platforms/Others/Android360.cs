/*
 * Empty platform that Helper.GetPlatform creates from "Android360" through its Others-namespace
 * fallback.
 */
namespace DRATEREX.Deploy.Platforms.Others
{
    public class Android360 : IPlatform
    {
        public Android360()
        {
            
        }
    }
}
