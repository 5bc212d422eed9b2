/*
 * Runs the top level of the game. Each update and draw goes either to the active Play session or
 * to the current menu. Menus drive it back through ChangeMenu, ChangeCurrentSong, CreateNewGame
 * and StartGame. CreateNewGame loads the chart for the current song and difficulty, turns its
 * saved buttons into positioned notes, builds a Play and shows a Loading menu first. Play reports
 * back through delegates bound to EndGame, CreateNewGame and SaveNewHighScore, and high scores
 * live in a dictionary that SetHighScores must fill before a game is created.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

namespace Distortion_King
{
        public class Game
        {

            #region Variables

            /// <summary>
            /// Song selected at start-up and restored by ResetSong.
            /// </summary>
            private const Song defaultSong=Song.BreakingDown;

            /// <summary>
            /// Computed only in the constructor and in UpdateHighestPossibleScore, so changing the
            /// song or difficulty leaves it stale until the latter is called.
            /// </summary>
            public int HighestPossibleScore
            {
                get;
                private set;
            }

            public Rectangle Boundries
            {
                get;
                private set;
            }

            /// <summary>
            /// Game logic assumes this many updates per second. At 40, one frame is 25 ms, which
            /// matches the 25 ms frame in GetButtonsToPress.
            /// </summary>
            public const int FramesPerSecond = 40;

            Game1.ChangeSongVolume changeSongVolume;

            //Beginning Variables for Game
            GraphicStorage graphics;
            GuitarPartsStorage guitarParts;


            /// <summary>
            /// Public field set from outside. It feeds moveInterval, the high-score key and the
            /// chart name, so a change takes effect on the next CreateNewGame.
            /// </summary>
            public Difficulty currentDifficulty = Difficulty.Easy;
            public Song currentSong
            {
                get;
                private set;
            }

            /// <summary>
            /// Distance a note is offset per 25 ms frame: 10 on Easy, 12 on Medium and 14 for any
            /// other difficulty. GetButtonsToPress multiplies it by frame counts and the same value
            /// is handed to Play.
            /// </summary>
            int moveInterval
            {
                get
                {
                    int move = 0;
                    switch (currentDifficulty)
                    {
                        case Difficulty.Easy:
                            move = 10;
                            break;

                        case Difficulty.Medium:
                            move = 12;
                            break;

                        default:
                            move = 14;
                            break;
                    }
                    return move;
                }
            }

            //Menus
            MainMenu mainMenu;
            /// <summary>
            /// Receives Go and Draw whenever no game is being played; it is set only through
            /// ChangeMenu.
            /// </summary>
            Menu currentMenu;

            //Control buttons
            Rectangle[] controlButtonRectangle = new Rectangle[2];
            Vector2[] controlButtonVector = new Vector2[2];

            FontHolder fonts;

            /// <summary>
            /// Null until SetHighScores runs. Keys are the song enum name followed by the
            /// difficulty name, for example "BreakingDownEasy".
            /// </summary>
            Dictionary<string, int> highScores;

            //Variables that pass on
            Rectangle pointerArea;

            //Delegates
            public delegate void DrawControlButtons(SpriteBatch spriteBatch);

            //How color changes, and who's going to do it
            Menu.ChangeColor changeColor;

            //Main Game Loop
            bool playingGame = false;
            /// <summary>
            /// Replaced by every CreateNewGame. StartGame, GuideHasBeenOpened and CheckPresenceMode
            /// need it to have been built first.
            /// </summary>
            Play play;
            public delegate void PauseGame();
            public delegate void ReturnToMenus();
            public delegate void RestartSong(bool restart);
            public delegate void SaveHighScore(int newHighScore);

            Game1.UpdatePresenceMode updatePresenceMode;
            #endregion

        
            /// <summary>
            /// Order matters here. fonts and guitarParts must exist before
            /// InitializeControlRectangles measures them, and graphics must exist before
            /// CreateMenus reads its pointer texture.
            /// </summary>
            public Game(Rectangle Boundries, Menu.ChangeColor changeColor, SpriteFont MenuFont, SpriteFont SelectionsFont,SpriteFont ScoreFont,
                QuitGame.EndGame endGame, Texture2D[] emptyGuitarGraphics, Texture2D[] guitarButtons, Texture2D pointer,
                Rectangle pointerArea, TextureToDraw guitarNeck, TextureToDraw[] strings, TextureToDraw[] emptyGuitarButtons,
                Texture2D cybeRoLogo, Texture2D rockMeterTexture, Texture2D menuBackGroundTexture, Texture2D zombieCrowdTexture, Texture2D scoreTexture,
                Texture2D LoadingTexture, Game1.ShowMarketPlace showMarketPlace, Game1.UpdatePresenceMode updatePresenceMode,Texture2D unPressedButton,
                Texture2D DKFontTexture,Game1.ChangeSongVolume changeSongVolume,Game1.SelectADifferentProfile selectADifferentProfile)
            {

                this.currentSong = defaultSong;

                this.Boundries = Boundries;
                this.changeColor = changeColor;
                this.fonts = new FontHolder(MenuFont, SelectionsFont,ScoreFont);

                this.pointerArea = pointerArea;

                this.HighestPossibleScore = Game1.GetHighestPossibleScore(defaultSong, currentDifficulty);

                this.updatePresenceMode = updatePresenceMode;
                this.changeSongVolume = changeSongVolume;

                graphics = new GraphicStorage(emptyGuitarGraphics, guitarButtons, pointer, rockMeterTexture, zombieCrowdTexture,scoreTexture,
                    LoadingTexture,unPressedButton);
                guitarParts = new GuitarPartsStorage(guitarNeck, strings, emptyGuitarButtons);

                // 0.05 places the Select prompt 5% of the screen width from the left edge.
                InitializeControlRectangles(.05f);
                
                CreateMenus(fonts.MenuFont, fonts.SelectionsFont,endGame,cybeRoLogo,menuBackGroundTexture,showMarketPlace,DKFontTexture,selectADifferentProfile);
            }

            public void Draw(SpriteBatch spriteBatch, GamePadState pad1)
            {
                if (!playingGame)
                {
                    currentMenu.Draw(spriteBatch);
                }
                else
                {
                    changeColor(Color.Black);
                    play.Draw(spriteBatch, pad1);
                }
            }

            /// <summary>
            /// B on the main menu switches to the QuitGame menu before dispatch, so that menu's Go
            /// receives this same update's pad states. Presence is refreshed on every call, and
            /// then input goes to just one of play or currentMenu.
            /// </summary>
            public void Go(GamePadState oldPad1, GamePadState pad1)
            {
                if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.B))
                {
                    if (currentMenu is MainMenu)
                    {
                        QuitGame q = mainMenu.GetQuitGameReference() as QuitGame;
                        ChangeMenu(q);
                    }
                }

                CheckPresenceMode();

                if (playingGame)
                {
                    play.Go(oldPad1, pad1);
                }
                else
                {
                    currentMenu.Go(oldPad1, pad1);
                }
            }

            public void ChangeCurrentSong(Song songToChange)
            {
                this.currentSong = songToChange;
            }

            public void SetHighScores()
            {
                highScores = Game1.GetHighScores();
            }

            /// <summary>
            /// Backs out of whatever is running. A game is paused and left so menus take over
            /// again, or a menu with an exit handler runs it. Either way the song volume returns to
            /// full and the main menu selection is reset.
            /// </summary>
            public void AnExceptionHasOccured()
            {
                
                if (playingGame)
                {
                    play.ActuallyPauseGame();
                    playingGame = false;
                }
                else if (currentMenu is IHasGoThroughExit)
                {
                    IHasGoThroughExit doIt = currentMenu as IHasGoThroughExit;
                    doIt.IGoThroughExit();
                }
                changeSongVolume(1f);
                mainMenu.GoToDefaultSelection();
            }

            /// <summary>
            /// Only pauses; playingGame stays true, so the paused Play keeps receiving input and
            /// draws.
            /// </summary>
            public void GuideHasBeenOpened()
            {
                if (playingGame)
                {
                    play.ActuallyPauseGame();
                }
            }

            /// <summary>
            /// Called by Loading when a restart was requested; needs a Play built by CreateNewGame.
            /// </summary>
            public void StartGame()
            {
                playingGame = true;
                play.StartGame();
            }

            private void CreateMenus(SpriteFont menuFont,SpriteFont selectionsFont,QuitGame.EndGame endGame,Texture2D cybeRoLogo,
                Texture2D menuBackgroundTexture,Game1.ShowMarketPlace showMarketPlace,Texture2D DKFontTexture,Game1.SelectADifferentProfile selectADifferentProfile)
            {
#region Menus

                mainMenu = new MainMenu("Main Menu", this, menuFont, selectionsFont, graphics.Pointer, pointerArea, 
                    changeColor, new DrawControlButtons(DrawControlButton), menuBackgroundTexture, showMarketPlace, DKFontTexture);

                mainMenu.InitializeMenues(this, menuFont, selectionsFont, graphics.Pointer,
                    Boundries, endGame, changeColor, new DrawControlButtons(DrawControlButton),
                    cybeRoLogo,DKFontTexture,selectADifferentProfile);

#endregion

            }

            /// <summary>
            /// Throws if SetHighScores has not run, or if the dictionary has no entry for this song
            /// and difficulty pair.
            /// </summary>
            public int GetPlayerHighScore()
            {
                return highScores[currentSong.ToString() + currentDifficulty];
            }

            public void UpdateHighestPossibleScore()
            {
                this.HighestPossibleScore = Game1.GetHighestPossibleScore(currentSong, currentDifficulty);
            }

            /// <summary>
            /// Bound into Play as the SaveHighScore delegate. It updates the in-memory table and
            /// writes the same key through Game1.
            /// </summary>
            private void SaveNewHighScore(int newHighScore)
            {
                highScores[currentSong.ToString() + currentDifficulty] = newHighScore;
                Game1.WriteHighScore(currentSong.ToString() + currentDifficulty, newHighScore);
            }

            /// <summary>
            /// QuitGame is told it has just started on every entry, even when it was already
            /// current.
            /// </summary>
            public void ChangeMenu(Menu newMenu)
            {
                currentMenu = newMenu;

                if (currentMenu is QuitGame)
                {
                    QuitGame q = currentMenu as QuitGame;
                    q.MenuJustStarted();
                }
            }

            /// <summary>
            /// Reached from menus and, through the RestartSong delegate, from Play itself. The
            /// chart name uses the same song-plus-difficulty key as the high scores. Play does not
            /// start here: StartLoadingScreen shows Loading, which later moves on and calls
            /// StartGame only when restart is true.
            /// </summary>
            public void CreateNewGame(bool restart)
            {
                DKData songToLoad = Game1.DeserializeSong(currentSong.ToString() + currentDifficulty);
                int songLength = songToLoad.SongLength;

                List<ButtonToPress> buttonList = GetButtonsToPress(songToLoad.buttons);

                play = new Play(buttonList, guitarParts.guitarNeck, guitarParts.emptyGuitarButtons,
                    guitarParts.strings, Game1.GetSongCue(currentSong), songLength, Boundries,
                    fonts.SelectionsFont,fonts.ScoreFont, graphics.Pointer, pointerArea, new ReturnToMenus(EndGame),
                    new RestartSong(CreateNewGame), graphics.RockMeter,
                    moveInterval, FramesPerSecond,graphics.ZombieCrowdTexture,graphics.ScoreTexture,
                    new SaveHighScore(SaveNewHighScore),GetPlayerHighScore(),graphics.unPressedButton,currentSong,
                    currentDifficulty,changeSongVolume);

                StartLoadingScreen(restart);
            }

            /// <summary>
            /// Bound into every menu as DrawControlButtons. Texture 0 is the A button and texture 1
            /// the B button, the same order as FindRightPicture, and the B label changes on the
            /// main menu.
            /// </summary>
            private void DrawControlButton(SpriteBatch spriteBatch)
            {
                spriteBatch.Draw(graphics.GuitarButtons[0], this.controlButtonRectangle[0], Color.White);
                spriteBatch.DrawString(fonts.SelectionsFont, "Select", controlButtonVector[0], Color.Firebrick);

                spriteBatch.Draw(graphics.GuitarButtons[1], this.controlButtonRectangle[1], Color.White);
                if (!(this.currentMenu is MainMenu))
                {
                    spriteBatch.DrawString(fonts.SelectionsFont, "Back", controlButtonVector[1], Color.Firebrick);
                }
                else
                {
                    spriteBatch.DrawString(fonts.SelectionsFont, "Back To Dashboard", controlButtonVector[1], Color.Firebrick);
                }
            }

            /// <summary>
            /// Indexes 0 to 3 follow A, B, Y and X; every other button, LeftShoulder included, uses
            /// index 4. This mapping must stay in step with FindRightPicture.
            /// </summary>
            private Rectangle GetButtonStartingPoint(Buttons button)
            {
                Rectangle buttonStartingPoint;

                if (button == Buttons.A)
                {
                    buttonStartingPoint = guitarParts.emptyGuitarButtons[0].Area;
                }
                else if (button == Buttons.B)
                {
                    buttonStartingPoint = guitarParts.emptyGuitarButtons[1].Area;
                }
                else if (button == Buttons.Y)
                {
                    buttonStartingPoint = guitarParts.emptyGuitarButtons[2].Area;
                }
                else if (button == Buttons.X)
                {
                    buttonStartingPoint = guitarParts.emptyGuitarButtons[3].Area;
                }
                else
                {
                    buttonStartingPoint = guitarParts.emptyGuitarButtons[4].Area;
                }

                return buttonStartingPoint;

            }

            /// <summary>
            /// Places each note a travel distance above its empty button: the number of frames
            /// until its time, multiplied by moveInterval. Notes keep the chart's order.
            /// </summary>
            private List<ButtonToPress> GetButtonsToPress(List<SavedButton> savedButtons)
            {
                List<ButtonToPress> buttons = new List<ButtonToPress>();

                float millisecondsInterval = 25f;
                int totalMovement;

                int msTime;
                Rectangle baseArea;

                foreach (SavedButton button in savedButtons)
                {
                    // Rectangle is a struct, so changing Y below alters only this local copy, not
                    // the stored button area.
                    baseArea = GetButtonStartingPoint(button.button);

                    // Milliseconds are turned into frames at 25 ms each. For example, 2000 ms /
                    // 25 gives 80 frames.
                    msTime = (int)(button.millisecond / millisecondsInterval);

                    // On Medium, 80 frames become 80 × 12 = 960, so that note starts 960 pixels
                    // above its button.
                    totalMovement = msTime * moveInterval;

                    baseArea.Y -= totalMovement;

                    buttons.Add(new ButtonToPress(FindRightPicture(button.button), baseArea,
                        button.button));
                }

                return buttons;
                     
            }

            public void StartMainMenu()
            {
                ChangeMenu(mainMenu);
            }

            /// <summary>
            /// Clears playingGame so the Loading menu is updated and drawn instead of the new Play.
            /// </summary>
            private void StartLoadingScreen(bool restart)
            {
                playingGame = false;
                Loading loading = mainMenu.GetNewLoading(this, fonts.MenuFont, changeColor,
                    new DrawControlButtons(DrawControlButton), Boundries, restart,graphics.LoadingTexture);
                ChangeMenu(loading);
            }

            /// <summary>
            /// Lays out the Select and Back prompts along the bottom. Each button is the size of
            /// empty button 0, each label starts 10 pixels right of its button, and the second
            /// button starts 20 pixels after the Select label. Example: a 1280-wide screen, a
            /// 50-wide button and an 80-wide "Select" place button 0 at x 64, its label at 124,
            /// button 1 at 224 and its label at 284.
            /// </summary>
            private void InitializeControlRectangles(float percentageIn)
            {
                Rectangle guitarButtonRectangle = guitarParts.emptyGuitarButtons[0].Area;
                Vector2 buttonStringVector = fonts.SelectionsFont.MeasureString("Select");

                // Both prompts share this Y: the bottom edge minus the button height minus the
                // label height.
                int buttonY = Boundries.Bottom - guitarButtonRectangle.Height - (int)buttonStringVector.Y;
                int buttonX = (int)(Boundries.Width * percentageIn + 0.5f);

                Vector2 writingVector = new Vector2(buttonX + guitarButtonRectangle.Width + 10,
                    buttonY);

                this.controlButtonRectangle[0] = new Rectangle(buttonX, buttonY,
                    guitarButtonRectangle.Width, guitarButtonRectangle.Height);
                this.controlButtonVector[0] = new Vector2(writingVector.X, writingVector.Y);

                buttonX = (int)writingVector.X + (int)buttonStringVector.X + 10 + 10;
                writingVector.X = buttonX + guitarButtonRectangle.Width + 10;

                this.controlButtonRectangle[1] = new Rectangle(buttonX, buttonY,
                    guitarButtonRectangle.Width, guitarButtonRectangle.Height);
                this.controlButtonVector[1] = new Vector2(writingVector.X, writingVector.Y);
                               
            }

            /// <summary>
            /// Does not recompute HighestPossibleScore; call UpdateHighestPossibleScore afterwards
            /// if it matters.
            /// </summary>
            public void ResetSong()
            {
                this.currentSong = defaultSong;
            }

            /// <summary>
            /// Uses the same index order as GetButtonStartingPoint.
            /// </summary>
            private Texture2D FindRightPicture(Buttons button)
            {
                Texture2D picture;
                switch (button)
                {
                    case Buttons.A:
                        picture = graphics.GuitarButtons[0];
                        break;

                    case Buttons.B:
                        picture = graphics.GuitarButtons[1];
                        break;

                    case Buttons.Y:
                        picture = graphics.GuitarButtons[2];
                        break;

                    case Buttons.X:
                        picture = graphics.GuitarButtons[3];
                        break;

                    default:
                        picture = graphics.GuitarButtons[4];
                        break;
                }
                return picture;
            }

            /// <summary>
            /// Bound into Play as ReturnToMenus; from the next Go or Draw, whatever menu is current
            /// takes over.
            /// </summary>
            public void EndGame()
            {
                playingGame = false;
            }

            /// <summary>
            /// Playing, paused or not, takes priority over watching credits, which in turn takes
            /// priority over the at-menu default. The delegate runs only when the mode differs from
            /// Game1.GamerPresence, so a steady state makes no repeated calls.
            /// </summary>
            private void CheckPresenceMode()
            {
                GamerPresenceMode mode = GamerPresenceMode.AtMenu;
                if (playingGame)
                {
                    if (play.Paused)
                    {
                        mode = GamerPresenceMode.Paused;
                    }
                    else
                    {
                        mode = GamerPresenceMode.SinglePlayer;
                    }
                }
                else if (currentMenu is Credits)
                {
                    mode = GamerPresenceMode.WatchingCredits;
                }

                if (Game1.GamerPresence != mode)
                {
                    updatePresenceMode(mode);
                }
            }
        }
}
