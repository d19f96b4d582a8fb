/*
 * Steps through a horizontal strip of sprite-sheet frames at a fixed rate, wrapping after the last
 * frame. It draws the current frame shifted from world to screen coordinates by the level's camera
 * and offset values. xOff is the first column and yOff is the row.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace EscapeGame
{
    public class Sprite
    {
        public int frames;
        public int width;
        public int height;
        public Texture2D texture;
        public int xOff = 0;
        public int yOff = 0;
        public int frame = 0;
        public double frametime = 0;
        public double time = 0;
        public Sprite(Texture2D tex, int w, int h, int frames, double rate, int x, int y)
        {
            texture = tex;
            width = w;
            height = h;
            this.frames = frames;
            // rate is in frames per second, so 6 gives about 0.167 s per frame.
            frametime = 1 / rate;
            xOff = x;
            yOff = y;
        }
        public void update(GameTime gt)
        {
            time += gt.ElapsedGameTime.TotalSeconds;
            if (time >= frametime)
            {
                frame++;
                if (frame >= frames)
                {
                    frame = 0;
                }
                // Zeroing time rather than subtracting frametime drops the overshoot, so each
                // frame lasts at least frametime.
                time = 0;
            }
        }
        public void draw(float x, float y, bool flipped, float rotation, Vector2 origin, float scale, SpriteBatch sb)
        {
            SpriteEffects fx  = SpriteEffects.None;
            if (flipped) fx = SpriteEffects.FlipHorizontally;
            // The source x is width·(frame + xOff), for example 32·(2+1) = 96. Rotation is given
            // in degrees.
            sb.Draw(texture, new Vector2(x - GM.level.camOff - GM.level.eqoffx, y - GM.level.eqoffy), new Rectangle(width * (frame + xOff), height * (yOff), width, height), Color.White, MathHelper.ToRadians(rotation), origin, scale, fx, 0);
        }
        public void draw(float x, float y, bool flipped, SpriteBatch sb)
        {
            draw(x, y, flipped, 0, Vector2.Zero, 1, sb);
        }
    }
}
