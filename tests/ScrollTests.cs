/*
 * Checks scrolling. The camera moves one pixel a frame at the start, and each full 32 pixels
 * shifts the grid left one column, adds 100 to the score and moves everything back 32. At a very
 * high score the camera moves 4 a frame. The generator grows a platform after seven empty columns
 * and builds steps under a platform set high above the last one. A player being pulled in earns
 * nothing for later shifts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static EscapeGame.Tests.TheGame;

namespace EscapeGame.Tests
{
    public class ScrollTests
    {
        [Fact]
        public void EachThirtyTwoPixelsShiftTheGridPayAndEighthEmptyColumnGrowsAPlatform()
        {
            var cam = new List<int>();
            Enemy enemy = null;
            float enemyBefore = 0, landBefore = 0;
            bool column43Empty = true;
            Play(Running(),
                Do(() => { GM.player.pos.X = 480; GM.addEnemy(1, 20, 4); enemy = GM.enemies[0]; }),
                () => { cam.Add(GM.level.camOff); enemyBefore = enemy.pos.X; landBefore = GM.player.landpos.X; return GM.level.camOff == 31; },
                After(1));
            // camOff rises by exactly one a frame from its first recorded value.
            Assert.Equal(Enumerable.Range(cam[0], cam.Count), cam);
            Assert.Equal(0, GM.level.camOff);
            Assert.Equal(1, GM.level.levelOff);
            Assert.Equal(100, GM.score);
            // The player set at 480 is found at 448, that is 32 pixels back, after the shift.
            Assert.Equal(448, GM.player.pos.X);
            Assert.Equal(landBefore - 32, GM.player.landpos.X);
            Assert.InRange(enemy.pos.X - enemyBefore, -34, -30);

            var fast = new List<int>();
            // A score of 1000000 is set so the camera moves 4 per frame. Column 43 must stay empty
            // for the first seven shifts after it.
            Play(Do(() => GM.score = 1000000),
                () => { fast.Add(GM.level.camOff); column43Empty &= Enumerable.Range(0, 15).All(y => GM.level.tiles[43, y].id == -1); return GM.level.levelOff == 7; },
                () => GM.level.levelOff == 8);
            Assert.True(column43Empty);
            // On the eighth shift, column 43 gets tiles of id 2 somewhere between rows 6 and 14.
            Assert.Contains(Enumerable.Range(6, 9), y => GM.level.tiles[43, y].id == 2);
            // Seven more shifts took levelOff from 1 to 8, adding 700.
            Assert.Equal(1000700, GM.score);
            // Each consecutive pair of camOff readings differs by 4, allowing for the wrap at 32.
            Assert.All(fast.Skip(1).Zip(fast), p => Assert.Equal(4, (p.First - p.Second + 32) % 32));

            Play(Do(() => GM.player.isBeingSuckedIntoTheBlackHoleOfDoom = true), () => GM.level.levelOff == 9);
            Assert.Equal(1000700, GM.score);
        }
    
        [Fact]
        public void ThePlayerOutrunningTheScreenSnapsTheCameraToKeepHim500PixelsIn()
        {
            // The player is set 640 pixels past the camera. After one frame he must be exactly 500
            // pixels in.
            Play(Running(), () => GM.player.isOnGround, Do(() => GM.player.pos.X = GM.level.camOff + 640), After(1));
            Assert.Equal(500, GM.player.pos.X - GM.level.camOff);
        }

        [Fact]
        public void APlatformMoreThanThreeRowsAboveTheLastGetsAStaircase()
        {
            int height = -1, leftEnd = -1;
            // Seeded one frame before the shift that generates, so no other draw from GM.rand comes between.
            Play(Running(), () => GM.player.isOnGround,
                Do(() => { GM.rand = new Random(1); GM.level.camOff = 31; GM.level.levelOff = 0; GM.level.previousHeight = 14; GM.level.emptyColumns = 7; }),
                () => GM.level.levelOff == 1,
                Do(() =>
                {
                    // height is the top row holding id 2 in column 43. leftEnd is the last column
                    // before 43 holding id 1 in that row.
                    height = Enumerable.Range(0, 15).First(y => GM.level.tiles[43, y].id == 2);
                    leftEnd = Enumerable.Range(0, 43).Last(x => GM.level.tiles[x, height].id == 1);
                }));
            Assert.InRange(height, 6, 10);
            // Each step sits two rows lower and one column further left than the one before, down
            // to row 14. A step may hold id 1 or any of ids 10 to 15.
            for (int i = 1; height + 2 * i <= 14; i++)
                Assert.Contains(GM.level.tiles[leftEnd - 1 - i, height + 2 * i].id, new[] { 1, 10, 11, 12, 13, 14, 15 });
        }
    }
}
