/*
 * Menu named "Purchase Game" placed at the origin. Its Draw and Go are empty, so while it is
 * current it draws nothing and ignores all input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Distortion_King
{
    public class Purchase:Menu
    {
        public Purchase(  Game game, SpriteFont menuFont, Menu.ChangeColor changeColor, Game.DrawControlButtons drawControlButtons, Texture2D backGroundTexture,
            Texture2D DKFontTexture)
            : base("Purchase Game", new Vector2(0, 0), game, menuFont, changeColor, drawControlButtons,
            backGroundTexture, DKFontTexture)
        {
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
        }

        public override void Go(GamePadState oldPad1, GamePadState pad1)
        {
        }
    }
}
