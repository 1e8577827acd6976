using System;
using System.Collections.Generic;

/// <summary>
/// Maps each phonic to the id of its sound clip in a SoundPlayer: "SO_Spell@Phonic_" followed by
/// the phonic (the text after the last underscore of the enum name), e.g. Phonic_sh gives
/// "SO_Spell@Phonic_sh". The names are built once, on first use.
/// </summary>
public class PhonicHelper
{
    private const string SoundPrefix = "SO_Spell@Phonic_";

    private static PhonicHelper _instance;

    private readonly Dictionary<PhonicEnum, string> _soundNames = new Dictionary<PhonicEnum, string>();

    public static PhonicHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PhonicHelper();
            }
            return _instance;
        }
    }

    private PhonicHelper()
    {
        foreach (PhonicEnum phonic in Enum.GetValues(typeof(PhonicEnum)))
        {
            string name = phonic.ToString();
            int lastIndex = name.LastIndexOf('_') + 1;
            _soundNames[phonic] = SoundPrefix + name.Substring(lastIndex);
        }
    }

    /// <summary>
    /// Default has no clip and gives an empty id, which a SoundPlayer does not find.
    /// </summary>
    public string GetSoundNameByPhonicEnum(PhonicEnum phonic)
    {
        if (phonic == PhonicEnum.Default)
        {
            return string.Empty;
        }

        string soundName;
        return _soundNames.TryGetValue(phonic, out soundName) ? soundName : string.Empty;
    }
}
