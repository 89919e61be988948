/*
 * Checks the engine rules the front end uses, mostly against the process-wide clock in
 * TimerManager. Clock sets that clock and Timer and StopwatchTimer read it, so each timer test
 * first puts TimerManager.Time back to zero. The state-machine test counts frames with a logging
 * State. The button test runs a whole game through GameDriver, since keys reach the keyboard only
 * through the game window.
 */
using System;
using Microsoft.Xna.Framework;
using RallaNo;
using RallaNo.Input;
using Xunit;

namespace Carrion.Tests
{
    /// <summary>
    /// The engine rules the front end rests on: timers, the state sequencer, buttons and narration.
    /// </summary>
    public class EngineRulesTests
    {
        static void Clock(double seconds)
        {
            // The seconds are a total since zero, not a step: Clock(3) followed by Clock(5) moves
            // the clock on by two seconds.
            TimerManager.Update(new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.Zero));
        }

        [Fact]
        public void TimerExpiresOnlyOnceStartedAndItsSecondsHavePassed()
        {
            TimerManager.Time = TimeSpan.Zero;
            Timer timer = new Timer();
            // Setting the length alone does not start the timer, so at 3 seconds it is neither
            // running nor expired.
            timer.SetSecondsToExpire(2);
            Clock(3);
            Assert.False(timer.Expired);
            Assert.False(timer.Running);
            // Started at 3 with 2 seconds to run, it expires at 5: it is still running at 4.9, and
            // at 5 it is expired and no longer running.
            timer.Start();
            Clock(4.9);
            Assert.True(timer.Running);
            Assert.False(timer.Expired);
            Clock(5);
            Assert.True(timer.Expired);
            Assert.False(timer.Running);
        }

        [Fact]
        public void StopwatchSmoothStepHoldsItsEnds()
        {
            TimerManager.Time = TimeSpan.Zero;
            StopwatchTimer stopwatch = new StopwatchTimer();
            // A 1-second delay then a 2-second run, started at 0: the value stays at the start
            // before 1, is between the ends at 2, and holds the end from 3 on.
            stopwatch.SetSecondsTillStart(1);
            stopwatch.SetSecondsToRun(2);
            Assert.Equal(10f, stopwatch.FloatSmoothStep(10, 255));
            stopwatch.Start();
            Clock(0.5);
            Assert.Equal(10f, stopwatch.FloatSmoothStep(10, 255));
            Clock(2);
            float mid = stopwatch.FloatSmoothStep(10, 255);
            Assert.True(mid > 10 && mid < 255);
            Assert.False(stopwatch.Expired);
            Clock(3);
            Assert.Equal(255f, stopwatch.FloatSmoothStep(10, 255));
            Assert.Equal(new Vector2(0, -200), stopwatch.Vector2SmoothStep(new Vector2(0, -50), new Vector2(0, -200)));
            Assert.True(stopwatch.Expired);
            // Reset puts the stopwatch back before its delay, so it gives the start value again.
            stopwatch.Reset();
            Assert.Equal(10f, stopwatch.FloatSmoothStep(10, 255));
        }

        /// <summary>
        /// Logs each call in order. During ends the state once the decremented Frames goes below
        /// zero, so Frames = 1 lasts two frames and Frames = 0 lasts one.
        /// </summary>
        class Counted : State
        {
            public string Log = "";
            public int Frames;
            public override StateAction Enter(GameTime gameTime) { Log += "enter "; return base.Enter(gameTime); }
            public override StateAction During(GameTime gameTime) { Log += "during "; return --Frames < 0 ? StateAction.End : StateAction.Continue; }
            public override StateAction Exit(GameTime gameTime) { Log += "exit"; return base.Exit(gameTime); }
        }

        [Fact]
        public void StateMachineHandsOverInOrderAndFinishes()
        {
            StateMachine machine = new StateMachine(null);
            Counted first = new Counted { Frames = 1 }, second = new Counted { Frames = 0 };
            machine.AddState(first);
            machine.AddState(second);
            machine.Start();
            machine.SetLooped(false);
            Assert.Same(first, machine.CurrentState);
            machine.Update(new GameTime());
            Assert.Same(first, machine.CurrentState);
            // On the second update first's During ends it and it exits, and second is entered in
            // the same update, so second has logged only its Enter.
            machine.Update(new GameTime());
            Assert.Same(second, machine.CurrentState);
            Assert.Equal("enter during during exit", first.Log);
            Assert.Equal("enter ", second.Log);
            // Second's first During ends it, and with looping off the machine finishes and has no
            // current state.
            machine.Update(new GameTime());
            Assert.True(machine.Finished);
            Assert.Null(machine.CurrentState);
        }

        [Fact]
        public void PressedIsAnEdgeAndHeldALevel()
        {
            using (var g = new GameDriver())
            {
                ControlSystem pad = ControlSystemManager.Get().Systems[0];
                g.Step(2);
                g.KeyDown("Right");
                g.Step(1);
                // In the first frame after the key goes down the button is both pressed and held;
                // one frame later it is only held, since Pressed is a change and Held a level.
                Assert.True(pad.Pressed(ControlSystemButtons.Right));
                Assert.True(pad.Held(ControlSystemButtons.Right));
                g.Step(1);
                Assert.False(pad.Pressed(ControlSystemButtons.Right));
                Assert.True(pad.Held(ControlSystemButtons.Right));
                g.KeyUp("Right");
                g.Step(2);
                Assert.False(pad.Held(ControlSystemButtons.Right));
            }
        }

        [Fact]
        public void LowPriorityNarrationIsRefusedWhileTheTimeoutRunsOrNarrationIsOff()
        {
            TimerManager.Time = TimeSpan.Zero;
            EVDATIXAudioSystem.Init("Content\\sounds\\audio.xgs", "Content\\sounds\\Wave Bank.xwb", "Content\\sounds\\Sound Bank.xsb");
            // While the timeout runs from 0 to 5 seconds a low-priority narration is refused; at 6
            // the timeout has expired.
            EVDATIXAudioSystem.LowPriorityNarrationTimeout.SetSecondsToExpire(5);
            EVDATIXAudioSystem.LowPriorityNarrationTimeout.Start();
            Assert.False(EVDATIXAudioSystem.PlayNarrationLowPri("ingame_04", 1, "ingame_"));
            Clock(6);
            // AllowNarration alone blocks low-priority narration. It is set back to true so later
            // tests in the process see narration on.
            EVDATIXAudioSystem.AllowNarration = false;
            Assert.False(EVDATIXAudioSystem.PlayNarrationLowPri("ingame_04", 1, "ingame_"));
            EVDATIXAudioSystem.AllowNarration = true;
            Assert.True(EVDATIXAudioSystem.PlayNarrationLowPri("ingame_04", 1, "ingame_"));

            // PlayNarrationLowPriOnce plays a cue only the first time. The first call resets
            // TimeSinceLastNarration from 5000 to 0; the second, with the same cue, leaves it at
            // 5000.
            EVDATIXAudioSystem.TimeSinceLastNarration = 5000;
            EVDATIXAudioSystem.PlayNarrationLowPriOnce("ingame_05", 1, "ingame_");
            Assert.Equal(0, EVDATIXAudioSystem.TimeSinceLastNarration);
            EVDATIXAudioSystem.TimeSinceLastNarration = 5000;
            EVDATIXAudioSystem.PlayNarrationLowPriOnce("ingame_05", 1, "ingame_");
            Assert.Equal(5000, EVDATIXAudioSystem.TimeSinceLastNarration);
        }
    }
}
