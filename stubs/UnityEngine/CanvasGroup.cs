// Part of the engine stand-in (Unity is not rebuilt): alpha, interactable and raycast blocking for a UI
// subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private bool _interactable = true;
        [SerializeField]
        private bool _blocksRaycasts = true;
        [SerializeField]
        private bool _ignoreParentGroups;

        // False when an enabled group on the object or above it blocks no raycasts.
        internal static bool AllowsRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled)
                        continue;
                    if (!g._blocksRaycasts)
                        return false;
                    if (g._ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }

        // False when an enabled group on the object or above it is not interactable.
        internal static bool AllowsInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled)
                        continue;
                    if (!g._interactable)
                        return false;
                    if (g._ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }
    }
}
