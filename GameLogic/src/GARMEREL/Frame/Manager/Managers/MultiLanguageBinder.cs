/*
 * Binds localized text and sprites to UI components. Each BindItem pairs a component with a
 * LanguageContent id, and Refresh pulls the current value from MultiLanguageManager and writes it
 * to the component. A MultiLanguageBinder registers itself with the manager so a language change
 * refreshes it. At runtime it can retarget an entry or change its format arguments by a string key
 * that is hashed into its lookup maps.
 */
using System;
using System.Collections.Generic;
using GARMEREL.Frame.Common.Debugger;
using RM.Plugins;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARMEREL.Frame.Manager.Managers
{
    [Serializable]
    public class BindItem<T> where T:Component
    {
        public T target;
        public LanguageContent content;
        public bool expand;

        public void Refresh()
        {
            // The branch depends only on the generic type, so only TextMeshProUGUI, Image and
            // SpriteRenderer bindings change anything; any other T leaves the target untouched.
            if (typeof(T) == typeof(TextMeshProUGUI))
            {
                string value;
                // Formatting applies only when useIndex is set and parameters exist; for example,
                // a value "Lv {0}" with param ["3"] gives "Lv 3".
                if (content.useIndex &&content.param.Length != 0)
                {
                    value= string.Format(Global.MultiLanguageManager.GetValue(content.id), content.param);
                }
                else
                {
                    value= Global.MultiLanguageManager.GetValue(content.id);
                }
                (target as TextMeshProUGUI).text = value;
            }
            
            else if (typeof(T) == typeof(Image))
            {
                var item = Global.MultiLanguageManager.GetItem(content.id);
                // A missing id has already been logged by GetItem, so this just leaves the current
                // sprite in place.
                if (item == null)
                {
                    return;
                }

                // Sprite bindings need an entry whose valueType is Sprite, because its value is
                // loaded as a Texture2D asset path; any other entry is logged with the object name
                // and skipped.
                if (item.valueType != LanguageItemType.Sprite)
                {
                    RMDebug.LogError($"多语言绑定类型错误 GameObject:{target.gameObject.name} id:{item.id}");
                    return;
                }
                (target as Image).sprite =Global.ResourceManager.LoadAsset<Texture2D>(item.value).ToSprite();
            }
            else if (typeof(T) == typeof(SpriteRenderer))
            {
                var item = Global.MultiLanguageManager.GetItem(content.id);
                if (item == null)
                {
                    return;
                }

                if (item.valueType != LanguageItemType.Sprite)
                {
                    RMDebug.LogError($"多语言绑定类型错误 GameObject:{target.gameObject.name} id:{item.id}");
                    return;
                }

                (target as SpriteRenderer).sprite = Global.ResourceManager.LoadAsset<Texture2D>(item.value).ToSprite();
            }
        }
    }
    
    [Serializable]
    public class LanguageContent
    {
        public int id;
        public bool useIndex;
        public string index;
        public string[] param;
    }
    
    

    public partial class MultiLanguageBinder : MonoBehaviour
    {
        public List<BindItem<TextMeshProUGUI>> uguis = new List<BindItem<TextMeshProUGUI>>();
        public List<BindItem<Image>> images = new List<BindItem<Image>>();
        public List<BindItem<SpriteRenderer>> spriteRenders = new List<BindItem<SpriteRenderer>>();
        
        /// <summary>
        /// Both maps are keyed by the ToHash of the same index string, so ChangeLanguageId and
        /// SetFormatParam need that key in each map, or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<uint,LanguageContent> indexMap = new Dictionary<uint, LanguageContent>();
        private Dictionary<uint, Action> refreshMap = new Dictionary<uint, Action>();

        private void Awake()
        {
            // Fills the components before registering, so the binder shows the current language at
            // once, and later ChangeLanguage calls refresh it again.
            RefreshLanguage();
            Global.MultiLanguageManager.Binders.Add(this);
        }

        private void OnDestroy()
        {
            // Unregisters so the manager's refresh loop stops reaching this binder once it is
            // destroyed.
            Global.MultiLanguageManager.Binders.Remove(this);
        }

        public void ChangeLanguageId(string index,int id)
        {
            var hash = index.ToHash();
            // The LanguageContent is changed in place, and the stored refresh action then
            // reapplies it immediately.
            indexMap[hash].id = id;
            refreshMap[hash]();
        }

        public void SetFormatParam(string index, string[] param)
        {
            var hash = index.ToHash();
            indexMap[hash].param = param;
            refreshMap[hash]();
        }
    }
}
