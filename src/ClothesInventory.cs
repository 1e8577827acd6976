using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing the textures of the clothes in the wardrobe; a clothe texture id is an index into
/// this list.
/// </summary>
public class ClothesInventory : ScriptableObject
{
    [Serializable]
    public class ClotheTexture
    {
        public Texture2D texture;
    }

    [SerializeField]
    private List<ClotheTexture> clotheTextures = new List<ClotheTexture>();

    /// <summary>
    /// An id outside the list is logged and gives an entry without texture.
    /// </summary>
    public ClotheTexture GetTexture(int id)
    {
        if (clotheTextures == null || id < 0 || id >= clotheTextures.Count || clotheTextures[id] == null)
        {
            AR.Logger.LogError("No clothe texture with id " + id + " in the clothes inventory " + name);
            return new ClotheTexture();
        }

        return clotheTextures[id];
    }
}
