/*
 * Static registry that maps string keys, which UIBuilder.Awake fills with type names, to builder
 * components. It also holds a global frame-rate switch.
 */
using RennoTro;
using System.Collections.Generic;
using UnityEngine;

namespace RennoTro
{
    public class UIBuilderMgr
    {

        public static Dictionary<string, UIBuilder> DicUIBuilders = new Dictionary<string, UIBuilder>();

        public static void AddUIBuilder(string key, UIBuilder builder)
        {
            // A second builder under the same key is ignored and the first one stays.
            if (DicUIBuilders.ContainsKey(key) == false)
            {
                DicUIBuilders.Add(key, builder);
            }
        }

        public static UIBuilder GetUIBuilder(string key)
        {
            if (DicUIBuilders.ContainsKey(key) == true)
            {
                return DicUIBuilders[key];
            }

            return null;
        }

        public static T GetUIBuilder<T>(string key) where T : UIBuilder
        {
            // Returns null both for a missing key and for a builder of another type.
            return GetUIBuilder(key) as T;
        }

        public static void SetActive(string key, bool active)
        {
            if (DicUIBuilders.ContainsKey(key) == true)
            {
                // Toggles only the component's enabled flag. The GameObject stays active.
                DicUIBuilders[key].enabled = active;
            }
            else
            {
                CLog.LogWarning("UIBuilderMgr.SetActive / Can't find " + key);
            }
        }

        #region UI Optimization
        /// <summary>
        /// true turns off vSync and caps the frame rate at 30; false syncs to every vertical blank
        /// with a target of 60.
        /// </summary>
        public static void SetOptimization(bool state)
        {
            if (state == true)
            {
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 30;
            }
            else
            {
                QualitySettings.vSyncCount = 1;
                Application.targetFrameRate = 60;
            }
        }
        #endregion
    }
}
