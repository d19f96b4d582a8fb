/*
 * Scripts the running game to check what blocks struck from below give. One block id raises the
 * score by a fixed amount. Each of the other ids raises the player's mustache count and changes
 * one movement or physics value. Strike yields a reusable run of steps, and the first test chains
 * several of them after Running() in one Play call, so each strike starts from the state the
 * previous one left. The second test compares how a dash to the right and a dash to the left slow
 * down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static EscapeGame.Tests.TheGame;

namespace EscapeGame.Tests
{
    public class BlockTests
    {
        /// <summary>Steps that put a block two rows above the standing player, jump into it and note what it gave.</summary>
        static IEnumerable<Func<bool>> Strike(int id, Action<int> gave)
        {
            // The block and the score before the jump are captured by the closures, so the later
            // steps see what the setup step stored.
            Tile block = null;
            int before = 0;
            // Waits for solid footing, so the jump starts from standing and not mid-air.
            yield return () => GM.player.isOnGround;
            yield return Do(() =>
            {
                // Column 11 starts at 11 × 32 = 352, so this puts the player right under the block
                // placed at tiles[11, 6].
                GM.player.pos.X = 352;
                block = new Tile(id, TT.Solid);
                GM.level.tiles[11, 6] = block;
                GM.player.vel.Y = -10;
                GM.player.isOnGround = false;
                // Scrolling pays 100 per column shift (levelOff), so subtracting it leaves only
                // what the strike pays when the two readings are compared.
                before = GM.score - 100 * GM.level.levelOff;
            });
            // The strike is taken as done once the block's id has become 8.
            yield return () => block.id == 8;
            yield return Do(() => gave(GM.score - 100 * GM.level.levelOff - before));
        }

        [Fact]
        public void StrikingBlocksFromBelowPaysOrGivesEachMustacheItsEffect()
        {
            int points = 0;
            var mustache = new Dictionary<int, int>();
            float fast = 0, gravity = 0, dash = 0;
            int doubleJumps = 0, manyJumps = 0;
            float lowJump = 0;
            PS dashing = PS.Standing;
            // The budget is 1800 frames, not the default 600, because six jumps and a dash run in
            // one script.
            Play(1800, new[] { Running() }
                .Concat(Strike(7, p => points = p))
                .Concat(Strike(10, p => { mustache[10] = GM.player.mustache; fast = GM.player.maxspeed; }))
                .Concat(Strike(11, p => { mustache[11] = GM.player.mustache; doubleJumps = GM.player.maxJumps; }))
                .Concat(Strike(12, p => mustache[12] = GM.player.mustache))
                .Concat(new[] { () => GM.player.isOnGround, Down(Keys.Space), Up(Keys.Space), Down(Keys.Space),
                    Do(() => { dash = GM.player.vel.X; dashing = GM.player.ps; }), Up(Keys.Space) })
                .Concat(Strike(13, p => { mustache[13] = GM.player.mustache; gravity = GM.gravity; }))
                .Concat(Strike(14, p => { mustache[14] = GM.player.mustache; manyJumps = GM.player.maxJumps; lowJump = GM.player.jumpspeed; }))
                .ToArray());
            Assert.Equal(1000, points);
            // The count rises by one per strike, whichever id was struck: ids 10 to 14 give 1 to
            // 5.
            Assert.Equal(new Dictionary<int, int> { [10] = 1, [11] = 2, [12] = 3, [13] = 4, [14] = 5 }, mustache);
            Assert.Equal(7, fast);
            Assert.Equal(2, doubleJumps);
            Assert.InRange(dash, 11, 12);
            Assert.Equal(PS.Dashing, dashing);
            Assert.Equal(10, gravity);
            Assert.Equal(5, manyJumps);
            Assert.Equal(6, lowJump);
        }

        [Fact]
        public void ADashToTheLeftSlowsAsADashToTheRightDoes()
        {
            float right = 0, left = 0;
            // Mustache is set to 3 and the player to x 480 before each dash. The speed is sampled
            // 20 frames after the second press, so the dash has already slowed.
            Func<bool>[] Dash(Action<float> speed) => new[] { () => GM.player.isOnGround,
                Do(() => { GM.player.mustache = 3; GM.player.pos.X = 480; }),
                Down(Keys.Space), Up(Keys.Space), Down(Keys.Space), After(20), Do(() => speed(GM.player.vel.X)), Up(Keys.Space) };
            Play(new[] { Running() }.Concat(Dash(v => right = v))
                .Concat(new[] { Running(), Down(Keys.A), Up(Keys.A) }).Concat(Dash(v => left = v)).ToArray());
            Assert.InRange(right, 5, 9);
            // The left dash must keep exactly the same speed as the right one, only negated.
            Assert.Equal(right, -left);
        }
    }
}
