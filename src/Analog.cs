/*
 * Turns left-thumbstick movement into one-shot up and down presses by comparing this frame's
 * gamepad state with the previous one, so a stick held in one direction counts only once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Distortion_King
{
    public static class Analog
    {
        /// <summary>
        /// True only on the frame Y drops below zero from exactly 0; a stick already held down, or
        /// one swinging straight from up to down, gives false.
        /// </summary>
        public static bool PassedDown(GamePadState pad1,
            GamePadState oldPad1)
        {            
            GamePadThumbSticks sticks = pad1.ThumbSticks;
            if ( sticks.Left.Y < 0.0f )
            {
                if ( oldPad1.ThumbSticks.Left.Y == 0.0f )
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Mirrors PassedDown for positive Y.
        /// </summary>
        public static bool PassedUP(GamePadState pad1,
            GamePadState oldPad1)
        {
            GamePadThumbSticks sticks = pad1.ThumbSticks;
            if (sticks.Left.Y > 0.0f)
            {
                if (oldPad1.ThumbSticks.Left.Y == 0.0f)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
