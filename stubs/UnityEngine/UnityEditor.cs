// Part of the engine stand-in (Unity is not rebuilt): the UnityEditor namespace. src imports it
// (SmallObjectCreator.cs) but uses nothing from it; scene and prefab builders use UnityEventTools to set
// the persistent listeners that a scene file holds.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        // The listener's target must be a scene or prefab object (a component or a GameObject).
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            Object target = call.Target as Object;
            if (target == null)
            {
                Debug.LogError("A persistent listener needs a method of a scene object.");
                return;
            }
            unityEvent.AddPersistentCall(target, call.Method.Name);
        }
    }
}
