using System;
using Microsoft.Xna.Framework.Input;

namespace EscapeGame
{
    /// <summary>
    /// Turns key releases into typed capital letters for entering initials.
    /// </summary>
    public class KeyboardInput
    {
        KeyboardState kPrevious;
        KeyboardState kCurrent;

        public KeyboardInput()
        {
            kCurrent = Keyboard.GetState();
            kPrevious = kCurrent;
        }

        public string update()
        {
            kCurrent = Keyboard.GetState();
            string letters = "";
            foreach (Keys k in Enum.GetValues(typeof(Keys)))
            {
                // Keys values A to Z match ASCII capitals, so the cast gives the letter. A key
                // counts on release, so a held key gives one letter.
                if (IsTriggered(k) && (k >= Keys.A && k <= Keys.Z))
                    letters += (char)k;
            }
            // Call once per frame. A second call in the same frame would see no releases.
            kPrevious = kCurrent;
            return letters;
        }

        private bool IsTriggered(Keys key)
        {
            if (kCurrent.IsKeyUp(key) && kPrevious.IsKeyDown(key))
                return true;
            else return false;
        }
    }
}
