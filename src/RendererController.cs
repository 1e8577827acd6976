using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Works on the renderers under an object: shows and hides them, moves them to a layer, and sets
/// textures, colours and floats on the materials whose name contains a filter (the scanned part of
/// a model uses materials named "..._AR..."). It keeps the textures it was given, so they can be
/// unloaded and loaded again.
/// </summary>
public class RendererController : MonoBehaviour
{
    private const string MainTextureProperty = "_MainTex";
    private const string ShadowProperty = "_ShadowIntensity";

    private Renderer[] _renderers;
    /// <summary>
    /// The main texture each material had before it was unloaded, to load it back.
    /// </summary>
    private readonly Dictionary<Material, Texture> _unloadedTextures = new Dictionary<Material, Texture>();

    /// <summary>
    /// The last texture applied from outside (a scanned card texture or a chosen floor), or null.
    /// </summary>
    public Texture2D CustomTexture { get; private set; }

    /// <summary>
    /// Hidden parts count too: a card target hides its model before it takes its renderers.
    /// </summary>
    public void InitRenderers()
    {
        _renderers = GetComponentsInChildren<Renderer>(true);
    }

    private Renderer[] Renderers
    {
        get
        {
            if (_renderers == null)
            {
                InitRenderers();
            }
            return _renderers;
        }
    }

    public void ShowRenderers()
    {
        SetRenderersEnabled(true);
    }

    public void HideRenderers()
    {
        SetRenderersEnabled(false);
    }

    private void SetRenderersEnabled(bool enabled)
    {
        foreach (Renderer renderer in Renderers)
        {
            if (renderer != null)
            {
                renderer.enabled = enabled;
            }
        }
    }

    public void SetRendererLayer(int layer)
    {
        foreach (Renderer renderer in Renderers)
        {
            if (renderer != null)
            {
                renderer.gameObject.layer = layer;
            }
        }
    }

    public void ApplyTextureWithFilter(Texture texture, string propertyName, string filter)
    {
        foreach (Material material in GetMaterials(filter))
        {
            material.SetTexture(propertyName, texture);
            _unloadedTextures.Remove(material);
        }

        if (texture is Texture2D)
        {
            CustomTexture = (Texture2D)texture;
        }
    }

    /// <summary>
    /// The texture of the first material that passes the filter, or null.
    /// </summary>
    public Texture2D GetTextureWithFilter(string propertyName, string filter)
    {
        foreach (Material material in GetMaterials(filter))
        {
            Texture2D texture = material.GetTexture(propertyName) as Texture2D;
            if (texture != null)
            {
                return texture;
            }
        }
        return null;
    }

    public void ModifyShaderColorProperty(string propertyName, Color color, string filter)
    {
        foreach (Material material in GetMaterials(filter))
        {
            material.SetColor(propertyName, color);
        }
    }

    public void ModifyShaderFloatProperty(string propertyName, float value, string filter)
    {
        foreach (Material material in GetMaterials(filter))
        {
            material.SetFloat(propertyName, value);
        }
    }

    /// <summary>
    /// Turns the shadow of the model's materials on or off, leaving alone the renderers whose
    /// object or material name contains one of the excluded names (shadow planes, glass, water).
    /// </summary>
    public void ToggleShadow(bool enabled, params string[] excludedNames)
    {
        foreach (Renderer renderer in Renderers)
        {
            if (renderer == null || IsExcluded(renderer, excludedNames))
            {
                continue;
            }

            renderer.material.SetFloat(ShadowProperty, enabled ? 1f : 0f);
        }
    }

    /// <summary>
    /// Takes the main textures off the scanned materials to free them while the model is not
    /// shown; LoadHighDefTexture puts them back.
    /// </summary>
    public void UnloadTexture()
    {
        foreach (Material material in GetMaterials("_AR"))
        {
            Texture texture = material.GetTexture(MainTextureProperty);
            if (texture != null && !_unloadedTextures.ContainsKey(material))
            {
                _unloadedTextures.Add(material, texture);
                material.SetTexture(MainTextureProperty, null);
            }
        }
    }

    /// <summary>
    /// Puts back the full textures of the scanned materials: the custom texture when one was
    /// applied, else the texture each material had.
    /// </summary>
    public void LoadHighDefTexture()
    {
        foreach (Material material in GetMaterials("_AR"))
        {
            Texture texture;
            if (_unloadedTextures.TryGetValue(material, out texture))
            {
                material.SetTexture(MainTextureProperty, CustomTexture != null ? CustomTexture : texture);
            }
        }
        _unloadedTextures.Clear();
    }

    /// <summary>
    /// The game ships one texture set, used at every quality level, so this loads the full
    /// textures.
    /// </summary>
    public void LoadTextureBasedOnQualityLevel()
    {
        LoadHighDefTexture();
    }

    private List<Material> GetMaterials(string filter)
    {
        List<Material> materials = new List<Material>();
        foreach (Renderer renderer in Renderers)
        {
            if (renderer == null || renderer.sharedMaterial == null)
            {
                continue;
            }

            if (string.IsNullOrEmpty(filter) || renderer.sharedMaterial.name.Contains(filter))
            {
                materials.Add(renderer.material);
            }
        }
        return materials;
    }

    private static bool IsExcluded(Renderer renderer, string[] excludedNames)
    {
        if (excludedNames == null)
        {
            return false;
        }

        string materialName = renderer.sharedMaterial != null ? renderer.sharedMaterial.name : string.Empty;
        for (int i = 0; i < excludedNames.Length; i++)
        {
            if (renderer.name.Contains(excludedNames[i]) || materialName.Contains(excludedNames[i]))
            {
                return true;
            }
        }
        return false;
    }
}
