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
            string act = "";
            foreach (Keys k in Enum.GetValues(typeof(Microsoft.Xna.Framework.Input.Keys)))
            {
                // Keys values 65–90 are A–Z and match ASCII capitals, so the cast gives the
                // letter. A key counts on release, so a held key gives one letter.
                if (IsTriggered(k) && ((int)k >= 65 && (int)k <= 90))
                    act += (char)k;
            }
            // Call once per frame. A second call in the same frame would see no releases.
            kPrevious = kCurrent;
            return act;
        }

        private bool IsTriggered(Keys key)
        {
            if (kCurrent.IsKeyUp(key) && kPrevious.IsKeyDown(key))
                return true;
            else return false;
        }
    }
}
