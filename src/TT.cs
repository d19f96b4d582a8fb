using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EscapeGame
{
    public enum TT //tile types
    {
        /// <summary>
        /// Tile types, given in the order they are declared.
        /// </summary>
        Air, Solid, Platform, Mustache
    }
}
