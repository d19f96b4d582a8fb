/*
 * Runs the static main menu. init lays out three 184-pixel buttons. update tests mouse hover and
 * calls onClick on a left-button release, or on each update while Space is held. draw shows either
 * the title art or the high-score table, with the buttons on top. onClick starts the game by
 * setting GM.gs to Title, toggles the score view, or exits. init must run before update or draw,
 * because they index the arrays it creates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;

namespace EscapeGame
{
    public class Menu
    {
        public static Game1 game;
        public static Button[] buttons;
        public static bool drawScores;
        public static MouseState[] buttonPress;
        public static string[,] scores;
        public static void init(Game1 game)
        {
            Menu.game = game;
            drawScores = false;
            scores = new string[2, 11];
            buttonPress = new MouseState[2];
            // Button is a struct, so buttons[i].field writes straight into the array slot.
            buttons = new Button[3];
            buttons[0].pos = new Vector2(50f, 270f);
            buttons[0].which = 0;
            buttons[0].hover = 0;

            buttons[1].pos = new Vector2(308f, 270f);
            buttons[1].which = 1;
            buttons[1].hover = 0;

            buttons[2].pos = new Vector2(566f, 270f);
            buttons[2].which = 2;
            buttons[2].hover = 0;
        }
        public static void update(GameTime gt)
        {
            // Slot 0 holds this update's mouse state and slot 1 holds the previous one. A click is
            // Released now after Pressed before, so holding the button down fires only once.
            buttonPress[0] = Mouse.GetState();
            for (int i = 0; i < 3; i++)
            {
                Vector2 mousepos = new Vector2(Mouse.GetState().X, Mouse.GetState().Y);
                // The hover area is the 184×184 square starting at the button's position.
                if (mousepos.X >= buttons[i].pos.X && mousepos.Y >= buttons[i].pos.Y && mousepos.X <= buttons[i].pos.X + 184 && mousepos.Y <= buttons[i].pos.Y + 184)
                {
                    buttons[i].hover = 1; //mouse over
                }
                else
                {
                    buttons[i].hover = 0;
                }
            }
            if ((buttonPress[0].LeftButton == ButtonState.Released && buttonPress[1].LeftButton == ButtonState.Pressed) || Keyboard.GetState().IsKeyDown(Keys.Space))
            {
                onClick();
            }
            buttonPress[1] = buttonPress[0];
        }
        public static void reloadScores()
        {
            using (StreamReader sr = new StreamReader("Content/hiscores.txt"))
            {
                string[] p;
                string s;
                for (int i = 0; i < 11; i++)
                {
                    s = sr.ReadLine();
                    p = s.Split(':');
                    scores[0, i] = p[0];
                    scores[1, i] = p[1];
                }
            }
        }
        public static void draw(SpriteBatch sb, int alpha)
        {
            if (!drawScores)
                sb.Draw(Game1.title, Vector2.Zero, Color.FromNonPremultiplied(255, 255, 255, alpha));
            else
            {
                int i;
                sb.Draw(Game1.score, Vector2.Zero, Color.FromNonPremultiplied(255, 255, 255, alpha));
                sb.DrawString(Game1.debug, "---High Scores---", new Vector2(320, 10), Color.FromNonPremultiplied(255, 255, 255, alpha));
                // Entries 0–4 form the left column at x 250 and entries 5–9 the right column at x
                // 450. Each row sits 35 pixels lower, starting at y 50.
                for (i = 0; i < 5; i++)
                {     
                    sb.DrawString(Game1.debug, scores[0, i] + ": " + scores[1,i], new Vector2(250, 50 + 35 * i), Color.FromNonPremultiplied(255, 255, 255, alpha));
                }
                for (i = 5; i < 10; i++)
                {
                    sb.DrawString(Game1.debug, scores[0, i] + ": " + scores[1,i], new Vector2(450, 50 + 35 * (i - 5)), Color.FromNonPremultiplied(255, 255, 255, alpha));
                }
                sb.DrawString(Game1.debug, "Last attempt (" + scores[0, 10] + "): " + scores[1,10], new Vector2(250, 235), Color.FromNonPremultiplied(255, 255, 255, alpha));
            }
            for (int i = 0; i < 3; i++)
                sb.Draw(Game1.buttons, buttons[i].pos, new Rectangle(184 * buttons[i].which, 184 * buttons[i].hover, 184, 184), Color.FromNonPremultiplied(255, 255, 255, alpha));
        }
        public static void onClick()
        {
            for (int i = 0; i < 3; i++)
            {
                // Space starts the game from any button, since this check ignores hover; the
                // hovered button is then not clicked as well.
                if (buttons[i].which == 0 && buttons[i].hover == 1 || Keyboard.GetState().IsKeyDown(Keys.Space))
                {
                    GM.gs = GS.Title;
                    return;
                }
                if (buttons[i].which == 1 && buttons[i].hover == 1)
                {
                    drawScores = !drawScores;
                    // The file is reloaded on every toggle, including when the table is being
                    // hidden.
                    reloadScores();
                }
                if (buttons[i].which == 2 && buttons[i].hover == 1)
                    game.Exit();
            }
        }
        public struct Button
        {
            public Vector2 pos;
            public int which;
            public int hover;
        }
    }
}
