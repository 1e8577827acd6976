// Part of the engine stand-in (Unity is not rebuilt): the UnityEditor namespace, empty; src imports it
// (SmallObjectCreator.cs) but uses nothing from it.
namespace UnityEditor
{
    internal static class EditorNamespacePlaceholder
    {
    }
}
