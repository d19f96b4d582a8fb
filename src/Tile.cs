/*
 * A grid tile with a type and an id that picks its image. The Sprite gets id % 8 and id / 8
 * rounded down, so id 10 gives 2 and 1. Ids below zero draw nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EscapeGame
{
    public class Tile
    {
        public int id;
        public TT type;
        public Sprite tex;
        public Vector2 pos = Vector2.Zero;
        public Vector2 vel = Vector2.Zero;
        public bool isBeingSuckedIntoTheBlackHoleOfDoom = false;
        public int delay = 1;
        public int desize = 0;
        public float scale = 1, rotation = 0, radius = 1, vangle = 0, angle = 0;

        public Tile(int id, TT tt)
        {
            this.id = id;
            this.type = tt;
            tex = new Sprite(Game1.tiles, 32, 32, 1, 1, id % 8, (int)Math.Floor(id / 8d));
        }

        public void draw(float x, float y, SpriteBatch sb)
        {
            int shift = 0;
            // While being sucked in and past its delay, the tile keeps its own pos and follows
            // camOff; otherwise pos snaps to grid x * 32, y * 32.
            if (isBeingSuckedIntoTheBlackHoleOfDoom && delay <= 0) shift = GM.level.camOff;
            else pos = new Vector2(x * 32, y * 32);
            tex = new Sprite(Game1.tiles, 32, 32, 1, 1, id % 8, (int)Math.Floor(id / 8d));
            if (id >= 0) tex.draw(pos.X + 16 + shift, pos.Y + 16, false, angle, new Vector2(16, 16), scale, sb);
        }
    }
}
