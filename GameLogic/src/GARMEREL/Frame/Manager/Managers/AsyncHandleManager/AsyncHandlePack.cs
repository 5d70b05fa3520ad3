using System.Collections.Generic;

namespace GARMEREL.Frame.Manager.Managers.AsyncHandleManager
{
    /// <summary>
    /// A batch of handles queued together, in the order they were added.
    /// </summary>
    public class AsyncHandlePack
    {
        private List<AsyncHandleBase> sourceHandles = new List<AsyncHandleBase>();

        public List<AsyncHandleBase> SourceHandles => sourceHandles;

        /// <summary>
        /// The weight is the handle's share of the batch; no caller reads progress yet, so it is
        /// not kept.
        /// </summary>
        public void AddHandle(AsyncHandleBase handle, float weight)
        {
            sourceHandles.Add(handle);
        }
    }
}
