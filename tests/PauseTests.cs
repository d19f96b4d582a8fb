/*
 * Checks pausing. World() adds the scroll to the void particles' angle, so it stays fixed only
 * while nothing is advancing. Holding P pauses once per press, holding Q while paused moves the
 * world on, and a second P press resumes.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;
using static EscapeGame.Tests.TheGame;

namespace EscapeGame.Tests
{
    public class PauseTests
    {
        /// <summary>How far the world has gone: the scroll, and the void's particles turning 3 degrees a frame.</summary>
        static double World() => Scrolled() + GM.voidParticles[0, 0];

        [Fact]
        public void PTogglesOncePerPressAndQStepsTheWorldWhilePaused()
        {
            double paused = 0, held = 0, stepped = 0, released = 0, after = 0;
            GS heldState = GS.Menu, resumed = GS.Menu;
            // Holding P for 10 frames must not toggle again, so the world value stays equal.
            Play(Running(), () => GM.player.isOnGround,
                Down(Keys.P), Do(() => paused = World()),
                After(10), Do(() => { held = World(); heldState = GM.gs; }),
                Up(Keys.P), Down(Keys.Q), After(10), Do(() => stepped = World()),
                Up(Keys.Q), Do(() => released = World()), After(10), Do(() => after = World()),
                Down(Keys.P), Do(() => resumed = GM.gs), Up(Keys.P));
            Assert.Equal(GS.Paused, heldState);
            Assert.Equal(paused, held);
            Assert.InRange(stepped - held, 30, 60);
            Assert.Equal(released, after);
            Assert.Equal(GS.Running, resumed);
        }
    }
}
