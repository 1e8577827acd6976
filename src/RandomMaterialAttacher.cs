using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives a small object one texture picked at random from its list when it is created; the id of
/// that texture is saved with the object (SavableSOWithTextureId) and put back with SetTexture.
/// The renderer's own material instance is changed, so other objects keep theirs.
/// </summary>
public class RandomMaterialAttacher : MonoBehaviour
{
    [SerializeField]
    private Renderer targetRenderer;

    [SerializeField]
    private List<Texture2D> textures = new List<Texture2D>();

    private int _textureId;

    public int TextureId
    {
        get { return _textureId; }
    }

    private void Awake()
    {
        if (textures != null && textures.Count > 0)
        {
            SetTexture(Random.Range(0, textures.Count));
        }
    }

    /// <summary>
    /// An id outside the list is logged and ignored.
    /// </summary>
    public void SetTexture(int textureId)
    {
        if (textures == null || textureId < 0 || textureId >= textures.Count)
        {
            AR.Logger.LogWarning("RandomMaterialAttacher on " + name + " has no texture with id " + textureId);
            return;
        }

        _textureId = textureId;
        Renderer rendererToChange = targetRenderer != null ? targetRenderer : GetComponentInChildren<Renderer>();
        if (rendererToChange != null)
        {
            rendererToChange.material.mainTexture = textures[textureId];
        }
    }
}
