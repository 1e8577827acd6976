// Part of the engine stand-in (Unity is not rebuilt): layer masks, over a fixed table of layer names
// (Unity's built-in layers plus every layer name the game's code uses).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Index = layer number. Unity's built-in layers first (0-5), then the game's own layers.
        private static readonly string[] s_layerNames =
        {
            "Default",              // 0
            "TransparentFX",        // 1
            "Ignore Raycast",       // 2
            "",                     // 3
            "Water",                // 4
            "UI",                   // 5
            "",                     // 6
            "",                     // 7
            "OnTop",                // 8
            "PureInteractable",     // 9
            "Interactable",         // 10
            "Collision",            // 11
            "Room",                 // 12
            "GridDragPlane",        // 13
            "SmallObjectHandler",   // 14
            "AnimalBody",           // 15
            "LiquidContainer",      // 16
            "Cleanable",            // 17
            "Character",            // 18
            "CharacterBackground",  // 19
            "", "", "", "", "", "", "", "", "", "", "", ""
        };

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            for (int i = 0; i < s_layerNames.Length; i++)
            {
                if (s_layerNames[i] == layerName)
                    return i;
            }
            return -1;
        }
    }
}
