// Part of the engine stand-in (Unity is not rebuilt): a UI element under a pointer.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            set { _gameObject = value; }
        }
        public Vector2 screenPosition;

        public bool isValid
        {
            get { return _gameObject != null; }
        }

        public override string ToString()
        {
            return isValid ? "Name: " + _gameObject + "\nscreenPosition: " + screenPosition : "";
        }
    }
}
