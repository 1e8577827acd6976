/*
 * Reads a JSON file whose top level is an object into a dictionary from key to fsData, and writes
 * such a dictionary back as pretty-printed JSON. On reading, any failure is logged and null is
 * returned, including a top level that is not an object. Errors while saving are not caught here.
 */
using FullSerializer;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class JSONDictionnary
{
    public static Dictionary<string, fsData> GetJsonDic(string path)
    {
        Dictionary<string, fsData> dic = null;
        try
        {
            string cryptedJsonData = File.ReadAllText(path);

            fsData json = fsJsonParser.Parse(cryptedJsonData);
            dic = json.AsDictionary;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Failed loading json dictionary : " + e);
        }
        return dic;
    }

    public static void SaveDictionary(Dictionary<string, fsData> dic, string path)
    {
        fsData data = new fsData(dic);
        // Creates the parent folder so that the first save of a new file can succeed.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, fsJsonPrinter.PrettyJson(data));
    }
}
