using System.Collections.Generic;
using RM.Plugins;
using UnityEngine;

namespace GARMEREL.Frame.Manager.Managers
{
    public partial class MultiLanguageBinder
    {
        /// <summary>
        /// Redraws every binding in the current language, and maps each binding that uses an
        /// index by the index's hash, for ChangeLanguageId and SetFormatParam.
        /// </summary>
        public void RefreshLanguage()
        {
            Refresh(uguis);
            Refresh(images);
            Refresh(spriteRenders);
        }

        private void Refresh<T>(List<BindItem<T>> items) where T : Component
        {
            foreach (var item in items)
            {
                if (item.content.useIndex)
                {
                    var hash = item.content.index.ToHash();
                    indexMap[hash] = item.content;
                    refreshMap[hash] = item.Refresh;
                }
                item.Refresh();
            }
        }
    }
}
