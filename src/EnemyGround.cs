/*
 * Moves a ground enemy that paces sideways at 2 pixels per update and turns around when its ground
 * or wall flags call for it. While pacing, it also prepares the radius and angle that the
 * black-hole spiral later starts from. In the title state it only animates and drifts. base.update
 * runs in every state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace EscapeGame
{
    public class EnemyGround : Enemy
    {

        public EnemyGround(int x, int y)
        {
            // The sprite row is picked at random from 0–5, and stand reuses it so both sprites
            // show the same look.
            moving = new Sprite(Game1.enemies, 32, 32, 4,  4, 1, GM.rand.Next(0, 6));
            stand = new Sprite(Game1.enemies, 32, 32, 1, 1, 0, moving.yOff);

            pos = new Vector2(x, y);
            vel = new Vector2(2, 0);
        }

        public override void update(GameTime gt)
        {
            if (GM.gs == GS.Running)
            {
                if (!isBeingSuckedIntoTheBlackHoleOfDoom && !isRotating)
                {
                    fixHorizColl();
                    fixVertColl();
                    if (!isOnGround || isByWall)
                    {
                        flipped = !flipped;
                        if (flipped)
                            vel.X = -2;
                        else
                            vel.X = 2;
                        // Both flags are reset after a turn.
                        isOnGround = true;
                        isByWall = false;
                    }
                    pos += vel;
                    // For example, pos.Y 40 gives radius |200/200| = 1 and angle -90 (above the
                    // 240 centre line), while pos.Y 440 gives radius 1 and angle 90.
                    radius = Math.Abs((240f - pos.Y) / 200f);
                    angle = -90f;
                    if (pos.Y > 240f) angle = 90f;
                }
            }
            else if (GM.gs == GS.Title)
            {
                moving.update(gt);
                pos += vel;
            }
            base.update(gt);
        }
    }
}
