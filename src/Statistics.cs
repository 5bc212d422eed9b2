/*
 * Tracks hit, miss and streak counts for one song and runs the pause and end-of-song overlays that
 * sit over play. Each frame the caller passes gamepad states and the song position in milliseconds
 * to Go, and Draw renders whichever overlay is active. Go opens the pause through a callback,
 * drives the pause menu, or drives the end menu. Leaving the pause is delayed: the time of the
 * resume request is kept in dateTime, and the overlay stays hidden until the wait ends and the
 * resume callback fires. GameIsNowOver switches to the end screen, which grades the run, may save
 * a high score once, and plays a passed or failed cue.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Distortion_King
{
    public class Statistics
    {
        private int notesMissed
        {
            get { return notesThusFar - notesHit; }
        }
        /// <summary>
        /// DateTime.MaxValue means no resume is pending. Any other value is the moment Resume or
        /// Start was chosen, and the timed resume counts from it.
        /// </summary>
        private DateTime dateTime = DateTime.MaxValue;
        /// <summary>
        /// Milliseconds between the resume request and the actual UnPause and resume callback.
        /// </summary>
        private const int waitTimeToUnPause = 530;

        Game.ReturnToMenus returnToMenusCallBack;
        Game.PauseGame pauseGameCallBack;
        Game.RestartSong restartSongCallBack;
        Play.ResumeGame resumeGameCallBack;
        Game.SaveHighScore saveHighScoreCallBack;
        /// <summary>
        /// Makes saveHighScoreCallBack fire at most once per end screen, even though the check runs
        /// every frame.
        /// </summary>
        bool savedHighScore;
        Game1.ChangeSongVolume changeSongVolume;

        int longestNoteStreak;
        int currentNoteStreak;
        int songLength;
        int highScore;
        int notesHit;
        int notesThusFar;

        SpriteFont font;

        Texture2D texture;
        Rectangle textureArea;
        /// <summary>
        /// Row positions for the 8 end-screen lines and 9 pause-screen lines. Draw code indexes
        /// them by fixed position: title first, stats next, selectable options last.
        /// </summary>
        Vector2[] endGameVector = new Vector2[8];
        Vector2[] pausedGameVector = new Vector2[9];

        Texture2D pointer;
        Rectangle pointerArea;

        readonly Song currentSong;
        readonly Difficulty currentDifficulty;

        /// <summary>
        /// Stays null until the first passed or failed cue is picked. After that it is kept even
        /// when stopped, so the cue is never chosen or played twice.
        /// </summary>
        Cue songPassedOrFailedCue;

        bool GameIsOver;
        bool GameIsPaused;

        /// <summary>
        /// Selection wrapping compares against the first and last members, so new options must keep
        /// the contiguous order.
        /// </summary>
        enum EndGameOptions
        {
            RestartSong,
            EndGame
        }

        enum PauseOptions
        {
            ResumeGame,
            RestartSong,
            QuitGame
        }

        PauseOptions pauseOptions;
        EndGameOptions endGameOptions;

        /// <summary>
        /// InitializeGraphicArea must come first because both InitializeVectors calls read
        /// textureArea. Passing 8 fills the end-screen rows and 9 fills the pause rows.
        /// </summary>
        public Statistics(SpriteFont font, Rectangle boundries, int songLength, Texture2D texture, Texture2D pointer, Rectangle pointerArea, Game.ReturnToMenus returnToMenusCallBack,
            Game.RestartSong restartSong, Play.ResumeGame resumeGameCallBack, Game.SaveHighScore saveHighScoreCallBack, int highScore, Song currentSong, Difficulty currentDifficulty,
            Game1.ChangeSongVolume changeSongVolume, Game.PauseGame pauseGameCallBack)
        {
            this.font = font;

            this.songLength = songLength;

            this.texture = texture;

            this.pointer = pointer;
            this.pointerArea = pointerArea;

            this.returnToMenusCallBack = returnToMenusCallBack;
            this.restartSongCallBack = restartSong;
            this.resumeGameCallBack = resumeGameCallBack;

            this.highScore = highScore;

            this.saveHighScoreCallBack = saveHighScoreCallBack;

            this.currentSong = currentSong;
            this.currentDifficulty = currentDifficulty;

            this.changeSongVolume = changeSongVolume;
            this.pauseGameCallBack = pauseGameCallBack;

            InitializeGraphicArea(boundries, 0.5f, 0.75f);

            InitializeVectors(8, currentSong, currentDifficulty);
            InitializeVectors(9, currentSong, currentDifficulty);
        }
        #region Whole Game
        /// <summary>
        /// Game over takes priority over pause. When neither flag is set, nothing is drawn.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, int millisecond)
        {
            if (GameIsOver)
            {
                DrawGameOverScreen(spriteBatch, millisecond);
            }
            else if (GameIsPaused)
            {
                DrawPauseScreen(spriteBatch, millisecond);
            }
        }
        /// <summary>
        /// Start while playing only asks the owner to pause through pauseGameCallBack. GameIsPaused
        /// is set later, when Pause is called.
        /// </summary>
        public void Go(GamePadState oldPad1, GamePadState pad1, int millisecond)
        {
            if (!GameIsOver)
            {
                if (GameIsPaused)
                {
                    UpdatePauseScreen(oldPad1, pad1);
                    // Start restarts the resume timer from now. UpdatePauseScreen has already
                    // handled the menu for this frame.
                    if(ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.Start))
                    {
                        dateTime = DateTime.Now;
                        return;
                    }
                }
                else
                {
                    if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.Start))
                    {
                        pauseGameCallBack();
                    }
                }

            }
            else
            {
                UpdateGameOverScreen(oldPad1, pad1, millisecond);
            }
        }
        #endregion




        #region Game Over/Pause 
        /// <summary>
        /// Runs at the start of every pause-screen update. While a request is pending, the pause
        /// menu is hidden but still paused. Resetting the sentinel before calling back keeps the
        /// resume from firing again on later frames.
        /// </summary>
        private void CheckUnPauseWaitTime()
        {
            if (dateTime != DateTime.MaxValue)
            {
                // The whole elapsed time is compared, so a late update still resumes.
                if ((DateTime.Now - dateTime).TotalMilliseconds >= waitTimeToUnPause)
                {
                    dateTime = DateTime.MaxValue;
                    UnPause();
                    resumeGameCallBack();
                }
            }
        }
        /// <summary>
        /// Runs every frame after the game ends. It saves the score, moves the selection, then acts
        /// on A, in that order.
        /// </summary>
        private void UpdateGameOverScreen(GamePadState oldPad1, GamePadState pad1, int millisecond)
        {
            #region Check for New HighScore
            // Only a fully completed song can set a record. highScore itself is not changed here,
            // so the end screen keeps showing the new score beside the old one.
            if (GetSongCompletionPercentage(millisecond) == 100 && GetCurrentScore() > highScore && !savedHighScore)
            {
                saveHighScoreCallBack(GetCurrentScore());
                savedHighScore = true;
            }
            #endregion

            #region Slecect
            // Down moves toward EndGame and wraps back to RestartSong. Up below does the reverse.
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadDown) || Analog.PassedDown(pad1, oldPad1))
            {
                int currentEndGameOption = (int)endGameOptions;
                if (currentEndGameOption + 1 > (int)EndGameOptions.EndGame)
                {
                    endGameOptions = EndGameOptions.RestartSong;
                }
                else
                {
                    endGameOptions += 1;
                }
            }
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadUp) || Analog.PassedUP(pad1, oldPad1))
            {
                int currentEndGameOption = (int)endGameOptions;
                if (currentEndGameOption - 1 < (int)EndGameOptions.RestartSong)
                {
                    endGameOptions = EndGameOptions.EndGame;
                }
                else
                {
                    endGameOptions -= 1;
                }
            }
            #endregion

            #region Choose
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.A))
            {
                // Both choices restore full song volume and stop the passed or failed cue before
                // leaving the end screen.
                changeSongVolume(1.0f);

                switch (endGameOptions)
                {
                    case EndGameOptions.RestartSong:
                        StopSongPassedOrFailedCue();
                        restartSongCallBack(true);
                        break;
                    case EndGameOptions.EndGame:
                        StopSongPassedOrFailedCue();
                        returnToMenusCallBack();
                        break;
                    default:
                        break;
                }
            }
            #endregion
        }
        /// <summary>
        /// The timed-resume check comes first. A resume requested earlier can therefore complete
        /// even while the menu is still read this frame.
        /// </summary>
        private void UpdatePauseScreen(GamePadState oldPad1, GamePadState pad1)
        {
            CheckUnPauseWaitTime();
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadDown) || Analog.PassedDown(pad1, oldPad1))
            {
                int pauseOption = (int)pauseOptions;
                pauseOption += 1;
                // Moving down past QuitGame wraps to ResumeGame. Moving up below zero wraps to
                // QuitGame, so three presses return to the start.
                if (pauseOption > (int)PauseOptions.QuitGame)
                {
                    pauseOption = (int)PauseOptions.ResumeGame;
                }
                pauseOptions = (PauseOptions)pauseOption;
            }
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadUp) || Analog.PassedUP(pad1, oldPad1))
            {
                int pauseOption = (int)pauseOptions;
                pauseOption -= 1;
                if (pauseOption < 0)
                {
                    pauseOption = (int)PauseOptions.QuitGame;
                }
                pauseOptions = (PauseOptions)pauseOption;
            }
            // Start requests a resume whatever option is highlighted. It returns before the A
            // check, so pressing Start and A together only resumes.
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.Start))
            {
                dateTime = DateTime.Now;
                return;
            }
            // ResumeGame only starts the 530 ms wait. Restart and Quit act at once and then
            // restore full volume.
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.A))
            {
                switch (pauseOptions)
                {
                    case PauseOptions.ResumeGame:
                        dateTime = DateTime.Now;
                        break;
                    case PauseOptions.RestartSong:
                        restartSongCallBack(true);
                        changeSongVolume(1.0f);
                        break;
                    case PauseOptions.QuitGame:
                        returnToMenusCallBack();
                        changeSongVolume(1.0f);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Truncated share of counted notes that were hit, for example 3 of 4 gives 0.75 and then
        /// 75. With no notes counted yet, 0f/0 is NaN, and the guard turns a negative cast result
        /// into 0.
        /// </summary>
        private int GetNotesHitPercentage()
        {
            #region Percentage
            float percentage = (float)notesHit / notesThusFar;
            int percentHit = (int)(percentage * 100.0f);
            if (percentHit < 0)
            {
                return 0;
            }
            else
            {
                return percentHit;
            }
            #endregion
        }
        /// <summary>
        /// Grades the hit percentage on a letter scale, for example 75% gives "C". An unfinished
        /// song that has ended is always "F", whatever the hit rate.
        /// </summary>
        private string GetPerformance(int millisecond)
        {
            string scoreLetter = "";
            if (GetSongCompletionPercentage(millisecond) < 100 && GameIsOver)
            {
                return "F";
            }
            int percentageHit = GetNotesHitPercentage();
            if (percentageHit >= 98)
            {
                scoreLetter = "A+";
            }
            else if (percentageHit >= 94)
            {
                scoreLetter = "A";
            }
            else if (percentageHit >= 90)
            {
                scoreLetter = "A-";
            }
            else if (percentageHit >= 87)
            {
                scoreLetter = "B+";
            }
            else if (percentageHit >= 84)
            {
                scoreLetter = "B";
            }
            else if (percentageHit >= 80)
            {
                scoreLetter = "B-";
            }
            else if (percentageHit >= 77)
            {
                scoreLetter = "C+";
            }
            else if (percentageHit >= 74)
            {
                scoreLetter = "C";
            }
            else if (percentageHit >= 70)
            {
                scoreLetter = "C-";
            }
            else if (percentageHit >= 67)
            {
                scoreLetter = "D+";
            }
            else if (percentageHit >= 64)
            {
                scoreLetter = "D";
            }
            else
            {
                scoreLetter = "D-";
            }
            return scoreLetter;
        }
        /// <summary>
        /// Truncated share of songLength played, for example 30000 of 120000 ms gives 25. Positions
        /// from songLength up to just under 1.01 × songLength all give exactly 100, which the pass
        /// checks require.
        /// </summary>
        private int GetSongCompletionPercentage(int millisecond)
        {
            float percentage = ((float)millisecond / songLength);
            return (int)(percentage * 100);
        }
        /// <summary>
        /// A hit extends the current streak and raises the longest streak when it is passed. Both
        /// counters count the note.
        /// </summary>
        public void HitNote()
        {
            notesHit += 1;
            notesThusFar += 1;

            currentNoteStreak += 1;
            if (currentNoteStreak > longestNoteStreak)
            {
                longestNoteStreak = currentNoteStreak;
            }
        }
        /// <summary>
        /// A miss counts toward the total but not toward hits, and it resets the current streak
        /// while keeping the longest.
        /// </summary>
        public void MissedNote()
        {
            notesThusFar += 1;

            currentNoteStreak = 0;
        }
        /// <summary>
        /// Returns the selection to ResumeGame, so the next pause opens with it highlighted.
        /// </summary>
        private void UnPause()
        {
            GameIsPaused = false;
            pauseOptions = PauseOptions.ResumeGame;
        }
        /// <summary>
        /// Stops any passed or failed cue still playing. The kept reference means that cue will not
        /// start again.
        /// </summary>
        public void Pause()
        {
            GameIsPaused = true;
            StopSongPassedOrFailedCue();
        }
        /// <summary>
        /// GameIsOver must be set before the cue check, because the failed branch there requires
        /// it.
        /// </summary>
        public void GameIsNowOver(int millisecond)
        {
            GameIsOver = true;
            CheckSongPassedOrFailedCue(millisecond);
        }
        #endregion




        #region Draw
        /// <summary>
        /// Nothing is drawn while a resume is pending, so the menu disappears as soon as Resume or
        /// Start is chosen.
        /// </summary>
        private void DrawPauseScreen(SpriteBatch spriteBatch, int millisecond)
        {
            if (dateTime == DateTime.MaxValue)
            {
                spriteBatch.Draw(texture, textureArea, new Color(44, 44, 44));

                #region Draw Text
                spriteBatch.DrawString(font, GetSongNameAndDifficulty(), pausedGameVector[0], Color.SpringGreen);
                spriteBatch.DrawString(font, "Notes Hit: " + notesHit, pausedGameVector[1], Color.SpringGreen);
                spriteBatch.DrawString(font, "Notes Hit Percent: " + GetNotesHitPercentage() + " %", pausedGameVector[2], Color.SpringGreen);
                spriteBatch.DrawString(font, "Longest Note Streak: " + longestNoteStreak, pausedGameVector[3], Color.SpringGreen);
                spriteBatch.DrawString(font, "High Score: " + highScore, pausedGameVector[4], Color.SpringGreen);

                spriteBatch.DrawString(font, "Song Complete: " + GetSongCompletionPercentage(millisecond) + " %", pausedGameVector[5], Color.SpringGreen);
                spriteBatch.DrawString(font, "Resume Game", pausedGameVector[6], Color.SpringGreen);
                spriteBatch.DrawString(font, "Restart Song", pausedGameVector[7], Color.SpringGreen);
                spriteBatch.DrawString(font, "Quit Song", pausedGameVector[8], Color.SpringGreen);
                #endregion

                #region Draw Pointer
                // The pointer is drawn one pointer-width to the left of the selected option's
                // text. pointerArea is moved in place and is shared with the end screen.
                int x = 0;
                int y = 0;
                switch (pauseOptions)
                {
                    case PauseOptions.ResumeGame:
                        x = (int)pausedGameVector[6].X - pointerArea.Width;
                        y = (int)pausedGameVector[6].Y;
                        break;
                    case PauseOptions.RestartSong:
                        x = (int)pausedGameVector[7].X - pointerArea.Width;
                        y = (int)pausedGameVector[7].Y;
                        break;
                    case PauseOptions.QuitGame:
                        x = (int)pausedGameVector[8].X - pointerArea.Width;
                        y = (int)pausedGameVector[8].Y;
                        break;
                    default:
                        break;
                }
                pointerArea.X = x;
                pointerArea.Y = y;
                spriteBatch.Draw(pointer, pointerArea, Color.White);
                #endregion
            }
        }
        /// <summary>
        /// Rows 4 and 5 depend on the outcome. A completed song shows either the new and old high
        /// score or the high score and this score, and an unfinished one shows the high score and
        /// how much was played.
        /// </summary>
        private void DrawGameOverScreen(SpriteBatch spriteBatch, int millisecond)
        {
            spriteBatch.Draw(texture, textureArea, new Color(44, 44, 44));

            #region Draw Text
            int songPercent = GetSongCompletionPercentage(millisecond);
            spriteBatch.DrawString(font, GetSongNameAndDifficulty(), endGameVector[0], Color.SpringGreen);
            spriteBatch.DrawString(font, "Performance: " + GetPerformance(millisecond), endGameVector[1], Color.SpringGreen);
            spriteBatch.DrawString(font, "Notes Hit: " + GetNotesHitPercentage() + "%", endGameVector[2], Color.SpringGreen);
            spriteBatch.DrawString(font, "Longest Note Streak: " + longestNoteStreak, endGameVector[3], Color.SpringGreen);
            if (songPercent == 100)
            {
                if (GetCurrentScore() > highScore)
                {
                    spriteBatch.DrawString(font, "<-New High Score->: " + GetCurrentScore(), endGameVector[4], Color.SpringGreen);
                    spriteBatch.DrawString(font, "<-Old High Score->: " + highScore, endGameVector[5], Color.SpringGreen);
                }
                else
                {
                    spriteBatch.DrawString(font, "High Score: " + highScore, endGameVector[4], Color.SpringGreen);
                    spriteBatch.DrawString(font, "Score: " + GetCurrentScore(), endGameVector[5], Color.SpringGreen);
                }
            }
            else
            {
                spriteBatch.DrawString(font, "High Score: " + highScore, endGameVector[4], Color.SpringGreen);
                spriteBatch.DrawString(font, "Song Complete: " + GetSongCompletionPercentage(millisecond) + "%", endGameVector[5], Color.SpringGreen);
            }

            spriteBatch.DrawString(font, "Restart Song", endGameVector[6], Color.SpringGreen);
            spriteBatch.DrawString(font, "End Song", endGameVector[7], Color.SpringGreen);
            #endregion

            #region Draw Pointer
            int x = 0;
            int y = 0;
            switch (endGameOptions)
            {
                case EndGameOptions.RestartSong:
                    x = (int)endGameVector[6].X - pointerArea.Width;
                    y = (int)endGameVector[6].Y;
                    break;
                case EndGameOptions.EndGame:
                    x = (int)endGameVector[7].X - pointerArea.Width;
                    y = (int)endGameVector[7].Y;
                    break;
                default:
                    break;
            }
            pointerArea.X = x;
            pointerArea.Y = y;
            spriteBatch.Draw(pointer, pointerArea, Color.White);
            #endregion
        }
        /// <summary>
        /// Score.increaseInterval points per hit note, the same step Score.Increase uses, so the
        /// two totals agree.
        /// </summary>
        private int GetCurrentScore()
        {
            return notesHit * Score.increaseInterval;
        }
        /// <summary>
        /// Two songs get spaced titles. Any other song prints its enum name followed by the
        /// difficulty.
        /// </summary>
        private string GetSongNameAndDifficulty()
        {
            string name = "";
            if (currentSong == Song.BreakingDown)
            {
                name = "Breaking Down: " + currentDifficulty;
            }
            else if (currentSong == Song.StuckInTime)
            {
                name = "Stuck In Time: " + currentDifficulty;
            }
            else
            {
                name = currentSong + ": " + currentDifficulty;
            }
            return name;
        }
        #region Fonts
        /// <summary>
        /// Row spacing comes from the height of the measured title. That title uses the song's enum
        /// name, so its width can differ from the drawn one for the two renamed songs.
        /// </summary>
        private void InitializeVectors(int numberOfEntries, Song currentSong, Difficulty currentDifficulty)
        {
            Vector2 size = font.MeasureString(currentSong + ": " + currentDifficulty);

            #region Xs

            // The title row is centred horizontally in the panel using half the measured width.
            int stringOffset = (int)(textureArea.Width / 2f + 0.5f);
            int sizeOffset = (int)(size.X / 2f + 0.5f);

            int x = (textureArea.X + stringOffset) - sizeOffset;


            #endregion

            #region Y
            
            int heightOfStrings = (int)size.Y * numberOfEntries;
            int remainingHeight = textureArea.Height - heightOfStrings;

            // Leftover height is split into numberOfEntries + 1 equal gaps. A 540 px panel with 8
            // rows of 30 px leaves 300, giving gaps of 33 and a row step of 63.
            int gapInheight = (int)(remainingHeight / (numberOfEntries + 1.0f) + 0.5f);

            int y = textureArea.Top + gapInheight;
            #endregion

            // Any count other than 8 lays out the pause rows.
            if (numberOfEntries == 8)
            {
                #region Entries
                endGameVector[0] = new Vector2(x, y);

                x = textureArea.X + 10;
                // Fills stat rows 1 to 5 at the panel's left edge plus 10. Rows 6 and 7, the
                // options, line up under the title instead.
                for (int i = 1; i < endGameVector.Length - 2; i++)
                {
                    y = (int)endGameVector[i - 1].Y + (int)size.Y + gapInheight;

                    endGameVector[i] = new Vector2(x, y);
                }
                #endregion

                #region Selections
                x = (int)endGameVector[0].X;
                y = (int)endGameVector[5].Y + (int)size.Y + gapInheight;

                endGameVector[6] = new Vector2(x, y);

                y = (int)endGameVector[6].Y + (int)size.Y + gapInheight;

                endGameVector[7] = new Vector2(x, y);
                #endregion

            }
            else
            {
                #region Entries

                pausedGameVector[0] = new Vector2(x, y);

                x = textureArea.Left + 10;
                // Stat rows 1 to 5 go on the left. The loop below puts the three options in rows 6
                // to 8 at the title's x.
                for (int i = 1; i < pausedGameVector.Length - 3; i++)
                {
                    y = (int)pausedGameVector[i - 1].Y + (int)size.Y + gapInheight;

                    pausedGameVector[i] = new Vector2(x, y);
                }
                #endregion

                #region Selections
                x = (int)pausedGameVector[0].X;
                for (int i = pausedGameVector.Length - 3; i < pausedGameVector.Length; i++)
                {
                    y = (int)pausedGameVector[i - 1].Y + (int)size.Y + gapInheight;

                    pausedGameVector[i] = new Vector2(x, y);
                }

                #endregion
            }
        }
        #endregion
        /// <summary>
        /// The centre comes from Width and Height alone, so the panel is centred as if boundries
        /// began at the origin. For 1280×720 at 0.5 and 0.75, that gives (320, 90, 640, 540).
        /// </summary>
        private void InitializeGraphicArea(Rectangle boundries, float percentWidth, float percentHeight)
        {
            int width = (int)((boundries.Width * percentWidth) + 0.5f);
            int height = (int)((boundries.Height * percentHeight) + 0.5f);

            int xCenter = (int)((boundries.Width / 2.0f) + 0.5f);
            int yCenter = (int)((boundries.Height / 2.0f) + 0.5f);


            int halfWidth = (int)((width / 2.0f) + 0.5f);
            int halfHeight = (int)((height / 2.0f) + 0.5f);

            int x = xCenter - halfWidth;
            int y = yCenter - halfHeight;

            textureArea = new Rectangle(x, y, width, height);
        }
        #endregion
        /// <summary>
        /// The null check means a cue is chosen at most once. A completed song gets the passed
        /// clip, and an ended unfinished one gets the failed clip.
        /// </summary>
        private void CheckSongPassedOrFailedCue(int millisecond)
        {
            int songComplete = GetSongCompletionPercentage(millisecond);
            if (songComplete == 100 && songPassedOrFailedCue == null)
            {
                songPassedOrFailedCue = Game1.GetUnrealSongCue(UnrealSong.SongPassedClip);
                songPassedOrFailedCue.Play();
            }
            else if (GameIsOver && songComplete != 100 && songPassedOrFailedCue == null)
            {
                songPassedOrFailedCue = Game1.GetUnrealSongCue(UnrealSong.SongFailedClip);
                songPassedOrFailedCue.Play();
            }
        }
        /// <summary>
        /// Stops immediately but keeps the reference, so CheckSongPassedOrFailedCue cannot start a
        /// new cue afterwards.
        /// </summary>
        public void StopSongPassedOrFailedCue()
        {
            if (songPassedOrFailedCue != null)
                if (songPassedOrFailedCue.IsPlaying)
                    songPassedOrFailedCue.Stop(AudioStopOptions.Immediate);
        }
    }
}
