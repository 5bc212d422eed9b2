/*
 * Scrolling credits screen. On its first update it starts a stopwatch and the credits song, and
 * each later update moves the text up by a fixed step from the bottom of the game area. Pressing
 * B, or the stopwatch's seconds reaching creditsLength, runs GoThroughExit. That resets position,
 * timer and song and hands control to the Exit menu. Game can force the same exit through
 * IGoThroughExit.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using System.Diagnostics;

namespace Distortion_King
{
    public class Credits:Menu,IHasGoThroughExit
    {
        /// <summary>
        /// At Game's 40 updates per second this is 26 pixels per second, about 1,222 pixels over 47
        /// seconds.
        /// </summary>
        private const float MoveInterval = .65f;
        private const int creditsLength = 47;//In Seconds

        Stopwatch watch = new Stopwatch();

        float creditsY;
        Menu Exit;
        Rectangle boundries;
        Cue menuSong;
        /// <summary>
        /// False until the first Go after entering; reset on exit so a later visit restarts the
        /// timer and the song.
        /// </summary>
        bool playing;
        public Credits(string name, Game game, SpriteFont menuFont, Vector2 menuNameLocation,Menu Exit,Rectangle boundries,
            Menu.ChangeColor changeColor, Game.DrawControlButtons drawControlButtons,Texture2D backGroundTexture, Texture2D DKFontTexture)
            : base(name, menuNameLocation, game,menuFont,changeColor,drawControlButtons,backGroundTexture,DKFontTexture)
        {
            this.Exit = Exit;
            // Replaces the location passed to the base constructor, and creditsY copies it, so the
            // text starts at the bottom edge of the game area.
            SetMenuNameLocation();
            creditsY = this.menuNameLocation.Y;
            this.boundries = boundries;
            this.menuSong = Game1.GetUnrealSongCue(UnrealSong.Credits);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            changeColor(Color.Black);
            spriteBatch.DrawString(menuFont, CreditsText(),
                new Vector2(menuNameLocation.X, creditsY), Color.SpringGreen);
        }

        public override void Go(GamePadState oldPad1, GamePadState pad1)
        {
            CheckMenuStart();

            // Compares the Seconds component of the stopwatch's elapsed time with creditsLength;
            // scrolling happens only on updates that don't exit.
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.B)||watch.Elapsed.Seconds>=creditsLength)
            {
                GoThroughExit();
            }
            else
            {
                creditsY -= MoveInterval;
            }
        }

        /// <summary>
        /// Example: a game area at the origin, 1280 by 720, gives (115, 720), since 1280 × 0.09 =
        /// 115.2 truncates to 115.
        /// </summary>
        private void SetMenuNameLocation()
        {
            float XPercentage = .09f;

            int y = game.Boundries.Bottom;
            int x = (int)(game.Boundries.Width * XPercentage);

            this.menuNameLocation = new Vector2(x, y);

        }

        private string CreditsText()
        {

            string Credits = "Thank You For Playing Distortion King\n\n\n<-" +
                "Credits->\n\n\n" + "Programming: Alex Morgan <GamerTag>" +
                " PlayerOne\n\nGraphics : Jamie Rivera <-Sketch->\n\n" +
                "Studio Logo: Sam Carter\n\n" +
                "Game Design: Alex Morgan, Taylor Brooks\n\n" +
                "Sound Engineer: Taylor Brooks<GamerTag> SoundWave 01\n\n" +
                "Music:\n\n<-Breaking Down->\nGuitar: Alex Morgan\n\n" +
                "<-Revenge->\nGuitar: Alex Morgan\n\n" +
                "<-Atonement->\nGuitar: Alex Morgan\n\n" +
                "<-Viper->\nGuitar: Alex Morgan\n\n" +
                "<-Stuck In Time->\n" +
                "Lyrics: Alex Morgan, Jordan Lee\nMusic: Alex Morgan\nVocals: Alex Morgan\n\n" +
                "<-Main Menu Song->\n Fur Elise Written By Beethoven\nInterpreted by Casey Quinn" +
                "\n\n<-All Music Is Copyright Protected->" +
                "\n\n<-Game Testers->\n\nAlex Morgan\nTaylor Brooks\nRobin Hayes <My Shaboopi :)>\n" +
                "Nova\n\n\n<-Special Thanks To->\n\n" +
                "Jamie Rivera<Graphics>, and Taylor Brooks<Sound>" +
                "\nFor all your support, and help in making\n this game" +
                " possible.\n\n<-Questions Or Concerns->\n\nEmail Us At contact@studio.example";

            return Credits;
        }

        /// <summary>
        /// Undoes everything CheckMenuStart and scrolling changed, so the next entry behaves like
        /// the first. A new cue from Game1 replaces the stopped one before control switches to
        /// Exit.
        /// </summary>
        private void GoThroughExit()
        {
            playing = false;
            watch.Stop();
            watch.Reset();
            creditsY = this.menuNameLocation.Y;
            menuSong.Stop(AudioStopOptions.Immediate);
            menuSong = Game1.GetUnrealSongCue(UnrealSong.Credits);
            game.ChangeMenu(Exit);
        }

        /// <summary>
        /// Public route used by Game.AnExceptionHasOccured through the IHasGoThroughExit interface.
        /// </summary>
        public void IGoThroughExit()
        {
            GoThroughExit();
        }

        private void CheckMenuStart()
        {
            if (!playing)
            {
                watch.Start();
                menuSong.Play();
                playing = true;
            }
        }
    }
}
