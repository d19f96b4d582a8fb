/*
 * Holds the whole game's shared state in static fields and drives every frame. init builds the
 * player, level, black hole sprites and particle table. update advances them, then runs the title
 * script, the pause toggle and the death and name-entry flow. draw paints the background, black
 * hole, level, enemies and overlays. Level and the entity classes read and write these fields
 * directly (score, gs, rand, enemies, voidsize, bgOff), so all of them share one state. init must
 * run before update or draw, and resetVars restores the starting values after a finished run,
 * leaving gs at Menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;

namespace EscapeGame {
    public class GM {
        /// <summary>
        /// Latches the title scream so it plays once per title sequence; resetVars clears it.
        /// </summary>
        public static bool titleEnemyHasScreamed = false;
        public static String name = "";
        /// <summary>
        /// Seconds into the title sequence; it starts at 3, the point where updateTitle's scripted
        /// walk begins.
        /// </summary>
        public static double titletime = 3;
        /// <summary>
        /// Seconds since death: name entry opens at 2 and the score is saved once it reaches 3.
        /// </summary>
        public static double deathtime = 0;
        /// <summary>
        /// Count of name letters typed, 0 to 3; Space sets it to 4 once three letters are in, which
        /// restarts the death timer.
        /// </summary>
        public static int chr = 0;
        /// <summary>
        /// Scale of the black hole and its particle ring; 0 hides the particles, and Level starts
        /// pulling tiles in once it passes 0.33.
        /// </summary>
        public static float voidsize=0;
        public static int score=0;
        /// <summary>
        /// Scroll offsets of the four parallax layers drawn by drawBG; Level advances them and
        /// wraps them at 1200.
        /// </summary>
        public static float[] bgOff = {0,0,0,0};
        /// <summary>
        /// Edge latch for P: it is cleared when pause toggles and set again only once P is
        /// released, so holding P toggles once. It also gates Q, which advances paused frames while
        /// held.
        /// </summary>
        public static bool canStep=true;
        public static GS gs = GS.Menu;
        public static float gravity=0;
        public static Random rand = new Random();
        public static IList<Enemy> enemies;
        public static IList<int> delete;
        public static Sprite blackhole;
        /// <summary>
        /// One row per particle: column 0 is an angle in degrees and column 1 a radius fraction of
        /// the black hole's size.
        /// </summary>
        public static double[,] voidParticles;
        public static Sprite voidParticle;
        public static KeyboardInput ki = new KeyboardInput();
        public static Player player;
        public static Level level;
        public static EnemyGround titleEnemy;
        public static Boolean startMusic;
        public static SoundEffectInstance death,step,hit;
        public static void init(Game1 game) {
            Menu.init(game);
            player = new Player();
            level = new Level();
            blackhole = new Sprite(Game1.blackhole, 128, 800, 5, 8, 0, 0);
            voidParticles = new double[20, 2];
            titleEnemy = new EnemyGround(-40,256);
            // Random start angle of 0 to 359 and radius fraction of 0.2 to 0.999, so the particles
            // begin spread over the ring.
            for (int i=0; i<voidParticles.GetLength(0); i++) {
                voidParticles[i, 0] = rand.Next(360);
                voidParticles[i, 1] = rand.Next(200,1000)/1000.0;
            }
            voidParticle = new Sprite(Game1.particle, 16, 16, 4, 8, 0,0);
            enemies = new List<Enemy>();
            delete = new List<int>();
            startMusic = true;
        }
        /// <summary>
        /// World objects advance first, then the title script, pause toggle and death flow run, so
        /// those steps read this frame's positions.
        /// </summary>
        public static void update(GameTime gt) {
            // Running, title and menu states all advance the world; while paused it moves only on
            // frames where Q is held and P has been released.
            if (gs != GS.Paused || (canStep && Keyboard.GetState().IsKeyDown(Keys.Q))) {
                blackhole.update(gt);
                voidParticle.update(gt);
                updateParticles();
                player.update(gt);
                updateEnemies(gt);
                level.update(gt);
            }
            if (gs == GS.Title) {
                updateTitle();
                if (titleEnemy.radius >= 0) {
                    // After 13 s, a title enemy that is already flagged as caught is pushed
                    // straight down at 5 per frame.
                    if (titleEnemy.isBeingSuckedIntoTheBlackHoleOfDoom && titletime>13) titleEnemy.vel.Y = 5;
                    titleEnemy.update(gt);
                }
                titletime+=gt.ElapsedGameTime.TotalSeconds;
            }
            if (player.isAlive) {
                if (Keyboard.GetState().IsKeyDown(Keys.P) && canStep) {
                    if (gs == GS.Running) gs = GS.Paused;
                    else if (gs == GS.Paused) gs = GS.Running;
                    canStep = false;
                }
                if (Keyboard.GetState().IsKeyUp(Keys.P)) canStep = true;
            }
            else if (gs == GS.Running) {
                // For the first 2 s after death the timer just counts; after that it waits on name
                // entry until chr reaches 4.
                if (deathtime >= 2) {
                    String newletter = ki.update();
                    // Accepts at most three letters; any later keystrokes are ignored.
                    if (newletter != "" && chr>=0 && chr<=2) {
                        name += newletter;
                        chr++;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.Space) && chr == 3) chr = 4;
                    if (chr >= 4) {
                        deathtime += gt.ElapsedGameTime.TotalSeconds;
                        // Volume drops by 10% each frame during the final second, so the music
                        // fades before the reset.
                        MediaPlayer.Volume *= 0.9f;
                    }
                }
                else deathtime += gt.ElapsedGameTime.TotalSeconds;
                // At 3 s the score goes into the table and every field is reset, which sets gs to
                // Menu and ends this branch.
                if (deathtime >= 3) {
                    insertScore(name, score);
                    resetVars();
                }
                Menu.drawScores = true;
                Menu.reloadScores();
            }
            if (gs==GS.Menu) Menu.update(gt);
        }
        /// <summary>
        /// Marks enemies whose radius went negative during their update, then removes them
        /// afterwards because the list can't change inside foreach. The indices are ascending and
        /// each removal shifts later items down by one, so the running count is subtracted: marks 2
        /// and 5 become RemoveAt(2), then RemoveAt(4).
        /// </summary>
        public static void updateEnemies(GameTime gt) {
            delete.Clear();
            int i = 0;
            foreach (Enemy e in enemies) {
                e.update(gt);
                if (e.radius < 0) delete.Add(i);
                i++;
            }
            i = 0;
            foreach (int j in delete) {
                enemies.RemoveAt(j-i);
                i++;
            }
        }
        public static void draw(SpriteBatch sb) {
            drawBG(sb);
            // The black hole is anchored at x = 48 plus the camera offset and y = 240, with origin
            // (64,400), and scaled by voidsize so it grows from nothing.
            blackhole.draw(48+level.camOff,240,false,0,new Vector2(64,400), voidsize,sb);
            // Each particle sits on an ellipse around the same centre, with radii of 64 and 800
            // times voidsize times its fraction; voidsize 1, fraction 0.5 and angle 90 give about
            // (48+camOff, 640).
            for (int i = 0; i < voidParticles.GetLength(0); i++) if (voidsize>0) voidParticle.draw((float)(voidsize*voidParticles[i, 1]*64 * (float)Math.Cos(voidParticles[i, 0] * Math.PI / 180) + 48+level.camOff), (float)(voidsize*voidParticles[i, 1]*800 * (float)Math.Sin(voidParticles[i, 0] * Math.PI / 180) + 240),false,sb);
            level.draw(sb);
            foreach (Enemy e in enemies) e.draw(sb);
            if (player.isAlive) player.draw(sb);
            else {
                sb.Draw(Game1.gameover, Vector2.Zero, Color.White);
                // The score menu fades in over the game-over screen with alpha (deathtime-2)*255,
                // which is 127 at 2.5 s.
                if (deathtime>=2) Menu.draw(sb,(int)((deathtime-2)*255));
            }
            if (gs == GS.Title && titleEnemy.radius >= 0) titleEnemy.draw(sb);
            if (gs == GS.Menu) Menu.draw(sb, 255);
        }
        /// <summary>
        /// Each layer is drawn twice, 1200 pixels apart, so resetting its offset to 0 at 1200
        /// leaves no gap on screen.
        /// </summary>
        public static void drawBG(SpriteBatch sb) {
            sb.Draw(Game1.sky, Vector2.Zero, Color.White);
            sb.Draw(Game1.cloudback, new Vector2((int)-bgOff[0], 0), Color.White);
            sb.Draw(Game1.cloudback, new Vector2((int)-bgOff[0]+1200, 0), Color.White);
            sb.Draw(Game1.cloudfront, new Vector2((int)-bgOff[1], 0), Color.White);
            sb.Draw(Game1.cloudfront, new Vector2((int)-bgOff[1] + 1200, 0), Color.White);
            sb.Draw(Game1.mountains, new Vector2((int)-bgOff[2], 0), Color.White);
            sb.Draw(Game1.mountains, new Vector2((int)-bgOff[2]+1200, 0), Color.White);
            sb.Draw(Game1.hill, new Vector2((int)-bgOff[3], 0), Color.White);
            sb.Draw(Game1.hill, new Vector2((int)-bgOff[3]+1200, 0), Color.White);
        }
        /// <summary>
        /// Converts tile coordinates to pixels at 32 per tile; type 1 makes a sky enemy and any
        /// other value a ground enemy.
        /// </summary>
        public static void addEnemy(int type, int tilex, int tiley) {
            switch (type) {
                default:
                    enemies.Add(new EnemyGround(tilex*32,tiley*32));
                    break;
                case 1:
                    enemies.Add(new EnemySky(tilex * 32, tiley * 32));
                    break;
            }
        }
        /// <summary>
        /// Each particle spins 3 degrees and moves inward by 0.002 per call, and jumps back to the
        /// rim at 0.1 or below; from 1.0 one inward trip takes about 450 calls.
        /// </summary>
        public static void updateParticles() {
            for (int i = 0; i < voidParticles.GetLength(0); i++) {
                voidParticles[i, 0] += 3;
                if (voidParticles[i, 1] > 0.1) voidParticles[i, 1] -= 0.002;
                else voidParticles[i, 1] = 1;
            }
        }
        /// <summary>
        /// A scripted intro keyed on titletime: the player walks left from 3 to 6.75 s, the title
        /// enemy steps right from 6 to 7 s, and the black hole grows from 12 to 13 s as the music
        /// starts. The scream plays after 13.25 s, and at 16 s the player leaps and play begins.
        /// </summary>
        public static void updateTitle() {
            if (titletime > 3 && titletime <= 6.75) {
                player.flipped = true;
                player.vel.X = -2;
            }
            if (titletime > 6 && titletime <= 7) {
                titleEnemy.vel.X = 2;
            }
            else titleEnemy.vel.X = 0;
            if (titletime > 12 && titletime <= 13) {
                // voidsize follows titletime from 0 to 1 during this second and keeps its last
                // value afterwards.
                voidsize = (float)titletime - 12;
                if (startMusic) {
                    MediaPlayer.Play(Game1.music);
                    MediaPlayer.IsRepeating = true;
                    MediaPlayer.Volume = .5f;
                    startMusic = false;
                }
            }
            if (titletime > 13.25 && !titleEnemyHasScreamed) {
                playDeathQuote(0);
                titleEnemyHasScreamed = true;
            }
            if (titletime > 16) {
                player.flipped = false;
                player.isOnGround = false;
                player.vel.Y = -10;
                player.vel.X = 5;
                gs = GS.Running;
            }
            // Space after 4 s skips the intro. It sets the state the script would reach: full
            // voidsize, a title enemy hidden by a negative radius, and music playing.
            if (Keyboard.GetState().IsKeyDown(Keys.Space) && titletime > 4) {
                player.flipped = false;
                player.isOnGround = false;
                player.vel.Y = -10;
                player.vel.X = 5;
                player.pos.X = 344;
                gs = GS.Running;
                titleEnemy.radius = -1;
                voidsize = 1;
                MediaPlayer.Play(Game1.music);
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Volume = .5f;
            }
        }
        public static void resetVars() {
            titleEnemyHasScreamed = false;
            titletime = 3;
            deathtime = 0;
            voidsize = 0;
            enemies = new List<Enemy>();
            delete = new List<int>();
            score = 0;
            bgOff = new float[] {0,0,0,0};
            canStep = true;
            gs = GS.Menu;
            gravity = 0;
            level = new Level();
            rand = new Random();
            player = new Player();
            titleEnemy = new EnemyGround(-40, 256);
            name = "";
            chr = 0;
            MediaPlayer.Stop();
            startMusic = true;
        }
        /// <summary>
        /// Reads exactly ten name:score lines and truncates each score, which is parsed as a
        /// double. The new score goes before the first entry it strictly beats; lower entries shift
        /// down and the tenth drops off. Ties rank below existing entries, and a score that beats
        /// none leaves the order as it was. Example: scores 900, 500, … with s = 600 give index 1,
        /// and 500 moves to index 2.
        /// </summary>
        public static void insertScore(String n, int s) {
            String[] names = new String[10];
            int[] scores = new int[10];
            String line;
            using (StreamReader sr = new StreamReader("Content/hiscores.txt")) {
                for (int i = 0; i < 10; i++) {
                    line = sr.ReadLine();
                    names[i] = line.Split(':')[0];
                    scores[i] = (int)Double.Parse(line.Split(':')[1]);
                }
            }
            for (int i = 0; i < 10; i++) {
                if (s > scores[i]) {
                    if (i != 9) {
                        for (int j = 9; j > i; j--) {
                            scores[j] = scores[j - 1];
                            names[j] = names[j - 1];
                        }
                    }
                    scores[i] = s;
                    names[i] = n;
                    break;
                }
            }
            using (StreamWriter outputFile = new StreamWriter("Content/hiscores.txt")) {
                for (int i = 0; i < 10; i++) outputFile.WriteLine(names[i] + ":" + scores[i]);
                outputFile.WriteLine(n + ":" + s);
            }
        }
        /// <summary>
        /// Plays one of the first three step clips at random through the shared step instance.
        /// </summary>
        public static void playStep() {
            step = Game1.steps[rand.Next(3)].CreateInstance();
            step.Play();
        }
        /// <summary>
        /// rand.Next(0, i) returns 0 when i is 0 or 1, so those calls always play, while i = n
        /// plays about once in n calls; the clip comes only from the listed indices.
        /// </summary>
        public static void playDeathQuote(int i) {
            if (rand.Next(0, i) == 0) {
                int[] options = {0,1,2,3,4,6};
                death = Game1.death[options[rand.Next(options.Length)]].CreateInstance();
                death.Play();
            }
        }
        public static void playHit(int which) {
            if (which == 0) hit = Game1.hitBlock.CreateInstance();
            if (which == 1) hit = Game1.getStache.CreateInstance();
            if (which == 2) hit = Game1.hitEnemy.CreateInstance();
            hit.Play();
        }
    }
}
