/*
 * Base for queued steps that move from WAIT to RUN and then to FINISH or TIME_OUT; subclasses do
 * their work in OnStart and call Finish themselves.
 */
namespace GARMEREL.Frame.Manager.Managers.AsyncHandleManager
{
    public abstract class AsyncHandleBase
    {
        private AsyncHandleState state;

        public abstract void OnStart();

        public AsyncHandleState State => state;

        public AsyncHandleBase()
        {
            state = AsyncHandleState.WAIT;
        }

        public void ResetState()
        {
            this.state = AsyncHandleState.WAIT;
        }

        public void Finish()
        {
            this.state = AsyncHandleState.FINISH;
        }

        public void Start()
        {
            // RUN is set before OnStart, so a subclass that finishes synchronously ends in FINISH.
            this.state = AsyncHandleState.RUN;
            OnStart();
        }

        public void TimeOut()
        {
            this.state = AsyncHandleState.TIME_OUT;
        }
    }
}
