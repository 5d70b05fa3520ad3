using System;
using GARMEREL.Frame.Manager.Managers.AsyncHandleManager;
using UnityEngine.AddressableAssets;
using Object = UnityEngine.Object;

namespace GARMEREL.Frame.Manager.Managers.ResourceManager
{
    /// <summary>
    /// One asset path loaded through Addressables, counting its references; queued in a pack it
    /// loads asynchronously and finishes when the asset has arrived.
    /// </summary>
    public class ResourceLoadHandle : AsyncHandleBase
    {
        private string path;
        private Object asset;
        private int referenceCount;
        private Action<string, Object> loadedCallbacks;

        public string Path => path;
        public int ReferenceCount => referenceCount;

        public ResourceLoadHandle(string path)
        {
            this.path = path;
        }

        public override void OnStart()
        {
            LoadAsync();
        }

        /// <summary>
        /// 异步加载; a loaded asset calls back at once, else the load's arrival calls back every
        /// callback waiting.
        /// </summary>
        public void LoadAsync(Action<string, Object> callback = null)
        {
            referenceCount++;
            if (asset != null)
            {
                Finish();
                callback?.Invoke(path, asset);
                return;
            }

            loadedCallbacks += callback;
            Addressables.LoadAssetAsync<Object>(path).Completed += operation =>
            {
                asset = operation.Result;
                Finish();
                var callbacks = loadedCallbacks;
                loadedCallbacks = null;
                callbacks?.Invoke(path, asset);
            };
        }

        /// <summary>
        /// 同步加载
        /// </summary>
        public T Load<T>() where T : Object
        {
            referenceCount++;
            if (asset == null)
            {
                asset = Addressables.LoadAssetAsync<T>(path).WaitForCompletion();
            }
            return asset as T;
        }

        public void UnLoad()
        {
            referenceCount--;
        }

        /// <summary>
        /// Releases the asset only when nothing references it any more.
        /// </summary>
        public bool TryRelease()
        {
            if (referenceCount > 0)
            {
                return false;
            }
            ForceRelease();
            return true;
        }

        public void ForceRelease()
        {
            if (asset != null)
            {
                Addressables.Release(asset);
            }
            asset = null;
            referenceCount = 0;
        }

        public Object GetAsset()
        {
            return asset;
        }
    }
}
