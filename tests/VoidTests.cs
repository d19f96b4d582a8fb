/*
 * Checks the void at the left edge. Tiles left behind shrink to scale 0 and change id, and an
 * enemy left of 120 is flagged, pulled in and removed. A player left of 128 is pulled to death at
 * the spiral's centre, and falling below the screen kills as well.
 */
using Xunit;
using static EscapeGame.Tests.TheGame;

namespace EscapeGame.Tests
{
    public class VoidTests
    {
        [Fact]
        public void LeftBehindTilesFlyInAndEnemiesLeftOf120ArePulledInAndRemoved()
        {
            Tile floor = null, block = null;
            Enemy enemy = null;
            Play(Running(), Do(() =>
            {
                // dtiles is the grid these left-behind tiles come from. The floor tile is kept,
                // and a new block with id 7 is placed beside it.
                floor = GM.level.dtiles[7, 9];
                block = GM.level.dtiles[6, 8] = new Tile(7, TT.Solid);
                // Column 3 puts the enemy at x 96, left of 120.
                GM.addEnemy(0, 3, 8);
                enemy = GM.enemies[0];
            }), () => floor.scale == 0 && block.scale == 0 && !GM.enemies.Contains(enemy));
            Assert.Equal(0, floor.id);
            // The floor tile keeps id 0 while the block's id 7 has become 9.
            Assert.Equal(9, block.id);
            Assert.True(enemy.isBeingSuckedIntoTheBlackHoleOfDoom);
            Assert.True(enemy.radius < 0);
        }

        [Fact]
        public void ThePlayerLeftOf128DiesAtTheSpiralsCentreAndFallingOffTheScreenKillsToo()
        {
            bool pulled = false;
            float radius = 1, fellTo = 0;
            double deathtime = 0;
            int scrolled = 0;
            // x 120 is left of 128, so the void begins pulling the player in while he is still
            // alive.
            Play(Running(), () => GM.player.isOnGround,
                Do(() => GM.player.pos.X = 120),
                () => { pulled |= GM.player.isBeingSuckedIntoTheBlackHoleOfDoom && GM.player.isAlive; return !GM.player.isAlive; },
                Do(() => { radius = GM.player.radius; scrolled = Scrolled(); }),
                After(10),
                Do(() => { deathtime = GM.deathtime; scrolled = Scrolled() - scrolled; }),
                Running(), () => GM.player.isOnGround,
                NoFloor(),
                () => !GM.player.isAlive,
                Do(() => fellTo = GM.player.pos.Y));
            Assert.True(pulled);
            Assert.True(radius <= 0);
            Assert.True(deathtime > 0);
            Assert.Equal(40, scrolled);
            // After death the high-score table is shown.
            Assert.True(Menu.drawScores);
            Assert.True(fellTo > 480);
            Assert.False(GM.player.isBeingSuckedIntoTheBlackHoleOfDoom);
        }
    }
}
