/*
 * Empty platform that Helper.GetPlatform creates from "Huawei" through its Others-namespace
 * fallback.
 */
namespace DRATEREX.Deploy.Platforms.Others
{
    public class Huawei : IPlatform
    {
        public Huawei()
        {
           
        }
    }
}
