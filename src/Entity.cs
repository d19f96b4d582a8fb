/*
 * Resolves an entity's 32 by 32 box at pos against the 32-pixel tile grid. fixVertColl tests the
 * top and bottom corners, snapping pos.Y to a tile edge and zeroing vel.Y. Platform tiles catch
 * the entity only when its bottom edge enters a new tile row this frame, so they can be passed
 * from below. A player head hit may also change the score, the player's state and the block id.
 * fixHorizColl does the same for the left and right sides.
 */
using System;
using Microsoft.Xna.Framework;

namespace EscapeGame
{
    public class Entity
    {
        public Vector2 pos = Vector2.Zero, landpos = Vector2.Zero;
        public Vector2 vel = Vector2.Zero, dim;
        public bool isOnGround = false, isByWall = false;

        public Rectangle bounds()
        {
            return new Rectangle((int)pos.X, (int)pos.Y, 32, 32);
        }

        public void fixVertColl()
        {
            int blockId;

            // The head check tests the top-left corner and the top-right corner at x + 31.
            if (GM.level.tiles[(int)Math.Floor(pos.X / 32), (int)Math.Floor(pos.Y / 32)].type == TT.Solid
                || GM.level.tiles[(int)Math.Floor((pos.X + 0x1f) / 32), (int)Math.Floor(pos.Y / 32)].type == TT.Solid)  // Top
            {
                // The block struck by the head: ids 10–14 set mustache to 1–5, id 7 adds 1000
                // points. Either becomes id 8 so it pays once. Only the player's head strikes
                // blocks; an enemy's is just stopped.
                blockId = this != GM.player ? -1 : GM.level.tiles[(int)Math.Floor(GM.player.pos.X / 32), (int)Math.Floor(GM.player.pos.Y / 32)].id;
                  
                if (blockId >= 10 && blockId <= 14)
                { 
                    GM.player.mustache = blockId - 9;
                    GM.level.tiles[(int)Math.Floor(GM.player.pos.X / 32), (int)Math.Floor(GM.player.pos.Y / 32)].id = 8;
                    GM.player.canDash = false;
                    GM.playHit(1);
                }
                if (blockId == 7)
                { GM.score += 1000; GM.level.tiles[(int)Math.Floor(GM.player.pos.X / 32), (int)Math.Floor(GM.player.pos.Y / 32)].id = 8;  GM.playHit(0); }

                blockId = this != GM.player ? -1 : GM.level.tiles[(int)Math.Floor((GM.player.pos.X + 0x1f) / 32), (int)Math.Floor(GM.player.pos.Y / 32)].id;

                if (blockId >= 10 && blockId <= 14)
                {
                    GM.player.mustache = blockId - 9;
                    GM.level.tiles[(int)Math.Floor((GM.player.pos.X + 0x1f) / 32), (int)Math.Floor(GM.player.pos.Y / 32)].id = 8;
                    GM.player.canDash = false;
                    GM.playHit(1);
                }
                if (blockId == 7)
                { GM.score += 1000; GM.level.tiles[(int)Math.Floor((GM.player.pos.X + 0x1f) / 32), (int)Math.Floor(GM.player.pos.Y / 32)].id = 8; GM.playHit(0); }

                vel.Y = 0;
                // Pushes down to the next tile edge: y 70 gives 70 % 32 = 6, so y becomes 96.
                pos.Y += 32 - (pos.Y % 32);
            }
            if (GM.level.tiles[(int)Math.Floor(pos.X / 32), (int)Math.Floor((pos.Y + 0x1f) / 32)].type == TT.Solid
                || GM.level.tiles[(int)Math.Floor((pos.X + 0x1f) / 32), (int)Math.Floor((pos.Y + 32) / 32)].type == TT.Solid) // Bottom
            {
                    isOnGround = true;
                    // Moves up to the tile edge: y 70 becomes 64.
                    pos.Y -= (pos.Y % 32);
                landpos = pos;
                // Restarts the player's smoke animation when this landing spot equals the player's
                // and the player is falling faster than 10.
                if (GM.player.landpos == landpos && GM.player.vel.Y > 10) GM.player.smoke.frame = 0;
                vel.Y = 0;
            }
            Tile underLeft = GM.level.tiles[(int)Math.Floor(pos.X / 32), (int)Math.Floor((pos.Y + 0x1f) / 32)], underRight
                = GM.level.tiles[(int)Math.Floor((pos.X + 0x1f) / 32), (int)Math.Floor((pos.Y + 0x1f) / 32)];

            // This is a one-way landing. With vel.Y 5 and y 65, the bottom row was floor(91 / 32)
            // = 2 before the step and floor(96 / 32) = 3 now, so the entity lands at 64. Moving up
            // never raises the row, so it never lands that way.
            if ((underLeft.type == TT.Platform 
                && (int)Math.Floor((pos.Y + 0x1f) / 32) > (int)Math.Floor((pos.Y - vel.Y + 0x1f) / 32))
                || (underRight.type == TT.Platform
                && (int)Math.Floor((pos.Y + 0x1f) / 32) > (int)Math.Floor((pos.Y - vel.Y + 0x1f) / 32)))
            {
                isOnGround = true;
                pos.Y -= (pos.Y % 32);
                landpos = pos;
                if (GM.player.landpos == landpos && GM.player.vel.Y > 10) GM.player.smoke.frame = 0;
                vel.Y = 0;
            }
            // Ground is lost only when both tiles under the box are Air.
            if (GM.level.tiles[(int)Math.Floor(pos.X / 32), (int)Math.Floor((pos.Y + 32) / 32)].type == TT.Air
                && GM.level.tiles[(int)Math.Floor((pos.X + 0x1f) / 32), (int)Math.Floor((pos.Y + 32) / 32)].type == TT.Air)
                isOnGround = false;
        }

        public void fixHorizColl()
        {
            // Recomputed on every call, so it only reports this frame's contact.
            isByWall = false;
            if (GM.level.tiles[(int)Math.Floor(pos.X / 32), (int)Math.Floor(pos.Y / 32)].type == TT.Solid 
                || GM.level.tiles[(int)Math.Floor(pos.X / 32), (int)Math.Floor((pos.Y + 0x1f) / 32)].type == TT.Solid)
            {
                vel.X = 0;
                // Left wall: x 70 moves right to 96.
                pos.X += 32 - (pos.X % 32);
                isByWall = true;
            }
            if (GM.level.tiles[(int)Math.Floor((pos.X + 32) / 32), (int)Math.Floor(pos.Y / 32)].type == TT.Solid 
                || GM.level.tiles[(int)Math.Floor((pos.X + 32) / 32), (int)Math.Floor((pos.Y + 0x1f) / 32)].type == TT.Solid)
            {
                vel.X = 0;
                // Right wall: x 70 moves back to 64.
                pos.X -= pos.X % 32;
                isByWall = true;
            }
        }
    }
}
