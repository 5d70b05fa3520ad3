/*
 * Base for page scripts; PageManager creates one subclass instance per page, and Init stores the
 * PageHandle and the PageManager before calling OnInit, so overrides can already use both.
 */
namespace GARMEREL.Frame.Manager.Managers.PageManager.Page
{
    /// <summary>
    /// 页面脚本的基类
    /// </summary>
    public abstract class PageScriptBase
    {
        protected PageHandle handle;
        protected PageManager pageManager;


        public void Init(PageHandle pageHandle)
        {
            handle = pageHandle;
            pageManager = Global.GetManager<PageManager>();

            OnInit(pageHandle);
        }

        public virtual void OnInit(PageHandle pageHandle)
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnUpdate()
        {
        }
        
        public virtual void OnShow()
        {
        }
        
        public virtual void OnHide()
        {
        }

        protected void Close()
        {
            // Closing goes through the manager's queued unload, using this page's own id.
            pageManager.ClosePage(handle.Id);
        }
    }
}
