/*
 * Static wrapper that loads a scene by name through SceneManager, replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZenvoRix
{
    public class SceneLoader : MonoBehaviour
    {
        public static void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
