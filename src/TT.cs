/*
 * Defines the tile kinds Air, Solid, Platform and Mustache, numbered from 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EscapeGame
{
    public enum TT //tile types
    {
        Air, Solid, Platform, Mustache
    }
}
