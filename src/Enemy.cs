/*
 * Pulls an enemy into the vortex and draws it. Once x drops below 120 while GM.voidsize exceeds
 * 0.33, the suction flag latches. The enemy then spins, slides left while x is at least 60, and
 * then orbits a point near the left edge on a shrinking ellipse. Subclasses set the sprites and
 * move first, then call update here.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EscapeGame
{
    public class Enemy : Entity
    {
        public Sprite moving, stand;
        public float rotation = 0, scale = 1, radius = 1, angle = 0;
        public bool flipped = false, isBeingSuckedIntoTheBlackHoleOfDoom = false, isRotating = false;
        public float yvel = 0, xvel = 0;

        public virtual void update(GameTime gt)
        {
            moving.update(gt);
            if (pos.X < 120 && isBeingSuckedIntoTheBlackHoleOfDoom == false && GM.voidsize > 0.33) isBeingSuckedIntoTheBlackHoleOfDoom = true;
            if (isBeingSuckedIntoTheBlackHoleOfDoom)
            {
                rotation -= 2;
                if (pos.X >= 60 && !isRotating)
                {
                    // The orbit radius is the distance from y 240 in units of 200. For example, y
                    // 40 gives radius 1 at angle -90, so the orbit starts at the enemy's own
                    // height.
                    radius = Math.Abs((240 - pos.Y) / 200);
                    angle = -90;
                    if (pos.Y > 240) angle = 90;
                    xvel = 6;
                    if (GM.gs == GS.Title && GM.titletime > 13.25) xvel = 1;
                    else if (GM.gs == GS.Title) xvel = 0;
                }
                else if (pos.X <= 60 || isRotating || (GM.gs == GS.Title && pos.Y < 400))
                {
                    if (scale >= 0.01) scale -= 0.01f;
                    radius -= 0.002f;
                    angle += 3;
                    // The ellipse is centred on (48 + camOff, 240) and is 64 wide and 200 tall per
                    // unit of radius; angle is in degrees.
                    pos = new Vector2((float)((radius * 64) * Math.Cos(angle * Math.PI / 180) + 48 + GM.level.camOff), (float)((radius * 200) * Math.Sin(angle * Math.PI / 180) + 240));
                    isRotating = true;
                }
                pos.X -= xvel;
                pos.Y += yvel;
            }
        }

        public virtual void draw(SpriteBatch sb)
        {
            if (vel.X != 0 || isRotating)
            {
                if (isBeingSuckedIntoTheBlackHoleOfDoom == false)
                    moving.draw(pos.X, pos.Y, flipped, sb);
                else
                    moving.draw(pos.X + 16, pos.Y + 16, flipped, rotation, new Vector2(16, 16), scale, sb);
            }
            else stand.draw(pos.X, pos.Y, flipped, sb);
        }
    }
}
