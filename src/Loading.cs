/*
 * Shows a timed loading screen between building a game and playing it. The background is scaled to
 * the screen and a row of brackets grows after the centred word. Each Go checks the time since
 * construction, because both timers start when the object is created, not at the first Go. After
 * totalWaitTime seconds it switches to the Exit menu and, for a restart, tells Game to start play.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Distortion_King
{
    public class Loading:Menu
    {
        bool leftBracket = true;
        string bracketString = "";
        const int totalWaitTime = 2;
        /// <summary>
        /// Milliseconds between bracket steps.
        /// </summary>
        const int timeBetweenBrackets = 200;

        DateTime loadingBeginTime = DateTime.Now;
        DateTime lastAnimation = DateTime.Now;
        Menu Exit;
        bool restart;//True if we're restarting the game.

        public Loading(string Name, Vector2 menuNameLocation, Game game, SpriteFont menuFont,Menu.ChangeColor changeColor,
            Game.DrawControlButtons drawControlButtons, Rectangle boundries, Menu Exit, bool restart,Texture2D backGroundTexture,
            Texture2D DKFontTexture)
            : base(Name, menuNameLocation, game, menuFont, changeColor, drawControlButtons,
            backGroundTexture,DKFontTexture)
        {
            this.menuNameLocation = GetMenuNameLocation(boundries);
            this.SetLoadingTexture(boundries);
            this.Exit = Exit;
            this.restart = restart;
        }

        public override void Go(GamePadState oldPad1, GamePadState pad1)
        {
            UpdateLoadingScreen();
        }

        /// <summary>
        /// The clear colour is set to black before the background and text are drawn.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            changeColor(Color.Black);
            spriteBatch.Draw(this.backGroundTexture, this.backgroundArea, Color.White);
            spriteBatch.DrawString(menuFont, "Loading " + bracketString, menuNameLocation, Color.SpringGreen);
        }

        private void SetLoadingTexture(Rectangle boundries)
        {
            this.backgroundArea = Game1.ResizePicture(1f, boundries, this.backGroundTexture);
            CenterPicture();
        }

        /// <summary>
        /// Only vertical overflow is handled. For example, an 800-pixel-tall picture on a 720
        /// screen moves up 40, so equal parts are cut at top and bottom.
        /// </summary>
        private void CenterPicture()
        {
            if (this.backgroundArea.Height > game.Boundries.Height)
            {
                int amountOffScreen = (backgroundArea.Height - game.Boundries.Height) / 2;
                backgroundArea.Y -= amountOffScreen;
            }
        }

        /// <summary>
        /// Without restart only the menu changes and playingGame stays false.
        /// </summary>
        private void GoThroughExit()
        {
            game.ChangeMenu(Exit);
            if (restart)
            {
                game.StartGame();
            }
        }

        /// <summary>
        /// The time checks read the Seconds and Milliseconds components of each elapsed span.
        /// Brackets alternate "[" and "]", one per step: "[", "[]", "[][" and so on up to
        /// "[][][][]". The step after that empties the string, and the one after starts again with
        /// "[".
        /// </summary>
        private void UpdateLoadingScreen()
        {
            if ((DateTime.Now - loadingBeginTime).Seconds >= totalWaitTime)
            {
                GoThroughExit();
            }
            else
            {
                if ((DateTime.Now - lastAnimation).Milliseconds >= timeBetweenBrackets)
                {
                    lastAnimation = DateTime.Now;
                    if (bracketString == "[][][][]")
                    {
                        bracketString = "";
                        leftBracket = true;
                    }
                    else
                    {
                        switch (leftBracket)
                        {
                            case true:
                                bracketString += "[";
                                leftBracket = false;
                                break;

                            case false:
                                bracketString += "]";
                                leftBracket = true;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Centres the text "Loading " alone, so the growing brackets extend to the right of it.
        /// Example: 1280 by 720 bounds and a 200 by 40 string give (540, 340).
        /// </summary>
        private Vector2 GetMenuNameLocation(Rectangle boundries)
        {
            int middleX = boundries.Width / 2;
            int middleY = boundries.Height / 2;

            Vector2 stringVector = menuFont.MeasureString("Loading ");
            int stringVectorHalfX = ((int)stringVector.X) / 2;
            int stringVectorHalfY = ((int)stringVector.Y) / 2;

            int x = middleX - stringVectorHalfX;
            int y = middleY - stringVectorHalfY;

            return new Vector2(x, y);


        }
    }
}
