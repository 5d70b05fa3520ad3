/*
 * Wraps a concrete game in the framework lifecycle. AppMain creates a subclass by reflection and,
 * after initializing the managers, calls _Start. _Start hooks _Update and _FixedUpdate onto the
 * timer and sets up controllers before the subclass Start runs. _Exit undoes these steps in
 * reverse before the subclass Exit runs.
 */
using GARMEREL.Frame.Common.Debugger;
using GARMEREL.Frame.Common.RMTimer;
using GARMEREL.Frame.Manager.Managers.ControllerManager;

namespace GARMEREL.Frame
{
    public abstract class GameBase
    {
        protected Timer timer;
        protected ControllerManager controllerManager;
        
        public abstract void Start();
        public abstract void Exit();
        public abstract void Update(float deltaTime);
        public abstract void FixedUpdate(float deltaTime);
        

        public void _Start(Timer timer)
        {
            this.timer = timer;
            RMDebug.Log("[Game]启动游戏");
            timer.AddListener(TimerType.GameUpdate, _Update);
            timer.AddListener(TimerType.GameFixedUpdate, _FixedUpdate);
            controllerManager = Global.GetManager<ControllerManager>();
            controllerManager.InitControllers();
            Start();
        }

        public void _Exit()
        {
            controllerManager.DestroyControllers();
            this.timer.RemoveListener(TimerType.GameUpdate, _Update);
            this.timer.RemoveListener(TimerType.GameFixedUpdate, _FixedUpdate);
            RMDebug.Log("[Game]结束游戏");
            Exit();
        }
        /// <summary>
        /// Controllers advance before the subclass Update, so game code sees controller state
        /// already updated for this tick.
        /// </summary>
        public void _Update(float deltaTime)
        {
            controllerManager.UpdateControllers();
            Update(deltaTime);
        }
        /// <summary>
        /// The fixed step follows the same order: controllers first, then the subclass.
        /// </summary>
        public void _FixedUpdate(float deltaTime)
        {
            controllerManager.FixedUpdateControllers();
            FixedUpdate(deltaTime);
        }

    }
}
