/*
 * Checks the three menu buttons and their drawing. The left button or Space starts the intro. The
 * right button exits the program, which is tested on a second game process driven through xdotool.
 * A frame grab checks the button colour and the ground colour along one row.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static EscapeGame.Tests.TheGame;

namespace EscapeGame.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Resets to the menu with the table hidden, and puts the pointer and focus inside the
        /// window.
        /// </summary>
        static Func<bool> OnTheMenu() => Do(() => { Point(400, 100); GM.resetVars(); Menu.drawScores = false; });

        [Fact]
        public void TheLeftButtonOrSpaceStartsTheIntro()
        {
            // Each input gets its own Play call from a fresh menu.
            Play(new[] { OnTheMenu() }.Concat(Click(142, 362)).Append(() => GM.gs == GS.Title).ToArray());
            Play(OnTheMenu(), Down(Keys.Space), Up(Keys.Space), () => GM.gs == GS.Title);
        }

        [Fact]
        public void TheRightButtonClosesTheGame()
        {
            // A second game, started as a user would; this process's game waits between scripts.
            using (Process other = Process.Start(new ProcessStartInfo("dotnet", "EscapeGame.dll") { WorkingDirectory = AppContext.BaseDirectory }))
            {
                // With --sync, xdotool waits until the new game's window is visible and then
                // prints its id.
                Process find = Process.Start(new ProcessStartInfo("xdotool", "search --sync --onlyvisible --pid " + other.Id) { RedirectStandardOutput = true });
                string window = find.StandardOutput.ReadLine();
                find.WaitForExit();
                X("mousemove --window " + window + " 658 362 mousedown 1 sleep 0.3 mouseup 1");
                // The game gets 20 seconds to exit by itself and is killed otherwise, so no stray
                // process is left behind.
                bool closed = other.WaitForExit(20000);
                if (!closed) other.Kill();
                Assert.True(closed);
                Assert.Equal(0, other.ExitCode);
            }
        }

        [Fact]
        public void TheButtonsAreDrawnWholeOverTheGroundRow()
        {
            Color button = Color.White, ground = Color.White;
            Play(OnTheMenu(), Look(s =>
            {
                // The frame is 800 pixels wide, so index y × 800 + x. Row 300 at x 142, 400 and
                // 658 crosses the three buttons at their click points, while x 270 lies between
                // buttons on the ground.
                button = s[300 * 800 + 142];
                ground = s[300 * 800 + 270];
                Assert.Equal(button, s[300 * 800 + 400]);
                Assert.Equal(button, s[300 * 800 + 658]);
            }));
            Assert.Equal(new Color(240, 180, 40), button);
            Assert.Equal(new Color(90, 160, 70), ground);
        }
    }
}
