/*
 * Maps a platform name to a new instance of the matching class by reflection, and maps an instance
 * back to its class name.
 */
using System;
using System.Linq;

namespace DRATEREX.Deploy.Platforms
{
    public static class Helper
    {
        public static IPlatform GetPlatform(string platformName)
        {
            Type platformType = Type.GetType(string.Concat("DRATEREX.Deploy.Platforms.", platformName));
            if (platformType == null)
            {
                // Names not found in the base namespace fall back to the Others namespace, so
                // "Huawei" resolves on this second try.
                platformType = Type.GetType(string.Concat("DRATEREX.Deploy.Platforms.Others.", platformName));
            }
            var platform = (IPlatform)Activator.CreateInstance(platformType);
            return platform;
        }

        public static string GetPlatformName(IPlatform platform)
        {
            return platform.GetType().Name;
        }
    }
}
