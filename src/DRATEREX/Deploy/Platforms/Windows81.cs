/*
 * Empty platform that Helper.GetPlatform creates from "Windows81" on its first namespace lookup.
 */
namespace DRATEREX.Deploy.Platforms
{
    public class Windows81 : IPlatform
    {
        public Windows81()
        {
            
        }
    }
}
