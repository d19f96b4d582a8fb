using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EscapeGame
{
    public enum PS
    {
        /// <summary>
        /// Player animation states; Hurt blocks input and state changes until it runs out.
        /// </summary>
        Standing, Running, Jumping, Falling, Hurt, Dashing
    }
}
