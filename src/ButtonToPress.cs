/*
 * Describes an on-screen button prompt that scrolls straight down over time. GetArea shifts the
 * stored rectangle's Y by an amount that grows with elapsed time and keeps its X and size, and
 * Draw renders the texture there untinted.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Distortion_King
{
    public class ButtonToPress
    {
        private Texture2D picture;

        private Rectangle area;

        public Buttons button { get; private set; }

        public ButtonToPress(Texture2D picture, Rectangle area, Buttons button)
        {
            this.picture = picture;

            this.area = area;

            this.button = button;
        }

        public void Draw(SpriteBatch spriteBatch, int millisecond, int moveInterval, int FramesPerSecond)
        {
            spriteBatch.Draw(picture, GetArea(millisecond, moveInterval, FramesPerSecond), Color.White);
        }

        /// <summary>
        /// The millisecond argument is converted to seconds, so Y grows linearly from the starting
        /// Y by moveInterval pixels per tick.
        /// </summary>
        public Rectangle GetArea(int millisecond, int moveInterval, int FramesPerSecond)
        {
            float currentSecond = millisecond / 1000f;

            // The elapsed seconds are multiplied by FramesPerSecond and truncated; for example,
            // 500 at 60 gives 30 ticks, so a moveInterval of 3 moves the button down 90 pixels.
            int ticks = (int)(currentSecond * FramesPerSecond);

            int yVector = ticks * moveInterval;
            yVector += this.area.Y;

            return new Rectangle(this.area.X, yVector, area.Width, area.Height);
        }
    }
}
