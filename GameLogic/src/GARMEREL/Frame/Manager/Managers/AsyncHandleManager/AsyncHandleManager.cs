using System;
using System.Collections.Generic;
using GARMEREL.Frame.Common.RMTimer;

namespace GARMEREL.Frame.Manager.Managers.AsyncHandleManager
{
    /// <summary>
    /// 异步队列的编号, one queue each.
    /// </summary>
    public enum AsyncConst
    {
        PAGE_MANAGER,
        RESOURCE_MANAGER,
    }

    public enum AsyncHandleState
    {
        WAIT,
        RUN,
        FINISH,
        TIME_OUT,
    }

    /// <summary>
    /// Runs queued handles one after another per queue: a waiting head is started, a finished (or
    /// timed out) head is dropped and the next one started in the same tick.
    /// </summary>
    public class AsyncHandleManager : ManagerBase.ManagerBase
    {
        private Dictionary<AsyncConst, Queue<AsyncHandleBase>> queues = new Dictionary<AsyncConst, Queue<AsyncHandleBase>>();

        /// <summary>
        /// Every queue exists from the start, so a handle that queues another kind while the
        /// queues run changes no collection being walked.
        /// </summary>
        protected override void OnInit()
        {
            foreach (AsyncConst type in Enum.GetValues(typeof(AsyncConst)))
            {
                queues.Add(type, new Queue<AsyncHandleBase>());
            }
            timer.AddListener(TimerType.NormalUpdate, UpdateQueues);
        }

        protected override void OnAfterInit()
        {
        }

        protected override void OnDestroy()
        {
            timer.RemoveListener(TimerType.NormalUpdate, UpdateQueues);
            queues.Clear();
        }

        public void AddHandle_internal(AsyncConst type, AsyncHandleBase handle)
        {
            queues[type].Enqueue(handle);
        }

        public void AddHandlePack_internal(AsyncConst type, AsyncHandlePack pack)
        {
            foreach (var handle in pack.SourceHandles)
            {
                AddHandle_internal(type, handle);
            }
        }

        private void UpdateQueues(float deltaTime)
        {
            foreach (var queue in queues.Values)
            {
                while (queue.Count > 0)
                {
                    var head = queue.Peek();
                    if (head.State == AsyncHandleState.WAIT)
                    {
                        head.Start();
                    }

                    if (head.State == AsyncHandleState.RUN)
                    {
                        break;
                    }
                    queue.Dequeue();
                }
            }
        }
    }
}
