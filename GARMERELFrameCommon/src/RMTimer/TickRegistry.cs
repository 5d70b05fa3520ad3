/*
 * Defines the fixed set of timer channels. GetMap builds a new dictionary of eight TickHandles,
 * one per TimerType, each with its interval and unit, and GetList returns the order in which
 * Timer.Update visits them. Timer calls both once at construction, and Update indexes the map by
 * each list entry, so any type added to the list needs a map entry too or a KeyNotFoundException
 * is thrown.
 */
using System.Collections.Generic;


namespace GARMEREL.Frame.Common.RMTimer {
    public class TickRegistry  {

        /// <summary>
        /// 间隔时间不可以重复
        /// </summary>
        /// <returns>The map.</returns>
        public static Dictionary<TimerType, TickHandle> GetMap() {
            // Dictionary.Add throws on a repeated key, so each TimerType can appear only once.
            var handles = new Dictionary<TimerType, TickHandle>();
            // Frame handles with interval 1 fire on every Timer.Update, twice on the first since
            // the budget starts at 0.
            handles.Add(TimerType.Main, new TickHandle(1, IntervalType.Frame));
            handles.Add(TimerType.GameUpdate, new TickHandle(1, IntervalType.Frame));
            // A fixed step of 0.02 seconds gives up to 50 runs per elapsed second.
            handles.Add(TimerType.GameFixedUpdate, new TickHandle(0.02f, IntervalType.Second));
            // ResMgr runs about once per elapsed second.
            handles.Add(TimerType.ResMgr, new TickHandle(1, IntervalType.Second));
            handles.Add(TimerType.Animator, new TickHandle(1, IntervalType.Frame));
            handles.Add(TimerType.NormalUpdate, new TickHandle(1, IntervalType.Frame));
            handles.Add(TimerType.PageUpdate, new TickHandle(1, IntervalType.Frame));
            handles.Add(TimerType.CameraUpdate, new TickHandle(1, IntervalType.Frame));

            return handles;
        }
        public static LinkedList<TimerType> GetList() {
            var list = new LinkedList<TimerType>();
            list.AddLast(TimerType.Main);
            list.AddLast(TimerType.GameUpdate);
            list.AddLast(TimerType.GameFixedUpdate);
            list.AddLast(TimerType.ResMgr);
            list.AddLast(TimerType.Animator);
            list.AddLast(TimerType.NormalUpdate);
            list.AddLast(TimerType.PageUpdate);
            list.AddLast(TimerType.CameraUpdate);
            return list;
        }

    }

    /**
	 * 定时器类型
	 * 调用顺序：Main -》 GameUpdate -》 GameFixedUpdate -》 ResMgr -》 Animator -》 NormalUpdate -》 PageUpdate -》 CameraUpdate
	 * 
	 **/
    /// <summary>
    /// 必须从上到下按顺序添加
    /// </summary>
    public enum TimerType {
        /// <summary>
        /// 主
        /// </summary>
        Main,
        /// <summary>
        /// 游戏管理器
        /// </summary>
        GameUpdate,
        /// <summary>
        /// 游戏管理器 FixedUpdate
        /// </summary>
        GameFixedUpdate,
        /// <summary>
        /// 资源管理器
        /// </summary>
        ResMgr,
        /// <summary>
        /// 动画更新
        /// </summary>
        Animator,
        /// <summary>
        /// NormalUpdate 更新
        /// </summary>
        NormalUpdate,
        /// <summary>
        /// PageUpdate 更新
        /// </summary>
        PageUpdate,
        /// <summary>
        /// 摄像机 update
        /// </summary>
        CameraUpdate,
    }
}
