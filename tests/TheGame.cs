using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EscapeGame.Tests
{
    /// <summary>
    /// The one Game1 a test process can have (MonoGame starts its sound only once), run on its own
    /// thread in the real game loop, so that keys sent by xdotool reach it. Each test hands it a
    /// script that runs once a frame, right after GM.update.
    /// </summary>
    public static class TheGame
    {
        static Game1 game;
        static GS firstState;
        static Func<int, bool> script;
        static int frame;
        static Exception error;
        static readonly ManualResetEventSlim done = new ManualResetEventSlim();

        /// <summary>The running game, started on first use.</summary>
        public static Game1 Game { get { Start(); return game; } }

        /// <summary>GM.gs as the first frame left it.</summary>
        public static GS FirstState { get { Start(); return firstState; } }

        static void Start()
        {
            if (game != null) return;
            var ready = new ManualResetEventSlim();
            Game1 made = null;
            var thread = new Thread(() =>
            {
                try
                {
                    made = new Game1();
                    made.RunOneFrame();
                    firstState = GM.gs;
                    made.Components.Add(new Runner(made));
                }
                catch (Exception e) { error = e; }
                ready.Set();
                if (error == null) made.Run();
            });
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            if (error != null) throw error;
            game = made;
        }

        /// <summary>Runs step each frame until it returns true; fails after maxFrames.</summary>
        public static void Play(Func<int, bool> step, int maxFrames = 900)
        {
            Start();
            done.Reset();
            frame = 0;
            script = f =>
            {
                if (f >= maxFrames) throw new TimeoutException("script still running after " + maxFrames + " frames");
                return step(f);
            };
            done.Wait();
            if (error != null)
            {
                Exception e = error;
                error = null;
                throw new Exception("in the game loop", e);
            }
        }

        /// <summary>Sends input to the X display the way a user's keyboard and mouse would.</summary>
        public static void X(string args)
        {
            var p = Process.Start("xdotool", args);
            p.WaitForExit();
        }

        /// <summary>Moves the pointer to a point in the game's window.</summary>
        public static void Point(int x, int y)
        {
            Rectangle b = Game.Window.ClientBounds;
            X("mousemove --sync " + (b.X + x) + " " + (b.Y + y));
        }

        class Runner : GameComponent
        {
            public Runner(Game g) : base(g) { }

            public override void Update(GameTime gt)
            {
                if (script == null) return;
                bool finished;
                try { finished = script(frame++); }
                catch (Exception e) { error = e; finished = true; }
                if (finished)
                {
                    script = null;
                    done.Set();
                }
            }
        }
    }
}
