/*
 * Loads localized entries for one language at a time. The saved language index comes from the game
 * config. The manager then reads a JSON list of available languages, and then the chosen
 * language's JSON file, into an id-keyed map that GetValue and GetItem serve. ChangeLanguage
 * checks the index, saves it to the config, reloads the map and asks every registered binder to
 * refresh; binders add and remove themselves through Binders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using GARMEREL.Frame.Common.Debugger;
using GARMEREL.Frame.Manager.ManagerBase;
using UnityEngine;

namespace GARMEREL.Frame.Manager.Managers
{
    public class LanguageIndex
    {
        public string languageName;
        public string languagePath;
    }
    
    public class LanguageItem
    {
        public int id;
        public LanguageItemType valueType;
        public string value;
    }

    
    public class MultiLanguageManager:ManagerBase.ManagerBase
    {
        /// <summary>
        /// Order follows language_index.json; languageIndex and the config value are positions in
        /// this list.
        /// </summary>
        private List<LanguageIndex> languageIndices;
        private int languageIndex;
        /// <summary>
        /// Kept across language switches; on a reload, entries are updated in place rather than
        /// replaced.
        /// </summary>
        private Dictionary<int, LanguageItem> languageMap = new Dictionary<int, LanguageItem>();
        private List<MultiLanguageBinder> binders=new List<MultiLanguageBinder>();

        public List<MultiLanguageBinder> Binders => binders;
        public int LanguageIndex => languageIndex;


        protected override void OnInit()
        {
        }

        protected override void OnAfterInit()
        {
            //读取配置记录上一次读取的语言
            //记录名字 数据
            languageIndex = Global.ConfigManager.GameConfig.language;
            // The language list must load before the map, because LoadLanguageMap reads the path
            // at languageIndex.
            LoadLanguageIndices();
            LoadLanguageMap();
            LoadedLog();
        }

        private void LoadLanguageIndices()
        {
            var outputFolder = GARMEREL.Frame.Config.InitConfig.Config.excelExportConfig.languageExportDir;
            string indicePath=Path.Combine(outputFolder,"language_index.json");
            var jsonStr=Global.ResourceManager.LoadAsset<TextAsset>(indicePath).text;
            languageIndices = JsonMapper.ToObject<List<LanguageIndex>>(jsonStr);
        }
        
        void LoadLanguageMap()
        {
            // A saved index outside the list makes this indexer throw.
            var path = languageIndices[languageIndex].languagePath;
            var jsonstr = Global.ResourceManager.LoadAsset<TextAsset>(path).text;
            var languages = JsonMapper.ToObject<List<LanguageItem>>(jsonstr);
            foreach (var item in languages)
            {
                // On first load each item is added. On a reload, the existing object keeps its id
                // and valueType and only its value changes, so references held elsewhere see the
                // new text. Ids missing from the new file keep the previous language's value.
                if (!languageMap.TryGetValue(item.id, out var value))
                {
                    languageMap.Add(item.id,item);
                    value = item;
                }
                else
                {
                    value.value = item.value;
                }
                // Turns a literal backslash followed by n into a newline character, so text stored
                // as Line1\nLine2 with a visible backslash shows on two lines.
                value.value = value.value.Replace("\\n", "\n");//把文本中的转译符号换回来;
            }
        }

        private void LoadedLog()
        {
            var log = new StringBuilder();
            // Reads the name through the config value, which equals languageIndex right after
            // loading.
            log.AppendLine($"[MultiLanguage]当前语言:"+GetLanguageName(Global.ConfigManager.GameConfig.language));
            foreach (var item in languageIndices)
            {
                log.AppendLine($"找到语言包：{item.languageName}[{item.languagePath}]");
            }
            RMDebug.Log(log.ToString());
        }

        protected override void OnDestroy()
        {
        }

        /// <summary>
        /// Index对应LanguageIndex中的下标
        /// </summary>
        public void ChangeLanguage(int index)
        {
            // With no languages listed, the call does nothing and logs nothing.
            if (languageIndices.Count == 0)
            {
                return;
            }
            
            // An out-of-range index is logged and ignored, and the current language stays loaded.
            if (index < 0 || index >= languageIndices.Count)
            {
                RMDebug.LogError($"不存在这一语言 id:{index}");
                return;
            }

            languageIndex = index;
            Global.ConfigManager.GameConfig.language = index;
            LoadLanguageMap();
            // Binders refresh only after the map holds the new values.
            foreach (var item in binders)
            {
                item.RefreshLanguage();
            }
        }

        public string GetLanguageName(int index)
        {
            // Throws for an index outside the language list; no range check is made here.
            return languageIndices[index].languageName;
        }
        
        public int GetLanguageCount()
        {
            return languageIndices.Count;
        }
        
        public string GetCurrentLanguageName()
        {
            return languageIndices[languageIndex].languageName;
        }

        public string GetValue(int id)
        {
            var item = GetItem(id);
            if (item == null)
            {
                // A missing id, already logged by GetItem, gives empty text instead of null.
                return "";
            }
            return item.value;
        }

        public LanguageItem GetItem(int id)
        {
            if (!languageMap.TryGetValue(id,out var item))
            {
                RMDebug.LogError($"获取多语言失败：{id}");
                return null;
            }
            return item;
        }
    }
}
