/*
 * Declares a platform type implementing IPlatform without adding members of its own.
 */
using UnityEngine;
using DRATEREX.Base;

namespace DRATEREX.Deploy.Platforms.Others
{
    public class AppPass : IPlatform
    {
    }
}
