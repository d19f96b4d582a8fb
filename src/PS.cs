/*
 * These are the player states that Player.setState chooses and Player.draw switches on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EscapeGame
{
    public enum PS
    {
        Standing, Running, Jumping, Falling, Hurt, Dashing
    }
}
