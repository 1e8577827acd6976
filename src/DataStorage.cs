/*
 * Saves any object to a pretty-printed JSON file through one shared FullSerializer serializer, and
 * loads it back from a file or from a JSON string. It also writes and reads encoded texture bytes
 * and deletes files and folders. Loading runs in two steps: the text is parsed into fsData, then
 * that data is deserialized into the requested type. Every public method catches exceptions and
 * only logs a warning, so callers see a failed load as a null result and a failed save as no error
 * at all.
 */
using UnityEngine;

using System.IO;
using System;

using FullSerializer;

public class DataStorage
{
    /// <summary>
    /// Shared by StoreObjectToFile and LoadObjectFromJSONData, so saving and loading use the same
    /// serializer instance.
    /// </summary>
    private static readonly fsSerializer _serializer = new fsSerializer();
    protected static string _saveDataLocation = Application.persistentDataPath;

// ======================================================================================================================
// Saving
// ======================================================================================================================

    public static void StoreObjectToFile(object objToStore, string storageLocation)
    {
        try
        {
            fsData data;
            // The runtime type is passed instead of object, so the fields of the concrete class
            // are written. AssertSuccessWithoutWarnings throws on a failure and also on any
            // warning, which sends both to the catch before any file is written.
            _serializer.TrySerialize(objToStore.GetType(), objToStore, out data).AssertSuccessWithoutWarnings();
            // Creates any missing parent folders first, so the first save into a new house folder
            // can succeed.
            Directory.CreateDirectory(Path.GetDirectoryName(storageLocation));
            File.WriteAllText(storageLocation, fsJsonPrinter.PrettyJson(data));
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed saving JSON file: \n" + e.Message + "\n" + e.StackTrace);
        }
    }

    /// <summary>
    /// Writes bytes that are already encoded (callers pass PNG or JPG data) exactly as given,
    /// creating the folder first. Errors are only logged.
    /// </summary>
    public static void StoreTextureToFile(byte[] texture, string storageLocation)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(storageLocation));
            File.WriteAllBytes(storageLocation, texture);
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed saving texture file: \n" + e.Message + "\n" + e.StackTrace);
        }
    }

    public static Texture2D LoadTexture(string storageLocation)
    {
        Texture2D texture = null;

        try
        {
            var texturePngToBytes = File.ReadAllBytes(storageLocation);
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
            // Passing true frees the CPU-side copy after upload.
            texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            texture.LoadImage(texturePngToBytes, true);
            // The "ar" prefix followed by the file name is what ClotheData.SetTexture checks to
            // reuse an existing stored id instead of saving a copy. For example, ".../abc.jpg"
            // gives the name "arabc".
            texture.name = "ar" + Path.GetFileNameWithoutExtension(storageLocation);

        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed loading texture file: \n" + e.Message + "\n" + e.StackTrace);
        }

        // Null when an exception happened before the Texture2D was created, for example when the
        // file is missing.
        return texture;
    }

// ======================================================================================================================
// Loading
// ======================================================================================================================

    public static object LoadObjectFromFile(string storageLocation, Type objectType)
    {
        object objectToReturn = null;

        // A failed parse gives null here. That null is passed on, and any exception it causes
        // during deserialization is caught in LoadObjectFromJSONData.
        fsData loadedJSONData = LoadJSONDataFromFile(storageLocation);
        // The success flag is ignored, so callers must detect failure by checking the result for
        // null.
        LoadObjectFromJSONData(loadedJSONData, objectType, out objectToReturn);

        return objectToReturn;
    }

    public static object LoadObjectFromString(string json, Type objectType)
    {
        object objectToReturn = null;
        fsData loadedJSONData = LoadJSONDataFromString(json);
        LoadObjectFromJSONData(loadedJSONData, objectType, out objectToReturn);

        return objectToReturn;
    }

    private static fsData LoadJSONDataFromFile(string storageLocation)
    {
        fsData json = null;

        try
        {
            string cryptedJsonData = File.ReadAllText(storageLocation);
            // Any exception while reading or parsing is logged below, and null is returned.
            json = fsJsonParser.Parse(cryptedJsonData);
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed loading JSON data: " + e);
        }

        return json;
    }

    private static fsData LoadJSONDataFromString(string jsonString)
    {
        fsData json = null;

        try
        {
            json = fsJsonParser.Parse(jsonString);
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed loading JSON data: " + e);
        }

        return json;
    }

    private static bool LoadObjectFromJSONData(fsData jsonData, Type objectType, out object returnedObject)
    {
        bool returnState = true;
        // Assigned before the try because an out parameter must be set on every path, including
        // the catch.
        returnedObject = null;

        try
        {
            // Because the ref value starts as null, the serializer creates a new instance of
            // objectType. A warning during deserialization counts as a failure here too.
            _serializer.TryDeserialize(jsonData, objectType, ref returnedObject).AssertSuccessWithoutWarnings();
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("File loading error: " + e);
            returnState = false;
        }

        return returnState;
    }

// ======================================================================================================================
// Deleting
// ======================================================================================================================

    public static void DeleteFile(string storageLocation)
    {
        try
        {
            // File.Delete does not throw when the file is already absent, so deleting twice is
            // harmless.
            File.Delete(storageLocation);
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed to delete file at : " + storageLocation + "\n" + e);
        }
    }

    public static void DeleteFolder(string storageLocation)
    {
        try
        {
            // The recursive delete removes all of the folder's contents. A folder that does not
            // exist throws, and that exception is only logged.
            Directory.Delete(storageLocation, true);
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed to delete directory at : " + storageLocation + "\n" + e);
        }
    }
}
