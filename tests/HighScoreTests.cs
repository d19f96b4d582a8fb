/*
 * Checks the high-score file Content/hiscores.txt from both ends: the menu reads it into its
 * table, and a new score is written back by rank. Each test first rewrites the file with a known
 * eleven-line table, plays its steps, then reads the file or Menu.scores.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static EscapeGame.Tests.TheGame;

namespace EscapeGame.Tests
{
    public class HighScoreTests
    {
        /// <summary>
        /// EnemyTests also writes this same path.
        /// </summary>
        internal const string Scores = "Content/hiscores.txt";

        static void Table(params string[] lines) => File.WriteAllLines(Scores, lines);

        /// <summary>
        /// Ten ranked entries, then an eleventh line.
        /// </summary>
        static string[] KnownTable() => new[] { "AAA:900", "BBB:800", "CCC:700", "DDD:600", "EEE:500", "FFF:400", "GGG:300", "HHH:200", "III:100", "JJJ:50", "ZZZ:10" };

        [Fact]
        public void TheMiddleMenuButtonShowsAndHidesTheTableReadFromTheFile()
        {
            Table(KnownTable());
            bool shown = false;
            // GM.resetVars() returns to the menu with the table hidden. Two clicks on the middle
            // button should show it and then hide it.
            Play(new[] { Do(() => { GM.resetVars(); Menu.drawScores = false; }) }
                .Concat(Click(400, 360))
                .Append(Do(() => shown = Menu.drawScores))
                .Concat(Click(400, 360)).ToArray());
            Assert.True(shown);
            Assert.False(Menu.drawScores);
            // Row 0 of Menu.scores holds names and row 1 holds scores as strings. Index 10 is the
            // eleventh line.
            Assert.Equal("AAA", Menu.scores[0, 0]);
            Assert.Equal("50", Menu.scores[1, 9]);
            Assert.Equal("ZZZ", Menu.scores[0, 10]);
            Assert.Equal("10", Menu.scores[1, 10]);
        }

        [Fact]
        public void AfterDeathThreeLettersAndSpaceSaveTheScoreInItsRankedPlace()
        {
            Table(KnownTable());
            Play(900,
                Running(),
                Do(() => { GM.score = 650; GM.player.isAlive = false; }),
                () => GM.deathtime >= 2,
                Down(Keys.Space), Up(Keys.Space),
                Down(Keys.X), Up(Keys.X), Down(Keys.Y), Up(Keys.Y), Down(Keys.Z), Up(Keys.Z),
                () => GM.chr == 3 && GM.name == "XYZ",
                Down(Keys.Space), Up(Keys.Space),
                () => GM.gs == GS.Menu);
            Assert.True(Menu.drawScores);
            // 650 lands between CCC:700 and DDD:600 and pushes JJJ:50 out of the top ten. The
            // eleventh line then records this attempt.
            Assert.Equal(new[] { "AAA:900", "BBB:800", "CCC:700", "XYZ:650", "DDD:600", "EEE:500", "FFF:400", "GGG:300", "HHH:200", "III:100", "XYZ:650" },
                File.ReadAllLines(Scores));
        }

        [Fact]
        public void AScoreNoHigherThanTheTenthIsOnlyTheLastAttempt()
        {
            Table(KnownTable());
            // 50 only ties the tenth entry, so the ranked ten stay unchanged and just the last
            // line changes.
            Play(Do(() => GM.insertScore("LOW", 50)));
            string[] lines = File.ReadAllLines(Scores);
            Assert.Equal(KnownTable().Take(10), lines.Take(10));
            Assert.Equal("LOW:50", lines[10]);
        }
    }
}
