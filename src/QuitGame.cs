/*
 * A yes/no confirmation menu built on Menu. Draw renders the inherited background and logo, then
 * the title, an A/B prompt and the control buttons. Go sends the player back to the Exit menu on
 * B, or calls the endGame delegate on A. MenuJustStarted arms a flag that blocks B for the next Go
 * call only, so it should be called when this menu is entered.
 */
namespace Distortion_King
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    public class QuitGame : Menu
    {
        private QuitGame.EndGame endGame;
        private Vector2 selectionLocation; // The location of the selections on the screen
        private SpriteFont selectionsFont; // The font used to draw the selections
        private Menu Exit;
        private bool menuJustStarted;
        public delegate void EndGame();
        public QuitGame(string Name, Vector2 menuNameLocation, Game game, SpriteFont menuFont, SpriteFont selectionsFont, Menu Exit, QuitGame.EndGame endGame, Menu.ChangeColor changeColor, Game.DrawControlButtons drawControlButtons, Texture2D backGroundTexture, Texture2D DKFontTexture)
            : base(Name, menuNameLocation, game, menuFont, changeColor, drawControlButtons, backGroundTexture, DKFontTexture)
        {
            this.selectionsFont = selectionsFont;
            this.Exit = Exit;
            this.endGame = endGame;
            Vector2 menuDimensions = menuFont.MeasureString(this.Name);
            // The prompt starts 5 pixels below the measured title. For example, a title at Y=100
            // that measures 40 pixels tall puts the prompt at Y=145.
            float locationOfOldYFactor = menuNameLocation.Y + menuDimensions.Y + 5;
            this.selectionLocation = new Vector2(this.menuNameLocation.X, locationOfOldYFactor);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The base background is drawn first, so the text drawn after it appears on top.
            base.Draw(spriteBatch);
            DrawDistortionKingText(spriteBatch);
            spriteBatch.DrawString(this.menuFont, this.Name, this.menuNameLocation, this.textColor);
            spriteBatch.DrawString(this.selectionsFont, "(A)= Yes \n(B)= No", this.selectionLocation, Color.Firebrick);
            this.drawControlButtons(spriteBatch);
        }

        public override void Go(GamePadState oldPad1, GamePadState pad1)
        {
            // B is ignored while menuJustStarted is set. In that case the else-if still tests A.
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.B) && !menuJustStarted)
            {
                game.ChangeMenu(Exit);
            }
            else if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.A))
            {
                this.endGame();
            }
            // The flag is cleared on every call, so the block on B lasts exactly one Go call after
            // MenuJustStarted.
            menuJustStarted = false;
        }
        public void MenuJustStarted()
        {
            menuJustStarted = true;
        }
    }
}
