/*
 * Title screen that fills the screen with a background picture and blinks the centred text "Press
 * Start". It derives from ShortMenu, and its Go takes an array of pad states that it never reads.
 * Go only toggles drawingText when the seconds part of the time since the last toggle reaches
 * waitTime.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Distortion_King
{
    public class PressStartMenu:ShortMenu
    {
        private const int waitTime = 1;
        bool drawingText = true;
        DateTime lastAnimation;

        public PressStartMenu(SpriteFont font,Texture2D texture,Menu.ChangeColor changeColor,
            Rectangle boundries)
            : base("Press Start",font,texture,changeColor)
        {
            this.fontVector = GetFontVector(font, boundries);
            SetBackground(boundries);
        }

        /// <summary>
        /// Example: 1280 by 720 bounds and a 300 by 50 string give (490, 335).
        /// </summary>
        private static Vector2 GetFontVector(SpriteFont menuFont, Rectangle boundries)
        {
            Vector2 measureString = menuFont.MeasureString("Press Start");
            int x = (int)(boundries.Width / 2 - measureString.X / 2);
            int y = (int)(boundries.Height / 2 - measureString.Y / 2);

            return new Vector2(x, y);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            changeColor(Color.Black);
            spriteBatch.Draw(texture, textureArea, Color.White);
            if (drawingText)
            {
                spriteBatch.DrawString(font, name, fontVector, Color.Firebrick);
            }
        }

        public override void Go(GamePadState[] pad)
        {
            if((DateTime.Now-lastAnimation).Seconds>=waitTime)
            {
            if(drawingText)
            {
                drawingText=false;

            }
            else
            {
                drawingText = true;
            }
            this.lastAnimation = DateTime.Now;
            }
        }

        /// <summary>
        /// When the picture at scale 1 is shorter than the screen, the scale grows in steps of
        /// 0.001, starting at 1.002, until the picture covers the full height. CenterPicture then
        /// shifts the picture left by half of any width overflow.
        /// </summary>
        private void SetBackground(Rectangle boundries)
        {
            textureArea = Game1.ResizePicture(1f, boundries, texture);

            if (textureArea.Height < boundries.Height)
            {
                float initialMultiplier = .001f;
                while (textureArea.Height < boundries.Height)
                {
                    initialMultiplier += .001f;
                    float multiplier = 1f + initialMultiplier;
                    textureArea = Game1.ResizePicture(multiplier, boundries, texture);
                }
                CenterPicture(boundries);

            }
        }

        private void CenterPicture(Rectangle boundries)
        {
            if (textureArea.Width > boundries.Width)
            {
                int amountOffScreen = (textureArea.Width - boundries.Width) / 2;
                textureArea.X -= amountOffScreen;
            }
        }
    }
}
