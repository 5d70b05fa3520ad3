using System;
using System.Collections.Generic;
using GARMEREL.Frame.Common.RMTimer;

namespace GARMEREL.Frame.Manager.ManagerBase
{
    /// <summary>
    /// 管理器集合: one instance of each manager, kept in the order they initialise in.
    /// </summary>
    public class ManagerCollection
    {
        private List<ManagerBase> managers = new List<ManagerBase>();
        private Dictionary<Type, ManagerBase> managerMap = new Dictionary<Type, ManagerBase>();

        /// <summary>
        /// Resources come before config and config before languages, since each OnInit loads
        /// through the ones before it; PageManager's constructor reads InitConfig.
        /// </summary>
        public static ManagerCollection Create()
        {
            var collection = new ManagerCollection();
            collection.Add(new Managers.AsyncHandleManager.AsyncHandleManager());
            collection.Add(new Managers.AnimationManager.AnimationManager());
            collection.Add(new Managers.ResourceManager.ResourceManager());
            collection.Add(new Managers.ConfigManager.ConfigManager());
            collection.Add(new Managers.MultiLanguageManager());
            collection.Add(new Managers.AudioManager.AudioManager());
            collection.Add(new Managers.PageManager.PageManager());
            collection.Add(new Managers.ControllerManager.ControllerManager());
            return collection;
        }

        private void Add(ManagerBase manager)
        {
            managers.Add(manager);
            managerMap.Add(manager.GetType(), manager);
        }

        public void Init(Timer timer)
        {
            foreach (var manager in managers)
            {
                manager.Init(timer);
            }

            foreach (var manager in managers)
            {
                manager.AfterInit();
            }
        }

        public T GetManager<T>() where T : ManagerBase
        {
            managerMap.TryGetValue(typeof(T), out var manager);
            return manager as T;
        }

        /// <summary>
        /// 逆序卸载, so a manager is destroyed before the ones it uses.
        /// </summary>
        public void OnDestroy()
        {
            for (int i = managers.Count - 1; i >= 0; i--)
            {
                managers[i].Destroy();
            }
            managers.Clear();
            managerMap.Clear();
        }
    }
}
