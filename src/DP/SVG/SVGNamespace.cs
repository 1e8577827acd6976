namespace DP.SVG
{
    /// <summary>
    /// Marks the DP.SVG namespace (the SVG helpers of the DP libraries), which
    /// DesignerModeSceneController imports; none of its helpers is used by the game any more.
    /// </summary>
    internal static class SVGNamespace
    {
    }
}
