/*
 * Editor asset that holds the page list and the shared enter and exit animation names, which
 * PageManager reads through InitConfig; an empty animation name means no page plays that
 * animation.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GARMEREL.Frame.Manager.Managers.PageManager.PageConfig
{
    [CreateAssetMenu(fileName = "page_config", menuName = "GARMEREL/Create Page Config", order = 1)]
    public class PageConfigAsset : ScriptableObject
    {
        [HideInInspector]
        /// <summary>
        /// 生成cs文件的位置
        /// </summary>
        public string generateCsharpPath;

        public string enterAnimName = "";
        public string exitAnimName = "";

        public string[] pageConst;

        public PageConfigItem[] items;
    }

    [Serializable]
    /// <summary>
    /// 页面的配置
    /// </summary>
    public class PageConfigItem
    {
        public string path;

        /// <summary>
        /// Used as the key of PageManager's config map, so each name may appear only once.
        /// </summary>
        public PageConst name;
        public bool useEnterAnim;
        public bool useExitAnim;

        /// <summary>
        /// Must match the Type.FullName of a PageScriptBase subclass, or opening the page fails.
        /// </summary>
        public string fullClassName;

        /// <summary>
        /// 是否是透明页面,
        /// 如果页面是打开并且是透明的,
        /// 那么该页面下层的页面也会被显示
        /// </summary>
        public bool isTransparentPage;

        /// <summary>
        /// 页面层级
        /// </summary>
        public PageLayerType layerType;
    }
}
