/*
 * Pairs a texture with a destination rectangle and a tint so it can be drawn in its own color or,
 * through DrawAboutToFail, in firebrick instead.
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
    public class TextureToDraw
    {
        /// <summary>
        /// Protected so subclasses can move or resize it, while Area hands out a copy of the
        /// rectangle struct.
        /// </summary>
        protected Rectangle area;
        public Texture2D Texture { get; private set; }
        public Rectangle Area { get { return area; } }
        private Color color;

        public TextureToDraw(Texture2D Texture, Rectangle area, Color color)
        {
            this.Texture = Texture;
            this.area = area;
            this.color = color;
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Texture, Area, color);
        }
        /// <summary>
        /// Ignores the stored color and uses firebrick.
        /// </summary>
        public void DrawAboutToFail(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Texture, Area, Color.Firebrick);
        }        

    }
}
