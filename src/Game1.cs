/*
 * Runs an XNA game in two phases chosen by GameIsReady. Before play, Update and Draw go to
 * currentMenu: a startup screen, then a press-start menu where Start or A binds the signed-in
 * gamer at that pad's index. Next come a storage device selector and a controller choice, and then
 * StartUpGame sets up the high score files and switches to play. During play, only the signed-in
 * gamer's pad is read and passed to the Game object, which calls back through the delegates given
 * to it. The static exceptionText holds one pending message that ClearExceptions shows each frame,
 * and AnExceptionHasOccured drops everything back to the pre-game flow.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace Distortion_King
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Milliseconds for which StartMenuIsWaiting keeps the pre-game branch from reading pads
        /// after a Start press or a profile switch request.
        /// </summary>
        private const int waitTimeForSwitchProfile = 300;
        private const ControllerType defaultController = ControllerType.Guitar;

        public static bool IsTrial
        {
            get { return Guide.IsTrialMode; }
        }

        /// <summary>
        /// With no signed-in gamer this reports SurvivalMode, the same mode AnExceptionHasOccured
        /// sets before it drops the gamer.
        /// </summary>
        public static GamerPresenceMode GamerPresence
        {
            get 
            {
                if (signedInGamer != null)
                {
                    return signedInGamer.Presence.PresenceMode;
                }
                else
                {
                    return GamerPresenceMode.SurvivalMode;
                }
            }
        }

        public static bool GuideIsVisible
        {
            get { return Guide.IsVisible; }
        }

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Set in GetControllerSelectionResult by casting the chosen message box button index, so
        /// the button order there must match the ControllerType values.
        /// </summary>
        public static ControllerType PlayerController = defaultController;

        /// <summary>
        /// Indexed by PlayerIndex value 0 to 3, and only refreshed while GameIsReady is false;
        /// oldPad keeps the previous frame so presses can be told from held buttons.
        /// </summary>
        GamePadState[] pad = new GamePadState[4];
        GamePadState[] oldPad = new GamePadState[4];

        /// <summary>
        /// Set true only by StartUpGame and false by AnExceptionHasOccured; Update and Draw both
        /// branch on it.
        /// </summary>
        static bool GameIsReady = false;

        /// <summary>
        /// One pending message, where an empty string means none. ClearExceptions shows it when the
        /// Guide is hidden, but two exact texts act as steps of the sign-in flow rather than as
        /// errors.
        /// </summary>
        static string exceptionText = "";

        static Game game;
        static AudioEngine audio;
        static WaveBank waves;
        static SoundBank sounds;
        AudioCategory musicCategory;

        /// <summary>
        /// Static so the static high score and presence methods can reach it; it is null until
        /// StartButtonPressed finds a match and again after AnExceptionHasOccured.
        /// </summary>
        static SignedInGamer signedInGamer;
        /// <summary>
        /// The signed-in pad from the last frame; it is passed to game.Go and game.Draw alongside
        /// the current state.
        /// </summary>
        GamePadState signedInOldPad;
        ShortMenu currentMenu;

        /// <summary>
        /// Assigned in the DeviceChosen callback; every high score method opens its container
        /// through it.
        /// </summary>
        static StorageDevice device;
        /// <summary>
        /// Raised by StartButtonPressed and lowered by CheckShowDevices once it has tried to open
        /// the selector.
        /// </summary>
        bool waitingToShowStorageDevices = false;

        public delegate void ChangeSongVolume(float volume);
        public delegate void SelectADifferentProfile();
        public delegate void ShowMarketPlace();
        public delegate void UpdatePresenceMode(GamerPresenceMode gamerPresenceMode);

        /// <summary>
        /// DateTime.MaxValue means no wait is running; any other value is the moment the wait
        /// started.
        /// </summary>
        DateTime dateTimeForSwitchProfile = DateTime.MaxValue;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            this.Content.RootDirectory = "Content";
            // The Guide, SignedInGamer and StorageDevice calls below depend on this component
            // being registered.
            Components.Add(new GamerServicesComponent(this));
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            this.InitializeGame();
            // The handler calls AnExceptionHasOccured, which uses the game object, so it is
            // subscribed after InitializeGame has created that object.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // Runs before either branch so that messages queued last frame, including those set
            // from Guide callbacks, are acted on first.
            this.ClearExceptions();

            if (GameIsReady)
            {
                // Only the signed-in gamer's controller drives play; the other pads are ignored in
                // this branch.
                GamePadState signedInPad = GamePad.GetState(signedInGamer.PlayerIndex);
                
                // A lost storage device resets to the pre-game state here, but game.Go still runs
                // for this frame.
                this.CheckHardDrive();
                game.Go(signedInOldPad, signedInPad);

                signedInOldPad = signedInPad;
            }
            else
            {
                // While the wait is running, no pad is read and the menu is not advanced, so a
                // button still held from the request cannot count as a fresh press.
                if (this.StartMenuIsWaiting())
                {
                    //Do Nothing, It means the player is playing the StartMenu function.
                }
                else
                {
                    this.UpdateGamePads();

                    // Start and A are only checked on the press-start menu, so they cannot skip
                    // the startup screen.
                    if (currentMenu is PressStartMenu)
                    {
                        this.CheckStartButtonsPressed();  
                    }

                    this.CheckShowDevices();

                    currentMenu.Go(pad);
                    // Copied after the menu has used the pads, so the next frame compares against
                    // this frame's states.
                    this.UpdateOldGamePads();
                }
            }
            // The audio engine is updated every frame in both phases.
            audio.Update();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            if (GameIsReady)
            {
                game.Draw(spriteBatch, signedInOldPad);
            }
            else
            {
                currentMenu.Draw(spriteBatch);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Lays out the gameplay graphics from the viewport size, loads fonts, textures and the
        /// audio banks, builds the Game with its callbacks, and starts on the StartUpScreen. When
        /// that screen finishes, it invokes ChangeToPressStart.
        /// </summary>
        public void InitializeGame()
        {
            int x = 0;
            int y = 0;
            Rectangle boundries = new Rectangle(x, y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);

            SpriteFont defaultFont = Content.Load<SpriteFont>(@"Fonts\MenuFont");
            SpriteFont songListFont = Content.Load<SpriteFont>(@"Fonts\SelectionsFont");
            SpriteFont defaultTextFont = Content.Load<SpriteFont>(@"Fonts\ScoreFont");

            Texture2D[] guitarEmptyButtons = { Content.Load<Texture2D>(@"Graphics\EmptyGuitar\EmptyGreen"),
                                          Content.Load<Texture2D>(@"Graphics\EmptyGuitar\EmptyRed"),
                                          Content.Load<Texture2D>(@"Graphics\EmptyGuitar\EmptyYellow"),
                                          Content.Load<Texture2D>(@"Graphics\EmptyGuitar\EmptyBlue"),
                                          Content.Load<Texture2D>(@"Graphics\EmptyGuitar\EmptyOrange"),};

            Texture2D[] guitarButtons = { Content.Load<Texture2D>(@"Graphics\Guitar\FullGreen"),
                                          Content.Load<Texture2D>(@"Graphics\Guitar\FullRed"),
                                          Content.Load<Texture2D>(@"Graphics\Guitar\FullYellow"),
                                          Content.Load<Texture2D>(@"Graphics\Guitar\FullBlue"),
                                          Content.Load<Texture2D>(@"Graphics\Guitar\FullOrange"),};

            Texture2D selectorTexture = Content.Load<Texture2D>(@"Graphics\Menus\PointerYellow");
            // The selector is 3% of the screen width, with its height kept in the texture's
            // proportions.
            Rectangle selectorArea = ResizePicture(.03F, boundries, selectorTexture);

            audio = new AudioEngine(@"Content\Songs\GameSongs.xgs");
            waves = new WaveBank(audio, @"Content\Songs\Wave Bank.xwb");
            sounds = new SoundBank(audio, @"Content\Songs\Sound Bank.xsb");
            
            musicCategory = audio.GetCategory("musicCategory");

            Texture2D redStrings = Content.Load<Texture2D>(@"Graphics\GamePlay\horizontalLine");
            // The order matters: the buttons are spaced inside the neck's area, and the strings
            // are centred on the buttons.
            TextureToDraw guitarNeck = GetGuitarNeck(.35F, boundries, redStrings);
            TextureToDraw[] emptyGuitarButtons = GetEmptyGuitarButtons(.0437F, boundries, guitarEmptyButtons, guitarNeck);
            TextureToDraw[] strings = GetStrings(.004F, boundries, redStrings, emptyGuitarButtons);

            Texture2D logo = Content.Load<Texture2D>(@"Graphics\Menus\CybeRoLogoFinal");
            Texture2D rockMeter = Content.Load<Texture2D>(@"Graphics\GamePlay\RockMeter");
            Texture2D menuBackGroundTexture = Content.Load<Texture2D>(@"Graphics\Menus\option 3");
            Texture2D scoreMeter = Content.Load<Texture2D>(@"Graphics\GamePlay\Score Meter01");  
            Texture2D zombies = Content.Load<Texture2D>(@"Graphics\GamePlay\Zombie crowdFinal3");
            Texture2D clockwiseWheel = Content.Load<Texture2D>(@"Graphics\Menus\vortex");
            Texture2D unpressedButton = Content.Load<Texture2D>(@"Graphics\EmptyGuitar\unPressedButton");

            Texture2D defaultImageInBackground = Content.Load<Texture2D>(@"Graphics\Menus\DK Logo2final copy");    

            // The private methods passed here let Game clear the screen, quit, open the
            // marketplace, set presence, change music volume and ask for a profile switch.
            game = new Game(boundries, ChangeColor, defaultFont, songListFont, defaultTextFont, EndGame,
                guitarEmptyButtons, guitarButtons, selectorTexture, selectorArea, guitarNeck, strings, emptyGuitarButtons, logo, rockMeter,menuBackGroundTexture, zombies,scoreMeter,
                clockwiseWheel, showMarketPlace, updatePresenceMode, unpressedButton, defaultImageInBackground, changeSongVolume, selectADifferentProfile);

            // ChangeToPressStart is the callback that replaces this screen with the press-start
            // menu.
            currentMenu = new StartUpScreen(logo, defaultFont, ChangeColor, boundries, ChangeToPressStart);

            Guide.NotificationPosition = Microsoft.Xna.Framework.GamerServices.NotificationPosition.CenterRight;
        }

        /// <summary>
        /// Spaces five equal buttons across the neck with six equal gaps and places them one and a
        /// half button heights above the screen bottom. For a 1280x720 view the neck is 448 wide
        /// starting at 416, and buttons are 56 wide (0.0437*1280=55.9, rounded). That leaves
        /// 448-280=168 spare, or 28 per gap, so x = 444, 528, 612, 696, 780. With 56-high buttons,
        /// y = 720-28-56 = 636. The result array holds five entries, so the texture array is
        /// expected to have five.
        /// </summary>
        private TextureToDraw[] GetEmptyGuitarButtons(float percentage, Rectangle boundries, Texture2D[] guitarEmptyButtons, TextureToDraw guitarNeck)
        {
            TextureToDraw[] buttons = new TextureToDraw[5];
            Rectangle picsBoundries = ResizePicture(percentage, boundries, guitarEmptyButtons[0]);

            int totalNeckWidth = guitarNeck.Area.Width;
            int neckXStart = guitarNeck.Area.X;
            int totalSpaceUsed = picsBoundries.Width * 5;
            int extraSpace = totalNeckWidth - totalSpaceUsed;
            int distanceBetweenButtons = (int)((extraSpace / 6F) + .5F);
            int x = neckXStart + distanceBetweenButtons;
            int y = (int)((boundries.Height - (picsBoundries.Height / 2F)) - picsBoundries.Height + .5F);

            for (int i = 0; i < guitarEmptyButtons.Length; i++)
            {
                buttons[i] = new TextureToDraw(guitarEmptyButtons[i], new Rectangle(x, y, picsBoundries.Width, picsBoundries.Height), Color.White);
                x += picsBoundries.Width + distanceBetweenButtons;
            }

            return buttons;
        }

        /// <summary>
        /// Centres a full-height neck of the given width fraction. At 1280 wide, 0.35 gives 448,
        /// half is 224, the screen middle is 640, so the neck starts at x=416.
        /// </summary>
        private TextureToDraw GetGuitarNeck(float percentage, Rectangle boundries, Texture2D guitarTexture)
        {
            int widthOfNeck = (int)((boundries.Width * percentage) + .5F);
            int middlePointOfNeck = (int)((widthOfNeck / 2F) + .5F);
            int middlePointOfScreen = (int)((boundries.Width / 2F) + .5F);
            int xStartOfNeck = middlePointOfScreen - middlePointOfNeck;

            Rectangle neckArea = new Rectangle(xStartOfNeck, 0, widthOfNeck, boundries.Height);
            return new TextureToDraw(guitarTexture, neckArea, Color.Black);
        }

        /// <summary>
        /// Builds one thin vertical string per button, running from the top of the screen down to
        /// the top of the buttons and centred on each button. At 1280 wide the string is 5 pixels
        /// (5.12 rounded), half rounds to 3, and a 56-wide button at 444 gives a string x of
        /// 444+28-3=469. Rectangle is a value type, so each entry keeps its own copy of the reused
        /// stringsBoundries.
        /// </summary>
        private TextureToDraw[] GetStrings(float percentage, Rectangle boundries, Texture2D guitarTexture, TextureToDraw[] emptyGuitarButtons)
        {
            Color redStringsColor = new Color(65, 65, 65);
            TextureToDraw[] strings = new TextureToDraw[5];
            Rectangle stringsBoundries = ResizePicture(percentage, boundries, guitarTexture);
            stringsBoundries.Y = boundries.Top;
            stringsBoundries.Height = emptyGuitarButtons[0].Area.Y;

            int middleOfButton = (int)(emptyGuitarButtons[0].Area.Width / 2.0F + .5F);
            int middleOfString = (int)(stringsBoundries.Width / 2.0F + .5F);

            for (int i = 0; i < 5; i++)
            {
                stringsBoundries.X = emptyGuitarButtons[i].Area.X + middleOfButton - middleOfString;
                strings[i] = new TextureToDraw(guitarTexture, stringsBoundries, redStringsColor);
            }

            return strings;
        }

        /// <summary>
        /// Width is the fraction of the bounds' width, and height follows the texture's aspect
        /// ratio. A 64x32 texture at 0.03 of 1280 gives width 38 (38.4 rounded) and height 19. The
        /// position is left at 0,0 for the caller to set.
        /// </summary>
        public static Rectangle ResizePicture(float percentage, Rectangle boundries, Texture2D picture)
        {
            float height2WidthRatio = (float)picture.Height / picture.Width;
            int width = (int)((percentage * boundries.Width)  + .5F);
            int height = (int)((width * height2WidthRatio) + .5F);

            return new Rectangle(0, 0, width, height);
        }

        /// <summary>
        /// Treats the presence of a single file, the Viper/Easy one, as proof that the whole set
        /// exists; if it is missing, all fifteen files are created.
        /// </summary>
        private void CheckHighScores()
        {
            bool filesDontExist = false;
            string testName = Song.Viper.ToString() + Difficulty.Easy;

            IAsyncResult result = device.BeginOpenContainer("Distortion_King\\HighScores\\", null, null);
            // WaitOne blocks this thread until the container has opened; the handle is closed once
            // EndOpenContainer has returned.
            result.AsyncWaitHandle.WaitOne();

            using (StorageContainer container = device.EndOpenContainer(result))
            {
                result.AsyncWaitHandle.Close();
                if (container.FileExists(testName) == false)
                {
                    filesDontExist = true;
                }
            }

            if (filesDontExist)
            {
                CreateHighScoreFiles();
            }//End of if (filesDontExist)
        }

        /// <summary>
        /// Writes one Int32 zero to each song and difficulty file, 5 songs times 3 difficulties for
        /// 15 files. Names join the two enum names, so Viper with Easy becomes "ViperEasy".
        /// </summary>
        private void CreateHighScoreFiles()
        {
            Song[] songs = { Song.BreakingDown, Song.Revenge, Song.Atonement, Song.Viper, Song.StuckInTime };
            Difficulty[] difficulties = { Difficulty.Easy, Difficulty.Medium, Difficulty.Hard };

            IAsyncResult result = device.BeginOpenContainer("Distortion_King\\HighScores\\", null, null);

            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);

            try
            {
                result.AsyncWaitHandle.Close();
                for (int i = 0; i < songs.Length; i++)
                {
                    for (int j = 0; j < difficulties.Length; j++)
                    {
                        string fileName = songs[i].ToString() + difficulties[j];
                        // CreateFile replaces any file of the same name, so existing scores are
                        // reset to zero.
                        using (Stream file = container.CreateFile(fileName))
                        {
                            int score = 0;
                            BinaryWriter writer = new BinaryWriter(file);

                            writer.Write(score);
                        }
                    }
                }
            }
            finally
            {
                if (container != null)
                {
                    container.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads all fifteen score files into a dictionary keyed the same way as the file names,
        /// for example "ViperEasy". A missing file makes OpenFile with FileMode.Open throw, and
        /// that exception reaches the caller.
        /// </summary>
        public static Dictionary<string, int> GetHighScores()
        {
            Dictionary<string, int> songScores = new Dictionary<string, int>();
            Song[] songs = { Song.BreakingDown, Song.Revenge, Song.Atonement, Song.Viper, Song.StuckInTime };
            Difficulty[] difficulties = {Difficulty.Easy, Difficulty.Medium, Difficulty.Hard };

            IAsyncResult result = device.BeginOpenContainer("Distortion_King\\HighScores\\", null, null);
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            try
            {
                result.AsyncWaitHandle.Close();
                for (int i = 0; i < songs.Length; i++)
                {
                    for (int j = 0; j < difficulties.Length; j++)
                    {
                        string fileName = songs[i].ToString() + difficulties[j];
                        using (Stream file = container.OpenFile(fileName, FileMode.Open))
                        {
                            BinaryReader reader = new BinaryReader(file);
                            int score = reader.ReadInt32();

                            songScores.Add(songs[i].ToString() + difficulties[j], score);
                        }
                    }
                }
            }
            finally
            {
                if (container != null)
                {
                    container.Dispose();
                }
            }

            return songScores;
        }

        /// <summary>
        /// Overwrites one score file with a single Int32. The name must follow the song and
        /// difficulty naming used above. Any failure resets to the pre-game flow with a message.
        /// </summary>
        public static void WriteHighScore(string currentSongCurrentDifficulty, int newHighScore)
        {
            try
            {
                IAsyncResult result = device.BeginOpenContainer("Distortion_King\\HighScores\\", null, null);
                result.AsyncWaitHandle.WaitOne();

                using (StorageContainer container = device.EndOpenContainer(result))
                {
                    result.AsyncWaitHandle.Close();
                    using (Stream file = container.CreateFile(currentSongCurrentDifficulty))
                    {
                        BinaryWriter writer = new BinaryWriter(file);

                        writer.Write(newHighScore);
                    }
                }
            }
            catch
            {
                AnExceptionHasOccured("An error occured while opening the Storage Device. Press Start to Continue, or press Back to Quit.");
            }
        }

        /// <summary>
        /// The maximum is the number of entries in the song's button list times
        /// Score.increaseInterval; for example, 200 entries at an interval of 50 give 10000.
        /// </summary>
        public static int GetHighestPossibleScore(Song song, Difficulty difficulty)
        {
            DKData deserialize = DeserializeSong(song.ToString() + difficulty);
            int highestPossible = deserialize.buttons.Count * Score.increaseInterval;

            return highestPossible;
        }

        /// <summary>
        /// The empty text resets to the pre-game state without showing a box, and the timestamp
        /// starts the 300 ms pause before pads are read again.
        /// </summary>
        private void selectADifferentProfile()
        {
            Game1.AnExceptionHasOccured("");
            dateTimeForSwitchProfile = DateTime.Now;
        }

        /// <summary>
        /// Resets to the pre-sign-in state: the gamer and device are dropped and the start press is
        /// re-armed. An empty text, as used by selectADifferentProfile, shows no box. Presence is
        /// updated before signedInGamer is nulled, so the leaving profile's mode is changed.
        /// </summary>
        static void AnExceptionHasOccured(string ExceptionText)
        {
            game.AnExceptionHasOccured();
            exceptionText = ExceptionText;
            Game1.GameIsReady = false;
            updatePresenceMode(GamerPresenceMode.SurvivalMode);
            signedInGamer = null;
            device = null;
            startButtonHasBeenPressed = false;
        }

        /// <summary>
        /// Loads SongTemplates\&lt;name&gt;.xml from the title's own files and deserializes it; the
        /// name uses the same song and difficulty form, for example "ViperEasy".
        /// </summary>
        public static DKData DeserializeSong(string name)
        {
            DKData data;

            using (Stream input = TitleContainer.OpenStream(@"SongTemplates\" + name + ".xml"))
            using (var reader = new StreamReader(input))
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(DKData));
                data = (DKData)deserializer.Deserialize(reader);
            }//End of using

            return data;
        }

        // The notify callback is called in either of two cases:
        // 1) The user dismissed the device selector without choosing a device. 
        // The notify delegate passed to BeginShowSelector has resultCode SelectorResult.Canceled and deviceIndex -1.
        // 2)The user selected a device.
        // The notify delegate passed to BeginShowSelector has resultCode SelectorResult.OK 
        // and deviceChosen is the zero based index of the device selected by the user.
        private void CheckShowDevices()
        {
            if (!GameIsReady)
            {
                // The selector waits until the Guide is closed. The flag is cleared even when
                // GuideAlreadyVisibleException is caught, so a selector that fails to open is not
                // retried unless Start is pressed again, which the catch re-arms.
                if (waitingToShowStorageDevices && !Guide.IsVisible)
                {
                    try
                    {
                        StorageDevice.BeginShowSelector(signedInGamer.PlayerIndex, DeviceChosen, null);
                    }
                    catch (GuideAlreadyVisibleException)
                    {
                        startButtonHasBeenPressed = false;
                    }
                    waitingToShowStorageDevices = false;
                }
            }
        }

        /// <summary>
        /// Runs as the selector's callback and only sets flags and exceptionText; the next Update
        /// acts on them through ClearExceptions. If the result is not complete, device keeps its
        /// previous value.
        /// </summary>
        void DeviceChosen(IAsyncResult result)
        {
            result.AsyncWaitHandle.WaitOne();
            if (result.IsCompleted)
            {
                device = StorageDevice.EndShowSelector(result);
                result.AsyncWaitHandle.Close();
            }

            if (device != null)
            {
                // This exact text makes ClearExceptions show the controller choice box instead of
                // an error.
                exceptionText = "What type of controller are you going to use today?";
            }
            else
            {
                startButtonHasBeenPressed = false;
                exceptionText = "A Storage Device is needed to play Distortion King. Please choose a Device, or press Back to Quit.";
            }
        }

        /// <summary>
        /// The chosen button index maps to ControllerType: 0 is the Guitar button and 1 the
        /// standard controller. A null choice means the box was dismissed, which re-arms the Start
        /// press.
        /// </summary>
        private void GetControllerSelectionResult(IAsyncResult result)
        {
            int? choice = Guide.EndShowMessageBox(result);

            if (choice.HasValue)
            {
                PlayerController = (ControllerType)choice.Value;
                // This exact text is compared in ClearExceptions, which treats it as the signal to
                // call StartUpGame.
                exceptionText = "This game has been optimized for the Guitar controller. If you're using the Xbox 360 Controller, we suggest the Easy difficulty. For those wanting to try the Hard difficulty, the Orange Button is equal to Left Bumper. Thank you.\n<CybeRo Software>";
            }
            else
            {
                exceptionText = "You did not select a controller. You need to select a controller in order to continue, or press the back button to quit.";
                startButtonHasBeenPressed = false;
            }
        }

        /// <summary>
        /// The main menu is started, the score files are ensured and loaded, and only then does
        /// play begin. Any exception along the way leaves GameIsReady false and returns to the
        /// pre-game flow.
        /// </summary>
        private void StartUpGame()
        {
            try
            {
                game.StartMainMenu();
                this.CheckHighScores();
                game.SetHighScores();

                GameIsReady = true;
            }
            catch
            {
                AnExceptionHasOccured("An error occured while opening the Storage Device. Press Start to Continue, or press Back to Quit.");
            }
            
        }

        private void Code()
        {
            IAsyncResult result = device.BeginOpenContainer("Distortion_King\\HighScores\\", null, null);

            result.AsyncWaitHandle.WaitOne();
            using (StorageContainer container = device.EndOpenContainer(result))
            {
                result.AsyncWaitHandle.Close();
            }   
        }

        /// <summary>
        /// Binds the gamer signed in at the pad that pressed Start and queues the storage selector.
        /// The timestamp pauses pad reading for 300 ms. If no gamer matches, the Start latch is
        /// released so another press can be tried.
        /// </summary>
        private void StartButtonPressed(PlayerIndex pIndex)
        {
            dateTimeForSwitchProfile = DateTime.Now;

            bool gamerFound = false;
            SignedInGamerCollection signedInGamers = Gamer.SignedInGamers;

            for (int i = 0; i < signedInGamers.Count; i++)
            {
                if (signedInGamers[i].PlayerIndex == pIndex)
                {
                    signedInGamer = signedInGamers[i];
                    waitingToShowStorageDevices = true;
                    gamerFound = true;
                }
            }

            if (gamerFound == false)
            {
                startButtonHasBeenPressed = false;
                exceptionText = "The controller selected is not signed in to a profile. Please Sign in with a Profile, or press Back to Quit.";
            }
        }

        /// <summary>
        /// Shows a one-button box with no callback. The controller advice gets a message title, and
        /// everything else gets an error title. If the Guide is already up, the message is dropped,
        /// and the caller has already cleared it.
        /// </summary>
        private void MessageBoxShow(string message)
        {
            String messageBoxTitle = "Distortion King Error";
            string newControllerMessage = "This game has been optimized for the Guitar controller. If you're using the Xbox 360 Controller, we suggest the Easy difficulty. For those wanting to try the Hard difficulty, the Orange Button is equal to Left Bumper. Thank you.\n<CybeRo Software>";
            
            if (message == newControllerMessage)
            {
                messageBoxTitle = "Distortion King Message";
            }

            List<string> buttonTexts = new List<string>();
            buttonTexts.Add("Ok");

            try
            {
                Guide.BeginShowMessageBox(messageBoxTitle, message, buttonTexts, 0, MessageBoxIcon.Warning, null, null);
            }
            catch (GuideAlreadyVisibleException)
            {
            }
        }

        /// <summary>
        /// Only the active gamer leaving during play triggers a reset; sign-outs before play are
        /// ignored here.
        /// </summary>
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            if (Game1.GameIsReady)
            {
                if (e.Gamer == signedInGamer)
                {
                    Game1.AnExceptionHasOccured("The active profile has signed out. Press Start to Continue, or press Back to Quit.");
                }
            }
        }

        //Shows a message box allowing the player to choose a controller.
        private void ShowMessageBoxForControllerSelect()
        {
            String message = "What type of controller are you going to use today?";

            List<string> buttonTexts = new List<string>();
            // The button order must match the ControllerType values, because the chosen index is
            // cast directly.
            buttonTexts.Add(ControllerType.Guitar.ToString());
            buttonTexts.Add("Standard Xbox 360");

            try
            {
                Guide.BeginShowMessageBox("Please Choose Your Controller", message, buttonTexts, 0, MessageBoxIcon.None, GetControllerSelectionResult, null);
            }
            catch (GuideAlreadyVisibleException)
            {
            }
        }

        /// <summary>
        /// Latch that lets only one Start or A press be handled; it is released by each failure
        /// path and by AnExceptionHasOccured.
        /// </summary>
        static bool startButtonHasBeenPressed = false;

        //If one of the messageboxes is already showing you can't show another.
        //It bugs out and freezes ingame
        private void ClearExceptions()
        {
            if (exceptionText != "")
            {
                if (!Guide.IsVisible)
                {
                    string SPECIALCASETEXT = "What type of controller are you going to use today?";
                    string controllerMessage = "This game has been optimized for the Guitar controller. If you're using the Xbox 360 Controller, we suggest the Easy difficulty. For those wanting to try the Hard difficulty, the Orange Button is equal to Left Bumper. Thank you.\n<CybeRo Software>";
                    // The controller question is not cleared here. While its box is open the Guide
                    // stays visible, so nothing repeats, and its callback overwrites
                    // exceptionText. If the box could not open, the next frame tries again.
                    if (exceptionText == SPECIALCASETEXT)
                    {
                        this.ShowMessageBoxForControllerSelect();
                    }
                    else if (exceptionText == controllerMessage)
                    {
                        // The advice box appears only for the standard controller, but startup
                        // continues for either choice.
                        if (PlayerController == ControllerType.StandardXbox360)
                        {
                            this.MessageBoxShow(exceptionText);
                        }
                        exceptionText = "";
                        StartUpGame();
                    }
                    else
                    {
                        this.MessageBoxShow(exceptionText);
                        exceptionText = "";
                    }
                }
            }
        }

        /// <summary>
        /// Polled each play frame; a disconnected device resets to the pre-game flow with a
        /// message.
        /// </summary>
        private void CheckHardDrive()
        {
            if (device.IsConnected == false && GameIsReady)
            {
                AnExceptionHasOccured("Lost Connection to the Storage Device. Press Start to Continue, or press Back to Quit.");
            }
        }

        /// <summary>
        /// Reads all four pads; Back on any of them exits the game during the pre-game flow.
        /// </summary>
        private void UpdateGamePads()
        {
            if (!GameIsReady)
            {
                pad[0] = GamePad.GetState(PlayerIndex.One);
                pad[1] = GamePad.GetState(PlayerIndex.Two);
                pad[2] = GamePad.GetState(PlayerIndex.Three);
                pad[3] = GamePad.GetState(PlayerIndex.Four);

                foreach (GamePadState controller in pad)
                {
                    if (controller.Buttons.Back == ButtonState.Pressed)
                    {
                        this.Exit();
                    }//End of if (controller.Buttons.Back == ButtonState.Pressed)
                }//End of foreach (GamePadState controller in pad)
            }//End of if(!GameIsReady)
        }

        private void UpdateOldGamePads()
        {
            if (!GameIsReady)
            {
                for (int i = 0; i < pad.Length; i++)
                {
                    oldPad[i] = pad[i];
                }
            }
        }

        /// <summary>
        /// Returns true while a wait is running and clears it once 300 ms have passed. If the wait
        /// began at time t, it returns true at t+299 ms, and at t+300 ms it resets to MaxValue and
        /// returns false.
        /// </summary>
        private bool StartMenuIsWaiting()
        {

            if (dateTimeForSwitchProfile != DateTime.MaxValue && (DateTime.Now - dateTimeForSwitchProfile).TotalMilliseconds >= waitTimeForSwitchProfile)
            {
                dateTimeForSwitchProfile = DateTime.MaxValue;
            }

            if (dateTimeForSwitchProfile == DateTime.MaxValue)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Scans the pads in index order and stops at the first one where
        /// ButtonTest.ControllerPassed reports Start or A. That pad's index becomes the PlayerIndex
        /// unless a press is already latched.
        /// </summary>
        private void CheckStartButtonsPressed()
        {
            for (int i = 0; i < pad.Length; i++)
            {

                if (ButtonTest.ControllerPassed(oldPad[i], pad[i], Buttons.Start) || ButtonTest.ControllerPassed(oldPad[i], pad[i], Buttons.A))
                {
                    if (!startButtonHasBeenPressed)
                    {
                        PlayerIndex pIndex = (PlayerIndex)i;
                        startButtonHasBeenPressed = true;
                        this.StartButtonPressed(pIndex);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Called back by the StartUpScreen; it builds the press-start menu with the same bounds
        /// that Game holds.
        /// </summary>
        private void ChangeToPressStart()
        {
            SpriteFont defaultFont = Content.Load<SpriteFont>(@"Fonts\MenuFont");
            Texture2D menuBackGroundTexture = Content.Load<Texture2D>(@"Graphics\Menus\option 3");
            currentMenu = new PressStartMenu(defaultFont, menuBackGroundTexture, ChangeColor, game.Boundries);

        }

        private void EndGame()
        {
            this.Exit();
        }
        /// <summary>
        /// Clears the back buffer to the given colour; Game and the menus receive this as a
        /// callback.
        /// </summary>
        private void ChangeColor(Color color)
        {
            GraphicsDevice.Clear(color);
        }

        /// <summary>
        /// The "Viper" cue is fetched first and kept for any Song value that the switch does not
        /// list.
        /// </summary>
        public static Cue GetSongCue(Song gameCurrentSong)
        {
            Cue songCue = sounds.GetCue("Viper");
            switch (gameCurrentSong)
            {
                case Song.Viper:
                    songCue = sounds.GetCue("Viper");
                    break;
                case Song.Atonement:
                    songCue = sounds.GetCue("Attonement");
                    break;
                case Song.BreakingDown:
                    songCue = sounds.GetCue("BreakingDown");
                    break;
                case Song.Revenge:
                    songCue = sounds.GetCue("Revenge");
                    break;
                case Song.StuckInTime:
                    songCue = sounds.GetCue("StuckInTime");
                    break;
            }
            return songCue;
        }

        /// <summary>
        /// Returns a cue to a clip or menu song.
        /// </summary>
        /// <param name="song"></param>
        /// <returns></returns>
        public static Cue GetUnrealSongCue(UnrealSong song)
        {
            Cue songCue;
            switch (song)
            {
                case UnrealSong.AtonementClip:
                    songCue = sounds.GetCue("AtonementClip");
                    break;
                case UnrealSong.BreakingDownClip:
                    songCue = sounds.GetCue("BreakingDownClip");
                    break;
                case UnrealSong.Credits:
                    songCue = sounds.GetCue("Credits");
                    break;
                case UnrealSong.MainMenuSong:
                    songCue = sounds.GetCue("Main Menu Song");
                    break;
                case UnrealSong.SongPassedClip:
                    songCue = sounds.GetCue("NewHighScoreClip");
                    break;
                case UnrealSong.SongFailedClip:
                    songCue = sounds.GetCue("01 Fail Song");
                    break;
                case UnrealSong.RevengeClip:
                    songCue = sounds.GetCue("RevengeClip");
                    break;
                case UnrealSong.StuckInTimeClip:
                    songCue = sounds.GetCue("StuckInTimeClip");
                    break;
                default:
                    songCue = sounds.GetCue("ViperClip");
                    break;
            }

            return songCue;
        }

        /// <summary>
        /// In trial mode, the marketplace opens only when the Guide is hidden and the gamer is on
        /// Live with purchase rights. Otherwise the missing condition is queued as a message; if
        /// only the Guide is visible, nothing is queued. In the full version a thank-you box is
        /// shown instead.
        /// </summary>
        private void showMarketPlace()
        {
            if (Guide.IsTrialMode)
            {
                if (!Guide.IsVisible && signedInGamer.IsSignedInToLive && signedInGamer.Privileges.AllowPurchaseContent)
                {
                    try
                    {
                        Guide.ShowMarketplace(signedInGamer.PlayerIndex);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    if (!signedInGamer.IsSignedInToLive)
                    {
                        exceptionText = "You need to be signed in to Xbox Live to download the full version of this game.";
                    }
                    else if (!signedInGamer.Privileges.AllowPurchaseContent)
                    {
                        exceptionText = "This profile does not allow purchase content.";
                    }
                }
            }
            else
            {
                ShowThankYouPurchase();
            }
        }

        private void ShowThankYouPurchase()
        {
            String message = "Thank You for purchasing Distortion King. CybeRo Software is a very small team, and we appreciate your support.";

            List<string> buttonTexts = new List<string>();
            buttonTexts.Add("Ok");

            try
            {
                Guide.BeginShowMessageBox("Distortion King Full Version", message, buttonTexts, 0, MessageBoxIcon.None, null, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing when no gamer is bound, so it is safe to call during the reset in
        /// AnExceptionHasOccured.
        /// </summary>
        private static void updatePresenceMode(GamerPresenceMode presenceMode)
        {
            if (signedInGamer != null)
            {
                signedInGamer.Presence.PresenceMode = presenceMode;
            }
        }

        /// <summary>
        /// Sets the volume of the whole music category, so every cue playing in it changes
        /// together.
        /// </summary>
        private void changeSongVolume(float volume)
        {
            musicCategory.SetVolume(volume);
        }
    }
}
