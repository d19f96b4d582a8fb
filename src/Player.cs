/*
 * Simulates and draws the player. While the player is alive, update runs vertical movement,
 * horizontal movement, enemy contact, state choice, powerup values and sprite updates in that
 * order. Powerup values set in one update therefore feed the next update's movement. mustache
 * selects both the powerup rules and the sprite row. Dropping below y 480 kills the player. Going
 * left of x 128 starts a black-hole spiral that shrinks the player until its radius reaches 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace EscapeGame
{
    public class Player : Entity
    {
        
        public bool hasScreamed       = false;
        public bool isAlive           = true;
        public bool isBeingSuckedIntoTheBlackHoleOfDoom = false;
        public float rotation         = 0f;
        public float radius           = 1f;
        public bool isRotating        = false;
        public float angle            = 0f;
        public float scale            = 1f;
        public bool flipped           = false;
        public float friction         = 1.5f;
        public int maxJumps           = 1;
        public int jumps              = 0;
        public bool canflicker        = true;
        /// <summary>
        /// This counts how many hurt-animation cycles remain before the hurt state ends; each hit
        /// resets it to 8.
        /// </summary>
        public int hurttime           = 8;
        public float jumpspeed        = 0f;
        public bool canJump           = true;
        public bool canDash           = false;
        /// <summary>
        /// This is the powerup index, and it is also the sprite row for most animations.
        /// </summary>
        public int mustache           = 0;
        public float speed            = 0f;
        public float maxspeed         = 0f;
        public Sprite stand;
        public Sprite running;
        public Sprite jumping;
        public Sprite falling;
        public Sprite hurt;
        public Sprite dashing;
        public Sprite smoke;
        public PS ps;
        
        public Player()
        {
            pos = new Vector2(800f, 256f);
            ps = PS.Standing;
            dim = new Vector2(32, 32);
            stand = new Sprite(Game1.player, 32, 32, 1, 2, 0, 0);
            running = new Sprite(Game1.player, 32, 32, 4, 6, 1, 0);
            jumping = new Sprite(Game1.player, 32, 32, 1, 1, 5, 0);
            falling = new Sprite(Game1.player, 32, 32, 1, 1, 6, 0);
            hurt = new Sprite(Game1.player, 32, 32, 2, 8, 7, 0);
            dashing = new Sprite(Game1.player, 32, 32, 1, 1, 8, 3);
            smoke = new Sprite(Game1.smoke, 64, 64, 6, 10, 0, 0);
            // The smoke has 6 frames at 10 per second. Starting at frame 5 keeps it hidden, since
            // draw and updateSmoke only act on frames 0–4.
            smoke.frame = 5;
        }

        public void update(GameTime gt)
        {
            // hasScreamed makes the death sound play only once, however long the death state
            // lasts.
            if ((!isAlive || isBeingSuckedIntoTheBlackHoleOfDoom) && !hasScreamed)
            {
                Game1.death[5].Play();
                hasScreamed = true;
            }
            if (GM.gs == GS.Running || GM.gs == GS.Title)
            {
                if (isAlive && !isBeingSuckedIntoTheBlackHoleOfDoom)
                {
                    moveVert(gt);
                    moveHoriz();
                    checkEnemyCollision();
                    setState();
                    updatePowerups();
                    updateSprites(gt);
                    updateSmoke(gt);
                }
                else if (isBeingSuckedIntoTheBlackHoleOfDoom)
                {
                    rotation -= 2f;
                    // Before reaching x 60, the player drifts left at 2 pixels per update while
                    // radius and angle are recomputed from its height.
                    if (pos.X >= 60 && !isRotating)
                    {
                        radius = Math.Abs((240f - pos.Y) / 200f);
                        angle = -90f;
                        if (pos.Y > 240f) angle = 90f;
                        vel.X = -2f;
                    }
                    if (pos.X <= 60 || isRotating)
                    {
                        if (scale >= 0.01) scale -= 0.01f;
                        radius -= 0.004f;
                        angle += 3f;
                        // Places the player on an ellipse centred 48 pixels right of the camera
                        // edge at y 240, 64·radius wide and 200·radius tall. At radius 1 and angle
                        // -90 this gives y 40, matching the entry height. Radius drops 0.004 per
                        // update, so from 1 it reaches 0 after 250 updates.
                        pos = new Vector2(radius * 64 * (float)Math.Cos(angle * Math.PI / 180f) + 48 + GM.level.camOff, radius * 200 * (float)Math.Sin(angle * Math.PI / 180f) + 240f);
                        isRotating = true;
                    }
                    pos += vel;
                }
                if (pos.Y > 480 || radius <= 0)
                {
                    isAlive = false;
                }
            }
        }
        public void moveVert(GameTime gt)
        {
            // Landing restores all jumps.
            if (isOnGround)
                jumps = 0;
            // Releasing Space re-arms jumping, and canJump stays false while Space is held, so one
            // press gives one jump. A dash requires mustache 3, one jump already spent, and the
            // player in the air.
            if (Keyboard.GetState().IsKeyUp(Keys.Space))
            {
                canDash = false;
                if (jumps == 1 && !isOnGround && mustache == 3)
                    canDash = true;
                if (jumps < maxJumps)
                    canJump = true;
            }
            if(GM.gs == GS.Running && ps != PS.Hurt && Keyboard.GetState().IsKeyDown(Keys.Space) && ((isOnGround && jumps == 0) || jumps > 0 || canDash))
            {
                if (canDash)
                {
                    // A dash sets horizontal speed to 12 in the facing direction and cancels
                    // vertical speed. It counts as a jump, so only one dash follows each jump.
                    if (flipped)
                        vel.X = -12f;
                    else
                        vel.X = 12f;
                    vel.Y = 0f;
                    jumps++;
                }
                else if(canJump && jumps < maxJumps)
                {
                    vel.Y = -jumpspeed;
                    jumps++;
                    canJump = false;
                    isOnGround = false;
                }
                canDash = false;
            }
            // Gravity is skipped while a mustache-3 dash is above maxspeed, which keeps dashes
            // level. For example, with gravity 25 and a 1/60 s frame, vel.Y grows by about 0.42
            // per update, capped at 16.
            if (!isOnGround && (Math.Abs(vel.X) < maxspeed || mustache != 3))
            {
                vel.Y += (float)gt.ElapsedGameTime.TotalSeconds * GM.gravity;
                if (vel.Y > 16f) vel.Y = 16f;
                pos.Y += vel.Y;
                // Walking off a ledge counts as the first jump, so a single-jump player cannot
                // jump in mid-air.
                if (jumps == 0) jumps = 1;
            }
            if (pos.Y >= 0 && pos.Y < 448)
                this.fixVertColl();
        }
        public void moveHoriz()
        {
            // Velocity is divided by friction each update: 1.2 on the ground, 1.005 in the air,
            // and 1.02 whenever the player is above maxspeed. For example, a 12 dash falls to
            // about 11.76 after one update.
            friction = 1.2f;
            if (!isOnGround)
                friction = 1.005f;
            if (Math.Abs(vel.X) > maxspeed)
                friction = 1.02f;
            vel.X /= friction;
            // Small speeds snap to 0 so that setState can report Standing.
            if (Math.Abs(vel.X) < 0.5)
                vel.X = 0;
            if (ps != PS.Hurt && GM.gs == GS.Running)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.D))
                {
                    flipped = false;
                    // Speed is added only while vel.X is below maxspeed - speed (for example 5 -
                    // 0.85 = 4.15), so the result stays below maxspeed.
                    if (vel.X < maxspeed - speed)
                    {
                        vel.X += speed;
                    }
                }
                if (Keyboard.GetState().IsKeyDown(Keys.A))
                {
                    flipped = true;
                    if (vel.X > -maxspeed + speed)
                    {
                        vel.X -= speed;
                    }
                }
            }
            pos.X += vel.X;
            // Keeps the player at least 4 pixels right of the camera's left edge.
            if (pos.X < GM.level.camOff + 4)
                pos.X = GM.level.camOff + 4;
            if (pos.Y >= 0 && pos.Y < 448)
                fixHorizColl();
            pos.X = (float)Math.Floor(pos.X);
            if (pos.X < 128) //black hole takes you!
            {
                vel.Y = 0;
                isBeingSuckedIntoTheBlackHoleOfDoom = true;
            }
        }
        public void checkEnemyCollision()
        {
            foreach(Enemy enemy in GM.enemies)
            {
                if ((enemy.isBeingSuckedIntoTheBlackHoleOfDoom == false && this.bounds().Intersects(enemy.bounds())) && ps != PS.Hurt)
                {
                    //if vertically colliding (not horizontally)
                    pos.Y -= vel.Y;
                    // Repeating the test with the vertical step undone separates the two axes. If
                    // the boxes no longer overlap, the contact came from falling onto the enemy,
                    // and it counts as a stomp when vel.Y is not negative.
                    bool verticalCollision = this.bounds().Intersects(enemy.bounds());
                    pos.Y += vel.Y;
                    if (!verticalCollision && vel.Y >= 0 )
                    {
                        if (Keyboard.GetState().IsKeyDown(Keys.Space))
                            vel.Y = -10f;
                        else
                            vel.Y = -5f;
                        // Sends the enemy toward y 240; for example, from y 400 its yvel is
                        // (240-400)/32 = -5.
                        enemy.yvel = (240f - enemy.pos.Y) / 32f;
                        enemy.isBeingSuckedIntoTheBlackHoleOfDoom = true;
                        GM.score += 5000;
                        GM.playDeathQuote(2);
                        GM.playHit(2);
                    }
                    else
                    {
                        // Any other contact hurts the player, with a knockback of 5 upward and
                        // against the facing direction. The loop then stops, so one update counts
                        // only one hit.
                        hurttime = 8;
                        vel.Y = -5f;
                        isOnGround = false;
                        if (flipped)
                            vel.X = 5f;
                        else
                            vel.X = -5f;
                        ps = PS.Hurt;
                        Game1.hurt.Play();
                        break;
                    }
                }
            }
        }
        public void draw(SpriteBatch sb)
        {
            if (!isBeingSuckedIntoTheBlackHoleOfDoom)
            {
                switch (ps)
                {
                    case PS.Running:
                        running.draw((int)pos.X, (int)pos.Y, flipped, sb);
                        // Sprite.update zeroes time when it advances, so a step sound plays once
                        // at the start of frames 1 and 3.
                        if (running.time == 0 && (running.frame == 1 || running.frame == 3))
                            GM.playStep();
                        break;
                    case PS.Jumping:
                        jumping.draw((int)pos.X, (int)pos.Y, flipped, sb);
                        break;
                    case PS.Falling:
                        falling.draw((int)pos.X, (int)pos.Y, flipped, sb);
                        break;
                    case PS.Hurt:
                        hurt.draw((int)pos.X, (int)pos.Y, flipped, sb);
                        break;
                    case PS.Dashing:
                        dashing.draw((int)pos.X, (int)pos.Y, flipped, sb);
                        break;
                    default:
                        stand.draw((int)pos.X, (int)pos.Y, flipped, sb);
                        break;
                }
            }
            else
                hurt.draw(pos.X + 16f, pos.Y + 16f, flipped, rotation, new Vector2(16f, 16f), scale, sb);
            if (smoke.frame <= 4 && GM.gs == GS.Running)
                smoke.draw(landpos.X - 16, landpos.Y - 32, false, sb);
        }
        public void setState()
        {
            // The player leaves Hurt only in updateSprites, once hurttime runs out.
            if (ps != PS.Hurt)
            {
                if (isOnGround)
                {
                    if (vel.X == 0)
                        ps = PS.Standing;
                    else
                        ps = PS.Running;
                }
                else
                {
                    if (vel.Y <= 0)
                        ps = PS.Jumping;
                    else
                        ps = PS.Falling;
                }
                // Dashing overrides the other states while speed exceeds maxspeed with mustache 3.
                if (Math.Abs(vel.X) > maxspeed && mustache == 3)
                {
                    ps = PS.Dashing;
                }
            }
        }
        public void updateSprites(GameTime gt)
        {
            if (ps == PS.Running)
                running.update(gt);
            if (ps == PS.Hurt)
                hurt.update(gt);
            stand.yOff = mustache;
            running.yOff = mustache;  
            jumping.yOff = mustache;
            falling.yOff = mustache;
            // The hurt animation has 2 frames at 8 per second. Frame 0 shows the mustache row and
            // re-arms canflicker, while frame 1 shows row 0, so the look flickers. hurttime drops
            // once per visit to frame 1, so 8 visits take about 2 seconds. The player then loses
            // the mustache and stands.
            if (hurt.frame == 0)
            {
                canflicker = true;
                hurt.yOff = mustache;
            }
            else
            {
                if (canflicker)
                {
                    hurttime--;
                    if (hurttime <= 0)
                    {
                        hurt.frame = 0;
                        mustache = 0;
                        ps = PS.Standing;
                    }
                    canflicker = false;
                }
                hurt.yOff = 0;
            }
        }
        public void updatePowerups()
        {
            // Defaults are reset on every update and then overridden by the mustache case.
            // Mustache 3 has no case because its dash is handled in moveVert and setState.
            // GM.gravity is a shared static, so every reader of it sees the value written here.
            GM.gravity = 25f;
            speed = .85f;
            maxspeed = 5f;
            running.frametime = 1.0 / 6;
            maxJumps = 1;
            jumpspeed = 10f;
            switch (mustache)
            {
                case 1:
                    speed = 1.17f;
                    maxspeed = 7f;
                    running.frametime = 1.0 / 12;
                    break;
                case 2:
                    maxJumps = 2;
                    break;
                case 4:
                    GM.gravity = 10f;
                    break;
                case 5:
                    maxJumps = 5;
                    jumpspeed = 6f;
                    break;
            }
        }
        public void updateSmoke(GameTime gt)
        {
            // Frames 0–4 play once. On reaching frame 5 the updates stop, leaving the smoke hidden
            // until frame is reset.
            if (smoke.frame <= 4)
                smoke.update(gt);
        }
    }
}
