// Stand-in for Unity's ResourceManagement async operation handle: result and Completed callbacks.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal class AsyncOperation<T>
    {
        readonly Func<object> load;
        internal bool done;
        internal T result;
        internal Action<AsyncOperationHandle<T>> completed;

        internal AsyncOperation(Func<object> load)
        {
            this.load = load;
        }

        internal void Complete()
        {
            if (done)
            {
                return;
            }
            done = true;
            object o = load();
            // An object that is not a T leaves default here, with no failed status or exception as
            // in the Addressables package.
            result = o is T t ? t : default;
            Action<AsyncOperationHandle<T>> callbacks = completed;
            completed = null;
            callbacks?.Invoke(new AsyncOperationHandle<T>(this));
        }
    }

    public struct AsyncOperationHandle<T>
    {
        readonly AsyncOperation<T> op;

        internal AsyncOperationHandle(AsyncOperation<T> op)
        {
            this.op = op;
        }

        public T Result => op.result;

        // Added after completion, the callback runs at once.
        public event Action<AsyncOperationHandle<T>> Completed
        {
            add
            {
                if (op.done)
                {
                    value?.Invoke(this);
                }
                else
                {
                    op.completed += value;
                }
            }
            remove => op.completed -= value;
        }

        public T WaitForCompletion()
        {
            op.Complete();
            return op.result;
        }
    }
}
