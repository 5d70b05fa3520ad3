// Stand-in for Unity's ResourceManagement async operation handle: result, status and Completed callbacks.
using System;
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations;

public enum AsyncOperationStatus
{
    None,
    Succeeded,
    Failed
}

internal class AsyncOperation<T>
{
    readonly Func<object> load;
    internal bool done;
    internal T result;
    internal AsyncOperationStatus status;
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
        result = o is T t ? t : default;
        status = result == null ? AsyncOperationStatus.Failed : AsyncOperationStatus.Succeeded;
        Action<AsyncOperationHandle<T>> callbacks = completed;
        completed = null;
        callbacks?.Invoke(new AsyncOperationHandle<T>(this));
    }
}

// Yielding the handle in a coroutine waits until it completes.
public struct AsyncOperationHandle<T> : IEnumerator
{
    readonly AsyncOperation<T> op;

    internal AsyncOperationHandle(AsyncOperation<T> op)
    {
        this.op = op;
    }

    public bool IsDone => op.done;
    public T Result => op.result;
    public AsyncOperationStatus Status => op.status;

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

    object IEnumerator.Current => null;
    bool IEnumerator.MoveNext() => !op.done;
    void IEnumerator.Reset()
    {
    }
}
