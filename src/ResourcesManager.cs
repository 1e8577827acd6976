using UnityEngine;

/// <summary>
/// The game's single entry to UnityEngine.Resources; it reports loads that find nothing.
/// </summary>
public class ResourcesManager
{
    private static ResourcesManager _instance;

    public static ResourcesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourcesManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns null when nothing is at the path; logsEnabled false keeps an expected miss quiet.
    /// </summary>
    public Object Load(string path, bool logsEnabled = true)
    {
        Object asset = Resources.Load(path);
        if (asset == null && logsEnabled)
        {
            AR.Logger.LogError("ResourcesManager: nothing to load at Resources/" + path);
        }
        return asset;
    }

    public T Load<T>(string path, bool logsEnabled = true) where T : Object
    {
        T asset = Resources.Load<T>(path);
        if (asset == null && logsEnabled)
        {
            AR.Logger.LogError("ResourcesManager: no " + typeof(T).Name + " to load at Resources/" + path);
        }
        return asset;
    }

    public void UnloadAsset(Object asset, bool logsEnabled = true)
    {
        if (asset == null)
        {
            if (logsEnabled)
            {
                AR.Logger.LogWarning("ResourcesManager: cannot unload a null asset.");
            }
            return;
        }
        Resources.UnloadAsset(asset);
    }
}
