/*
 * Swaps every child renderer's material shader between one serialized ghost shader and the shaders
 * recorded at Initialize or at the last UpdateOriginalShaders call. The arrays match by index,
 * with originalShaders[i] belonging to renderers[i], so Initialize must run before either swap.
 */
using ZenvoRix;
using UnityEngine;

public class GhostShader : MonoBehaviour, IInitializable
{
    [SerializeField]
    private Shader shader;

    private Renderer[] renderers;
    private Shader[] originalShaders;

    public void Initialize()
    {
        renderers = GetComponentsInChildren<Renderer>();
        SaveOriginalShader();
    }

    public void SetTransparentShader()
    {
        for(int i = 0; i < originalShaders.Length; i++)
        {
            // Reading material gives each renderer its own material instance.
            renderers[i].material.shader = shader;
        }
    }

    public void SetOriginalShader()
    {
        for(int i = 0; i < originalShaders.Length; i++)
        {
            renderers[i].material.shader = originalShaders[i];
        }
    }

    /// <summary>
    /// Records whatever shaders are current, so calling this while the ghost shader is on stores
    /// the ghost shader as the original.
    /// </summary>
    public void UpdateOriginalShaders()
    {
        originalShaders = new Shader[renderers.Length];
        for(int i = 0; i < originalShaders.Length; i++)
        {
            originalShaders[i] = renderers[i].material.shader;
        }
    }

    #region Private Methods
    private void SaveOriginalShader()
    {
        UpdateOriginalShaders();
    }
    #endregion
}
