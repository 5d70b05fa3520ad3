/*
 * Queued step that creates a page. It builds the page script and its PageHandle, pushes the handle
 * onto its layer stack, stores it in the page list under its id and starts the UI load. The step
 * stays in RUN until that load calls back, and only then finishes.
 */
using System;
using System.Collections.Generic;
using GARMEREL.Frame.Config;
using GARMEREL.Frame.Manager.Managers.AsyncHandleManager;
using GARMEREL.Frame.Manager.Managers.PageManager.Page;
using GARMEREL.Frame.Manager.Managers.PageManager.PageConfig;

namespace GARMEREL.Frame.Manager.Managers.PageManager.PageActions
{
    public class LoadPageHandle : AsyncHandleBase
    {
        private Type pageType;
        private PageConfigItem config;
        private int id;
        private Action<int> loadCallback;
        private Stack<PageHandle> stack;
        private List<PageHandle> pageList;
        private PageHandle currentPage;

        public LoadPageHandle(Type pageType, PageConfigItem config, int id, Action<int> loadCallback,
            Stack<PageHandle> stack, List<PageHandle> pageList)
        {
            this.pageType = pageType;
            this.config = config;
            this.id = id;
            this.loadCallback = loadCallback;
            this.stack = stack;
            this.pageList = pageList;
        }

        public override void OnStart()
        {
            // 创建页面对象
            var script = (PageScriptBase)Activator.CreateInstance(pageType);

            // 页面handle
            currentPage = new PageHandle(config, script, id);

            //入栈
            stack.Push(currentPage);

            //添加
            if (id == pageList.Count)
            {
                pageList.Add(currentPage);
            }
            else
            {
                pageList[id] = currentPage;
            }


            // 加载回调
            if (loadCallback != null)
            {
                // Combining the delegates keeps the caller's callback first, so it runs before
                // OnLoaded finishes this step.
                loadCallback += OnLoaded;
            }
            else
            {
                loadCallback = OnLoaded;
            }

            // 页面加载ui
            currentPage.Load(loadCallback);
        }

        /// <summary>
        /// 加载UI完成
        /// </summary>
        /// <param name="pageId"></param>
        private void OnLoaded(int pageId)
        {
            // 当前在进行进入动画
            if (config.useEnterAnim && InitConfig.Config.pageConfig.enterAnimName != "")
            {
                //  等待动画播放完毕再设为active
                currentPage.Go.SetActive(false);
            }

            FinishLoad();
        }

        private void FinishLoad()
        {
            Finish();
        }
    }
}
