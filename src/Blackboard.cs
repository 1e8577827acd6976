using UnityEngine;

/// <summary>
/// Global game state shared between scenes: the house being played, the bought version and the
/// tester switch. It lives on its own object that survives scene loads and is created on first
/// use.
/// </summary>
public class Blackboard : MonoBehaviour
{
    private const string DesignerScenePlayedKey = "DesignerScenePlayed";

    private static Blackboard _instance;

    /// <summary>
    /// The version starts unpaid; only a purchase (a test's own call) sets FullVersion.
    /// </summary>
    public GameVersion currentGameVersion = GameVersion.ObjectVersion;

    public int currentHouseID;
    public int currentHouseSkinID;
    public bool needToResetSpellingDifficulty;

    [SerializeField]
    private bool testersEnabled = false;

    public static Blackboard Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Blackboard>();
                if (_instance == null)
                {
                    _instance = new GameObject("Blackboard").AddComponent<Blackboard>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Shows the tester panels (EnableIfTesterEnabled objects, ARTester components).
    /// </summary>
    public bool TestersEnabled
    {
        get { return testersEnabled; }
    }

    protected void Awake()
    {
        if (_instance != null && _instance != this)
        {
            // A second blackboard (e.g. one placed in a later scene) gives way to the live one.
            Destroy(this);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Kept in PlayerPrefs, so it holds across runs of the game.
    /// </summary>
    public bool WasDesignerScenePlayed()
    {
        return PlayerPrefs.HasKey(DesignerScenePlayedKey) && PlayerPrefs.GetInt(DesignerScenePlayedKey) == 1;
    }

    public void SetDesignerScenePlayed()
    {
        PlayerPrefs.SetInt(DesignerScenePlayedKey, 1);
        PlayerPrefs.Save();
    }
}
