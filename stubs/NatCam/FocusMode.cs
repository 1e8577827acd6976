// Stand-in for NatCam (a device camera plug-in, not rebuilt): the camera's focus modes, combinable as flags.
using System;

namespace NatCamU.Core
{
    [Flags]
    public enum FocusMode
    {
        TapToFocus = 1,
        AutoFocus = 2
    }
}
