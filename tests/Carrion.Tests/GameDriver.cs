using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Carrion;
using RallaNo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Carrion.Tests
{
    /// <summary>
    /// Runs the real game in the test's X display: a CarrionGame stepped with Tick, keys typed into its window.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        public readonly CarrionGame Game;

        public GameDriver()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            EVDATIXAudioSystem.Init("Content\\sounds\\audio.xgs", "Content\\sounds\\Wave Bank.xwb", "Content\\sounds\\Sound Bank.xsb");
            TimerManager.Time = TimeSpan.Zero; // the clock of an earlier game in this process
            Game = new CarrionGame();
            Game.Tick();
            // No window manager under Xvfb: keys go to the focused window, else to the one under the pointer.
            Xdotool("windowfocus --sync " + Game.Window.Handle);
        }

        /// <summary>
        /// Skips the intro and starts a game at the given narration level, as the menu does, and steps until it is in play.
        /// </summary>
        public void StartPlaying(int narrationLevel)
        {
            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\Fabrikam Studio\\Carrion\\", "TutorialLevel", narrationLevel.ToString());
            Key("Escape", "Return", "Return");
            Assert.True(StepUntil(() => Current is Carrion.MainStates.InGameState, 400));
            Step(200);
        }

        public State Current
        {
            get
            {
                var states = (List<State>)Field("States").GetValue(Game);
                int n = (int)Field("nCurrentState").GetValue(Game);
                return n >= 0 && n < states.Count ? states[n] : null;
            }
        }

        public bool Exited { get { return (bool)typeof(Microsoft.Xna.Framework.Game).GetField("bExited", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); } }

        static FieldInfo Field(string name)
        {
            return typeof(EVDATIXGame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
                Game.Tick();
        }

        /// <summary>Steps until the condition holds, at most the given number of frames.</summary>
        public bool StepUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Game.Tick();
            }
            return condition();
        }

        /// <summary>Taps keys in the window (xdotool names), then steps a few frames.</summary>
        public void Key(params string[] keys)
        {
            foreach (string key in keys)
            {
                Xdotool("key " + key);
                Step(3);
            }
        }

        public void KeyDown(string key) { Xdotool("keydown " + key); }

        public void KeyUp(string key) { Xdotool("keyup " + key); }

        public void Type(string text) { Xdotool("type --delay 20 '" + text + "'"); Step(3); }

        static void Xdotool(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
                p.WaitForExit();
        }

        public void Dispose()
        {
            if (Current != null)
                Current.Exit(new Microsoft.Xna.Framework.GameTime());
            Game.Exit();
            Game.Dispose();
            // One engine serves the process: drop the overlay handlers of this game's states.
            typeof(Engine).GetField("OverlayDraw", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Engine.Get(), null);
        }
    }
}
