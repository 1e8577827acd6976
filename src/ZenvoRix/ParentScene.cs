/*
 * Menu buttons that load either example scene by name through SceneLoader.
 */
using UnityEngine;

namespace ZenvoRix
{
    public class ParentScene : MonoBehaviour
    {
        public void LoadDrawingExample()
        {
            SceneLoader.LoadScene("DrawingExample");
        }
        public void Load3DDrawingExample()
        {
            SceneLoader.LoadScene("Drawing3DExample");
        }
    }
}
