/*
 * Starts the shared game on first use and checks what its first frame left: the menu state, loaded
 * sounds and debug asset, an 800×480 viewport, and a level with a player.
 */
using Xunit;

namespace EscapeGame.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameLoadsEveryAssetAndOpensOnTheMenu()
        {
            Assert.NotNull(TheGame.Game);
            Assert.Equal(GS.Menu, TheGame.FirstState);
            Assert.NotNull(Game1.debug);
            Assert.NotNull(Game1.music);
            Assert.NotNull(Game1.hurt);
            Assert.Equal(new Microsoft.Xna.Framework.Rectangle(0, 0, 800, 480), TheGame.Game.GraphicsDevice.Viewport.Bounds);
            Assert.NotNull(GM.level);
            Assert.NotNull(GM.player);
        }
    }
}
