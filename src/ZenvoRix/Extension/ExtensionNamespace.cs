namespace ZenvoRix.Extension
{
    /// <summary>
    /// Marks the ZenvoRix.Extension namespace, which ToggableHeater imports; the extension that
    /// the game calls (Vector3.CopyChangeXY) lives in ZenvoRix.VectorExtensions.
    /// </summary>
    internal static class ExtensionNamespace
    {
    }
}
