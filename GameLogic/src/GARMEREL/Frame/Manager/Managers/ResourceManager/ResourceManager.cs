/*
 * ResourceManager keeps one ResourceLoadHandle per path in one of two maps: a managed map for
 * assets released after a delay, and a static map for assets released only on request. Every load
 * looks the path up first and creates and stores a handle only on a miss, so repeated loads of a
 * path share one handle. UnloadAsset hands a handle whose reference count has reached zero to a
 * recycle queue. RecycleUpdate counts each queued entry down on timer ticks and drops the handle
 * from the managed map once TryRelease agrees. OnInit must run before any load, because it creates
 * the maps and the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARMEREL.Frame.Common.RMTimer;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GARMEREL.Frame.Manager.Managers.ResourceManager
{
    public class ObjectPool
    {
        
    }
    
    /// <summary>
    /// Reference-managed assets live in managedMap and are released after a delay; static
    /// assets live in nonManagerMap and are only released explicitly.
    /// </summary>
    public class ResourceManager:Manager.ManagerBase.ManagerBase
    {
        /// <summary>
        /// Managed handles keyed by path; entries leave only through TryRecycleHandle or OnDestroy,
        /// so a handle kept after a refused release is reused by the next load of that path.
        /// </summary>
        private Dictionary<string, ResourceLoadHandle> managedMap;
        
        /// <summary>
        /// 表示即将要释放的对象
        /// </summary>
        private Queue<RecycleInfo> recycleQueue;

        /// <summary>
        /// Kept apart from managedMap, so the same path can have a handle in both maps at once.
        /// </summary>
        private Dictionary<string, ResourceLoadHandle> nonManagerMap;

        protected override void OnInit()
        {
            managedMap=new Dictionary<string, ResourceLoadHandle>();
            recycleQueue=new Queue<RecycleInfo>();
            nonManagerMap=new Dictionary<string,ResourceLoadHandle>();
            // Recycling runs on the resource manager's channel, once a second, so
            // delayTimeOfUnloadResource counts seconds.
            timer.AddListener(TimerType.ResMgr, RecycleUpdate);
        }

        protected override void OnAfterInit()
        {
            
        }

        /// <summary>
        /// Releases every handle regardless of reference count; pending recycle entries are
        /// dropped.
        /// </summary>
        protected override void OnDestroy()
        {
            foreach (var key in managedMap.Keys)
            {
                managedMap[key].ForceRelease();
            }
            managedMap.Clear();

            foreach (var key in nonManagerMap.Keys)
            {
                nonManagerMap[key].ForceRelease();
            }
            nonManagerMap.Clear();

            recycleQueue.Clear();
            timer.RemoveListener(TimerType.ResMgr, RecycleUpdate);
        }

        /// <summary>
        /// 每秒回收: runs on the resource manager's channel, once a second
        /// </summary>
        private void RecycleUpdate(float deltaTime)
        {
            foreach (var item in recycleQueue)
            {
                // Worked example: with a delay of 3 the entry reads 2, 1 and then 0 on three
                // ticks, and the release is tried on the third.
                if (item.timeLeft > 0)
                {
                    item.timeLeft--;
                }
                // An entry with a delay of 0 is due at once.
                if (item.timeLeft <= 0)
                {
                    // The handle may already be gone; TryRecycleHandle keeps it if TryRelease
                    // refuses.
                    if (managedMap.TryGetValue(item.path, out var handle))
                    {
                        TryRecycleHandle(item.path, handle);
                    }
                }
            }

            //统一检查第一个
            while (recycleQueue.Count > 0 && recycleQueue.First().timeLeft <= 0)
            {
                // Only expired entries at the front are removed, so an expired entry behind one
                // still counting stays queued and its release is tried again on each tick.
                recycleQueue.Dequeue();
            }
        }

        /// <summary>
        /// 尝试回收项目
        /// </summary>
        /// <param name="path">资源路径</param>
        /// <param name="handle">资源操作句柄</param>
        private void TryRecycleHandle(string path,ResourceLoadHandle handle)
        {
            // A refused release leaves the handle stored, and its recycle entry is still dropped
            // once it reaches the front, so no further release is tried until the path is unloaded
            // to zero again.
            if (!handle.TryRelease())
            {
                return;
            }

            managedMap.Remove(path);
        }
        
        /// <summary>
        /// 加载单个资源（异步）
        /// </summary>
        public void LoadAssetAsync(string path,Action<string, Object> callback=null)
        {
            ResourceLoadHandle handle;
            // Async, sync and batch loads all share managedMap, so loading the same path in
            // different ways uses one handle.
            if (!managedMap.TryGetValue(path, out handle))
            {
                handle=new ResourceLoadHandle(path);
                managedMap.Add(path, handle);
            }
            handle.LoadAsync(callback);
        }
        
        /// <summary>
        /// 批量加载资源
        /// </summary>
        /// <param name="paths">资源路径</param>

        public AsyncHandleManager.AsyncHandlePack LoadAssetsAsync(string[] paths)
        {
            var pack = new AsyncHandleManager.AsyncHandlePack();
            for (int i = 0; i < paths.Length; i++)
            {
                var path = paths[i];
                // A path listed twice gets the same handle, which is reset and added to the pack
                // twice.
                if (!managedMap.TryGetValue(path, out var handle))
                {
                    handle = new ResourceLoadHandle(path);
                    managedMap.Add(path, handle);
                }
                handle.ResetState();
                pack.AddHandle(handle,1);
            }
            // The pack is registered with AsyncHandleManager under the resource manager's key and
            // also returned, so the caller can later give it to UnLoadAssets.
            Global.AsyncHandleManager.AddHandlePack_internal(AsyncHandleManager.AsyncConst.RESOURCE_MANAGER,pack);
            return pack;
        }

        /// <summary>
        /// 同步加载资源
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        /// <param name="path">资源路径</param>
        public T LoadAsset<T>(string path ) where T : Object
        {
            ResourceLoadHandle handle;
            if (!managedMap.TryGetValue(path, out handle))
            {
                handle = new ResourceLoadHandle(path);
                managedMap.Add(path, handle);
            }
            return handle.Load<T>();
        }
        
        /// <summary>
        /// 卸载资源(不可批量卸载)
        /// </summary>
        /// <param name="path">资源路径</param>
        public void UnloadAsset(string path)
        {
            //不存在该资源
            if (!managedMap.TryGetValue(path, out var handle))
            {
                return;
            }
            handle.UnLoad();
            // Each unload that leaves the count at zero or below enqueues a new entry, so repeated
            // unloads can queue several entries for one path; the managedMap lookup in
            // RecycleUpdate ignores entries whose handle is already gone.
            if (handle.ReferenceCount <= 0)
            {
                // The delay comes from the shared config at enqueue time; a delay of 0 makes the
                // entry due on the next tick.
                recycleQueue.Enqueue(new RecycleInfo(path,GARMEREL.Frame.Config.InitConfig.Config.delayTimeOfUnloadResource));
            }
        }

        public void UnLoadAssets(string[] paths)
        {
            for (int i = 0; i < paths.Length; i++)
            {
                UnloadAsset(paths[i]);
            }
        }
        
        /// <summary>
        /// Every handle in the pack is expected to be a ResourceLoadHandle.
        /// </summary>
        public void UnLoadAssets(AsyncHandleManager.AsyncHandlePack pack)
        {
            foreach (var handle in pack.SourceHandles.Select(item => item as ResourceLoadHandle))
            {
                UnloadAsset(handle.Path);
            }
        }

        /// <summary>
        /// 加载静态资源，这些资源不会参与切换场景资源管理
        /// </summary>
        public void LoadStaticAssets(string[] paths,Action callback=null)
        {
            // The lambdas share this counter, so the callback fires once, on the last completion:
            // for three paths, completions raise it to 1, 2 and 3, and it fires at 3. An empty
            // array fires the callback at once because the loop adds no lambdas.
            int count = 0;
            if (paths.Length == 0)
            {
                callback?.Invoke();
            }
            foreach (var path in paths)
            {
                LoadStaticAssetAsync(path, (p, o) =>
                {
                    count++;
                    if (count == paths.Length)
                    {
                        callback?.Invoke();
                    }
                });
            }
        }
        
        /// <summary>
        /// 加载静态资源，这些资源不会参与切换场景资源管理
        /// </summary>
        public void LoadStaticAssetAsync(string path,Action<string,Object> callback=null)
        {
            ResourceLoadHandle handle;
            if (!nonManagerMap.TryGetValue(path, out handle))
            {
                handle=new ResourceLoadHandle(path);
                nonManagerMap.Add(path, handle);
            }
            handle.LoadAsync(callback);
        }
        
        /// <summary>
        /// 卸载静态资源
        /// </summary>
        public void UnloadStaticAsset(string path)
        {
            if (nonManagerMap.TryGetValue(path,out var handle))
            {
                handle.ForceRelease();
            }
            // The entry is removed whether or not it existed, so unloading an unknown path does
            // nothing.
            nonManagerMap.Remove(path);
        }

        /// <summary>
        /// 获取正在管理的资源
        /// </summary>
        public Object GetAsset(string path)
        {
            // Static handles are checked first, so if a path is held in both maps the static asset
            // is returned; null means neither map holds the path.
            if (nonManagerMap.TryGetValue(path, out var handle))
            {
                return handle.GetAsset();
            }
            
            if (managedMap.TryGetValue(path, out handle))
            {
                return handle.GetAsset();
            }

            return null;
        }

        /// <summary>
        /// RecycleInfo is a class, so changing timeLeft through the foreach variable in
        /// RecycleUpdate changes the queued entry itself.
        /// </summary>
        private class RecycleInfo
        {
            public string path;
            public float timeLeft;

            public RecycleInfo(string path,float timeLeft)
            {
                this.path = path;
                this.timeLeft = timeLeft;
            }
        }
    }
}
