/*
 * Checks enemies in a running level. Ground enemies patrol between a ledge and a wall, and sky
 * enemies reverse after a patrol distance. Landing on an enemy pays and sends it into the void,
 * while a side hit hurts and strips the power-up. An enemy bumping a tile while the player lies
 * dead still lets the score be saved, and enemies finished in one frame are all removed together.
 * Each test builds its scene in a Do step after Running() and samples state in later steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static EscapeGame.Tests.TheGame;

namespace EscapeGame.Tests
{
    public class EnemyTests
    {
        [Fact]
        public void GroundEnemiesTurnAtALedgeAndAWallAndSkyEnemiesAfterTheirPatrol()
        {
            Tile floorEnd = null;
            EnemySky sky = null;
            var ground = new List<float>();
            var skyTurns = new List<int>();
            int frame = 0;
            Play(Running(), Do(() =>
            {
                // A floor from column 14 to 18, a gap at 13 and a wall at 19.
                for (int y = 9; y < 15; y++) GM.level.tiles[13, y] = new Tile(-1, TT.Air);
                // The tile object is kept so ColumnOf can find its column after the grid has
                // shifted under scrolling.
                floorEnd = GM.level.tiles[14, 9];
                GM.level.tiles[19, 8] = new Tile(6, TT.Solid);
                // The ground enemy starts at column 16, between the gap at 13 and the wall at 19.
                GM.addEnemy(0, 16, 8);
                GM.addEnemy(1, 20, 3);
                sky = (EnemySky)GM.enemies[1];
            }), () =>
            {
                // Measuring from the left edge of floorEnd's current column cancels the scroll.
                // -32 means the enemy is one tile into the gap, and 128 means it is four tiles
                // right, against the wall.
                ground.Add(GM.enemies[0].pos.X - 32 * ColumnOf(floorEnd));
                // The expected direction flips with each recorded turn. While the count is 0, a
                // positive vel.X records a turn; while it is 1, a non-positive one does.
                if ((sky.vel.X > 0) != (skyTurns.Count % 2 == 1)) skyTurns.Add(frame);
                return ++frame == 250;
            });
            Assert.Equal(-32, ground.Min());
            Assert.Equal(128, ground.Max());
            Assert.True(ground.IndexOf(-32) < ground.IndexOf(128));
            // The first turn must come at frame 16 × maxdistance and the second at frame 32 ×
            // maxdistance.
            Assert.Equal(new[] { 16 * sky.maxdistance, 32 * sky.maxdistance }, skyTurns.Take(2));
        }

        [Fact]
        public void LandingOnAnEnemySendsItIntoTheVoidForPointsAndASideHitHurtsUntilThePowerUpIsLost()
        {
            Enemy stomped = null, other = null;
            int paid = 0;
            float bounce = 0, knockX = 0, knockY = 0;
            int mustacheAfter = -1;
            Play(Running(), () => GM.player.isOnGround,
                Do(() =>
                {
                    GM.addEnemy(0, 16, 8);
                    stomped = GM.enemies[0];
                    // x 512 is column 16 × 32, so the player drops straight onto the enemy's top
                    // with a downward speed of 4.
                    GM.player.pos = new Microsoft.Xna.Framework.Vector2(512, 216);
                    GM.player.vel.Y = 4;
                    GM.player.isOnGround = false;
                }),
                () => stomped.isBeingSuckedIntoTheBlackHoleOfDoom,
                Do(() => { paid = GM.score - 100 * GM.level.levelOff; bounce = GM.player.vel.Y; }),
                () => !GM.enemies.Contains(stomped) && GM.player.isOnGround,
                Do(() =>
                {
                    // Mustache 2 is set first so that the side hit can be shown to take it down to
                    // 0.
                    GM.player.mustache = 2;
                    GM.player.flipped = false;
                    GM.addEnemy(0, 16, 8);
                    other = GM.enemies[GM.enemies.Count - 1];
                    // The player is placed 24 pixels left of the enemy while facing right. The
                    // knockback is expected to be -5 in both x and y.
                    GM.player.pos.X = other.pos.X - 24;
                }),
                () => GM.player.ps == PS.Hurt,
                Do(() => { knockX = GM.player.vel.X; knockY = GM.player.vel.Y; }),
                () => GM.player.ps != PS.Hurt,
                Do(() => mustacheAfter = GM.player.mustache));
            Assert.Equal(5000, paid);
            Assert.Equal(-5, bounce);
            Assert.Equal(-5, knockX);
            Assert.Equal(-5, knockY);
            Assert.Equal(0, mustacheAfter);
        }

        [Fact]
        public void AnEnemysHeadMeetingATileWhileThePlayerLiesDeadBelowTheScreenLeavesTheScoreToBeSaved()
        {
            // Eleven lines of 900 fill the table, so the 950 set later has to rank first to show
            // up at the top.
            File.WriteAllLines(HighScoreTests.Scores, Enumerable.Repeat("AAA:900", 11));
            Enemy enemy = null;
            float playerY = 0, enemyY = 0;
            // Without the floor the player falls to death below the screen. The enemy is then
            // placed just under two new solid tiles in row 6.
            Play(900, Running(), NoFloor(), () => !GM.player.isAlive, Do(() =>
                {
                    GM.score = 950;
                    GM.level.tiles[12, 6] = new Tile(6, TT.Solid);
                    GM.level.tiles[13, 6] = new Tile(6, TT.Solid);
                    enemy = new EnemyGround(12 * 32 + 8, 6 * 32 + 8);
                    GM.enemies.Add(enemy);
                }),
                After(1), Do(() => { playerY = GM.player.pos.Y; enemyY = enemy.pos.Y; }),
                () => GM.deathtime >= 2,
                Down(Keys.Space), Up(Keys.Space),
                Down(Keys.X), Up(Keys.X), Down(Keys.Y), Up(Keys.Y), Down(Keys.Z), Up(Keys.Z),
                Down(Keys.Space), Up(Keys.Space),
                () => GM.gs == GS.Menu);
            Assert.True(playerY > 480);
            // After one frame the enemy stands at 224, which is 7 × 32, directly below the tiles
            // at row 6.
            Assert.Equal(224, enemyY);
            Assert.Equal("XYZ:950", File.ReadAllLines(HighScoreTests.Scores)[0]);
        }
    
        [Fact]
        public void EnemiesSwallowedInTheSameFrameAreAllRemovedAndNoOther()
        {
            Enemy kept = null;
            Play(Running(), Do(() =>
            {
                // Three ground enemies are added at columns 12, 14 and 16.
                for (int i = 0; i < 3; i++) GM.addEnemy(0, 12 + 2 * i, 8);
                kept = GM.enemies[1];
                foreach (Enemy e in new[] { GM.enemies[0], GM.enemies[2] })
                {
                    // The first and third are flagged and given a tiny radius, so both finish
                    // being pulled in on the next frame. The test expects exactly the middle one
                    // to remain.
                    e.isBeingSuckedIntoTheBlackHoleOfDoom = e.isRotating = true;
                    e.radius = 0.001f;
                }
            }), After(1));
            Assert.Equal(new[] { kept }, GM.enemies);
        }
    }
}
