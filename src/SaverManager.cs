/*
 * Saves and loads houses under persistent data. Each house lives in savedGames/Houses/House_<id>,
 * with content.json, picture.png and an arTextures folder of JPGs. Every path property reads the
 * current house id string, so each public method first sets the id it works on, and that id stays
 * set for later calls. A house without a content file loads one of seven default houses from
 * Resources instead. Saving the picture is asynchronous: the PNG is written only when the
 * GamePictureSaver reports that the picture is ready.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaverManager
{
    #region Singleton

    private static SaverManager _instance;
    private int _currentHouseIDProcessed;

    /// <summary>
    /// The first access creates the instance, runs VersionManager's upgrade to the latest version,
    /// and then fills the id string. Later accesses return the same instance.
    /// </summary>
    public static SaverManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SaverManager();

                VersionManager.Instance.UpdateToLastVersion();

                _instance.Init();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The string is rebuilt only when the id actually changes.
    /// </summary>
    private int currentHouseIDProcessed
    {
        set
        {
            if (_currentHouseIDProcessed != value)
            {
                _currentHouseIDProcessed = value;
                currentHouseIDProcessedStr = _currentHouseIDProcessed.ToString();
            }
        }
        get { return _currentHouseIDProcessed; }
    }

    private void Init()
    {
        // This is needed because the setter skips unchanged values. Without it, a first call for
        // house 0 would match the default id 0, leave the string null, and paths would end in
        // "House_" with no number.
        currentHouseIDProcessedStr = _currentHouseIDProcessed.ToString();
    }

	#endregion

// ===========================================================================================================================
// Private variables
// ===========================================================================================================================

    public class HouseDataInfo
    {
        /// <summary>
        /// Taken from the folder name. The picture may be null, and skinID is -1 when content.json
        /// has no HouseSkinID entry.
        /// </summary>
        public int id;
        public Texture2D picture;
        public int skinID;

        public HouseDataInfo(int id, Texture2D picture, int skinID)
        {
            this.id = id;
            this.picture = picture;
            this.skinID = skinID;
        }
    }

    public class HouseDataInfoComparer : IComparer<HouseDataInfo>
    {
        public int Compare(HouseDataInfo a, HouseDataInfo b)
        {
            // Orders houses by ascending id.
            if (a.id == b.id)
                return 0;
            if (a.id < b.id)
                return -1;
            return 1;
        }
    }

    private List<HouseDataInfo> dataInfoList = new List<HouseDataInfo>();

    /// <summary>
    /// Reused by UpdateLastCreatedID, which clears it before each write.
    /// </summary>
    private Dictionary<string, fsData> jsonDic = new Dictionary<string, fsData>();

	private readonly string persistentDataPath = Application.persistentDataPath;
	private readonly string HousesDirectory = Application.persistentDataPath + "/savedGames/Houses";

	/// <summary>
	/// FilesParserV1 reads the version number from this same file.
	/// </summary>
	private string versionFile = Application.persistentDataPath + "/savedGames/version.json";

	/// <summary>
	/// Starts with a slash so it can be appended straight to a folder path. pictureFile has no
	/// slash, so callers add the separator themselves.
	/// </summary>
	private string contentFile = "/content.json";
	private string pictureFile = "picture.png";
    private string arTextureFolder = "/arTextures";

    /// <summary>
    /// Default house files are numbered from 0 to this value minus one.
    /// </summary>
    private const int numberOfDefaultHouses = 7;

    private string currentHouseIDProcessedStr;
    private string savePicturePath;
    private GamePictureSaver gamePictureSaver;

// ===========================================================================================================================
// Properties
// ===========================================================================================================================

    private string LastCreatedIdLocation
    {
        // Kept in the Houses folder beside the house folders. Because it is a file,
        // Directory.GetDirectories does not list it.
        get { return string.Format("{0}/savedGames/Houses/lastID.json", persistentDataPath); }
    }

    private string HouseSavingPath
    {
        get { return string.Format("{0}/savedGames/Houses/House_{1}", persistentDataPath, currentHouseIDProcessedStr); }
    }

    private string HouseContentSavingPath
    {
        get { return HouseSavingPath + contentFile; }
    }

    private string HousePictureSavingPath
    {
        get { return string.Format("{0}/savedGames/Houses/House_{1}/{2}", persistentDataPath, currentHouseIDProcessedStr, pictureFile); }
    }

    private string HouseARTextureSavingPath
    {
        get { return HouseSavingPath + arTextureFolder; }
    }

// ===========================================================================================================================
// All Houses
// ===========================================================================================================================

    private string GetRelativeDefaultHouseSavingPath(int id)
    {
        // Relative to a Resources folder and without a file extension, in the form passed to
        // ResourcesManager.Load below.
        return "defaultHouses/house_" + id;
    }

    private string GetAbsoluteDefaultHouseSavingPath(int id)
    {
        return string.Format("{0}/Resources/{1}", Application.dataPath, GetRelativeDefaultHouseSavingPath(id));
    }

// ===========================================================================================================================
// Public methods
// ===========================================================================================================================

    private void SaveVersionNumber()
    {
        // Written only once; an existing version file is left unchanged.
        if (!File.Exists(versionFile))
        {
            Dictionary<string, fsData> jsonDic = new Dictionary<string, fsData>();
            jsonDic.Add("version", new fsData((long) VersionManager.Instance.GetCurrentVersion()));
            JSONDictionnary.SaveDictionary(jsonDic, versionFile);
        }
    }

    public List<HouseDataInfo> GetHouseDataInfoList()
    {
        // The same list object is cleared and returned on each call, so a result kept by a caller
        // is replaced by the next call.
        dataInfoList.Clear();

        if (Directory.Exists(HousesDirectory))
        {
            string[] directories = Directory.GetDirectories(HousesDirectory);

            // Each subfolder is read as House_<id>, and the id is the text after
            // "<HousesDirectory>/House_". For example, ".../Houses/House_12" gives 12. A folder
            // name not in that form makes int.Parse throw, and that exception is not caught here.
            for (int i = 0; i < directories.Length; ++i)
            {
                //get house id used as a name of the directory
                var id = int.Parse(directories[i].Substring((HousesDirectory + "/House_").Length));

                //get picture
                Texture2D picture = new Texture2D(2, 2, TextureFormat.RGB24, false);
                try
                {
                    // A missing picture makes ReadAllBytes throw, and that exception is handled
                    // below.
                    picture.LoadImage(File.ReadAllBytes(string.Format("{0}/{1}", directories[i], pictureFile)), true);
                }
                catch (Exception e)
                {
                    AR.Logger.LogWarning("Exception captured: " + e.Message);

                    // Picture not found - destroy texture
                    UnityEngine.Object.Destroy(picture);
                    // The house is still listed, with a null picture.
                    picture = null;
                }

                int skinID = -1;

                //get dic
                Dictionary<string, fsData> jsonDic = JSONDictionnary.GetJsonDic(directories[i] + contentFile);
                fsData jsonData = null;
                bool getState = jsonDic.TryGetValue("HouseSkinID", out jsonData);
                // A content file without a HouseSkinID entry keeps the skin id at -1.
                if (getState)
                    skinID = (int) jsonData.AsInt64;

                //add infos
                dataInfoList.Add(new HouseDataInfo(id, picture, skinID));
            }

            dataInfoList.Sort(new HouseDataInfoComparer());
        }

        return dataInfoList;
    }

    public int GetLastCreatedID()
    {
        // Stays -1 when no house has been created yet, or when the file has no lastID entry.
        int lastId = -1;

        if (File.Exists(LastCreatedIdLocation))
        {
            Dictionary<string, fsData> dic = JSONDictionnary.GetJsonDic(LastCreatedIdLocation);
            fsData jsonData = null;

            if (dic.TryGetValue("lastID", out jsonData))
            {
                lastId = (int) jsonData.AsInt64;
            }
        }
        return lastId;
    }

    private void UpdateLastCreatedID()
    {
        jsonDic.Clear();
        // This runs only when a house is saved for the first time, so the stored value is the id
        // of the most recently created house, not necessarily the largest id.
        jsonDic.Add("lastID", new fsData(currentHouseIDProcessed));
        JSONDictionnary.SaveDictionary(jsonDic, LastCreatedIdLocation);
    }

    public void SaveHouse(int id, GamePictureSaver gamePictureSaver, bool gameQuitting = false)
    {
        // The version file is written before anything else, so a save folder always carries a
        // version number.
        SaveVersionNumber();
        // Must be set before any path property is read.
        currentHouseIDProcessed = id;
        // The content is written immediately, while the picture below is written later, when the
        // picture is ready.
        SaveHouse(HouseContentSavingPath);
        if (gamePictureSaver != null)
        {
            SavePicture(HousePictureSavingPath, gamePictureSaver, gameQuitting);
        }
    }

    public string SaveARTexture(int id, Texture2D texture)
    {
        currentHouseIDProcessed = id;
        var bytes = texture.EncodeToJPG();
        // Every call creates a new GUID and therefore a new file. ClotheData avoids repeat files
        // through the "ar" name set below.
        var newTextureId = Guid.NewGuid().ToString();
        DataStorage.StoreTextureToFile(bytes, string.Format("{0}/{1}.jpg", HouseARTextureSavingPath, newTextureId));
        // A later SetTexture call on the same texture reuses this id instead of storing the
        // texture again.
        texture.name = "ar" + newTextureId;
        return newTextureId;
    }

    public Texture2D LoadARTexture(int id, string textureId)
    {
        currentHouseIDProcessed = id;
        return DataStorage.LoadTexture(string.Format("{0}/{1}.jpg", HouseARTextureSavingPath, textureId));
    }

    public void DeleteARTexture(int id, string textureId)
    {
        currentHouseIDProcessed = id;
        DataStorage.DeleteFile(string.Format("{0}/{1}.jpg", HouseARTextureSavingPath, textureId));
    }

    public void LoadHouse(int id)
    {
        currentHouseIDProcessed = id;

        // For a house with no content file, a default house is loaded. Nothing is written until
        // SaveHouse is called.
        if (!File.Exists(HouseContentSavingPath))
        {
            LoadDefaultHouse();
        }
        else
        {
            try
            {
                // Read and parse errors are logged inside DataStorage and give null. Exceptions
                // thrown by the cast or by LoadData are caught below.
                HouseData savedHouseData = (HouseData) DataStorage.LoadObjectFromFile(HouseContentSavingPath, typeof(HouseData));
                AR.Logger.Log("House Data loaded from " + HouseContentSavingPath);
                HouseDataConverter.LoadData(savedHouseData);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed loading saved house state : " + e);
            }
        }
    }

    public void SaveDefaultHouse(int id)
    {}

    private void LoadDefaultHouse()
    {
        // Seeds Unity's random generator with the whole seconds since startup; for example, a
        // Time.time of 3.7 gives a seed of 3.
        UnityEngine.Random.InitState((int) Time.time);

        // 0 >= Default House index <= 6
        int defaultHouseID = ZenvoRix.Mathf2.BetterRandomInt(0, numberOfDefaultHouses - 1);

        HouseData houseData = LoadDefaultHouse(defaultHouseID);
        // Null when the resource is missing or cannot be deserialized.
        if (houseData != null)
        {
            HouseDataConverter.LoadData(houseData);
        }
        else
        {
            AR.Logger.Log("No data found for the default house.");
        }
    }

    public void DeleteHouse(int id)
    {
        currentHouseIDProcessed = id;
        // Removes the whole house folder, including the picture and the AR textures. lastID.json
        // is left as it is.
        DataStorage.DeleteFolder(HouseSavingPath);
    }

// ===========================================================================================================================
// Private methods
// ===========================================================================================================================

    private void SaveHouse(string path)
    {
        // Checked before the content file is written below, so the last created id is updated only
        // when the house is new.
        if (IsFirstTimeSaved(path))
        {
            UpdateLastCreatedID();
        }

        try
        {
            // The data is built from the live HouseController state. DataStorage logs its own
            // write errors and does not throw them.
            HouseData houseData = HouseDataConverter.ToData(HouseController.Instance);
            AR.Logger.Log("House Data being saved at " + path);
            DataStorage.StoreObjectToFile(houseData, path);
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed saving house current state : " + e);
        }
    }

    /// <summary>
    /// Holds one pending path and saver, so a second save before the picture arrives overwrites
    /// both, and the first picture that arrives is the one saved.
    /// </summary>
    private void SavePicture(string path, GamePictureSaver gamePictureSaver, bool gameQuitting = false)
    {
        savePicturePath = path;
        this.gamePictureSaver = gamePictureSaver;
        // Removing the handler before adding it keeps exactly one subscription when a save starts
        // again before the picture arrives.
        gamePictureSaver.OnPictureReady -= HandleOnPictureReady;
        gamePictureSaver.OnPictureReady += HandleOnPictureReady;
        // On the Windows editor, TakePicture does nothing, so no picture is written and the
        // handler stays subscribed.
        gamePictureSaver.TakePicture(gameQuitting);
    }

    private void HandleOnPictureReady(Texture2D texture)
    {
        // Unsubscribing here makes the handler run once per request.
        gamePictureSaver.OnPictureReady -= HandleOnPictureReady;
        gamePictureSaver = null;

        // Scale down the texture
        texture = HomeDesigner.TextureScale.BilinearScale(texture, (int)(0.2f * texture.width), (int)(0.2f * texture.height));

        // The picture is scaled to a fifth of each side and written to the path from the latest
        // SavePicture call. For example, a 1920x813 crop becomes 384x162.
        DataStorage.StoreTextureToFile(texture.EncodeToPNG(), savePicturePath);
        // The texture that was just written is destroyed once its PNG bytes are stored.
        UnityEngine.Object.Destroy(texture);
        gamePictureSaver = null;
    }

    private bool IsFirstTimeSaved(string housePath)
    {
        // True while the content file does not exist yet.
        return !File.Exists(housePath);
    }

    private HouseData LoadDefaultHouse(int id)
    {
        AR.Logger.Log("Loading default house from Resources folder at : " + GetRelativeDefaultHouseSavingPath(id));

        HouseData houseData = null;

        // The "as" cast gives null for a missing resource or one that is not text, and in that
        // case no parsing is attempted.
        var fileContent = ResourcesManager.Instance.Load(GetRelativeDefaultHouseSavingPath(id)) as TextAsset;

        if (fileContent != null)
        {
            houseData = (HouseData) DataStorage.LoadObjectFromString(fileContent.ToString(), typeof(HouseData));
        }

        if (houseData != null)
        {
            // The default house takes the skin currently set in Blackboard, replacing the skin id
            // stored in the resource file.
            houseData.HouseSkinID = Blackboard.Instance.currentHouseSkinID;
        }
        return houseData;
    }
}
