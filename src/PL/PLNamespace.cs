namespace PL
{
    /// <summary>
    /// Marks the PL namespace, which SceneController imports; nothing in it is used by the game
    /// any more.
    /// </summary>
    internal static class PLNamespace
    {
    }
}
