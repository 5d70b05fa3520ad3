/*
 * Opens and closes UI pages. Each open gets an integer id, reusing ids of closed pages first, and
 * becomes a series of steps queued on AsyncHandleManager under AsyncConst.PAGE_MANAGER: load the
 * page, optionally play its enter animation, then hide what lies beneath it. Closing shows the
 * pages beneath at once, then queues an optional exit animation and the unload. Pages are held in
 * pageList by id and in one stack per layer, and the stacks decide which pages are shown, hidden
 * or unloaded together.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GARMEREL.Frame.Common.Debugger;
using GARMEREL.Frame.Common.RMTimer;
using GARMEREL.Frame.Config;
using GARMEREL.Frame.Manager.ManagerBase;
using GARMEREL.Frame.Manager.Managers.AsyncHandleManager;
using GARMEREL.Frame.Manager.Managers.PageManager.Page;
using GARMEREL.Frame.Manager.Managers.PageManager.PageActions;
using GARMEREL.Frame.Manager.Managers.PageManager.PageConfig;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARMEREL.Frame.Manager.Managers.PageManager
{
    /// <summary>
    /// 页面管理器
    /// </summary>
    public sealed class PageManager : ManagerBase.ManagerBase
    {
        /// <summary>
        /// Indexed by page id; a closed page leaves a null slot until its id is handed out again.
        /// </summary>
        private List<PageHandle> pageList;

        /// <summary>
        /// The next id never used before. LoadPageHandle appends to pageList only when an id equals
        /// its length, so fresh ids must reach the list in the order they were handed out.
        /// </summary>
        private int nextCreateId;

        /// <summary>
        /// 申请过但是没有用到的id
        /// </summary>
        private Queue<int> unUsedId;

        /// <summary>
        /// 用于层级记录的栈
        /// </summary>
        private Dictionary<PageLayerType, Stack<PageHandle>> pageStacks;

        /// <summary>
        /// 页面配置
        /// </summary>
        private Dictionary<PageConst, PageConfigItem> pageConfigs;

        /// <summary>
        /// page类的完整名称对应的类型
        /// </summary>
        private Dictionary<string, Type> pageScripts;

        /// <summary>
        /// Canvas节点
        /// </summary>
        private GameObject canvasGo;

        /// <summary>
        /// UI根节点, 管理UI层级和摄像机的管理器
        /// </summary>
        private UIRoot uiRoot;

        /// <summary>
        /// 保存eventSystem
        /// </summary>
        private EventSystem eventSystem;


        public GameObject CanvasGo => canvasGo;

        public UIRoot UIRoot => uiRoot;

        public EventSystem EventSystem => eventSystem;

        public Camera UICamera => uiCamera;


        /// <summary>
        /// 保存UI相机
        /// </summary>
        private Camera uiCamera;

        /// <summary>
        /// Configs and page script types are collected here in the constructor, so
        /// InitConfig.Config must already be loaded when this manager is created.
        /// </summary>
        public PageManager()
        {
            // 初始化
            pageList = new List<PageHandle>();

            //待分配的队列
            unUsedId = new Queue<int>();

            //页面配置
            pageConfigs = GenPageConfigs();

            //收集页面,
            pageScripts = GenFullPathWithType();

            // Every layerType used by a config needs a stack here, or the stack lookup in LoadPage
            // throws.
            pageStacks = new Dictionary<PageLayerType, Stack<PageHandle>>();
            pageStacks.Add(PageLayerType.Normal, new Stack<PageHandle>());
            pageStacks.Add(PageLayerType.Fixed, new Stack<PageHandle>());
            pageStacks.Add(PageLayerType.Popup, new Stack<PageHandle>());
        }

        /// <summary>
        /// 生成页面配置列表
        /// </summary>
        /// <returns></returns>
        private Dictionary<PageConst, PageConfigItem> GenPageConfigs()
        {
            Dictionary<PageConst, PageConfigItem> pageConfigDic = new Dictionary<PageConst, PageConfigItem>();

            var configs = InitConfig.Config.pageConfig.items;
            foreach (var config in configs)
            {
                // Add throws on a repeated page name, so duplicate config entries stop
                // construction.
                pageConfigDic.Add(config.name, config);
            }

            return pageConfigDic;
        }

        /// <summary>
        /// Maps the full name of every PageScriptBase subclass in this manager's assembly to its
        /// type; scripts in other assemblies cannot be opened.
        /// </summary>
        public Dictionary<string, Type> GenFullPathWithType()
        {
            Dictionary<string, Type> pageScripts = new Dictionary<string, Type>();

            //收集所有继承自pagescriptbase的类
            Type[] types = GetType().Assembly.GetTypes();

            foreach (var type in types)
            {
                //如果是pagescriptBase类本身就不处理
                if (type != typeof(PageScriptBase))
                {
                    //是否是他的子类,如果是就收集
                    if (typeof(PageScriptBase).IsAssignableFrom(type))
                    {
                        pageScripts.Add(type.FullName, type);
                    }
                }
            }

            return pageScripts;
        }

        protected override void OnInit()
        {
            // Looks for an active object named Canvas; without one the method logs and returns,
            // leaving uiRoot, eventSystem and uiCamera null.
            canvasGo = GameObject.Find("Canvas");
            if (canvasGo == null)
            {
                RMDebug.LogError("Canvas不存在");
                return;
            }

            // Without a UIRoot on the canvas, the next line throws a NullReferenceException.
            uiRoot = canvasGo.GetComponent<UIRoot>();

            eventSystem = uiRoot.eventSystem;
            uiCamera = uiRoot.uiCamera;

            // 跳转场景不删除
            UnityEngine.Object.DontDestroyOnLoad(canvasGo);
            UnityEngine.Object.DontDestroyOnLoad(eventSystem.gameObject);
            UnityEngine.Object.DontDestroyOnLoad(uiRoot.uiCamera);
        }

        protected override void OnAfterInit()
        {
            // Page updates start with the timer's PageUpdate event only after OnAfterInit has run.
            timer.AddListener(TimerType.PageUpdate, Update);
        }


        /// <summary>
        /// 管理器更新
        /// </summary>
        /// <param name="deltaTime"></param>
        private void Update(float deltaTime)
        {
            foreach (var handle in pageList)
            {
                // Null slots belong to closed pages and are skipped.
                handle?.Update();
            }
        }

        protected override void OnDestroy()
        {
            // Teardown unloads every live page directly, without going through the stacks or the
            // async queue.
            foreach (var handle in pageList)
            {
                handle?.UnLoad();
            }

            pageList = null;
            unUsedId = null;
        }

        /// <summary>
        /// 获取一个页面id
        /// </summary>
        /// <returns></returns>
        private int GetUnUsedPageId()
        {
            // Released ids come back first, oldest first: with 0, 1 and 2 handed out and 1 closed,
            // the next open gets 1 and the one after that gets 3.
            int id;
            if (unUsedId.Count > 0)
            {
                id = unUsedId.Dequeue();
            }
            else
            {
                id = nextCreateId++;
            }

            return id;
        }

        /// <summary>
        /// 释放一个页面id
        /// </summary>
        private void ReleaseUnUsedPageId(int pageId)
        {
            unUsedId.Enqueue(pageId);
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        private int LoadPage(PageConfigItem config, Action<int> loadCallback)
        {
            // 加载页面
            int pageId = GetUnUsedPageId();

            // 寻找对应的页面脚本类型
            if (!pageScripts.TryGetValue(config.fullClassName, out var type))
            {
                RMDebug.LogError("没有配置页面:" + config.name + "的脚本");
                // The id was taken before the checks, so each refusal puts it back and returns -1.
                ReleaseUnUsedPageId(pageId);
                return -1;
            }

            // 预制件不存在: refused here, since a load handle that never finishes would hold the queue
            if (Resources.Load(config.path) == null)
            {
                RMDebug.LogError("[PageManager:Init] 找不到page预制件: " + config.path);
                ReleaseUnUsedPageId(pageId);
                return -1;
            }

            // 异步加载管理器
            var asyncHandlerMgr = Global.GetManager<AsyncHandleManager.AsyncHandleManager>();

            var stack = pageStacks[config.layerType];
            // 创建加载页面的句柄加入队列中
            var createPageHandle = new LoadPageHandle(type, config, pageId, loadCallback, stack,
                pageList);

            // Queued in this order because the load pushes the page: the enter animation step then
            // finds it on top of the stack, and the hide step skips it at index 0.
            asyncHandlerMgr.AddHandle_internal(AsyncConst.PAGE_MANAGER, createPageHandle);

            // 根据配置文件看是否需要播放进入动画

            if (config.useEnterAnim && InitConfig.Config.pageConfig.enterAnimName != "")
            {
                // An empty enterAnimName turns the animation off for every page, matching the
                // check in LoadPageHandle.OnLoaded.
                string animName = InitConfig.Config.pageConfig.enterAnimName;

                // 创建播放栈顶的页面动画的句柄
                var playTopAnimHandle = new PlayTopPageAnimHandler(stack, animName);
                asyncHandlerMgr.AddHandle_internal(AsyncConst.PAGE_MANAGER, playTopAnimHandle);
            }

            // 如果不是透明页面反之
            if (!config.isTransparentPage)
            {
                //隐藏之前所有的透明页面的
                var hideHandle = new HidePageHandler(stack);
                // A transparent page leaves what is beneath it visible, so only opaque pages queue
                // the hide step.
                asyncHandlerMgr.AddHandle_internal(AsyncConst.PAGE_MANAGER, hideHandle);
            }


            // The id is valid at once, but GetPage returns null until the load step has stored the
            // page: a fresh id is still beyond the end of the list, and a reused slot is still
            // null.
            return pageId;
        }

        /// <summary>
        /// 卸载页面
        /// </summary>
        /// <param name="id"></param>
        private void UnloadPage(int id, Action unloadCallback)
        {
            // An id out of range throws here, and an id whose slot is already null throws on the
            // next line.
            var handle = pageList[id];


            var stack = pageStacks[handle.LayerType];

            var asyncHandlerMgr = Global.GetManager<AsyncHandleManager.AsyncHandleManager>();


            // Showing happens at once, before the exit animation and the unload run. Walking down
            // past the closing page, transparent pages are shown and the walk stops after the
            // first opaque one: with D, C (transparent), B, A from the top, closing D shows C and
            // B but not A.
            var array = stack.ToArray();
            bool isFind = false;
            // 显示 它底下的页面
            foreach (var page in array)
            {
                if (page == handle)
                {
                    isFind = true;
                }
                else if (isFind)
                {
                    if (page.Config.isTransparentPage)
                    {
                        page.Show();
                    }
                    else
                    {
                        page.Show();
                        break;
                    }
                }
            }

            // 根据配置文件看是否需要播放退出动画
            if (handle.Config.useExitAnim && InitConfig.Config.pageConfig.exitAnimName != "")
            {
                // The exit step animates the closing page and every page above it, the same pages
                // the unload step will remove.
                var playExitAnimHandle = new PlayExitAnimHandler(handle, stack, InitConfig.Config.pageConfig.exitAnimName);
                asyncHandlerMgr.AddHandle_internal(AsyncConst.PAGE_MANAGER, playExitAnimHandle);
            }

            var unLoadHandle = new UnLoadPageHandle(id, pageList, pageStacks, ReleaseUnUsedPageId, unloadCallback);
            asyncHandlerMgr.AddHandle_internal(AsyncConst.PAGE_MANAGER, unLoadHandle);
        }

        /// <summary>
        /// 打开一个页面,注意 页面加载是异步的,所以需要在回调里使用获取页面脚本
        /// </summary>
        /// <param name="pageConst"></param>
        /// <param name="loadCallback">页面加载完成的回调</param>
        /// <returns></returns>
        public int OpenPage(PageConst pageConst, Action<int> loadCallback = null)
        {
            // The indexer throws KeyNotFoundException for a PageConst that has no config entry.
            var config = pageConfigs[pageConst];
            return LoadPage(config, loadCallback);
        }

        /// <summary>
        /// 获取页面脚本
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PageScriptBase GetPage(int id)
        {
            // Negative ids, such as the -1 from a refused open, and ids not yet in the list give
            // null.
            if (id < 0 || pageList.Count <= id)
                return null;
            return pageList[id]?.Script;
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        /// <param name="id"></param>
        /// <param name="unloadCallback"></param>
        public void ClosePage(int id, Action unloadCallback = null)
        {
            UnloadPage(id, unloadCallback);
        }
    }
}
