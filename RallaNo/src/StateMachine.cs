/*
 * Runs an ordered list of states one at a time. Start enters the first state, and each Update runs
 * During on the current one. When During returns saPop, the current state is exited and the next
 * one entered; after the last state it wraps to the first if looped, or else leaves CurrentState
 * null and sets Finished. Draw hands the shared SpriteBatch to the SpriteBatch overload of the
 * current state's Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RallaNo
{
    /// <summary>
    /// Runs a list of states in order, each until it asks to leave; drawn into a SpriteBatch the caller has begun.
    /// </summary>
    public class StateMachine
    {
        List<State> States = new List<State>();
        /// <summary>
        /// Index in States of CurrentState; Start resets it, so ClearStates leaves it as it is.
        /// </summary>
        int nCurrentState = 0;
        bool bLooped = false;

        public State CurrentState = null;
        public bool Finished = false;
        public SpriteBatch SpriteBatch;

        public StateMachine(SpriteBatch batch)
        {
            SpriteBatch = batch;
        }

        public void ClearStates()
        {
            States.Clear();
            CurrentState = null;
            Finished = false;
        }

        public void AddState(State state)
        {
            States.Add(state);
        }

        public void SetLooped(bool bLoop)
        {
            bLooped = bLoop;
        }

        /// <summary>
        /// Makes the first state current and enters it at the present game clock.
        /// </summary>
        public void Start()
        {
            nCurrentState = 0;
            Finished = false;
            // Throws if no state has been added. There is no frame time at Start, so Enter gets a
            // GameTime built from TimerManager's clock with zero elapsed time.
            CurrentState = States[0];
            CurrentState.Enter(new GameTime(TimerManager.Time, TimeSpan.Zero));
        }

        public void Update(GameTime time)
        {
            // The results of Enter and Exit are ignored; only saPop from During moves on. With
            // three states and no looping, saPop from the third sets Finished, and from then on
            // Update does nothing.
            if (CurrentState == null || CurrentState.During(time) != StateAction.saPop)
                return;

            CurrentState.Exit(time);
            nCurrentState++;
            if (nCurrentState >= States.Count && bLooped)
                nCurrentState = 0;

            if (nCurrentState < States.Count)
            {
                CurrentState = States[nCurrentState];
                CurrentState.Enter(time);
            }
            else
            {
                CurrentState = null;
                Finished = true;
            }
        }

        public void Draw(GameTime time)
        {
            if (CurrentState != null)
                CurrentState.Draw(time, SpriteBatch, Stage.sScene);
        }
    }
}
