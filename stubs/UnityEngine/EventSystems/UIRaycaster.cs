// Part of the engine stand-in (Unity is not rebuilt): finds the UI graphics under a screen point, as the
// canvases' graphic raycasters do: enabled graphics with raycastTarget, on an enabled canvas, whose
// RectTransform rectangle on the screen holds the point.
// Topmost first: overlay canvases above camera and world canvases, then higher sorting order, then
// later in the hierarchy (drawn later).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    internal static class UIRaycaster
    {
        private class Candidate
        {
            public Graphic Graphic;
            public Canvas Root;
            public List<int> Path;
        }

        internal static List<RaycastResult> Raycast(Vector2 screenPoint)
        {
            List<Candidate> found = new List<Candidate>();
            foreach (Graphic g in Object.FindObjectsOfType<Graphic>())
            {
                if (!g.isActiveAndEnabled || !g.raycastTarget)
                    continue;
                Canvas canvas = g.canvas;
                if (canvas == null || !canvas.isActiveAndEnabled)
                    continue;
                RectTransform rt = g.rectTransform;
                if (rt == null || !RectTransformUtility.RectangleContainsScreenPoint(rt, screenPoint))
                    continue;
                Candidate c = new Candidate();
                c.Graphic = g;
                c.Root = canvas.rootCanvas;
                c.Path = HierarchyPath(g.transform);
                found.Add(c);
            }
            found.Sort(CompareTopmostFirst);
            List<RaycastResult> results = new List<RaycastResult>();
            for (int i = 0; i < found.Count; i++)
            {
                RaycastResult r = new RaycastResult();
                r.gameObject = found[i].Graphic.gameObject;
                r.screenPosition = screenPoint;
                results.Add(r);
            }
            return results;
        }

        private static List<int> HierarchyPath(Transform t)
        {
            List<int> path = new List<int>();
            for (; t != null; t = t.parent)
                path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        private static int CompareTopmostFirst(Candidate a, Candidate b)
        {
            bool ao = a.Root.renderMode == RenderMode.ScreenSpaceOverlay;
            bool bo = b.Root.renderMode == RenderMode.ScreenSpaceOverlay;
            if (ao != bo)
                return ao ? -1 : 1;
            if (a.Root.sortingOrder != b.Root.sortingOrder)
                return b.Root.sortingOrder.CompareTo(a.Root.sortingOrder);
            // Later in the hierarchy draws on top.
            int n = Mathf.Min(a.Path.Count, b.Path.Count);
            for (int i = 0; i < n; i++)
            {
                if (a.Path[i] != b.Path[i])
                    return b.Path[i].CompareTo(a.Path[i]);
            }
            return b.Path.Count.CompareTo(a.Path.Count);
        }
    }
}
