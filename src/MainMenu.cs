/*
 * Builds the front-end screens and two gameplay helpers, each driven by a host that calls Go with
 * controller state every update and Draw every frame. StartUpScreen shows a scaled, centred logo
 * and leaves through a callback on a button press or after a fixed wait. MainMenu owns a six-entry
 * sub-menu array and six matching text positions, both indexed by the MenuChoice value.
 * InitializeMenues must run after the constructor and before Go, Draw's selection layout or the
 * getters, because it creates the array and computes the positions. RockMeter keeps a needle
 * inside a computed score box and latches GameOver when the needle hits the left end.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace Distortion_King
{
    /// <summary>
    /// Base for screens whose Go receives the state of every pad at once, rather than an old/new
    /// pair for a single pad.
    /// </summary>
    public abstract class ShortMenu
    {
        protected Texture2D texture;
        protected Rectangle textureArea;
        protected Menu.ChangeColor changeColor;
        /// <summary>
        /// Dark grey default used for text on these screens.
        /// </summary>
        protected Color textColor = new Color(63, 63, 63);
        protected SpriteFont font;
        protected Vector2 fontVector;
        protected string name;
        
        public ShortMenu(string name, SpriteFont font, Texture2D texture, Menu.ChangeColor changeColor)
        {
            this.name = name;
            this.font = font;
            this.texture = texture;
            this.changeColor = changeColor;
        }

        public abstract void Go(GamePadState[] pad);

        public abstract void Draw(SpriteBatch spriteBatch);
    }

    /// <summary>
    /// Logo splash that hands control to whoever supplied the ChangeToPressStart delegate.
    /// </summary>
    class StartUpScreen : ShortMenu
    {
        /// <summary>
        /// Seconds to wait, measured from construction, before leaving on its own.
        /// </summary>
        private const int waitTime = 6;
        private DateTime beginTime;
        private ChangeToPressStart changeToPressStart;

        public StartUpScreen(Texture2D texture, SpriteFont font, Menu.ChangeColor changeColor, Rectangle boundries, ChangeToPressStart changeToPressStart)
            : base("Sample Studio Games", font, texture, changeColor)
        {
            this.changeToPressStart = changeToPressStart;
            SetLogo(boundries, texture);
            SetMenuNameLocation(boundries);
            beginTime = DateTime.Now;
        }

        /// <summary>
        /// Any pad pressing A or Start triggers the hand-off, and the loop stops at the first such
        /// pad. The timer check runs afterwards in the same call.
        /// </summary>
        public override void Go(GamePadState[] pad)
        {
            for (int i = 0; i < pad.Length; i++)
            {
                if (pad[i].Buttons.A == ButtonState.Pressed || pad[i].Buttons.Start == ButtonState.Pressed)
                {
                    changeToPressStart();
                    break;
                }
            }
            TimeSpan time = DateTime.Now - beginTime;

            if (time.Seconds >= waitTime)
            {
                changeToPressStart();
            }
        }

        private void SetMenuNameLocation(Rectangle boundries)
        {
            fontVector = new Vector2(0, 0);
        }

        /// <summary>
        /// Starts from a 0.32 scale. If the resized logo is shorter than the bounds, it grows the
        /// scale in 0.001 steps until the height reaches the bounds height minus 30, then centres
        /// it. If the first resize already fills the full height, textureArea is never set and
        /// keeps its default empty rectangle.
        /// </summary>
        private void SetLogo(Rectangle boundries, Texture2D logo)
        {
            Rectangle area;
            float scale = .32f;
            float modifyLogoScale;

            area = Game1.ResizePicture(scale, boundries, logo);

            if (area.Height < boundries.Height)
            {
                // Incremented before first use, so the first scale tried is 0.322.
                modifyLogoScale = .001f;

                // Ends only once ResizePicture returns a height that reaches the target.
                while(area.Height < (boundries.Height - 30))
                {
                    modifyLogoScale += .001f;

                    float proposedScale = scale + modifyLogoScale;

                    area = Game1.ResizePicture(proposedScale, boundries, logo);
                }

                CenterPicture(boundries, area);
            }
        }

        /// <summary>
        /// Centres horizontally from x = 0 and puts the top 15 pixels down. Example: bounds 1280
        /// wide and logo 800 wide give x = 640 - 400 = 240.
        /// </summary>
        private void CenterPicture(Rectangle boundries, Rectangle rectangleToCenter)
        {
            int locationOFRectangle = (boundries.Width / 2) - (rectangleToCenter.Width / 2);

            textureArea = new Rectangle(locationOFRectangle, 15, rectangleToCenter.Width, rectangleToCenter.Height);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Sends black to the colour callback every frame, then draws the logo untinted.
            changeColor(Color.Black);
            spriteBatch.Draw(texture, textureArea, Color.White);
        }

        public delegate void ChangeToPressStart();
    }

    class SelectAnotherProfile : Menu
    {
        Game1.SelectADifferentProfile selectADifferentProfile;
        
        public SelectAnotherProfile(string Name, Vector2 menuNameLocation, Game game, SpriteFont menuFont,
            Menu.ChangeColor changeColor, Game.DrawControlButtons drawControlButtons, Texture2D backGroundTexture,
            Texture2D DKFontTexture, Game1.SelectADifferentProfile selectADifferentProfile)
            : base(Name, menuNameLocation, game, menuFont, changeColor, drawControlButtons, backGroundTexture, DKFontTexture)
        {
            this.selectADifferentProfile = selectADifferentProfile;
        }

        /// <summary>
        /// Invokes the profile-switch delegate on the first update without waiting for any input.
        /// </summary>
        public override void Go(GamePadState oldPad1, GamePadState pad1)
        {
            selectADifferentProfile();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }
    }

    /// <summary>
    /// A button paired with a time in milliseconds.
    /// </summary>
    public class SavedButton
    {
        public int millisecond;
        public Buttons button;

        public SavedButton(int millisecond, Buttons button)
        {
            this.millisecond = millisecond;
            this.button = button;
        }

        /// <summary>
        /// Parameterless constructor so serializers such as XmlSerializer can create instances
        /// before filling the public fields.
        /// </summary>
        public SavedButton()
        {

        }
    }

    /// <summary>
    /// Horizontal meter. Increase and Decrease move the needle's X by fixed steps that are
    /// fractions of the score box width.
    /// </summary>
    class RockMeter
    {
        private readonly int increaseInterval;
        private readonly int decreaseInterval;
        private Texture2D rockMeterTexture;
        private Rectangle rockMeterGraphicArea;
        private Texture2D needleTexture;
        private Rectangle needleArea;
        private Rectangle scoreBoxArea;

        /// <summary>
        /// Set only by Decrease when the needle reaches the left end. Nothing in this class clears
        /// it.
        /// </summary>
        public bool GameOver { get; private set; }
        
        /// <summary>
        /// True when the needle sits in the leftmost 20 percent of the score box. Example: with a
        /// 664-wide box the percentage is (needle.X - box.X) * 100 / 664, so offsets up to 132 give
        /// at most 19.9 → 19 and return true. An offset of 140 gives 21 and returns false.
        /// </summary>
        public bool AboutToFail
        {
            get
            {
                int areaMove = needleArea.X - scoreBoxArea.X;
                float percentTest = (float)areaMove / scoreBoxArea.Width;
                int percentScore = (int)(percentTest * 100);
                const int failTest = 20;

                if (percentScore > failTest)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The order matters: the score box is derived from the meter area, and the needle and both
        /// step sizes are derived from the score box.
        /// </summary>
        public RockMeter(Texture2D rockMeterTexture, Texture2D needleTexture, Rectangle boundries)
        {
            this.rockMeterTexture = rockMeterTexture;
            this.needleTexture = needleTexture;
            this.GameOver = false;
            SetRockMeterArea(boundries, rockMeterTexture);
            SetScoreBoxArea();
            SetNeedle();
            // Rising steps are smaller than falling ones. A 664-wide box gives 13 pixels up and 23
            // down.
            increaseInterval = (int)(scoreBoxArea.Width * .02f);
            decreaseInterval = (int)(scoreBoxArea.Width * .035f);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(rockMeterTexture, rockMeterGraphicArea, Color.White);
            spriteBatch.Draw(needleTexture, needleArea, Color.SpringGreen);
        }

        /// <summary>
        /// Clamps at the box's right edge, so the needle's left edge can sit exactly on Right.
        /// </summary>
        public void Increase()
        {
            needleArea.X = needleArea.X + increaseInterval;
            
            if (needleArea.X > scoreBoxArea.Right)
            {
                needleArea.X = scoreBoxArea.Right;
            }
        }

        /// <summary>
        /// Reaching or passing the left edge clamps the needle there and ends the game.
        /// </summary>
        public void Decrease()
        {
            needleArea.X = needleArea.X - decreaseInterval;

            if (needleArea.X < scoreBoxArea.X)
            {
                needleArea.X = scoreBoxArea.X;
                GameOver = true;
            }
        }

        /// <summary>
        /// Resizes the meter art at 0.75 scale, centres it horizontally within the bounds and puts
        /// its bottom 5 pixels above the bounds' bottom.
        /// </summary>
        private void SetRockMeterArea(Rectangle boundries, Texture2D rockMeterTexture)
        {
            const float scale = .75f;
            Rectangle areaOfRockMeter;
            int XLocation;
            int YLocation;
            int amountToMoveOver;

            areaOfRockMeter = Game1.ResizePicture(scale, boundries, rockMeterTexture);
            YLocation = boundries.Bottom - (areaOfRockMeter.Height + 5);
            amountToMoveOver = boundries.Width - areaOfRockMeter.Width;
            int halfAreaOfMove = amountToMoveOver / 2;
            XLocation = boundries.Left + halfAreaOfMove;
            rockMeterGraphicArea = new Rectangle(XLocation, YLocation, areaOfRockMeter.Width, areaOfRockMeter.Height);
        }

        /// <summary>
        /// Insets the needle's travel range 16.5 percent from the meter's left and 17.1 percent
        /// from its right. Example: a meter at X = 100 and 1000 wide gives X = 265 and right end
        /// 1100 - 171 = 929, so the width is 664. Only X and Width are used, and Y and Height stay
        /// 0.
        /// </summary>
        private void SetScoreBoxArea()
        {
            const float percentRight = .171f;
            const float percentLeft = .165f;
            int XLocation = rockMeterGraphicArea.X + (int)(rockMeterGraphicArea.Width * percentLeft);
            int movePoint = (int)(rockMeterGraphicArea.Width * percentRight);
            int recalculateXLocation = rockMeterGraphicArea.Right - movePoint;
            int width = recalculateXLocation - XLocation;

            scoreBoxArea = new Rectangle(XLocation, 0, width, 0);
        }

        /// <summary>
        /// The needle starts at the box's midpoint. It is 0.7 percent of the meter's width wide,
        /// 32.4 percent of its height tall, and placed 35 percent of the way down the meter.
        /// </summary>
        private void SetNeedle()
        {
            const float percentToHeight = .35f;
            const float percentToWidth = 0.007f;
            const float percentOfHeight = 0.324f;
            int height = (int)(rockMeterGraphicArea.Height * percentOfHeight);
            int width = (int)(rockMeterGraphicArea.Width * percentToWidth);
            int XLocation = scoreBoxArea.X + (scoreBoxArea.Width / 2);
            int YLocation = rockMeterGraphicArea.Y + (int)(rockMeterGraphicArea.Height * percentToHeight);

            needleArea = new Rectangle(XLocation, YLocation, width, height);
        }
    }

    /// <summary>
    /// Holds the gameplay textures. The properties are set only by the constructor.
    /// </summary>
    public class GraphicStorage
    {
        public Texture2D[] EmptyGuitarButtons { get; private set; }
        public Texture2D[] GuitarButtons { get; private set; }
        public Texture2D Pointer { get; private set; }
        public Texture2D RockMeter { get; private set; }
        public Texture2D ZombieCrowdTexture { get; private set; }
        public Texture2D ScoreTexture { get; private set; }
        public Texture2D LoadingTexture { get; private set; }
        public Texture2D unPressedButton { get; private set; }

        public GraphicStorage(Texture2D[] EmptyGuitarButtons, Texture2D[] GuitarButtons,
            Texture2D Pointer, Texture2D RockMeter, Texture2D ZombieCrowdTexture, Texture2D ScoreTexture, Texture2D LoadingTexture, Texture2D unPressedButton)
        {
            this.EmptyGuitarButtons = EmptyGuitarButtons;
            this.GuitarButtons = GuitarButtons;
            this.Pointer = Pointer;
            this.RockMeter = RockMeter;
            this.ZombieCrowdTexture = ZombieCrowdTexture;
            this.ScoreTexture = ScoreTexture;
            this.LoadingTexture = LoadingTexture;
            this.unPressedButton = unPressedButton;
        }
    }

    public class MainMenu : Menu, IHasGoThroughExit
    {
        /// <summary>
        /// The order of these values is the order of the menus array, the selectionLocations
        /// entries and the on-screen list.
        /// </summary>
        enum MenuChoice { PlayGame, ListenToMusic, SelectADifferentPlayer, PurchaseGame, Credits, QuitGame }
        private const MenuChoice DefaultMenuChoice = MenuChoice.PlayGame;
        private Texture2D menuBackGroundTexture;
        private Menu[] menus;
        private MenuChoice currentMenu;
        private Cue menuSongCue;
        /// <summary>
        /// One position per MenuChoice value. All are zero vectors until SetMenuLocations runs.
        /// </summary>
        private Vector2[] selectionLocations;
        private SpriteFont selectionsFont;
        private Texture2D pointer;
        private Rectangle pointerArea;
        Game1.ShowMarketPlace showMarketPlace;

        public MainMenu(string Name, Game game, SpriteFont menuFont, SpriteFont selectionsFont,
            Texture2D pointer, Rectangle pointerArea, Menu.ChangeColor changeColor, Game.DrawControlButtons drawControlButtons,
            Texture2D menuBackGroundTexture, Game1.ShowMarketPlace showMarketPlace, Texture2D DKFontTexture)
            : base(Name, new Vector2(0, 0), game, menuFont, changeColor, drawControlButtons, menuBackGroundTexture, DKFontTexture)
        {
            this.showMarketPlace = showMarketPlace;
            this.menuBackGroundTexture = menuBackGroundTexture;
            this.pointer = pointer;
            this.pointerArea = pointerArea;
            this.selectionsFont = selectionsFont;
            // Takes a fresh cue at construction. Go starts it the first time it finds the cue not
            // playing.
            menuSongCue = Game1.GetUnrealSongCue(UnrealSong.MainMenuSong);
            selectionLocations = new Vector2[6];
            SetMainMenuNameLocation();
        }

        public void InitializeMenues(Game game, SpriteFont menuFont, SpriteFont selectionsFont, Texture2D pointer,
            Rectangle boundries, QuitGame.EndGame endGame, ChangeColor changeColor, Game.DrawControlButtons drawControlButtons, Texture2D cybeRoLogo,
            Texture2D DKFontTexture, Game1.SelectADifferentProfile selectADifferentProfile)
        {
            // Array order must match MenuChoice, because every lookup indexes it with
            // (int)MenuChoice.
            menus = new Menu[]
            { 
                new PlayGame("Select a song to Play", menuNameLocation, game, menuFont, selectionsFont, pointer, 
                    pointerArea, this, changeColor, drawControlButtons, menuBackGroundTexture, DKFontTexture),
                new PlaySongs("Listen To Songs", menuNameLocation, game, menuFont, selectionsFont, pointer,
                    pointerArea, this, changeColor, drawControlButtons, menuBackGroundTexture, DKFontTexture),
                new SelectAnotherProfile("Switch Profile", menuNameLocation, game, menuFont, changeColor, drawControlButtons, 
                    backGroundTexture, DKFontTexture, selectADifferentProfile),
                new Purchase(game, menuFont, changeColor, drawControlButtons, backGroundTexture, DKFontTexture),
                new Credits("Credits", game, selectionsFont, menuNameLocation, this, boundries, changeColor, drawControlButtons, 
                    menuBackGroundTexture, DKFontTexture),
                new QuitGame("Quitting already?", menuNameLocation, game, menuFont, selectionsFont, this, endGame,
                    changeColor, drawControlButtons, menuBackGroundTexture, DKFontTexture)
            };
            SetMenuLocations(DKFontTexture);
        }

        /// <summary>
        /// The x position is 45 percent of the background width, shifted left by half the gap
        /// between the background and game widths. Example: a 1280x720 background and 1152-wide
        /// bounds give a gap half of 64, x = 576 - 64 = 512 and y = int(720 * 0.35) = 252.
        /// </summary>
        private void SetMainMenuNameLocation()
        {
            Vector2 menuVector = menuFont.MeasureString("Main Menu");
            const float
                halfOfScreenPercent = .45f,
                fromTopPercent = .35f;
            int recalulateHalfOfScreen = (backgroundArea.Width - game.Boundries.Width) / 2;
            int havfOfScreen = (int)(backgroundArea.Width * halfOfScreenPercent) - recalulateHalfOfScreen;
            int fromTop = (int)(backgroundArea.Height * fromTopPercent);
            menuNameLocation = new Vector2(havfOfScreen, fromTop);
        }

        /// <summary>
        /// Stacks the six entries under the menu name at the same X. The first sits 5 pixels below
        /// the name's measured height, and each later one sits the height of a fixed sample string
        /// plus 5 below the previous one.
        /// </summary>
        private void SetMenuLocations(Texture2D DKFontTexture)
        {
            Vector2 menuNameVector = menuFont.MeasureString(Name);
            float locationOfY = menuNameLocation.Y + menuNameVector.Y + 5;
            selectionLocations[0] = new Vector2(menuNameLocation.X, locationOfY);
            Vector2 selectonVector = selectionsFont.MeasureString("Blahh");

            for (int i = 1; i < selectionLocations.Length; i++)
            {
                locationOfY = selectionLocations[i - 1].Y + selectonVector.Y + 5;
                selectionLocations[i] = new Vector2(menuNameLocation.X, locationOfY);
            }
        }
        
        /// <summary>
        /// Only valid after InitializeMenues has filled the array.
        /// </summary>
        public Menu GetQuitGameReference()
        {
            return menus[(int)MenuChoice.QuitGame];
        }

        /// <summary>
        /// The new Loading screen receives the PlayGame sub-menu and gets the loading texture in
        /// both of its texture slots.
        /// </summary>
        public Loading GetNewLoading(Game game, SpriteFont font, ChangeColor changeColor, Game.DrawControlButtons drawControlButtons, Rectangle boundries, 
            bool restart, Texture2D LoadingTexture)
        {
            return new Loading(
                        "Loading",
                        new Vector2(0, 0),
                        game,
                        font,
                        changeColor,
                        drawControlButtons,
                        boundries,
                        menus[(int)MenuChoice.PlayGame],
                        restart,
                        LoadingTexture,
                        LoadingTexture);
        }
        
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            DrawDistortionKingText(spriteBatch);
            spriteBatch.DrawString(menuFont, Name, menuNameLocation, textColor);
            
            for (int i = 0; i < selectionLocations.Length; i++)
            {
                spriteBatch.DrawString(selectionsFont, ReturnMenuName(i), selectionLocations[i], Color.Firebrick);
            }
            // Places the pointer immediately left of the highlighted entry by shifting it its own
            // width.
            Vector2 pointerLocation = selectionLocations[(int)currentMenu];
            pointerLocation.X = pointerLocation.X - pointerArea.Width;
            spriteBatch.Draw(pointer, new Rectangle((int)pointerLocation.X, (int)pointerLocation.Y,
                pointerArea.Width, pointerArea.Height), Color.White);
            drawControlButtons(spriteBatch);
        }

        /// <summary>
        /// Only one action runs per update, checked in order: down, up, then A. Each can come from
        /// the D-pad or, for movement, the analog helpers.
        /// </summary>
        public override void Go(GamePadState oldPad1, GamePadState pad1)
        {
            if (!menuSongCue.IsPlaying)
            {
                menuSongCue.Play();
            }

            int currentChosen = (int)currentMenu;

            if(ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadDown) || Analog.PassedDown(pad1, oldPad1))
            {
                currentChosen++;

                // Wraps from the last entry, index 5, back to 0.
                if(currentChosen > selectionLocations.Length - 1)
                {
                    currentChosen = 0;
                }

                currentMenu = (MenuChoice)currentChosen;
            }
            else if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadUp) || Analog.PassedUP(pad1, oldPad1))
            {
                currentChosen--;

                if (currentChosen < 0)
                {
                    // Wraps from 0 to the last entry.
                    currentChosen = selectionLocations.Length - 1;
                }

                currentMenu = (MenuChoice)currentChosen;
            }
            else if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.A))
            {
                // Every entry except PurchaseGame stops the music, swaps in a fresh cue and
                // switches to its sub-menu. PurchaseGame opens the marketplace and leaves the
                // music and menu unchanged.
                if (currentMenu != MenuChoice.PurchaseGame)
                {
                    IGoThroughExit();
                    game.ChangeMenu(menus[(int)currentMenu]);
                }
                else
                {
                    showMarketPlace();
                }
            }
        }

        /// <summary>
        /// Maps an index to its label. Values without a case, such as Credits, fall back to the
        /// enum name.
        /// </summary>
        private string ReturnMenuName(int enumNumber)
        {
            MenuChoice whichMenu = (MenuChoice)enumNumber;
            string returnValue = "";

            switch (whichMenu)
            {
                case MenuChoice.ListenToMusic:
                    returnValue = "Listen To Music";
                    break;
                case MenuChoice.SelectADifferentPlayer:
                    returnValue = "Switch Profile";
                    break;
                case MenuChoice.PlayGame:
                    returnValue = "Play Game";
                    break;
                case MenuChoice.QuitGame:
                    returnValue = "Return To Dashboard";
                    break;
                case MenuChoice.PurchaseGame:
                    // The same entry reads differently depending on whether the game runs as a
                    // trial.
                    if (Game1.IsTrial)
                    {
                        returnValue = "Purchase Game";
                    }
                    else
                    {
                        returnValue = "Creator Message";
                    }
                    break;
            }
            if (returnValue != "")
            {
                return returnValue;
            }
            return whichMenu.ToString();
        }

        private void GoThroughExit()
        {
            menuSongCue.Stop(AudioStopOptions.Immediate);
            menuSongCue = Game1.GetUnrealSongCue(UnrealSong.MainMenuSong);
            game.ChangeMenu(menus[(int)currentMenu]);
        }

        /// <summary>
        /// Stopping immediately and replacing the cue means the next Go after returning to this
        /// menu starts the song from the beginning.
        /// </summary>
        public void IGoThroughExit()
        {
            menuSongCue.Stop(AudioStopOptions.Immediate);
            menuSongCue = Game1.GetUnrealSongCue(UnrealSong.MainMenuSong);
        }
        
        /// <summary>
        /// Resets the highlight to PlayGame. The music and the sub-menus are not affected.
        /// </summary>
        public void GoToDefaultSelection()
        {
            currentMenu = DefaultMenuChoice;
        }
    }
}
