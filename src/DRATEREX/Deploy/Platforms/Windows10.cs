/*
 * Empty platform that Helper.GetPlatform creates from "Windows10" on its first namespace lookup.
 */
namespace DRATEREX.Deploy.Platforms
{
    public class Windows10 : IPlatform
    {
        public Windows10()
        {
            
        }
    }
}
