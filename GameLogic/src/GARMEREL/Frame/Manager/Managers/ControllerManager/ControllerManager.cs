/*
 * Finds every ControllerBase subclass in its own assembly by reflection and creates one instance
 * of each during OnInit. Each instance is kept in a map keyed by type for lookup and in a list
 * that fixes the call order. Callers drive the controllers through InitControllers,
 * UpdateControllers, FixedUpdateControllers and DestroyControllers. The two update calls do
 * nothing until OnAfterInit has run, and again after OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GARMEREL.Frame.Common.RMTimer;
using GARMEREL.Frame.Manager.ManagerBase;

namespace GARMEREL.Frame.Manager.Managers.ControllerManager
{
    public class ControllerManager : ManagerBase.ManagerBase
    {
        private Dictionary<Type, ControllerBase> controllerMap;

        /// <summary>
        /// Keeps creation order, which is the order in which every loop below calls the
        /// controllers.
        /// </summary>
        private LinkedList<ControllerBase> controllerList;

        private bool isInited;

        public ControllerManager()
        {
            controllerMap = new Dictionary<Type, ControllerBase>();
            controllerList = new LinkedList<ControllerBase>();
        }

        #region 生命周期

        protected override void OnInit()
        {
            var types = CollectAllControllerClassType();
            foreach (var type in types)
            {
                // Each controller type needs a public parameterless constructor for
                // Activator.CreateInstance.
                var controller = (ControllerBase)Activator.CreateInstance(type);
                
                controllerMap.Add(type, controller);
                controllerList.AddLast(controller);
            }
        }

        protected override void OnAfterInit()
        {
            isInited = true;
        }


        public void InitControllers()
        {
            foreach (var controller in controllerList)
            {
                // Every controller receives the same timer that this manager holds; unlike the
                // update loops, this loop is not gated by isInited.
                controller.Init(timer);
            }
        }

        public void DestroyControllers()
        {
            foreach (var controller in controllerList)
            {
                controller.Destroy();
            }
        }

        public void UpdateControllers()
        {
            if (!isInited)
            {
                return;
            }

            foreach (var controller in controllerList)
            {
                controller.Update();
            }
        }

        public void FixedUpdateControllers()
        {
            if (!isInited)
            {
                return;
            }

            foreach (var controller in controllerList)
            {
                controller.FixedUpdate();
            }
        }

        private Type[] CollectAllControllerClassType()
        {
            List<Type> controllerClasses = new List<Type>();
            //获取所有的类型
            var types = GetType().Assembly.GetTypes();
            foreach (var type in types)
            {
                //如果是controllerBase就不处理
                if (type == typeof(ControllerBase))
                {
                    continue;
                }

                //如果是controllerBase的子类就添加
                if (typeof(ControllerBase).IsAssignableFrom(type))
                {
                    controllerClasses.Add(type);
                }
            }

            return controllerClasses.ToArray();
        }
        #endregion

        public T GetController<T>() where T : ControllerBase
        {
            // Lookup is by exact type, so asking for a base class of a registered controller
            // returns null.
            if (controllerMap.TryGetValue(typeof(T), out var controller))
            {
                return (T)controller;
            }

            return null;
        }

        protected override void OnDestroy()
        {
            // 销毁
            foreach (var controller in controllerList)
            {
                controller.Destroy();
            }

            // Cleared before the collections are dropped, so a later update call returns early
            // instead of touching a null list.
            isInited = false;

            controllerList.Clear();
            controllerList = null;

            controllerMap.Clear();
            controllerMap = null;
        }
    }
}
