/*
 * Checks horizontal movement and jumping in a running level. D and A speed the player up to just
 * under 5, friction stops him, and a solid tile halts him 32 pixels short of its edge. A jump
 * passes up through one-way platforms and lands on top, and walking off the floor counts as the
 * jump.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static EscapeGame.Tests.TheGame;

namespace EscapeGame.Tests
{
    public class MoveTests
    {
        /// <summary>
        /// The player's grid column, from pixels at 32 per tile.
        /// </summary>
        static int Column() => (int)Math.Floor(GM.player.pos.X / 32);

        [Fact]
        public void DAndAAccelerateToTopSpeedFrictionSlowsAndSolidTilesStop()
        {
            float fastest = 0, atWall = -1, wallEdge = 0, left = 0;
            Tile wall = null;
            // The wall goes six columns ahead at row 8. D is held until the player reports being
            // by the wall.
            Play(Running(), () => GM.player.isOnGround,
                Do(() => { wall = new Tile(6, TT.Solid); GM.level.tiles[Column() + 6, 8] = wall; }),
                Down(Keys.D),
                () => { fastest = Math.Max(fastest, GM.player.vel.X); return GM.player.isByWall; },
                After(3),
                Do(() => { atWall = GM.player.vel.X; wallEdge = ColumnOf(wall) * 32 - GM.player.pos.X; }),
                Up(Keys.D), () => GM.player.vel.X == 0,
                Down(Keys.A), After(30), Do(() => left = GM.player.vel.X), Up(Keys.A));
            Assert.InRange(fastest, 4.5f, 5f);
            Assert.Equal(0, atWall);
            Assert.Equal(32, wallEdge);
            Assert.InRange(left, -5f, -4.5f);
            Assert.True(GM.player.flipped);
        }

        [Fact]
        public void SpaceJumpsOncePerPressThroughAOneWayPlatformOntoItsTop()
        {
            float highest = 999;
            bool stayed = true;
            Play(Running(), () => GM.player.isOnGround,
                Do(() => { GM.level.tiles[Column(), 6] = new Tile(0, TT.Platform); GM.level.tiles[Column() + 1, 6] = new Tile(0, TT.Platform); }),
                Down(Keys.Space),
                () => { highest = Math.Min(highest, GM.player.pos.Y); return GM.player.isOnGround; },
                () => { stayed &= GM.player.isOnGround && GM.player.pos.Y == 160; return GM.player.jumps == 0; },
                After(20),
                () => { stayed &= GM.player.isOnGround; return true; },
                Up(Keys.Space), Down(Keys.Space), Up(Keys.Space));
            Assert.InRange(highest, 120, 150);
            Assert.True(stayed);
            Assert.False(GM.player.isOnGround);
        }

        [Fact]
        public void LosingTheGroundUnderfootStartsAFallThatCountsAsTheJump()
        {
            // Removing the floor row drops the player. Within five frames he must be falling with
            // one jump already used.
            Play(Running(), () => GM.player.isOnGround,
                NoFloor(),
                After(5));
            Assert.False(GM.player.isOnGround);
            Assert.Equal(1, GM.player.jumps);
            Assert.True(GM.player.vel.Y > 0);
        }
    }
}
