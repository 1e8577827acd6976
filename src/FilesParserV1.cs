/*
 * Recognises saved games written in format version 1 by reading the "version" entry from
 * savedGames/version.json under persistent data, which is the same file that SaverManager writes.
 * A missing file, a missing key, a different number or any read error all give false. The upgrade
 * step for this version does nothing.
 */
using FullSerializer;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FilesParserV1 : FilesParserBase
{
    private static string filesLocation = Application.persistentDataPath + "/savedGames";
    private static string versionFileLocation = filesLocation + "/version.json";

    public override int VersionNo
    {
        get { return 1; }
    }

    public override bool DoesFilesUseThisParser()
    {
        bool state = false;

        if (File.Exists(versionFileLocation))
        {
            try
            {
                // Any exception raised while reading or looking up the version, including one from
                // a null dictionary, ends in the catch below and leaves the result false.
                Dictionary<string, fsData> dic = JSONDictionnary.GetJsonDic(versionFileLocation);
                fsData f = null;
                if (dic.TryGetValue("version", out f))
                {
                    if (f.AsInt64 == VersionNo)
                    {
                        state = true;
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Failed loading version file data: " + e);
            }
        }

        return state;
    }

    public override void UpdatePreviousVersion()
    {}
}
