using System;
using GARMEREL.Frame.Manager.Managers.PageManager.PageConfig;
using UnityEngine;

namespace GARMEREL.Frame.Config
{
    /// <summary>
    /// 框架启动配置, loaded once from the settings asset "init_config".
    /// </summary>
    public class InitConfig : ScriptableObject
    {
        private static InitConfig config;

        public static InitConfig Config
        {
            get
            {
                if (config == null)
                {
                    config = Resources.Load<InitConfig>("init_config");
                }
                return config;
            }
        }

        public PageConfigAsset pageConfig;

        /// <summary>
        /// 同时播放的音效上限
        /// </summary>
        public int maxAfxCount;

        public ExcelExportConfig excelExportConfig;

        /// <summary>
        /// Seconds an unreferenced resource waits before it is released.
        /// </summary>
        public float delayTimeOfUnloadResource;
    }

    /// <summary>
    /// 导表输出目录
    /// </summary>
    [Serializable]
    public class ExcelExportConfig
    {
        public string binaryExportDir;
        public string languageExportDir;
    }
}
