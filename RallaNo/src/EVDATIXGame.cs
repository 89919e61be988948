/*
 * Sets up the engine singleton, the drawing batches and the sprite templates, then runs the added
 * states one after another. Each frame the current state updates; when it returns saPop it is
 * exited and the next state is entered. Drawing goes to the current state, then to the engine's
 * overlay event.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using RallaNo.Graphics;

namespace RallaNo
{
    /// <summary>
    /// Base of an engine game: sets up the engine, then runs its states in the order they were added.
    /// </summary>
    public abstract class EVDATIXGame : Game
    {
        GraphicsDeviceManager Graphics;
        EVDATIXSpriteBatch Batch;
        List<State> States = new List<State>();
        /// <summary>
        /// The value -1 means no state has been entered yet. It equals States.Count once the last
        /// state has left.
        /// </summary>
        int nCurrentState = -1;

        public Engine Engine;

        public EVDATIXGame()
        {
            Graphics = new GraphicsDeviceManager(this);
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 768;
            Content.RootDirectory = "Content";
        }

        public abstract void InitaliseGameStates();

        public abstract SpriteTemplateStore GetNewSpriteTemplateStore();

        public virtual void OnInitialise()
        {
        }

        protected void AddState(State state)
        {
            States.Add(state);
        }

        protected override void Initialize()
        {
            // These are set before the subclass hooks run, because asset loading goes through the
            // engine's Game and screen size through its device.
            Engine = Engine.Get();
            Engine.Game = this;
            Engine.GraphicsDevice = GraphicsDevice;
            PrimitiveBatch.primitiveBatch = new PrimitiveBatch(GraphicsDevice);
            Batch = new EVDATIXSpriteBatch(GraphicsDevice, Content);

            OnInitialise();
            GetNewSpriteTemplateStore().InitialiseTemplates();
            InitaliseGameStates();
            base.Initialize();
        }

        /// <summary>
        /// Runs the current state; when it leaves, the next state added is entered, and after the last the game exits.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Timers advance before the state runs, so the state sees this frame's timer values.
            TimerManager.Update(gameTime);
            if (nCurrentState < 0)
            {
                nCurrentState = 0;
                // At least one state must have been added, or this index throws.
                States[0].Enter(gameTime);
            }

            // On saPop the next state is entered in the same frame. After the last state, Exit
            // ends the game and the index stays at States.Count.
            if (nCurrentState < States.Count && States[nCurrentState].During(gameTime) == StateAction.saPop)
            {
                States[nCurrentState].Exit(gameTime);
                nCurrentState++;
                if (nCurrentState < States.Count)
                    States[nCurrentState].Enter(gameTime);
                else
                    Exit();
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Nothing is drawn before the first Update or after the last state has left.
            if (nCurrentState >= 0 && nCurrentState < States.Count)
                States[nCurrentState].Draw(gameTime, Batch, Stage.sScene);
            base.Draw(gameTime);
            Engine.DrawOverlay(gameTime);
        }
    }
}
