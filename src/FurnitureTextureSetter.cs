/*
 * On Init, fetches the sibling RendererController, sets up its renderers, then calls its
 * LoadHighDefTexture.
 */
using UnityEngine;

public class FurnitureTextureSetter : MonoBehaviour
{
    private RendererController rendererController;

    public void Init()
    {
        rendererController = GetComponent<RendererController>();
        rendererController.InitRenderers();
        rendererController.LoadHighDefTexture();
    }
}
