using GARMEREL.Frame.Common.RMTimer;

namespace GARMEREL.Frame.Manager.ManagerBase
{
    /// <summary>
    /// 管理器基类; ManagerCollection hands each manager its timer, then runs OnInit and, once every
    /// manager is initialised, OnAfterInit.
    /// </summary>
    public abstract class ManagerBase
    {
        protected Timer timer;

        protected abstract void OnInit();

        protected abstract void OnAfterInit();

        protected abstract void OnDestroy();

        public void Init(Timer timer)
        {
            this.timer = timer;
            OnInit();
        }

        public void AfterInit()
        {
            OnAfterInit();
        }

        public void Destroy()
        {
            OnDestroy();
        }
    }
}
