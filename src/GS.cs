/*
 * These are the top-level game states that GM.gs holds and update code branches on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace EscapeGame
{
    public enum GS
    {
        Menu, Title, Running, Paused
    }
}
