// Stand-in for the XNA 4.0 Framework (see README.md): the game loop. It runs Update and Draw at a
// fixed step of 1/60 s inside the Windows Forms message loop, and opens no window of its own.
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 480;
            game.graphicsDeviceManager = this;
        }

        public bool IsFullScreen { get; set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
    }

    public class Game : IDisposable
    {
        private static readonly TimeSpan step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        internal GraphicsDeviceManager graphicsDeviceManager;
        private bool initialized;
        private bool exiting;
        private TimeSpan totalTime;

        public Game()
        {
            Content = new ContentManager();
        }

        public ContentManager Content { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }
        /// <summary>
        /// Always true here; in XNA it is false while the game's window lacks focus.
        /// </summary>
        public bool IsActive { get { return true; } }

        /// <summary>Runs frames, paced to real time, until Exit is called.</summary>
        public void Run()
        {
            var clock = Stopwatch.StartNew();
            while (!exiting)
            {
                RunOneFrame();
                // When frames fall behind the clock there is no sleep, and each following frame
                // still runs one Update and one Draw until game time catches up; XNA's fixed step
                // instead runs several Updates per Draw to catch up.
                var wait = totalTime - clock.Elapsed;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
            }
            UnloadContent();
        }

        /// <summary>Runs one Update and Draw; the first call initialises the game.</summary>
        public void RunOneFrame()
        {
            if (!initialized)
            {
                GraphicsDevice = new GraphicsDevice(graphicsDeviceManager.PreferredBackBufferWidth, graphicsDeviceManager.PreferredBackBufferHeight);
                initialized = true;
                Initialize();
            }

            Application.DoEvents();
            totalTime += step;
            var gameTime = new GameTime(totalTime, step);
            Update(gameTime);
            if (!exiting) Draw(gameTime);
        }

        public void Exit()
        {
            exiting = true;
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }
    }
}
