/*
 * Tracks one UI page: its config, script and id, the instantiated prefab, and a name-to-transform
 * map of its children. Load fetches the prefab from Resources synchronously, places the instance
 * under the PageManager UI root for its layer, and initializes the script before marking the page
 * loaded. Show, Hide and UnLoad then drive the script's lifecycle callbacks together with the
 * GameObject state.
 */
using System;
using System.Collections.Generic;
using GARMEREL.Frame.Manager.Managers.PageManager.Page;
using GARMEREL.Frame.Manager.Managers.PageManager.PageConfig;
using UnityEngine;

namespace GARMEREL.Frame.Manager.Managers.PageManager
{
    public class PageHandle
    {
        private bool isLoaded;
        private string path;
        private PageLayerType layerType;
        private PageConfigItem config;
        private PageScriptBase script;
        private int id;
        private GameObject go;
        private Action<int> loadedCallback;
        private Action unloadCallback;
        
        //缓存uguis
        private Dictionary<string,Transform> uiMap;

        public bool IsLoaded => isLoaded;
        public string Path => path;
        public PageLayerType LayerType => layerType;
        public PageConfigItem Config => config;
        public PageScriptBase Script => script;
        public int Id => id;
        public GameObject Go => go;

        public Dictionary<string, Transform> UIMap
        {
            get => uiMap;
            set => uiMap = value;
        }

        public PageHandle(PageConfigItem config, PageScriptBase script, int id)
        {
            this.config = config;
            this.script = script;
            this.path = config.path;
            this.layerType = config.layerType;
            this.id = id;
        }


        private void OnLoadSuccess(string path, UnityEngine.Object go)
        {
            // A missing prefab is logged and the handle stays unloaded, so the load callback is
            // not invoked.
            if (go == null)
            {
                Debug.LogError("[PageManager:Init] 找不到page预制件: " + path);
                return;
            }

            this.go = GameObject.Instantiate((GameObject) go);

            var uiRoot = Global.GetManager<PageManager>().UIRoot;
            // Placement depends on layerType, so pages of different layers end up under the UI
            // root according to their layer.
            PageUtils.AnchorPage(this.go, uiRoot, layerType);

            // Making it the last sibling draws it above earlier pages under the same parent.
            this.go.GetComponent<RectTransform>().SetAsLastSibling();
            uiMap = PageUtils.GenAllChildNameMap(this.go);
            
            // Runs after the child map exists, so Init can already use GetChild.
            script.Init(this);
            
            loadedCallback?.Invoke(id);

            // Set last, so Update skips the script until Init and the callback have run.
            isLoaded = true;
        }

        internal void Load(Action<int> loadSuccess)
        {
            loadedCallback = loadSuccess;
            // Resources.Load is synchronous, so the callback fires before Load returns.
            var go = Resources.Load(path);
            OnLoadSuccess(path,go);
        }

        internal void Show()
        {
            // Show and Hide check activeSelf, so OnShow and OnHide fire only when the state
            // actually changes.
            if(go.activeSelf)
            {
                return;
            }
            go.SetActive(true);
            script.OnShow();
            
        }

        internal void Hide()
        {
            if (!go.activeSelf)
            {
                return;
            }
            go.SetActive(false);
            script.OnHide();
        }

        internal void UnLoad()
        {
            // Cleared first so Update stops calling the script during teardown; OnDestroy runs
            // while the GameObject still exists.
            isLoaded = false;
            script.OnDestroy();
            MonoBehaviour.DestroyImmediate(go);

            unloadCallback?.Invoke();
        }

        internal void Update()
        {
            if (isLoaded)
            {
                script.OnUpdate();
            }
        }
        
        public Transform GetChild(string path)
        {
            if (!uiMap.TryGetValue(path, out var transform))
            {
                Debug.LogError("不存在此子ui:" + path);
                return null;
            }

            return transform;
        }

        /// <summary>
        /// Lookup uses the name keys that GenAllChildNameMap built. An unknown key logs an error
        /// and returns null; a known child without a T component returns whatever GetComponent
        /// gives.
        /// </summary>
        public T GetChild<T>(string path) where T : UnityEngine.Object
        {
            if (!uiMap.TryGetValue(path, out var transform))
            {
                Debug.LogError("不存在此子ui:" + path);
                return null;
            }

            return transform.GetComponent<T>();
        }
    }
}
