/*
 * Instance is created lazily and can be replaced through its setter. A view is looked up first in
 * the registered prefab list, then in the UI patch file through DataMgr. A found view is
 * instantiated under the named canvas and renamed, and a sub-UI is also registered with StageMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RennoTro
{
    // Builds the views of stages and list items from the resource list or the UI bundle, and keeps
    // each canvas behind the others while no stage on it is shown.
    public class BuildUI
    {
        private const int HIDDEN_SORT_ORDER = -999;

        private static BuildUI instance;

        /// <summary>
        /// Registered entries take precedence over the patch file, and registering a name again
        /// replaces the earlier prefab.
        /// </summary>
        private Dictionary<string, GameObject> dicUIPrefabs = new Dictionary<string, GameObject>();

        public static BuildUI Instance
        {
            get
            {
                // Created on first read, without locking; setting Instance to null makes the next
                // read create a fresh one.
                if (instance == null)
                {
                    instance = new BuildUI();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        public void AddToDicUIPrefabs(string prefabName, GameObject prefab)
        {
            dicUIPrefabs[prefabName] = prefab;
        }

        public GameObject LoadPrefabFromListOrAB(string prefabName, string scriptName, bool option = false)
        {
            GameObject prefab;
            // On a miss the lookup falls through to the UI patch file; the as cast turns a missing
            // or non-GameObject entry into null.
            if (dicUIPrefabs.TryGetValue(prefabName, out prefab))
            {
                return prefab;
            }
            return MonoSingleton<DataMgr>.instance.GetData(GameDefine.Name_OfPatchFile[(int)GameDefine.EnumPatchFile.UI], prefabName) as GameObject;
        }

        // Stage.Awake registers the new view while it is instantiated; a registered stage is left as it is.
        public void LoadAndAttachPrefab(string prefabName, string scriptName, bool isSubUI, string canvasName)
        {
            if (MonoSingleton<StageMgr>.instance.DicStageObj.ContainsKey(prefabName))
            {
                return;
            }
            GameObject prefab = LoadPrefabFromListOrAB(prefabName, scriptName);
            if (prefab == null)
            {
                CLog.LogError("BuildUI / no view " + prefabName);
                return;
            }
            Canvas canvas = GetCanvas(canvasName);
            // If no canvas is found, including for a null or empty canvasName, the view lands at
            // the scene root. worldPositionStays false keeps the prefab's layout relative to its
            // new parent.
            GameObject go = Object.Instantiate(prefab, canvas != null ? canvas.transform : null, false);
            // Instantiate adds a (Clone) suffix; resetting the name keeps the object findable by
            // prefabName.
            go.name = prefabName;
            if (isSubUI)
            {
                MonoSingleton<StageMgr>.instance.AddSubUIObj(prefabName, go);
            }
        }

        public Canvas CreateCanvas(string canvasName, RenderMode renderMode, Camera camera, int sortingOrder, CanvasScaler.ScaleMode scaleMode, Vector2 referenceResolution, CanvasScaler.ScreenMatchMode screenMatchMode, float matchWidthOrHeight)
        {
            GameObject go = new GameObject(canvasName);
            Canvas canvas = go.AddComponent<Canvas>();
            canvas.renderMode = renderMode;
            canvas.worldCamera = camera;
            canvas.sortingOrder = sortingOrder;
            CanvasScaler scaler = go.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = scaleMode;
            scaler.referenceResolution = referenceResolution;
            scaler.screenMatchMode = screenMatchMode;
            scaler.matchWidthOrHeight = matchWidthOrHeight;
            return canvas;
        }

        public Canvas GetCanvas(string canvasName)
        {
            // GameObject.Find sees only active objects, so an inactive canvas counts as missing.
            GameObject go = string.IsNullOrEmpty(canvasName) ? null : GameObject.Find(canvasName);
            return go != null ? go.GetComponent<Canvas>() : null;
        }

        public void SetCanvasSortOder(string stageName, bool isClosing = false)
        {
            string canvasName = UIBUilderInfo.GetCanvasNameOfStage(stageName);
            Canvas canvas = GetCanvas(canvasName);
            if (canvas == null)
            {
                return;
            }
            bool isShown = canvas.GetComponentsInChildren<Stage>().Length > 0;
            // Only active Stage children are counted. Example: isClosing true with no active Stage
            // left gives -999. isClosing false, or a Stage still shown, restores the order
            // UIBUilderInfo gives for that canvas name.
            canvas.sortingOrder = isClosing && !isShown ? HIDDEN_SORT_ORDER : UIBUilderInfo.GetCanvasSortOrderFromName(canvasName);
        }
    }
}
