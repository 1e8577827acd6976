// Stand-in for the publisher SDK's game settings (not rebuilt): on/off settings kept in memory; every setting
// starts at its default, on.
using System.Collections.Generic;
using DRATEREX.Base.GameSettings.Core;

namespace DRATEREX.Base.GameSettings
{
    public class DPGameSettings
    {
        private static DPGameSettings s_instance;

        private readonly Dictionary<DPGameSettingsModuleType, bool> _states = new Dictionary<DPGameSettingsModuleType, bool>();

        public static DPGameSettings Instance
        {
            get { return s_instance ?? (s_instance = new DPGameSettings()); }
        }

        public bool GetModuleState(DPGameSettingsModuleType moduleType)
        {
            bool state;
            return !_states.TryGetValue(moduleType, out state) || state;
        }

        public void SetModuleState(DPGameSettingsModuleType moduleType, bool state)
        {
            _states[moduleType] = state;
        }
    }
}
