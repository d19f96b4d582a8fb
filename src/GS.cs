using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace EscapeGame
{
    public enum GS
    {
        /// <summary>
        /// Game state; physics runs only in Running, and Title lets enemies walk freely.
        /// </summary>
        Menu, Title, Running, Paused
    }
}
