/*
 * Base for menu screens: it holds the shared font, text color and callbacks, and at construction
 * stretches the background texture to cover the game's bounds and scales the title texture.
 * Subclasses implement Go to handle input each frame from the old and new pad states. Draw passes
 * black to the changeColor callback and then paints the background. DrawDistortionKingText is left
 * for subclasses to call where they want the title.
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
    public abstract class Menu
    {
        protected ChangeColor changeColor;
        protected Game.DrawControlButtons drawControlButtons;
        public delegate void ChangeColor(Color color);
        protected string Name;        
        protected Vector2 menuNameLocation;
        protected Game game;
        protected SpriteFont menuFont;
        protected Texture2D backGroundTexture;
        protected Rectangle backgroundArea;
        private Texture2D DKFontTexture;
        private Rectangle DKFontArea;
        protected Color textColor = new Color(63,63,63);        
        /// <summary>
        /// The game field must be assigned before SetBackground and SetDKFontArea run, because both
        /// read game.Boundries.
        /// </summary>
        public Menu(string Name, Vector2 menuNameLocation, Game game, SpriteFont menuFont,
            ChangeColor changeColor, Game.DrawControlButtons drawControlButtons, 
            Texture2D backGroundTexture, Texture2D DKFontTexture)
        {
            this.Name = Name;
            this.menuNameLocation = menuNameLocation;
            this.game = game;
            this.menuFont = menuFont;
            this.changeColor = changeColor;
            this.drawControlButtons = drawControlButtons;
            SetBackground(backGroundTexture, game);
            this.DKFontTexture = DKFontTexture;
            SetDKFontArea(DKFontTexture);
        }

        public abstract void Go(GamePadState oldPad1, GamePadState pad1);

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            changeColor(Color.Black);
            spriteBatch.Draw(backGroundTexture, backgroundArea, Color.White);
        }

        /// <summary>
        /// Starts at scale 1 and, if that leaves the picture shorter than the bounds, grows it in
        /// 0.001 steps until its height covers them. The first larger scale tried is 1.002, because
        /// the factor is raised before its first use.
        /// </summary>
        private void SetBackground(Texture2D backGroundTexture, Game game)
        {
            this.backGroundTexture = backGroundTexture;
            backgroundArea = Game1.ResizePicture(1f, game.Boundries, backGroundTexture);
            if ( backgroundArea.Height < game.Boundries.Height )
            {
                float resizeFactor = 0.001f;
                while (backgroundArea.Height < game.Boundries.Height)
                {
                    resizeFactor += 0.001f;
                    float sizeIncrease = 1f + resizeFactor;
                    backgroundArea = Game1.ResizePicture(sizeIncrease, game.Boundries, backGroundTexture);
                }
                // Centering happens only when the picture had to be enlarged, and it is horizontal
                // only.
                CenterPicture();
            }
        }

        private void CenterPicture()
        {
            if (backgroundArea.Width > game.Boundries.Width)
            {
                // For example, a 1400-wide picture in 1280-wide bounds gives 60, so X moves 60 to
                // the left and the overflow is split between both sides.
                int difference = (backgroundArea.Width - game.Boundries.Width) / 2;
                backgroundArea.X -= difference;
            }
        }

        private void SetDKFontArea(Texture2D DKFont)
        {
            // Only the size from the 0.52 scale is kept; the rectangle is pinned to the top-left
            // corner at 0,0.
            Rectangle modifiedRectangle = Game1.ResizePicture(0.52f, game.Boundries, DKFont);
            int x = 0;
            int y = 0;
            DKFontArea = new Rectangle(x, y, modifiedRectangle.Width, modifiedRectangle.Height);
        }

        protected void DrawDistortionKingText(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(DKFontTexture, DKFontArea, Color.White);
        }

    }
}
