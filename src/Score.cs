/*
 * Keeps the player's running point total and draws it as red digits over a panel image near the
 * bottom of the area given at construction. The constructor lays out the panel first and then
 * places the text inside it, and Increase is the only way the total changes.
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
    public class Score
    {
        /// <summary>
        /// Points per hit; GetCurrentScore in Statistics and GetHighestPossibleScore in Game1 use it
        /// too, so the end screen and the song menu agree with this panel.
        /// </summary>
        public const int increaseInterval = 20;

        SpriteFont scoreFont;
        Vector2 fontVector;

        Texture2D graphicTexture;
        Rectangle graphicArea;

        public int PlayerScore
        {
            get;
            private set;
        }
        /// <summary>
        /// scoreBoundries is the screen region the panel sits in. The text position is derived from
        /// graphicArea, so InitializeGraphicArea has to run before InitializeFontVector.
        /// </summary>
        public Score(SpriteFont scoreFont, Rectangle scoreBoundries, Texture2D graphicTexture)
        {
            this.PlayerScore = 0;

            this.scoreFont = scoreFont;
            this.graphicTexture = graphicTexture;

            // Example: bounds (0, 0, 200, 600) give a 150×120 panel at (25, 470). It is centred
            // across the bounds and its bottom sits 10 pixels above theirs.
            InitializeGraphicArea(0.75f, 0.20f, scoreBoundries);

            InitializeFontVector();
        }
        #region Draw
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(graphicTexture, graphicArea, Color.White);
            spriteBatch.DrawString(scoreFont, PlayerScore.ToString(), fontVector, Color.Red);
        }
        #endregion
        public void Increase()
        {
            PlayerScore += increaseInterval;
        }

        private void InitializeGraphicArea(float widthPercentage, float heightPercentage, Rectangle scoreBoundries)
        {
            // Adding 0.5 before the int cast rounds to the nearest pixel instead of truncating.
            int width = (int)((scoreBoundries.Width * widthPercentage) + 0.5f);
            int height = (int)((scoreBoundries.Height * heightPercentage) + 0.5f);

            int remainingwidth = scoreBoundries.Width - width;
            int halfRemainingWidth = remainingwidth / 2;

            int x = scoreBoundries.X + halfRemainingWidth;
            int y = scoreBoundries.Bottom - height - 10;

            graphicArea = new Rectangle(x, y, width, height);
        }
        /// <summary>
        /// Puts the text a quarter of the way in and 40% of the way down the panel. The 150×120
        /// panel at (25, 470) gives (62, 518), since 37.5 truncates to 37.
        /// </summary>
        private void InitializeFontVector()
        {
            float percentHeight = 0.4f;
            int y = graphicArea.Y + (int)(percentHeight * graphicArea.Height);

            float percentWidth = 0.25f;
            int x = graphicArea.X + (int)(percentWidth * graphicArea.Width);

            fontVector = new Vector2(x, y);
        }
    }
}
