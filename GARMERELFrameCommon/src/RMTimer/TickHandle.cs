/*
 * Drives one timer channel. Each Update spends a time budget, one unit per call for Frame channels
 * or the elapsed seconds for Second channels. When the budget reaches zero, it invokes the
 * combined onExecute delegate, repeating to catch up on missed intervals. Pause, Play and
 * ChangeInterval change the state or the interval and report the resulting interval to onChange
 * listeners, where 0 means paused.
 */
using System;

namespace GARMEREL.Frame.Common.RMTimer {

    /// <summary>
    /// 间隔类型
    /// </summary>
    public enum IntervalType {
        /// <summary>
        /// 帧
        /// </summary>
        Frame,
        /// <summary>
        /// 秒
        /// </summary>
        Second
    }
    /// <summary>
    /// 状态
    /// </summary>
    public enum HandleState {
        Running,
        Pause,
        Destroy
    }

    /// <summary>
    /// 调用类
    /// </summary>
    public class TickHandle {
        private float interval;
        private IntervalType intervalType;
        private HandleState state;
        private int frameCount;
        /// <summary>
        /// 停留帧数
        /// </summary>
        private float timeLeft;

        private float deltaTime;

        private System.Action<float> onExecute;
        private System.Action<float> onChange;
        public float Interval {
            get {
                return interval;
            }
        }

        public IntervalType IntervalType {
            get {
                return intervalType;
            }
        }

        public HandleState State {
            get {
                return state;
            }
        }

        public int FrameCount {
            get {
                return frameCount;
            }
        }
         public float DeltaTime {
            get {
                return deltaTime;
            }
        }
        public Action<float> OnExecute {
            get {
                return onExecute;
            }

            set {
                onExecute = value;
            }
        }
        public Action<float> OnChange {
            get {
                return onChange;
            }

            set {
                onChange = value;
            }
        }

        public TickHandle(float interval, IntervalType intervalType) {
            this.interval = interval;
            this.intervalType = intervalType;
            this.timeLeft = 0;
            this.frameCount = 0;
            // Seeding the delegate with Execute puts the built-in counter first, so listeners
            // added with += run after it, and FrameCount counts non-paused executions rather than
            // Update calls.
            this.onExecute = Execute;
            this.state = HandleState.Running;
        }


        public void Pause() {
            this.state = HandleState.Pause;
            if (this.onChange != null) {
                // Play reports the real interval instead, so listeners can treat 0 as stopped.
                this.onChange(0);
            }
        }

        public void Play() {
            this.state = HandleState.Running;
            if (this.onChange != null) {
                this.onChange(this.interval);
            }
        }

        public void OnDestroy() {
            this.onExecute = null;
        }

        /// <summary>
        /// 设置更新间隔值
        /// </summary>
        /// <param name="interval">Interval.</param>
        public void ChangeInterval(float interval) {
            this.interval = interval;
            // Zeroing the budget makes the next Update fire immediately under the new interval.
            timeLeft = 0;
            if (this.onChange != null) {
                this.onChange(interval);
            }
        }

        /// <summary>
        /// 唯一的Update
        /// </summary>
        public void Update(float deltaTime) {
            // 用剩余次数决定调用与否
            if (IntervalType == IntervalType.Frame) {
                // Frame channels spend one unit per Update call whatever deltaTime is, yet
                // listeners still receive deltaTime.
                timeLeft -= 1;
            }
            else if (IntervalType == IntervalType.Second) {
                timeLeft -= deltaTime;
            }
            if (timeLeft <= 0) {
                // With interval 0.02, timeLeft 0 and deltaTime 0.05, the budget goes -0.05, -0.03,
                // -0.01, then 0.01, so listeners run three times, each given the whole 0.05; the
                // cap of 50 bounds this after a long stall or with a non-positive interval.
                for (var i = 0; i < 50 && timeLeft <= 0; i++) {
                    // A paused channel's listeners do not run.
                    if (!IsPaused()) {
                        this.deltaTime = deltaTime;
                        onExecute(deltaTime);
                    }
                    // The budget still advances while paused, so resuming does not replay skipped
                    // runs.
                    timeLeft += interval;
                }
                // Leftover budget is dropped rather than carried over, so the next firing waits a
                // full interval.
                timeLeft = interval;
            }


        }

        public bool IsPaused() {
            return state == HandleState.Pause;
        }

        private void Execute(float deltaTime) { frameCount++; }

    }
}
