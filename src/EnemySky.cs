/*
 * A sky enemy paces left and right at 2 pixels a frame, turning after a random 4 to 7 tiles. It
 * only moves while the game state is Running. Suction and drawing come from Enemy.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EscapeGame
{
    public class EnemySky : Enemy
    {
        public double distance;
        public int maxdistance;

        public EnemySky(int x, int y)
        {
            flipped = true;
            moving = new Sprite(Game1.enemysky, 32, 32, 4, 8, 0, GM.rand.Next(0, 6));
            // Reuses moving.yOff, so both sprites share the same random value.
            stand = new Sprite(Game1.enemysky, 32, 32, 1, 1, 0, moving.yOff);
            pos = new Vector2(x, y);
            vel = new Vector2(-2, 0);
            maxdistance = GM.rand.Next(4, 8);
        }

        public override void update(GameTime gt)
        {
            if (GM.gs == GS.Running)
            {
                if (!isBeingSuckedIntoTheBlackHoleOfDoom && !isRotating)
                {
                    // Distance is counted in tiles at 2/32 per frame, so a maxdistance of 4 turns
                    // the enemy after 64 frames.
                    distance += Math.Abs(vel.X / 32);
                    if (distance >= maxdistance)
                    {
                        flipped = !flipped;
                        if (flipped) vel.X = -2;
                        else vel.X = 2;
                        distance = 0;
                    }
                    pos += vel;

                    radius = Math.Abs((240 - pos.Y) / 200);
                    angle = -90;
                    if (pos.Y > 240) angle = 90;
                }
                base.update(gt);
            }
        }
    }
}
