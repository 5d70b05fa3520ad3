/*
 * Base class for controllers that are driven from outside. Init stores the shared Timer and then
 * calls OnInit. Destroy, Update and FixedUpdate each forward to an empty virtual hook that
 * subclasses override.
 */
using GARMEREL.Frame.Common.Debugger;
using GARMEREL.Frame.Common.RMTimer;

namespace GARMEREL.Frame.Manager.Managers.ControllerManager
{
    public abstract class ControllerBase
    {
        protected Timer timer;

        public void Init(Timer timer)
        {
            // Set before OnInit runs, so an override of OnInit can already use the timer.
            this.timer = timer;
            RMDebug.Log(this, "初始化");
            OnInit();
        }

        public virtual void OnInit()
        {
        }

        public void Destroy()
        {
            RMDebug.Log(this, "销毁");
            OnDestroy();
        }

        public virtual void OnDestroy()
        {
        }

        public void Update()
        {
            OnUpdate();
        }

        public virtual void OnUpdate()
        {
        }

        public void FixedUpdate()
        {
            OnFixedUpdate();
        }

        public virtual void OnFixedUpdate()
        {
        }
    }
}
