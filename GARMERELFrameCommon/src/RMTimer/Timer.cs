using System;
using System.Collections.Generic;

using GARMEREL.Frame.Common.Debugger;
namespace GARMEREL.Frame.Common.RMTimer {
    /// <summary>
    /// 使用方法以及注意事项
    /// 1. 指定类最好只调用一次
    /// 2. 获得更新使用 AddListener 并传入 TimerType 类型的值 及 回调函数
    /// 3. 变更更新时间使用 ChangeInterval 并传入 TimerType 类型的值以及 时间
    /// 4. ChangeInterval 相对于第一次 AddListener 回调函数回调函数会在第一次切换更新时间后调用  
    /// 5. AddIntervalChangeListener 监听间隔时间变更时的回调，当回调函数参数值大于0时为正常回调时间间隔
    /// 6. 由于调用顺序请慎重使用回调时间变更方法
    /// </summary>
    /// 
    public class Timer  {

        /// <summary>
        /// 操作超作实例类
        /// </summary>
        private static Timer instance;

        /// <summary>
        /// 调用类映射 <存储调用类及指定类型>
        /// </summary>
        private Dictionary<TimerType, TickHandle> handlerMap;

        /// <summary>
        /// 缓存时间
        /// </summary>
        private long cacheTime;

        public float CacheTime {
            get {
                return cacheTime;
            }
        }


        /// <summary>
        ///调用顺序链表  
        /// </summary>
        private LinkedList<TimerType> orderList;

        private bool isAppPaused;

        /// <summary>
        /// 创建定时器 创建后就运行
        /// </summary>
        public static Timer Create() {
            RMDebug.Log("[Timer]创建");
            // Each call replaces the stored static instance with a fresh Timer whose channels all
            // start Running.
            return instance = new Timer();
        }

        private Timer() {
            // Seeds the timestamp so the first Update measures time since construction instead of
            // since year one.
            cacheTime = DateTime.Now.Ticks;
            RegisterHandlers();
        }



        private void RegisterHandlers() {
            handlerMap = TickRegistry.GetMap();
            orderList = TickRegistry.GetList();
        }


        /// <summary>
        /// Delta is wall-clock time from DateTime.Now, so it ignores Unity's time scale and can
        /// jump if the system clock changes.
        /// </summary>
        public void Update() {
            if (isAppPaused) {
                return;
            }
            // 计算差值
            var now = DateTime.Now.Ticks;
            var deltaTime = (now - cacheTime) / (float)TimeSpan.TicksPerSecond;
            // Channels update strictly in orderList order; a listener that changes another
            // channel's interval affects that channel later in the same frame only if it comes
            // after this one.
            foreach (var type in orderList) {
                handlerMap[type].Update(deltaTime);
            }
            // 更新缓存时间: the time read before the callbacks, so their run time counts in the next delta
            cacheTime = now;
        }

        /// <summary>
        /// app 暂停
        /// </summary>
        public void AppPaused() {
            RMDebug.Log("APP 暂停");
            // While set, Update returns early and no channel ticks, no matter each channel's own
            // state.
            isAppPaused = true;
        }

        /// <summary>
        /// app 暂停 恢复
        /// </summary>
        public void AppPauseResume() {
            RMDebug.Log("APP 恢复");
            isAppPaused = false;
            // Restarting the timestamp keeps the time spent paused out of the next delta, so
            // Second channels do not burst through their catch-up loop.
            cacheTime = DateTime.Now.Ticks;
        }

        /// <summary>
        /// 添加定时器
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="callback">Callback.</param>
        public void AddListener(TimerType type, Action<float> callback) {
            // The indexer throws KeyNotFoundException for a type missing from the map, including
            // after OnDestroy has cleared it.
            var handle = handlerMap[type];
            // Multicast add: adding the same callback twice makes it run twice per tick, and one
            // Remove takes away only one copy.
            handle.OnExecute += callback;
        }

        /// <summary>
        /// 移除定时器
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="callback">Callback.</param>
        public void RemoveListener(TimerType type, Action<float> callback) {
            var handle = handlerMap[type];
            handle.OnExecute -= callback;
        }

        /// <summary>
        /// 添加时间间隔值变更回调方法
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="callback">Callback.</param>
        public void AddIntervalChangeListener(TimerType type, Action<float> callback) {
            var handle = handlerMap[type];
            handle.OnChange += callback;
        }

        /// <summary>
        /// 移除时间间隔值变更回调方法
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="callback">Callback.</param>
        public void RemoveIntervalChangeListener(TimerType type, Action<float> callback) {
            var handle = handlerMap[type];
            handle.OnChange -= callback;
        }

        /// <summary>
        /// 是否暂停
        /// </summary>
        /// <param name="type">Type.</param>
        public bool IsPaused(TimerType type) {
            var handle = handlerMap[type];
            return handle.IsPaused();
        }

        /// <summary>
        /// 暂停运行
        /// </summary>
        /// <param name="type">Type.</param>
        public void Pause(TimerType type) {
            var handle = handlerMap[type];
            handle.Pause();
        }

        /// <summary>
        /// 开始运行
        /// </summary>
        /// <param name="type">Type.</param>
        public void Play(TimerType type) {
            var handle = handlerMap[type];
            handle.Play();
        }

        /// <summary>
        /// 修改更新间隔时间
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="interval">Interval.</param>
        public void ChangeInterval(TimerType type, float interval) {
            var handle = handlerMap[type];
            handle.ChangeInterval(interval);
        }

        /// <summary>
        /// 获取更新类型
        /// </summary>
        /// <returns>The interval type.</returns>
        /// <param name="type">Type.</param>
        public IntervalType GetIntervalType(TimerType type) {
            var handle = handlerMap[type];
            return handle.IntervalType;
        }

        /// <summary>
        /// 获取间隔值大小 (时间||帧数) 
        /// </summary>
        /// <returns>The interval value.</returns>
        /// <param name="type">Type.</param>
        public float GetIntervalValue(TimerType type) {
            var handle = handlerMap[type];
            return handle.Interval;
        }

        /// <summary>
        /// 获取两帧之间的间隔时间
        /// </summary>
        /// <returns>The interval value.</returns>
        /// <param name="type">Type.</param>
        public float GetDeltaTime(TimerType type) {
            var handle = handlerMap[type];
            return handle.DeltaTime;
        }

        /// <summary>
        /// 卸载
        /// </summary>
        public void OnDestroy() {

            // Uses orderList because handlerMap is cleared next; every Timer call after this
            // throws on lookup.
            foreach (var type in orderList) {
                handlerMap[type].OnDestroy();
            }
            handlerMap.Clear();
            RMDebug.Log("[Timer]卸载");
        }
    }


}
