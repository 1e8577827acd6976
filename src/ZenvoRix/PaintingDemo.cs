/*
 * Turns a list of scene objects into paintable surfaces on demand. Start preloads one
 * empty-texture handle per object, and AddPainting later gives each object a MeshCollider and a
 * Painting built from its handle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZenvoRix
{
    public class PaintingDemo : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> objs;
        [SerializeField]
        private Texture2D stamp;
        [SerializeField]
        private Texture2D empty;

        private List<System.IntPtr> preloaded = new List<System.IntPtr>();
        void Start()
        {
            Application.targetFrameRate = 60;
            for (int i = 0; i < objs.Count; i++)
            {
                // Handles pair with objs by index, so objs must keep the same count and order
                // until AddPainting runs.
                preloaded.Add(Painting.PreloadTexture(empty));
            }
        }

        void Update()
        {
            
        }

        public void AddPainting()
        {
            for (int i = 0; i < objs.Count; i++)
            {
                // Raycast texture coordinates come only from MeshColliders, and the drawers rely
                // on them for UV hits.
                objs[i].AddComponent<MeshCollider>();
                objs[i].AddComponent<Painting>().Initialize(empty, preloaded[i], true, "_PaintingTex");
            }
        }

        public void OnActivateButton(Text text)
        {
            AddPainting();
            // Disables the button so the components are added only once.
            text.GetComponentInParent<Button>().enabled = false;
        }

        public void OnBackButton()
        {
            SceneLoader.LoadScene("ParentScene");
        }
    }
}
