/*
 * Sets up the game window and loads every texture, sound and song into static fields that other
 * classes read, then hands control to GM. Each frame, Update calls GM.update, and Draw draws GM's
 * scene and then text overlays in one sprite batch. The overlays depend on GM.gs: score and a
 * pause note while running or paused, a fading score with initials entry and a prompt after death,
 * and control hints on the title screen.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace EscapeGame
{
    /// <summary>
    /// Static asset fields stay null until LoadContent runs, so code that reads them must run after
    /// it.
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// The font used for all on-screen text.
        /// </summary>
        public static SpriteFont debug;
        public static Texture2D player;
        public static Texture2D tiles;
        public static Texture2D cloudback, cloudfront, hill, mountains, sky;
        public static Texture2D blackhole;
        public static Texture2D enemies;
        public static Texture2D enemysky;
        public static Texture2D particle;
        public static Texture2D gameover, title;
        public static Texture2D buttons;
        public static Texture2D score;
        public static Texture2D smoke;
        public static Song music;
        /// <summary>
        /// The fixed sizes match the three step clips and seven death clips that LoadContent loads
        /// by index.
        /// </summary>
        public static SoundEffect[] steps = new SoundEffect[3];
        public static SoundEffect[] death = new SoundEffect[7];
        public static SoundEffect getStache;
        public static SoundEffect hitBlock;
        public static SoundEffect hitEnemy;
        public static SoundEffect hurt;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // Asset names in LoadContent are resolved under this folder.
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            IsMouseVisible = true;
            base.Initialize();
        }

        /// <summary>
        /// Creates the sprite batch, then loads each asset by name from Content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            debug = Content.Load<SpriteFont>("debug");
            player = Content.Load<Texture2D>("player");
            tiles = Content.Load<Texture2D>("tiles");
            cloudback = Content.Load<Texture2D>("cloudback");
            cloudfront = Content.Load<Texture2D>("cloudfront");
            hill = Content.Load<Texture2D>("hill");
            mountains = Content.Load<Texture2D>("mountains");
            sky = Content.Load<Texture2D>("sky");
            blackhole = Content.Load<Texture2D>("void");
            enemies = Content.Load<Texture2D>("enemy");
            enemysky = Content.Load<Texture2D>("enemysky");
            particle = Content.Load<Texture2D>("particle");
            gameover = Content.Load<Texture2D>("gamover");
            title = Content.Load<Texture2D>("title");
            buttons = Content.Load<Texture2D>("buttons");
            score = Content.Load<Texture2D>("score");
            smoke = Content.Load<Texture2D>("smoke");
            steps[0] = Content.Load<SoundEffect>("step01");
            steps[1] = Content.Load<SoundEffect>("step02");
            steps[2] = Content.Load<SoundEffect>("step03");
            
            music = Content.Load<Song>("Escape from Squareworld");
            death[0] = Content.Load<SoundEffect>("death1");
            death[1] = Content.Load<SoundEffect>("death2");
            death[2] = Content.Load<SoundEffect>("death3");
            death[3] = Content.Load<SoundEffect>("death4");
            death[4] = Content.Load<SoundEffect>("death5");
            death[5] = Content.Load<SoundEffect>("death6");
            death[6] = Content.Load<SoundEffect>("death7");
            getStache = Content.Load<SoundEffect>("getStache");
            hitBlock = Content.Load<SoundEffect>("hitBlock");
            hitEnemy = Content.Load<SoundEffect>("hitEnemy");
            hurt = Content.Load<SoundEffect>("hurt");

            // Called last, once every static asset field is set.
            GM.init(this);
        }

        protected override void UnloadContent()
        {

        }
        
        protected override void Update(GameTime gameTime)
        {
            // The Back button on the first gamepad quits.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();

            GM.update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.DarkGray);
            // Deferred draws in call order, so each layer covers what was drawn before it.
            // PointClamp keeps texels unfiltered.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone);
            GM.draw(spriteBatch);
            // Score and pause text show only while running or paused; the death overlay appears
            // once the player is dead.
            if (GM.gs == GS.Running || GM.gs == GS.Paused)
            {
                if (GM.player.isAlive)
                {
                    // Drawn at the top-left corner; the pause note sits 22 pixels below it.
                    spriteBatch.DrawString(debug, "Score: " + GM.score.ToString(), Vector2.Zero, Color.White);
                    if (GM.gs == GS.Paused)
                        spriteBatch.DrawString(debug, "--PAUSED--", new Vector2(0, 22), Color.White);
                }
                else
                {
                    // Centred at x 400 by subtracting half the measured width. Alpha is 255 -
                    // (deathtime - 2) * 255, so deathtime 2.5 gives 127 and 3 gives 0, and these
                    // lines fade out during the second after deathtime 2.
                    if (GM.deathtime > 1)
                        spriteBatch.DrawString(debug, "Score: " + GM.score.ToString(),
                            new Vector2(400 - debug.MeasureString("Score: " + GM.score.ToString()).X / 2, 244), Color.FromNonPremultiplied(255, 255, 255, 255 - (int)((GM.deathtime - 2) * 255)));
                    // The initials line appears only after deathtime passes 2, at y 270, between
                    // the score at 244 and the prompt at 296.
                    if (GM.deathtime > 2)
                    {
                        // Appends 3 - chr spaces; with chr 1, two spaces follow the name.
                        string initials = GM.name;
                        if (GM.chr < 3)
                            for (int i = 0; i < 3 - GM.chr; i++)
                                initials += " ";
                        spriteBatch.DrawString(debug, "Initials: < " + initials + " >",
                            new Vector2(400 - debug.MeasureString("Initials: < " + initials + " >").X / 2, 270), Color.FromNonPremultiplied(255, 255, 255, 255 - (int)((GM.deathtime - 2) * 255)));
                    }
                    // The prompt appears once chr reaches 3.
                    if (GM.chr == 3)
                        spriteBatch.DrawString(debug, "---Press Space---",
                            new Vector2(400 - debug.MeasureString("---Press Space---").X / 2, 296), Color.FromNonPremultiplied(255, 255, 255, 255 - (int)((GM.deathtime - 2) * 255)));
                }
            }
            if (GM.gs == GS.Title)
            {
                // Each hint is right-aligned to x 780 by subtracting its measured width. Alpha
                // (titletime - 4) * 255 fades the hints in between titletime 4 and 5.
                spriteBatch.DrawString(debug, "A + D:  Move", new Vector2(780 - debug.MeasureString("A + D:  Move").X, 352), Color.FromNonPremultiplied(255, 255, 255, (int)((GM.titletime - 4) * 255)));
                spriteBatch.DrawString(debug, "SPACE:  Jump", new Vector2(780 - debug.MeasureString("SPACE:  Jump").X, 374), Color.FromNonPremultiplied(255, 255, 255, (int)((GM.titletime - 4) * 255)));
                spriteBatch.DrawString(debug, "    P: Pause", new Vector2(780 - debug.MeasureString("    P: Pause").X, 396), Color.FromNonPremultiplied(255, 255, 255, (int)((GM.titletime - 4) * 255)));
                // The skip hint fades in a second later, between titletime 5 and 6.
                spriteBatch.DrawString(debug, "Jump to Skip",
                    new Vector2(780 - debug.MeasureString("Jump to Skip").X, 440), Color.FromNonPremultiplied(255, 255, 255, (int)((GM.titletime - 5) * 255)));
            }
            // End submits the batched draws in order.
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
