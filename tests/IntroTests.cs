/*
 * Follows the intro through GM.titletime. The void stays at size 0 before 12 seconds, grows to
 * about full size by 13, and the run starts at 16 with the player launched. A Space press at 4
 * seconds skips straight to that state.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static EscapeGame.Tests.TheGame;

namespace EscapeGame.Tests
{
    public class IntroTests
    {
        [Fact]
        public void TheVoidGrowsFromTwelveToThirteenSecondsAndTheRunBeginsAfterSixteen()
        {
            var seen = new List<(double time, float size)>();
            // Starting at 11.5 seconds skips the quiet opening. Each frame logs the time and void
            // size until the state turns to Running.
            Play(Do(() => { Point(400, 100); GM.resetVars(); GM.gs = GS.Title; GM.titletime = 11.5; }),
                () => { seen.Add((GM.titletime, GM.voidsize)); return GM.gs == GS.Running; });
            Assert.All(seen.Where(s => s.time < 12), s => Assert.Equal(0, s.size));
            Assert.All(seen.Where(s => s.time > 12.2 && s.time < 12.8), s => Assert.InRange(s.size, 0.1f, 0.9f));
            Assert.All(seen.Where(s => s.time > 13.1), s => Assert.InRange(s.size, 0.95f, 1f));
            Assert.InRange(seen.Last().time, 16, 16.1);
            // The run opens with the player moving up at 10 and right at 5.
            Assert.Equal(-10, GM.player.vel.Y);
            Assert.Equal(5, GM.player.vel.X);
        }

        [Fact]
        public void SpaceAfterFourSecondsSkipsToTheRun()
        {
            double skippedAt = 0;
            // Space is pressed from the first frame, so the skip happens as soon as the intro
            // allows it, between 4 and 4.1 seconds.
            Play(Do(() => { Point(400, 100); GM.resetVars(); GM.gs = GS.Title; }),
                Down(Keys.Space),
                () => GM.gs == GS.Running,
                Do(() => skippedAt = GM.titletime),
                Up(Keys.Space));
            Assert.InRange(skippedAt, 4, 4.1);
            Assert.Equal(1, GM.voidsize);
            // Skipping also grows the void fully and sets the title enemy's radius to -1.
            Assert.Equal(-1, GM.titleEnemy.radius);
        }
    }
}
