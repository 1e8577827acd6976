using System;
using UnityEngine;

namespace ARJSON
{
    static internal class JSONLogger
    {
        static public void Log(string str)
        {
#if UNITY_EDITOR
            Debug.Log(DateTime.Now + "  " + str);
#endif
        }

        static public void Error(string str)
        {
#if UNITY_EDITOR
            Debug.LogError(DateTime.Now + "  " + str);
#endif
        }
    }
}
