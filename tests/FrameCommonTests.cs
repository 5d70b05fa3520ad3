/*
 * Checks the frame's timer channels and its debug logger on the one started game. The timer tests
 * make their own timer, register counting listeners per channel and call Update by hand, so each
 * Update is one frame whose counts can be read right after it. The debug tests hook
 * Application.logMessageReceived to see the text and log type each RMDebug call produced, and read
 * the files under Logs/EditorLog to see what reached the log file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using GARMEREL.Frame.Common.Debugger;
using GARMEREL.Frame.Common.RMTimer;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class TimerTests
    {
        [Fact]
        public void ChannelsRunInRegistryOrder()
        {
            var timer = Timer.Create();
            var order = new List<TimerType>();
            foreach (var type in Enum.GetValues<TimerType>())
            {
                // The foreach variable is new on each pass, so each listener records its own
                // channel.
                timer.AddListener(type, _ => order.Add(type));
            }

            // Distinct keeps the order of first appearance, so only the order of the channels is
            // compared, not how often each fired.
            timer.Update();

            // A new frame channel catches up once more in its first update.
            Assert.Equal(TickRegistry.GetList(), order.Distinct());
        }

        [Fact]
        public void FrameChannelFiresEveryIntervalFramesAndSecondChannelOncePerSecond()
        {
            var timer = Timer.Create();
            var changes = new List<float>();
            int main = 0, resMgr = 0;
            timer.AddListener(TimerType.Main, _ => main++);
            timer.AddListener(TimerType.ResMgr, _ => resMgr++);
            timer.AddIntervalChangeListener(TimerType.Main, changes.Add);

            // With an interval of 3 frames, seven updates give Main three calls and the change
            // listener hears 3 once; the seven updates take far less than a second, and ResMgr
            // fires once in them.
            timer.ChangeInterval(TimerType.Main, 3);
            for (int i = 0; i < 7; i++)
            {
                timer.Update();
            }

            Assert.Equal(3, main);
            Assert.Equal(1, resMgr);
            Assert.Equal(new[] { 3f }, changes);

            // The time the listeners take counts in the next frame's delta.
            timer.ChangeInterval(TimerType.ResMgr, 0.2f);
            // This listener sleeps 300 ms on each update; with ResMgr at 0.2 s, resMgr goes from 1
            // to 3 over the next two updates.
            timer.AddListener(TimerType.CameraUpdate, _ => System.Threading.Thread.Sleep(300));
            timer.Update();
            timer.Update();
            Assert.Equal(3, resMgr);
        }

        [Fact]
        public void PauseTellsListenersAndAppPauseStopsEveryChannel()
        {
            var timer = Timer.Create();
            var changes = new List<float>();
            int ticks = 0;
            timer.AddListener(TimerType.NormalUpdate, _ => ticks++);
            timer.AddIntervalChangeListener(TimerType.NormalUpdate, changes.Add);
            // The first update is let through and its ticks dropped, so only ticks after the pause
            // are counted.
            timer.Update();
            ticks = 0;

            timer.Pause(TimerType.NormalUpdate);
            Assert.True(timer.IsPaused(TimerType.NormalUpdate));
            timer.Update();
            Assert.Equal(0, ticks);
            // The interval listener hears 0 on Pause and 1 on Play, the two values asserted below.
            timer.Play(TimerType.NormalUpdate);
            timer.Update();
            Assert.Equal(new[] { 0f, 1f }, changes);
            Assert.Equal(1, ticks);

            // AppPaused stops NormalUpdate too, though Pause was not called on it; after
            // AppPauseResume it ticks again, from 1 to 2.
            timer.AppPaused();
            timer.Update();
            Assert.Equal(1, ticks);
            timer.AppPauseResume();
            timer.Update();
            Assert.Equal(2, ticks);
        }

        [Fact]
        public void DestroyedTimerDropsListenersAndRefusesCalls()
        {
            var timer = Timer.Create();
            int ticks = 0;
            Action<float> listener = _ => ticks++;
            timer.AddListener(TimerType.Main, listener);
            // Removed before any update, the listener is never called.
            timer.RemoveListener(TimerType.Main, listener);
            timer.Update();
            Assert.Equal(0, ticks);

            // After OnDestroy, AddListener no longer finds the Main channel and throws
            // KeyNotFoundException.
            timer.OnDestroy();
            Assert.Throws<KeyNotFoundException>(() => timer.AddListener(TimerType.Main, listener));
        }
    }

    [Collection("Game")]
    public class DebugTests
    {
        [Fact]
        public void LogsFormatOnlyWithArgumentsAndByLevel()
        {
            var logs = new List<(string text, LogType type)>();
            // Only the message and its type are kept; the stack trace is dropped.
            Application.LogCallback callback = (condition, stackTrace, type) => logs.Add((condition, type));
            Application.logMessageReceived += callback;
            try
            {
                // A format string given no arguments is logged as it stands, braces included.
                RMDebug.Log("plain {0}");
                RMDebug.Log("value {0}", 7);
                // Of the eight calls, this Log with a false condition and the LogAssert with a
                // true one log nothing, leaving six messages.
                RMDebug.Log(false, "hidden");
                // Logging with an object puts the caller's class name in brackets before the text,
                // inside a colour tag, as the third expected message shows.
                RMDebug.Log(this, "from");
                RMDebug.LogWarning("warn {0}", "w");
                RMDebug.LogError("error {0}");
                RMDebug.LogAssert(true, "kept");
                // A failed LogAssert is formatted and reported with LogType.Error.
                RMDebug.LogAssert(false, "assert {0}", 1);
            }
            finally
            {
                // The callback is taken off even if a call throws, so later messages are not added
                // to this list.
                Application.logMessageReceived -= callback;
            }

            Assert.Equal(6, logs.Count);
            Assert.EndsWith("] : plain {0}", logs[0].text);
            Assert.EndsWith("] : value 7", logs[1].text);
            Assert.EndsWith("[DebugTests]</color>from", logs[2].text);
            Assert.Equal((LogType.Warning, true), (logs[3].type, logs[3].text.EndsWith("warn w")));
            Assert.Equal((LogType.Error, true), (logs[4].type, logs[4].text.EndsWith("error {0}")));
            Assert.Equal((LogType.Error, true), (logs[5].type, logs[5].text.EndsWith("assert 1")));
        }

        /// <summary>
        /// The started game hooked the log event: each message reaches the log file until UnInit.
        /// </summary>
        [Fact]
        public void LogsReachTheLogFileUntilUnInit()
        {
            // The marker is unique to this run, so text from other tests or older log files cannot
            // match.
            var marker = Guid.NewGuid().ToString("N");
            string Logged() => string.Concat(Directory.GetFiles("Logs/EditorLog").Select(File.ReadAllText));
            RMDebug.LogWarning("kept " + marker);
            // UnInit stops file logging, so the Log after it must not appear; Init restores it for
            // the other tests that share the game.
            RMDebug.UnInit();
            RMDebug.Log("dropped " + marker);
            RMDebug.Init();

            // Singleline lets .* cross line ends: the written line is the level, a bracketed field
            // and the message, and a later line names RMDebug.LogWarning.
            Assert.Matches(new Regex(@"\[Warning\] \[.*\] : kept " + marker + @"\r?\n.*RMDebug\.LogWarning", RegexOptions.Singleline), Logged());
            Assert.DoesNotContain("dropped " + marker, Logged());
        }

        [Fact]
        public void TraceStackStartsWithItself()
        {
            // The first frame of the returned stack is GetTraceStack itself, written as its name
            // followed by " (at:".
            Assert.StartsWith("GetTraceStack (at:", RMDebug.GetTraceStack());
        }
    }
}
