namespace Distortion_King
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Diagnostics;

    public class Play 
    {
        private List<ButtonToPress> buttonsToPress;
        private TextureToDraw guitarNeck;
        private Texture2D unPressedButton;
        private TextureToDraw[] emptyButtons;
        private TextureToDraw[] guitarStrings;
        private TextureToDraw zombieCrowd;
        /// <summary>
        /// A stopwatch watch that holds the time difference between the start of the song and the moved
        /// </summary>
        private Stopwatch watch = new Stopwatch();
        private bool gameOver;
        /// <summary>
        /// Whether or not the game is paused
        /// </summary>
        public bool Paused { get; private set; }
        /// <summary>
        /// The song currently being playes
        /// </summary>
        private Cue songCue;
        /// <summary>
        /// The maximum x-coordinates, minimum x-coordinates, and minimum y-coordinates on the screen
        /// </summary>
        private Rectangle boundries;
        /// <summary>
        /// The font the rest of the text in this mode in
        /// </summary>
        private SpriteFont font;
        /// <summary>
        /// The meter that says if you have won or lost
        /// </summary>
        private RockMeter rockMeter;
        /// <summary>
        /// The how well you are doing in the game
        /// </summary>
        private Score score;
        /// <summary>
        /// The passed time, and the correct and incorrect notes
        /// </summary>
        private Statistics statistics;
        /// <summary>
        /// The amount of time waited between the two buttons appearing above the strings
        /// </summary>
        private readonly int moveInterval;
        /// <summary>
        /// The length of the song in milliseconds
        /// </summary>
        private readonly int songLength;
        /// <summary>
        /// How many frames the game should draw a second
        /// </summary>
        private readonly int FramesPerSecond;
        /// <summary>
        /// Tells if the song is supposed to be full volume
        /// </summary>
        private bool songAtFullVolume = true;
        /// <summary>
        /// The amount of time the volume needs to wait
        /// </summary>
        private const int volumeWaitTime = 650;
        /// <summary>
        /// The time it was when the song got quiet
        /// </summary>
        private DateTime dateTime;
        /// <summary>
        /// Method that changes the music volume for the song
        /// </summary>
        private Game1.ChangeSongVolume changeSongVolume;
        public delegate void ResumeGame();
        public Play(List<ButtonToPress> buttonsToPress, TextureToDraw guitarNeck, TextureToDraw[] emptyButtons, TextureToDraw[] guitarStrings, Cue songCue,int songLength, Rectangle boundries, SpriteFont font, SpriteFont scoreFont, Texture2D pointer, Rectangle pointerArea, Game.ReturnToMenus returnToMenusCallBack, Game.RestartSong restartSong, Texture2D rockMeterTexture, int moveInterval, int FramesPerSecond, Texture2D zombieCrowdTexture, Texture2D scoreTexture, Game.SaveHighScore saveHighScoreCallBack, int highScore, Texture2D unPressedButton, Song currentSong, Difficulty currentDifficulty, Game1.ChangeSongVolume changeSongVolume)
        {
            this.moveInterval = moveInterval;
            this.FramesPerSecond = FramesPerSecond;
            this.buttonsToPress = buttonsToPress;
            this.guitarNeck = guitarNeck;
            this.emptyButtons = emptyButtons;
            this.guitarStrings = guitarStrings;
            this.songCue = songCue;
            this.songLength = songLength;
            this.boundries = boundries;
            this.font = font;
            this.unPressedButton = unPressedButton;
            this.changeSongVolume = changeSongVolume;
            InitializeZombieCrowd(zombieCrowdTexture, boundries);
            // The rock meter fills the space right of the neck, and the score fills the space left
            // of it.
            int width = boundries.Right - guitarNeck.Area.Right;
            Rectangle rockMeterLocation = new Rectangle(guitarNeck.Area.Right, 0, width, boundries.Height);
            rockMeter = new RockMeter(rockMeterTexture, guitarNeck.Texture, rockMeterLocation);
            score = new Score(scoreFont, new Rectangle(0, 0, this.guitarNeck.Area.X, boundries.Height), scoreTexture);
            // resumeGame and ActuallyPauseGame are handed over so the statistics screen can resume
            // and pause play.
            statistics = new Statistics(font, boundries,songLength, guitarNeck.Texture, pointer, pointerArea, returnToMenusCallBack, restartSong, resumeGame, saveHighScoreCallBack, highScore, currentSong, currentDifficulty, changeSongVolume, ActuallyPauseGame);
        }

        private void InitializeZombieCrowd(Texture2D zombieCrowdTexture, Rectangle boundries)
        {
            ///Zombies texture stuff
            Rectangle zombieCrowdArea = Game1.ResizePicture(0.5f, boundries, zombieCrowdTexture);
            // If half scale is narrower than the screen, the scale is grown from zero in 0.001
            // steps until the crowd is at least screen width.
            if (zombieCrowdArea.Width < boundries.Width)
            {
                float resize = 0f;
                const float add = .001f;
                while (zombieCrowdArea.Width < boundries.Width)
                {
                    resize += add;
                    zombieCrowdArea = Game1.ResizePicture(resize, boundries, zombieCrowdTexture);
                }
            }
            zombieCrowd = new TextureToDraw(zombieCrowdTexture, zombieCrowdArea, Color.White);
        }

        public void Draw(SpriteBatch spriteBatch, GamePadState pad1)
        {
            zombieCrowd.Draw(spriteBatch);
            this.guitarNeck.Draw(spriteBatch);
            foreach (TextureToDraw guitarString in guitarStrings)
            {
                if (!rockMeter.AboutToFail)
                {
                    guitarString.Draw(spriteBatch);
                }
                else
                {
                    guitarString.DrawAboutToFail(spriteBatch);
                }
            }
            DrawEmptyButons(pad1, spriteBatch);
            DrawButtons(spriteBatch);
            rockMeter.Draw(spriteBatch);
            score.Draw(spriteBatch);
            statistics.Draw(spriteBatch, (int)watch.ElapsedMilliseconds);
        }

        public void Go(GamePadState oldPad1, GamePadState pad1)
        {
            CheckSilentLapseForMusic();
            //Pause
            if ((Game1.GuideIsVisible) || (!pad1.IsConnected))
            {
                // Pausing repeats on every update while the guide is open or the pad is
                // disconnected. Only the case where the game is both paused and over skips it.
                if (!(this.Paused && this.gameOver))
                {
                    this.ActuallyPauseGame();
                }
            }
            //Finish song
            if (watch.ElapsedMilliseconds >= songLength)
            {
                GameOver();
            }
            if (!this.gameOver)
            {
                if (!this.Paused)
                {
                    ButtonLogic(pad1, oldPad1);
                    RemoveLateButtons();
                }

                if (rockMeter.GameOver == true)
                {
                    GameOver();
                    // Blocks the update thread for 850 ms after the rock meter fails, so no input
                    // or drawing happens in that time.
                    Thread.Sleep(850);
                }
            }
            // Runs even when paused or over, so the statistics screen keeps getting input and the
            // elapsed time.
            statistics.Go(oldPad1, pad1, (int)watch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Called when the game is started from the time the player presses start, and to when the game is ending
        /// </summary>
        public void StartGame()
        {
            // Note positions come from the watch, so the cue and the watch must start together to
            // stay in sync.
            this.songCue.Play();
            watch.Start();
        }
        /// <summary>
        /// Draws the buttons that show where you should hit the buttons
        /// </summary>
        private void DrawButtons(SpriteBatch spriteBatch)
        {
            foreach (ButtonToPress buttonToDraw in this.buttonsToPress)
            {
                if (buttonToDraw.GetArea((int)watch.ElapsedMilliseconds, moveInterval, FramesPerSecond).Bottom <= boundries.Top)
                {
                    // Relies on buttonsToPress being ordered earliest first, so every later note
                    // is still above the screen.
                    break;//The rest of the buttons are below this button, so this is the last of the buttons that show
                }
                buttonToDraw.Draw(spriteBatch, (int)watch.ElapsedMilliseconds, moveInterval, FramesPerSecond);
            }
        }
        /// <summary>
        /// Draws the empty buttons (the buttons you should be pressing), and draws their colored versions if their
        /// button is being pressed
        /// </summary>
        private void DrawEmptyButons(GamePadState pad1, SpriteBatch spriteBatch)
        {
            // Index mapping: 0 A, 1 B, 2 Y, 3 X, 4 LeftShoulder. emptyButtons needs at least five
            // entries.
            if (pad1.Buttons.A == ButtonState.Pressed)
            {
                this.emptyButtons[0].Draw(spriteBatch);
            }
            else
            {
                spriteBatch.Draw(unPressedButton, this.emptyButtons[0].Area, Color.White);
            }
            if (pad1.Buttons.B == ButtonState.Pressed)
            {
                this.emptyButtons[1].Draw(spriteBatch);
            }
            else
            {
                spriteBatch.Draw(unPressedButton, this.emptyButtons[1].Area, Color.White);
            }
            if (pad1.Buttons.Y == ButtonState.Pressed)
            {
                this.emptyButtons[2].Draw(spriteBatch);
            }
            else
            {
                spriteBatch.Draw(unPressedButton, this.emptyButtons[2].Area, Color.White);
            }
            if (pad1.Buttons.X == ButtonState.Pressed)
            {
                this.emptyButtons[3].Draw(spriteBatch);
            }
            else
            {
                spriteBatch.Draw(unPressedButton, this.emptyButtons[3].Area, Color.White);
            }
            if (pad1.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                this.emptyButtons[4].Draw(spriteBatch);
            }
            else
            {
                spriteBatch.Draw(unPressedButton, this.emptyButtons[4].Area, Color.White);
            }
        }
        /// <summary>
        /// Checks if the buttons you pressed were correct, and removes the incorrectly-timed buttons
        /// </summary>
        /// <param name="pad1">Current position of the buttons on the GamePad</param>
        /// <param name="oldPad1">Position of the buttons on the GamePad from the last update</param>
        private void ButtonLogic(GamePadState pad1, GamePadState oldPad1)
        {
            List<ButtonToPress> buttonsInRange = this.GetButtonsInRange();
            List<Buttons> buttonsPressed;
            if (Game1.PlayerController == ControllerType.Guitar)
            {
                buttonsPressed = this.GetGuitarButtonsPressed(pad1, oldPad1);
            }
            else
            {
                buttonsPressed = this.GetControllerButtonsPressed(pad1, oldPad1);            
            }
            // More presses than notes in range counts as a single miss, however many extra buttons
            // were pressed.
            if (buttonsPressed.Count > buttonsInRange.Count)//You pressed more buttons than what is shown
            {
                //FALSE NOTE
                this.statistics.MissedNote();
                rockMeter.Decrease();
            }
            else if (buttonsInRange.Count > 0 && buttonsPressed.Count > 0)//Make sure someone pressed buttons, and there are correctly buttons active
            {
                bool completelyCorrect = false;
                int buttonPressedCounter, buttonInRangeCounter;
                for (buttonPressedCounter = 0; buttonPressedCounter < buttonsPressed.Count; buttonPressedCounter++)
                {///Checks to make sure for every button that a player presses, there are correctly timed buttons
                    for (buttonInRangeCounter = 0; buttonInRangeCounter < buttonsInRange.Count; buttonInRangeCounter++)
                    {
                        if (buttonsPressed[buttonPressedCounter] == buttonsInRange[buttonInRangeCounter].button)
                        {
                            completelyCorrect = true;
                        }
                        // After the last note in range, a press that matched none of them counts
                        // as one miss. The flag is reset so the next press is judged on its own.
                        if (buttonInRangeCounter == buttonsInRange.Count - 1)
                        {///Finished looping all the correctly colored-buttons, so the player messed up
                            if (!completelyCorrect)
                            {
                                //FALSE NOTE
                                statistics.MissedNote();
                                rockMeter.Decrease();
                            }
                            else
                            {
                                completelyCorrect = false;
                            }
                        }
                    }
                }
                List<ButtonToPress> buttonsToRemove = new List<ButtonToPress>();
                for (int buttonPressedCounterForRemovalPass = 0; buttonPressedCounterForRemovalPass < buttonsPressed.Count; buttonPressedCounterForRemovalPass++)
                {//Cycle through every button the player pressed
                    for (int buttonInRangeCounterForRemovalPass = 0; buttonInRangeCounterForRemovalPass < buttonsInRange.Count; buttonInRangeCounterForRemovalPass++)
                    {//Cycle through every button that is supposed to be pressed
                        if (buttonsPressed[buttonPressedCounterForRemovalPass] == buttonsInRange[buttonInRangeCounterForRemovalPass].button)
                        {
                            bool alreadyExists = false;
                            foreach (ButtonToPress buttonAlreadySet in buttonsToRemove)
                            {
                                if (buttonAlreadySet.button == buttonsPressed[buttonPressedCounterForRemovalPass])
                                {//There can be two of the same buttons, I do not want two of that button to be removed
                                    alreadyExists = true;
                                }
                            }
                            if (!alreadyExists)
                            {
                                buttonsToRemove.Add(buttonsInRange[buttonInRangeCounterForRemovalPass]);
                                //TRUE NOTE
                            }
                            // Ends the inner loop after the first match, so each press takes at
                            // most one note.
                            buttonInRangeCounterForRemovalPass = buttonsInRange.Count;//Break
                        }
                    }
                }
                foreach (ButtonToPress buttonRemover in buttonsToRemove)
                {//ACTUAL REMOVAL
                    // A hit restores full volume at once instead of waiting out the mute time.
                    if (!this.songAtFullVolume)
                    {
                        this.songAtFullVolume = true;
                        this.changeSongVolume(1f);
                    }
                    this.statistics.HitNote();
                    this.score.Increase();
                    this.rockMeter.Increase();
                    this.buttonsToPress.Remove(buttonRemover);
                }
            }
        }
        /// <summary>
        /// Removes the left over buttons that the user did not press
        /// </summary>
        private void RemoveLateButtons()
        {
            const float amountOfAreaRequiredToRemove = 0.8f;
            // Rounds 80% of the target height. For example, a height of 60 gives (int)(48 + 0.5) =
            // 48 pixels.
            int offSet = (int)(this.emptyButtons[0].Area.Height * amountOfAreaRequiredToRemove + 0.5f);
            List<ButtonToPress> buttonsToRemove = new List<ButtonToPress>();
            foreach (ButtonToPress buttonToCheck in buttonsToPress)
            {
                // Notes whose Y has passed the target row by more than the offset are misses. The
                // scan stops at the first note that has not, which assumes earliest-first order.
                if (buttonToCheck.GetArea((int)watch.ElapsedMilliseconds, moveInterval, FramesPerSecond).Y <= this.emptyButtons[0].Area.Y + offSet)
                {
                    break;
                }
                buttonsToRemove.Add(buttonToCheck);
            }
            if (buttonsToRemove.Count > 0)
            {
                // Only the first miss mutes the song and stamps the time. Later misses while it is
                // muted do not extend the 650 ms silence.
                if (this.songAtFullVolume)
                {
                    this.songAtFullVolume = false;
                    this.changeSongVolume(0f);
                    this.dateTime = DateTime.Now;
                }
                foreach (ButtonToPress toRemove in buttonsToRemove)
                {
                    //FALSE NOTE
                    statistics.MissedNote();
                    rockMeter.Decrease();
                    this.buttonsToPress.Remove(toRemove);
                }
            }
        }
        /// <returns>Returns the buttons within the area of the empty buttons (that area is determined to be 80% of the height of the empty button/diameter of the circle) with indexes of 0 to the most</returns>
        private List<ButtonToPress> GetButtonsInRange()
        {
            const float amountOfAreaRequiredToPress = 0.8f;
            int offSet = (int)(this.emptyButtons[0].Area.Height * amountOfAreaRequiredToPress + 0.5f);
            List<ButtonToPress> buttonsInRange = new List<ButtonToPress>();
            foreach (ButtonToPress toCheck in this.buttonsToPress)
            {
                // A note is in range within the offset above or below the target row. Only the
                // leading run of notes is returned, and emptyButtons[0] serves as the reference
                // row for every lane.
                if (Math.Abs(this.emptyButtons[0].Area.Y - toCheck.GetArea((int)watch.ElapsedMilliseconds, moveInterval, FramesPerSecond).Y) > offSet)
                {
                    break;
                }
                buttonsInRange.Add(toCheck);
            }
            return buttonsInRange;
        }
        private List<Buttons> GetControllerButtonsPressed(GamePadState pad1, GamePadState oldPad1)
        {
            List<Buttons> buttonsPressed = new List<Buttons>();
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.A))
            {
                buttonsPressed.Add(Buttons.A);
            }
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.B))
            {
                buttonsPressed.Add(Buttons.B);
            }
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.Y))
            {
                buttonsPressed.Add(Buttons.Y);
            }
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.X))
            {
                buttonsPressed.Add(Buttons.X);
            }
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.LeftShoulder))
            {
                buttonsPressed.Add(Buttons.LeftShoulder);
            }
            return buttonsPressed;
        }
        private List<Buttons> GetGuitarButtonsPressed(GamePadState pad1, GamePadState oldPad1)
        {
            List<Buttons> buttonsPressed = new List<Buttons>();
            // On a guitar, held frets only count on the update where the strum (d-pad up or down)
            // goes from released to pressed.
            if ((pad1.DPad.Down == ButtonState.Pressed && oldPad1.DPad.Down == ButtonState.Released) || (pad1.DPad.Up == ButtonState.Pressed && oldPad1.DPad.Up == ButtonState.Released))
            {//If the dpad was pressed recently
                if (pad1.Buttons.A == ButtonState.Pressed)
                {
                    buttonsPressed.Add(Buttons.A);
                }
                if (pad1.Buttons.B == ButtonState.Pressed)
                {
                    buttonsPressed.Add(Buttons.B);
                }
                if (pad1.Buttons.Y == ButtonState.Pressed)
                {
                    buttonsPressed.Add(Buttons.Y);
                }
                if (pad1.Buttons.X == ButtonState.Pressed)
                {
                    buttonsPressed.Add(Buttons.X);
                }
                if (pad1.Buttons.LeftShoulder == ButtonState.Pressed)
                {
                    buttonsPressed.Add(Buttons.LeftShoulder);
                }
            }

            return buttonsPressed;
        }

        private void CheckSilentLapseForMusic()
        {
            if (!this.songAtFullVolume)
            {
                DateTime newTime = DateTime.Now;
                // Restores full volume once 650 ms have passed since the mute.
                if ((newTime - dateTime).TotalMilliseconds >= volumeWaitTime)
                {
                    this.songAtFullVolume = true;
                    this.changeSongVolume(1f);
                }
            }
        }
        public void ActuallyPauseGame()
        {
            // Stopping the watch freezes every note's position for as long as the game is paused.
            this.watch.Stop();
            this.songCue.Pause();
            this.Paused = true;
            statistics.Pause();
        }

        private void resumeGame()
        {
            this.Paused = false;
            this.songCue.Resume();
            this.watch.Start();
        }
        public void GameOver()
        {
            // The watch is stopped before its elapsed time is read, so the reported time is final.
            this.watch.Stop();
            this.songCue.Stop(AudioStopOptions.Immediate);
            this.gameOver = true;
            statistics.GameIsNowOver((int)watch.ElapsedMilliseconds);
        }
    }
}
