// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: window, fixed-step loop (1/60 s), components, content.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        static readonly TimeSpan Step = TimeSpan.FromTicks(166667);

        internal GraphicsDeviceManager GraphicsDeviceManager;
        GameForm form;
        TimeSpan totalGameTime;
        bool bExited;

        public GameComponentCollection Components { get; } = new GameComponentCollection();
        public ContentManager Content { get; } = new ContentManager();
        public GameWindow Window { get; } = new GameWindow();
        public GraphicsDevice GraphicsDevice { get; private set; }

        // Ticks at 60 Hz of wall-clock time; a stall of over a quarter second is not caught up.
        public void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan next = TimeSpan.Zero;
            while (!bExited)
            {
                // Each Tick runs one Update and one Draw, and late ticks follow without sleeping;
                // XNA instead runs several Updates and skips Draw when a fixed-step game falls
                // behind.
                Tick();
                next += Step;
                TimeSpan rest = next - clock.Elapsed;
                if (rest > TimeSpan.Zero)
                    Thread.Sleep(rest);
                else if (rest.TotalSeconds < -0.25)
                    next = clock.Elapsed;
            }
        }

        // One frame: pump window events, Update, Draw, present. The first call opens the window.
        public void Tick()
        {
            if (bExited)
                return;
            if (form == null)
            {
                int width = GraphicsDeviceManager?.PreferredBackBufferWidth ?? 1280;
                int height = GraphicsDeviceManager?.PreferredBackBufferHeight ?? 768;
                GraphicsDevice = new GraphicsDevice(width, height);
                form = new GameForm(GraphicsDevice);
                form.FormClosed += delegate { Exit(); };
                Window.Form = form;
                form.Show();
                form.Activate();
                Initialize();
            }
            Application.DoEvents();
            if (bExited)
                return;
            totalGameTime += Step;
            GameTime gameTime = new GameTime(totalGameTime, Step);
            Update(gameTime);
            if (!bExited)
            {
                Draw(gameTime);
                form.Invalidate();
                form.Update();
            }
            Input.Keyboard.EndFrame();
        }

        public void Exit()
        {
            if (bExited)
                return;
            bExited = true;
            form?.Close();
        }

        /// <summary>
        /// Empty here, where XNA's base Initialize also initializes the components and then calls
        /// LoadContent.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            // Components run in collection order; XNA orders Update by UpdateOrder and Draw by
            // DrawOrder.
            foreach (GameComponent component in Components.OfType<GameComponent>().ToArray())
            {
                if (component.Enabled)
                    component.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>().ToArray())
            {
                if (component.Visible)
                    component.Draw(gameTime);
            }
        }

        /// <summary>
        /// Only the window is disposed; XNA's Dispose also disposes the components.
        /// </summary>
        public void Dispose()
        {
            form?.Dispose();
        }
    }

    // Double-buffered window showing the device's back buffer; its key events feed Keyboard.
    class GameForm : Form
    {
        readonly GraphicsDevice device;

        public GameForm(GraphicsDevice device)
        {
            this.device = device;
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ClientSize = new Size(device.Viewport.Width, device.Viewport.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImageUnscaled(device.BackBuffer, 0, 0);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            Input.Keyboard.KeyDown((int)e.KeyCode);
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Input.Keyboard.KeyUp((int)e.KeyCode);
            base.OnKeyUp(e);
        }
    }
}
