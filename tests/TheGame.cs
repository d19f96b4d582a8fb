using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EscapeGame.Tests
{
    /// <summary>
    /// The one Game1 a test process can have (MonoGame starts its sound only once), run on its own
    /// thread in the real game loop, so that keys sent by xdotool reach it. Each test hands it a
    /// script that runs once a frame, right after GM.update; between scripts the loop waits, so
    /// the test reads the state as the script left it.
    /// </summary>
    public static class TheGame
    {
        static Game1 game;
        static GS firstState;
        static Func<int, bool> script, next;
        static int frame;
        static Exception error, crashed;
        static Color[] shot;
        static bool wantShot;
        static readonly ManualResetEventSlim done = new ManualResetEventSlim();
        static readonly SemaphoreSlim go = new SemaphoreSlim(0);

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
                if (error != null) return;
                try { made.Run(); }
                catch (Exception e)
                {
                    error = crashed = e;
                    done.Set();
                }
            });
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            if (error != null) throw error;
            game = made;
        }

        /// <summary>
        /// Runs the steps in the game loop, one after another: each is called once a frame until
        /// it returns true. Fails after maxFrames frames in all.
        /// </summary>
        public static void Play(int maxFrames, params Func<bool>[] steps)
        {
            Start();
            if (crashed != null) throw new Exception("the game loop stopped earlier", crashed);
            int at = 0;
            done.Reset();
            frame = 0;
            next = f =>
            {
                if (f >= maxFrames) throw new TimeoutException("step " + at + " still waiting after " + maxFrames + " frames");
                while (at < steps.Length && steps[at]()) at++;
                return at == steps.Length;
            };
            go.Release();
            done.Wait();
            if (error != null)
            {
                Exception e = error;
                error = null;
                throw new Exception("in the game loop", e);
            }
        }

        public static void Play(params Func<bool>[] steps) => Play(600, steps);

        /// <summary>A step that does something once.</summary>
        public static Func<bool> Do(Action a) => () => { a(); return true; };

        /// <summary>A step that waits the given number of frames.</summary>
        public static Func<bool> After(int frames)
        {
            int left = frames;
            return () => left-- <= 0;
        }

        /// <summary>
        /// A step that starts a run as skipping the intro leaves it (the player at x 344, the void
        /// grown), with GM.rand seeded and the pointer resting in the window.
        /// </summary>
        public static Func<bool> Running() => Do(() =>
        {
            Point(400, 100);
            GM.resetVars();
            GM.rand = new Random(1);
            GM.gs = GS.Running;
            GM.titleEnemy.radius = -1;
            GM.voidsize = 1;
            GM.player.pos.X = 344;
        });

        /// <summary>How far the level has scrolled since the run began, in pixels.</summary>
        public static int Scrolled() => GM.level.camOff + 32 * GM.level.levelOff;

        /// <summary>A step that takes away the floor row under the standing player.</summary>
        public static Func<bool> NoFloor() => Do(() =>
        {
            for (int x = 0; x < 44; x++) GM.level.tiles[x, 9] = new Tile(-1, TT.Air);
        });

        /// <summary>The grid column a tile stands in now, after the shifts since it was placed.</summary>
        public static int ColumnOf(Tile t)
        {
            for (int x = 0; x < 44; x++)
                for (int y = 0; y < 15; y++)
                    if (GM.level.tiles[x, y] == t) return x;
            return -1;
        }

        /// <summary>A step that presses a key, done once the game sees it down.</summary>
        public static Func<bool> Down(Keys key) => Send("keydown", key, () => Keyboard.GetState().IsKeyDown(key));

        /// <summary>A step that releases a key, done once the game sees it up.</summary>
        public static Func<bool> Up(Keys key) => Send("keyup", key, () => Keyboard.GetState().IsKeyUp(key));

        static Func<bool> Send(string what, Keys key, Func<bool> seen)
        {
            bool sent = false;
            return () =>
            {
                if (!sent) X(what + " " + key.ToString().ToLowerInvariant());
                sent = true;
                return seen();
            };
        }

        /// <summary>Steps that click the left mouse button at a point in the game's window.</summary>
        public static Func<bool>[] Click(int x, int y)
        {
            return new Func<bool>[]
            {
                () => { Point(x, y); X("mousedown 1"); return true; },
                () => Mouse.GetState().LeftButton == ButtonState.Pressed,
                () => { X("mouseup 1"); return true; },
                () => Mouse.GetState().LeftButton == ButtonState.Released,
            };
        }

        /// <summary>A step that waits for the next drawn frame and hands its pixels, row by row, to look.</summary>
        public static Func<bool> Look(Action<Color[]> look)
        {
            bool asked = false;
            return () =>
            {
                if (!asked) wantShot = asked = true;
                if (wantShot) return false;
                look(shot);
                return true;
            };
        }

        /// <summary>Sends input to the X display the way a user's keyboard and mouse would.</summary>
        public static void X(string args)
        {
            var p = Process.Start("xdotool", args);
            p.WaitForExit();
        }

        /// <summary>Moves the pointer to a point in the game's window, and the keyboard's focus to it.</summary>
        public static void Point(int x, int y)
        {
            Rectangle b = Game.Window.ClientBounds;
            X("mousemove " + (b.X + x) + " " + (b.Y + y));
            X("search --all --onlyvisible --pid " + Environment.ProcessId + " --name . windowfocus");
        }

        class Runner : DrawableGameComponent
        {
            public Runner(Game g) : base(g) { }

            public override void Draw(GameTime gt)
            {
                if (!wantShot) return;
                shot = new Color[GraphicsDevice.PresentationParameters.BackBufferWidth * GraphicsDevice.PresentationParameters.BackBufferHeight];
                GraphicsDevice.GetBackBufferData(shot);
                wantShot = false;
            }

            public override void Update(GameTime gt)
            {
                if (script == null)
                {
                    go.Wait();
                    script = next;
                }
                bool finished;
                try { finished = script(frame++); }
                catch (Exception e) { error = e; finished = true; }
                if (finished)
                {
                    script = null;
                    done.Set();
                    go.Wait();
                    script = next;
                }
            }
        }
    }
}
