using System;
using UnityEngine;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using Debug = UnityEngine.Debug;


namespace GARMEREL.Frame.Common.Debugger {
    /// <summary>
    /// Debug.Log 统一在这里面输出
    /// </summary>
    public static class RMDebug {
        /// <summary>
        /// 日志目录
        /// </summary>
        const string LOG_PATH = "Assets/../Logs/EditorLog/";

        /// <summary>
        /// 日志文件锁
        /// </summary>
        static readonly object logLock = new object();

        /// <summary>
        /// 本地调试处理
        /// </summary>
        public static void Init() {
            Debug.Log("[RMDebug]开启");
            Directory.CreateDirectory(LOG_PATH);

            // The threaded event can be raised off the main thread, so LogCallback must not touch
            // Unity objects.
            Application.logMessageReceivedThreaded += LogCallback;
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        public static void UnInit() {

            // Must pair with Init; unsubscribing a handler that was never added does nothing.
            Application.logMessageReceivedThreaded -= LogCallback;
            Debug.Log("[RMDebug]关闭");


        }

        ///msg:错误的信息。　　 type:错误信息类型。　　stackTrace:当前堆路径
        static void LogCallback(string condition, string stackTrace, LogType type) {
            // One file a day; the lock keeps lines from other threads whole.
            lock (logLock) {
                File.AppendAllText(LOG_PATH + DateTime.Now.ToString("yyyy-MM-dd") + ".log",
                    "[" + GetTime() + "] [" + type + "] " + condition + Environment.NewLine + stackTrace + Environment.NewLine);
            }
        }



        #region Public Methods

        /// <summary>
        /// 重载输出信息
        /// </summary>
        /// <returns>输出信息.</returns>
        /// <param name="obj">类信息.</param>
        /// <param name="text">输出文字.</param>
        public static void Log(object obj, string text) {
            // The rich-text color tag only shows in the Unity console; obj must not be null, or
            // GetType throws.
            var strBuilder = new StringBuilder("<color=#00CC00>[");
            strBuilder.Append(obj.GetType().Name)
                .Append("]</color>")
                .Append(text);
            // This resolves to Log(string), so the class name text is never run through
            // string.Format and braces in it are kept as is.
            Log(strBuilder.ToString());
        }

        /// <summary>
        /// 重载输出信息
        /// </summary>
        /// <returns>输出信息.</returns>
        /// <param name="text">输出文字.</param>
        public static void Log(string text) {
            // The explicit null makes params bind as a null array, which GetOutput takes as "no
            // formatting", so braces in plain text stay literal.
            Log(text, null);
        }

        /// <summary>
        /// 重载输出信息
        /// </summary>
        /// <returns>输出信息.</returns>
        /// <param name="text">输出文字.</param>
        /// <param name="par">格式化信息.</param>
        public static void Log(string text, params object[] par) {
            Debug.Log(GetOutput(text, par));
        }

        /// <summary>
        /// 备份日志中
        /// </summary>
        /// <returns>输出信息.</returns>
        /// <param name="text">输出文字.</param>
        /// <param name="par">格式化信息.</param>
        public static void Log(bool print, string text, params object[] par) {
            if (print) {
                Debug.Log(GetOutput(text, par));
            }
        }

        /// <summary>
        /// 获取堆栈信息
        /// </summary>
        /// <returns>The trace stack.</returns>
        public static string GetTraceStack() {
            // Skips no frames, so this method itself is the first line; file and line are empty
            // without debug symbols.
            StackTrace trace = new StackTrace(0, true);


            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < trace.FrameCount; ++i) {
                StackFrame frame = trace.GetFrame(i);
                string value = string.Format("{0} (at:{1}:{2})", frame.GetMethod().Name, frame.GetFileName(), frame.GetFileLineNumber());
                strBuilder.AppendLine(value);
            }

            return strBuilder.ToString();
        }


        /// <summary>
        /// 重载输出信息
        /// </summary>
        /// <returns>输出信息.</returns>
        /// <param name="text">输出文字.</param>
        public static void LogError(string text) {
            // Same null trick as Log(string): the text is printed without formatting.
            LogError(text, null);
        }

        /// <summary>
        /// 重载输出信息
        /// </summary>
        /// <returns>输出信息.</returns>
        /// <param name="text">输出文字.</param>
        /// <param name="par">格式化信息.</param>
        public static void LogError(string text, params object[] par) {
            Debug.LogError(GetOutput(text, par));
        }

        /// <summary>
        /// 重载输出信息
        /// </summary>
        /// <returns>输出信息.</returns>
        /// <param name="text">输出文字.</param>
        public static void LogWarning(string text) {
            LogWarning(text, null);
        }

        /// <summary>
        /// 重载输出信息
        /// </summary>
        /// <returns>输出信息.</returns>
        /// <param name="text">输出文字.</param>
        /// <param name="par">格式化信息.</param>
        public static void LogWarning(string text, params object[] par) {
            Debug.LogWarning(GetOutput(text, par));
        }

        /// <summary>
        /// 重载输出信息
        /// </summary>
        /// <returns>输出信息.</returns>
        /// <param name="text">输出文字.</param>
        /// <param name="par">格式化信息.</param>
        public static void LogAssert(bool val, string text, params object[] par) {
            if (!val) {
                Debug.LogError(GetOutput(text, par));
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// 输出信息
        /// </summary>
        /// <returns>The output.</returns>
        /// <param name="s">文本信息.</param>
        /// <param name="par">格式化信息.</param>
        static String GetOutput(string s, params object[] par) {
            // A null par means print the text as given; an empty params array still goes through
            // string.Format.
            string outputStr = "";
            if (par == null) {
                outputStr = s;
            }
            else {
                outputStr = string.Format(s, par);
            }

            return "[" + GetTime() + "] : " + outputStr;
        }

        /// <summary>
        /// 获取时间
        /// </summary>
        /// <returns>The time.</returns>
        static String GetTime() {
            // The printed format follows the current culture.
            return DateTime.Now.ToString();
        }
        #endregion Private Methods
    }
}
