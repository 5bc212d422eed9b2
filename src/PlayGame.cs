/*
 * Implements two gamepad-driven menus that read and change the shared song and difficulty on game.
 * PlayGame shows a high score line and three rows (song, difficulty, play), cycles the song or
 * difficulty on A, starts a game from the play row, and keeps a short preview clip playing while
 * the song row is selected. PlaySongs reuses its layout and exit machinery but replaces the rows
 * with a song row and a play/pause row, and acts as a music player that rolls over to the next
 * song when one ends. Both leave through GoThroughExit to the Exit menu. FontHolder just bundles
 * three fonts.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Distortion_King
{
    /// <summary>
    /// Menu for choosing song and difficulty before a game. currrentSelection indexes the three
    /// rows and drives both the pointer position and what A does, while row positions are computed
    /// once in the constructor.
    /// </summary>
    public class PlayGame : Menu, Distortion_King.IHasGoThroughExit
    {
        private const PlayGame.Selection DefaultSelection = PlayGame.Selection.SongSelect;
        private const Difficulty DefaultDifficulty = Difficulty.Easy;

        /// <summary>
        /// Maps each row label to its top-left draw position. PlaySongs clears and refills it with
        /// its own keys, so lookups of "Play Game" or "Difficulty: " are valid only in a PlayGame
        /// itself.
        /// </summary>
        protected Dictionary<string, Vector2> drawSelections = new Dictionary<string,Vector2>();

        private PlayGame.Selection currrentSelection;

        protected SpriteFont selectionsFont;

        protected Texture2D pointer;

        protected Rectangle pointerArea;

        /// <summary>
        /// Menu that GoThroughExit switches to when B is pressed.
        /// </summary>
        protected Menu Exit;

        /// <summary>
        /// Position of the high score line just under the title; PopulateDictionary stacks the rows
        /// below it, so it must be set first.
        /// </summary>
        private Vector2 highScoreVector;

        /// <summary>
        /// Starts as the full song cue and is swapped for the short preview clip the first time
        /// CheckClipCue starts playback.
        /// </summary>
        private Cue clipCue;

        /// <summary>
        /// In trial mode only the song whose enum value is 0 can be played; any later song counts
        /// as locked, which greys it out when drawn and blocks starting a game or playback.
        /// </summary>
        protected bool ICanPlaySong(bool PlayGame)
        {
            if (Game1.IsTrial)
            {
                if ((int)game.currentSong > 0)
                { 
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Order matters here: SetHighScoreVector must run before PopulateDictionary, which reads
        /// highScoreVector.Y, and SetPointerArea must run after it because it reads the "Play Game"
        /// position. PopulateDictionary is virtual, so for a PlaySongs the override runs at this
        /// point, before the subclass constructor body.
        /// </summary>
        public PlayGame(string menuName, Vector2 menuNameLocation, Game game, SpriteFont menuFont, SpriteFont selectionsFont,
            Texture2D pointer, Rectangle pointerArea, Menu Exit, ChangeColor changeColor, 
            Game.DrawControlButtons drawControlButtons, Texture2D backGroundTexture, Texture2D DKFontTexture)
            : base(menuName, menuNameLocation, game, menuFont, changeColor, drawControlButtons, backGroundTexture, DKFontTexture)
        {
            this.selectionsFont = selectionsFont;
            this.pointer = pointer;
            this.Exit = Exit;
            
            SetHighScoreVector();

            PopulateDictionary();

            SetPointerArea(pointerArea);

            clipCue = Game1.GetSongCue(game.currentSong);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            DrawDistortionKingText(spriteBatch);

            //Player Select Menu
            spriteBatch.DrawString(menuFont, Name, menuNameLocation, textColor);

            // PlaySongs draws its own rows and pointer, so the PlayGame rows, high score and
            // pointer are skipped for it while the title and control prompts still draw.
            if ((this is PlaySongs) == false)
            {
                DrawHighScore(spriteBatch);

                DrawSongSelection(spriteBatch);

                DrawCurrentDifficulty(spriteBatch);

                DrawPlayGame(spriteBatch);

                //Pointer
                DrawPointer(spriteBatch);
            }

            drawControlButtons(spriteBatch);
        }

        /// <summary>
        /// Acts on at most one press per call, since the else-if chain gives A priority over down,
        /// up and B. CheckClipCue runs first, so a selection change made in this call affects the
        /// preview only on the next call.
        /// </summary>
        public override void Go(GamePadState oldPad1, GamePadState pad1)
        {
            CheckClipCue();

            //A
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.A))
            {
                switch (currrentSelection)
                {
                    case Selection.PlayGame:
                        if (ICanPlaySong(true))
                            game.CreateNewGame(true);
                        break;
                    case Selection.SongSelect:
                        // Songs cycle through enum values 0 to 4 and wrap: a press at 4 returns to
                        // 0.
                        int nextSong = (int)game.currentSong;
                        nextSong += 1;
                        if (nextSong > 4)
                            nextSong = 0;
                        game.ChangeCurrentSong((Song)nextSong);
                        // The highest possible score is recomputed after the song or difficulty
                        // changes, so the high score line shows the new target.
                        game.UpdateHighestPossibleScore();
                        // Stopping the old preview first lets CheckClipCue see a non-playing cue
                        // and start the clip for the newly chosen song.
                        clipCue.Stop(AudioStopOptions.Immediate);
                        CheckClipCue();
                        break;
                    case Selection.DifficultySelect:
                        // Difficulty cycles through 0, 1 and 2, then wraps back to 0.
                        int nextDifficulty = (int)game.currentDifficulty;
                        nextDifficulty += 1;
                        if (nextDifficulty > 2)
                            nextDifficulty = 0;
                        game.currentDifficulty = (Difficulty)nextDifficulty;
                        game.UpdateHighestPossibleScore();
                        break;
                    default:
                        break;
                }
            }

            //d-pad down
            else if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadDown) || Analog.PassedDown(pad1, oldPad1))
            {
                // Up and down share ChangeSelection, which reads the current pad state to tell the
                // direction.
                ChangeSelection(pad1);
            }

            //d-pad up
            else if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadUp) || Analog.PassedUP(pad1, oldPad1))
            {
                ChangeSelection(pad1);
            }

            //B
            else if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.B))
            {
                GoThroughExit();
            }
        }

        /// <summary>
        /// Each restart fetches a fresh cue from GetCurrentClipSong rather than replaying the old
        /// one, so the clip matches game.currentSong.
        /// </summary>
        private void CheckClipCue()
        {
            // The preview plays only while the song row is selected.
            if (this.currrentSelection == Selection.SongSelect)
            {
                if (!clipCue.IsPlaying)
                {
                    clipCue = GetCurrentClipSong();
                    clipCue.Play();
                }
            }
            else
            {
                if (clipCue.IsPlaying)
                    clipCue.Stop(AudioStopOptions.Immediate);
            }
        }

        /// <summary>
        /// Picks the preview clip for the current song; Viper and any value not listed fall to the
        /// default branch.
        /// </summary>
        private Cue GetCurrentClipSong()
        {
            Cue song;
            switch (game.currentSong)
            {
                case Song.Atonement:
                    song = Game1.GetUnrealSongCue(UnrealSong.AtonementClip);
                    break;
                case Song.BreakingDown:
                    song = Game1.GetUnrealSongCue(UnrealSong.BreakingDownClip);
                    break;
                case Song.Revenge:
                    song = Game1.GetUnrealSongCue(UnrealSong.RevengeClip);
                    break;
                case Song.StuckInTime:
                    song = Game1.GetUnrealSongCue(UnrealSong.StuckInTimeClip);
                    break;
                default:
                    song = Game1.GetUnrealSongCue(UnrealSong.ViperClip);
                    break;
            }
            return song;
        }

        private void DrawPointer(SpriteBatch spriteBatch)
        {
            Rectangle areaToDrawPointer = GetPointerVector();

            spriteBatch.Draw(pointer, areaToDrawPointer, Color.White);
        }

        /// <summary>
        /// The arrows mark the play row as selected, while the other rows show selection only
        /// through the pointer.
        /// </summary>
        private void DrawPlayGame(SpriteBatch spriteBatch)
        {
            string playGame = "";
            if (currrentSelection == Selection.PlayGame)
                playGame = "<-Play Game->";
            else
                playGame = "Play Game";
            spriteBatch.DrawString(selectionsFont, playGame, drawSelections["Play Game"], Color.Firebrick);
        }

        /// <summary>
        /// A locked song keeps its name but gets a "&lt;-Locked-&gt;" suffix and grey text.
        /// </summary>
        private void DrawSongSelection(SpriteBatch spriteBatch)
        {
            Vector2 songVector = drawSelections["Song: "];
            string text = "Song: " + RightSongName();
            if (ICanPlaySong(true))
                spriteBatch.DrawString(selectionsFont, text, songVector, Color.Firebrick);
            else
                spriteBatch.DrawString(selectionsFont, text + "<-Locked->", songVector, Color.DarkGray);
        }

        private void DrawCurrentDifficulty(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(selectionsFont, "Difficulty: " + GetDifficultyName(), drawSelections["Difficulty: "], Color.Firebrick);
        }

        /// <summary>
        /// Shows the player's score against the maximum for the current song and difficulty,
        /// replacing the maximum with "(PERFECT)" when the two are equal.
        /// </summary>
        private void DrawHighScore(SpriteBatch spriteBatch)
        {
            if (game.GetPlayerHighScore() != game.HighestPossibleScore)
                spriteBatch.DrawString(selectionsFont, "<High Score> " + game.GetPlayerHighScore() + " Out Of " + game.HighestPossibleScore, highScoreVector, Color.Firebrick);
            else
                spriteBatch.DrawString(selectionsFont, "<High Score> " + game.GetPlayerHighScore() + " (PERFECT)", highScoreVector, Color.Firebrick);
        }

        /// <summary>
        /// Draw code reads only the width and height of pointerArea, since GetPointerVector
        /// recomputes X and Y each frame. PlaySongs is skipped because its dictionary has no "Play
        /// Game" key and the lookup would throw; PlaySongs assigns pointerArea itself.
        /// </summary>
        private void SetPointerArea(Rectangle pArea)
        {
            int topCornerX = 0;

            if ((this is PlaySongs) == false)
            {
                topCornerX = (int)drawSelections["Play Game"].X;

                topCornerX -= pArea.Width;

                this.pointerArea = new Rectangle(topCornerX, 0, pArea.Width, pArea.Height);
            }
        }

        /// <summary>
        /// Called for both up and down, with the direction taken from pad1: d-pad up held or the
        /// left stick tilted up moves up, and anything else moves down. Rows wrap, so going up from
        /// SongSelect (0) gives -1, which becomes PlayGame (2).
        /// </summary>
        private void ChangeSelection(GamePadState pad1)
        {
            int selection = (int)currrentSelection;
            if (pad1.DPad.Up == ButtonState.Pressed || pad1.ThumbSticks.Left.Y > 0)
            {
                selection = ((int)currrentSelection) - 1;
                if (selection < 0)
                    selection = 2;
            }
            else
            {
                selection = ((int)currrentSelection) + 1;
                if (selection > 2)
                    selection = 0;
            }
            currrentSelection = (Selection)selection;
        }

        /// <summary>
        /// Public entry to the protected virtual GoThroughExit, so on a PlaySongs instance the
        /// override runs.
        /// </summary>
        public void IGoThroughExit()
        {
            GoThroughExit();
        }

        private void SetHighScoreVector()        
        {
            Vector2 sizeOfLine = menuFont.MeasureString(Name);
            
            float yLocation = sizeOfLine.Y + menuNameLocation.Y + 5;

            highScoreVector = new Vector2(menuNameLocation.X, yLocation);
        }

        /// <summary>
        /// Places the pointer immediately left of the selected row: with a row at X 100 and a
        /// pointer 40 wide, it is drawn from X 60 at the row's Y.
        /// </summary>
        private Rectangle GetPointerVector()
        {
            int desiredY = 0;
            int desiredX = (int)menuNameLocation.X;

            switch (currrentSelection)
            {
                case Selection.PlayGame:
                    desiredY = (int)drawSelections["Play Game"].Y;
                    desiredX = (int)drawSelections["Play Game"].X;
                    break;
                case Selection.DifficultySelect:
                    desiredY = (int)drawSelections["Difficulty: "].Y;
                    break;
                default:
                    desiredY = (int)drawSelections["Song: "].Y;
                    break;
            }

            desiredX -= pointerArea.Width;

            return new Rectangle(desiredX, desiredY, pointerArea.Width, pointerArea.Height);
        }

        /// <summary>
        /// Stacks the three rows under the high score line, each one selections-font line height
        /// plus 5 pixels apart. With the high score at Y 80 and a line height of 30, the rows land
        /// at Y 115, 150 and 185.
        /// </summary>
        protected virtual void PopulateDictionary()
        {
            Vector2 sizeOfLine = selectionsFont.MeasureString("Song: ");
            
            float yLocation = highScoreVector.Y + sizeOfLine.Y + 5;

            drawSelections.Add("Song: ", new Vector2(menuNameLocation.X, yLocation));

            yLocation += sizeOfLine.Y + 5;
            drawSelections.Add("Difficulty: ", new Vector2(menuNameLocation.X, yLocation));

            yLocation += sizeOfLine.Y + 5;
            drawSelections.Add("Play Game", new Vector2(menuNameLocation.X, yLocation));
                      
        }

        /// <summary>
        /// Order matters: ChangeSelection wraps between 0 and 2.
        /// </summary>
        private enum Selection { SongSelect, DifficultySelect, PlayGame };

        /// <summary>
        /// Resets difficulty, the selected row and the song before leaving, so the next visit
        /// starts from Easy on the song row, then stops the preview clip.
        /// </summary>
        protected virtual void GoThroughExit()
        {
            game.currentDifficulty = Difficulty.Easy;
            currrentSelection = Selection.SongSelect;
            game.ResetSong();
            game.UpdateHighestPossibleScore();
            game.ChangeMenu(this.Exit);
            clipCue.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Hard and any other value fall to the default branch.
        /// </summary>
        private string GetDifficultyName()
        {
            string difficultyString = "";
            switch (game.currentDifficulty)
            {
                case Difficulty.Easy:
                    difficultyString = "Easy (^_^)";
                    break;
                case Difficulty.Medium:
                    difficultyString = "Medium (o_O)";
                    break;
                default:
                    difficultyString = "Hard (>_<)";
                    break;
            }

            return difficultyString;
        }

        /// <summary>
        /// Two song names get spaces added, and every other song uses its enum name unchanged;
        /// PlaySongs also uses this for its song row.
        /// </summary>
        protected string RightSongName()
        {
            string songName = "";
            switch (game.currentSong)
            {
                case Song.BreakingDown:
                    songName = "Breaking Down";
                    break;
                case Song.StuckInTime:
                    songName = "Stuck In Time";
                    break;
                default:
                    break;
            }

            if (songName == "")
            {
                songName = game.currentSong.ToString();
            }

            return songName;
        }
    }

    /// <summary>
    /// Music-player menu with two rows, song and play/pause. currentCue holds the full song rather
    /// than a preview clip, and playing records whether playback should go on, which CheckRollOver
    /// uses to move to the next song when one ends.
    /// </summary>
    public class PlaySongs : PlayGame
    {
        private bool playing;

        private Cue currentCue;

        /// <summary>
        /// Which of the two rows holds the pointer; with only two rows, up and down both just
        /// toggle it.
        /// </summary>
        private bool onSongSelect = true;

        public PlaySongs(string menuName, Vector2 menuNameLocation, Game game, SpriteFont menuFont, SpriteFont selectionsFont,
            Texture2D pointer, Rectangle pointerArea, Menu Exit, ChangeColor changeColor,
            Game.DrawControlButtons drawControlButtons, Texture2D menuBackGroundTexture, Texture2D DKFontTexture)
            : base(menuName, menuNameLocation, game, menuFont, selectionsFont, pointer, pointerArea, Exit, changeColor, drawControlButtons, menuBackGroundTexture, DKFontTexture)
        {
            currentCue = Game1.GetSongCue(game.currentSong);

            // The base constructor already ran this class's PopulateDictionary, so clearing first
            // keeps Dictionary.Add from throwing on duplicate keys during the second fill.
            drawSelections.Clear();
            PopulateDictionary();
            // Set here because the base SetPointerArea skips PlaySongs; Draw uses only its width
            // and height.
            this.pointerArea = pointerArea;
        }

        /// <summary>
        /// CheckRollOver runs before input, so a finished song is advanced before any press is
        /// handled. Each branch returns, so at most one press is acted on per call.
        /// </summary>
        public override void Go(GamePadState oldPad1, GamePadState pad1)
        {
            CheckRollOver();

            //B
            if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.B))
            {
                GoThroughExit();
                return;
            }

            //d-pad down
            else if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadDown) || Analog.PassedDown(pad1, oldPad1))
            {
                OnSongSelectChange();
                return;
            }

            //d-pad up
            else if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.DPadUp) || Analog.PassedUP(pad1, oldPad1))
            {
                OnSongSelectChange();
                return;
            }

            //A button
            else if (ButtonTest.ControllerPassed(oldPad1, pad1, Buttons.A))
            {
                // On the song row A advances the song. Playback carries on with the new song only
                // when it was already playing and the song is unlocked, while a locked song stops
                // playback and clears playing.
                if (onSongSelect)
                {
                    this.currentCue.Stop(AudioStopOptions.Immediate);
                    //change song
                    int nextSong = (int)game.currentSong;
                    nextSong++;
                    if (nextSong > 4)
                        nextSong = 0;
                    game.ChangeCurrentSong((Song)nextSong);
                    this.currentCue = Game1.GetSongCue(game.currentSong);
                    if (playing && ICanPlaySong(false))
                        currentCue.Play();
                    else if (playing && !ICanPlaySong(false))
                    {
                        this.currentCue.Stop(AudioStopOptions.Immediate);
                        this.playing = false;
                        this.currentCue = Game1.GetSongCue(game.currentSong);
                    }
                    
                }
                else //play pause
                {
                    // On a locked song the play/pause press does nothing.
                    if (!ICanPlaySong(false))
                        return;

                    // If the song ended while playing, the song index moves on before the toggle
                    // below.
                    if (currentCue.IsStopped && playing)
                    {
                        int nextSong = (int)game.currentSong;
                        nextSong += 1;
                        if (nextSong > 4)
                            nextSong = 0;
                        game.ChangeCurrentSong((Song)nextSong);
                    }

                    // Toggles playback: a cue that is not playing is started, a paused cue is
                    // resumed, and a running cue is paused. The paused check is reached only when
                    // IsPlaying is true.
                    if(!currentCue.IsPlaying)
                    {
                        currentCue.Play();
                        playing = true;
                    }
                    else
                    {
                        if(currentCue.IsPaused)
                        {
                            currentCue.Resume();
                            playing = true;
                        }
                        else
                        {
                            playing = false;
                            currentCue.Pause();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base Draw skips its rows for PlaySongs, so this draws the two rows and puts the
        /// pointer beside the song row or the play/pause row according to onSongSelect.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            DrawDistortionKingText(spriteBatch);

            //Play Songs
            spriteBatch.DrawString(menuFont, Name, menuNameLocation, textColor);

            Vector2 pointerVector = new Vector2(0,0);

            // Dictionary order does not matter here because each entry carries its own position,
            // and the pointer position is taken from whichever entry matches onSongSelect.
            foreach (KeyValuePair<string, Vector2> vectors in drawSelections)
            {
                if (vectors.Key == "Song: ")
                {
                    if (onSongSelect)
                        pointerVector = vectors.Value;

                    string text = vectors.Key + this.RightSongName();
                    if (ICanPlaySong(true))
                        spriteBatch.DrawString(selectionsFont, text, vectors.Value, Color.Firebrick);
                    else
                        spriteBatch.DrawString(selectionsFont, text + "<-Locked->", vectors.Value, Color.DarkGray);
                }
                else
                {
                    if (!onSongSelect)
                        pointerVector = vectors.Value;
                    spriteBatch.DrawString(selectionsFont, vectors.Key, vectors.Value, Color.Firebrick);
                }
            }

            //Pointer
            pointerVector.X = (pointerVector.X - pointerArea.Width);
            // The pointer sits left of the chosen row by its own width, as in PlayGame.
            spriteBatch.Draw(pointer, new Rectangle((int)pointerVector.X, (int)pointerVector.Y, pointerArea.Width, pointerArea.Height), Color.White);

            drawControlButtons(spriteBatch);
        }

        private void OnSongSelectChange()
        {
            if (onSongSelect)
                onSongSelect = false;
            else
                onSongSelect = true;
        }

        /// <summary>
        /// When a song has finished while playing is set, this moves to the next song and starts it
        /// if it is unlocked. If it is locked, no new cue is fetched, so the old cue stays stopped
        /// and each later call advances one more song, wrapping past 4 to 0, until an unlocked one
        /// plays; in trial mode that is song 0.
        /// </summary>
        private void CheckRollOver()
        {
            if (this.playing && currentCue.IsStopped)
            {
                int nextSong = (int)game.currentSong;
                nextSong++;
                if (nextSong > 4)
                    nextSong = 0;
                game.ChangeCurrentSong((Song)nextSong);
                if (ICanPlaySong(false))
                {
                    currentCue = Game1.GetSongCue(game.currentSong);
                    currentCue.Play();
                }
            }
        }

        /// <summary>
        /// Stops playback and resets the song before leaving, then fetches a fresh cue for the
        /// reset song so the stopped cue is not reused on the next visit. Unlike the base version
        /// it leaves difficulty unchanged.
        /// </summary>
        protected override void GoThroughExit()
        {
            this.playing = false;
            this.currentCue.Stop(AudioStopOptions.Immediate);
            game.ResetSong();
            game.ChangeMenu(this.Exit);
            this.currentCue = Game1.GetSongCue(game.currentSong);
        }

        /// <summary>
        /// Places the song row 5 pixels below the title, since no high score line is drawn here,
        /// and the play/pause row one selections-font line plus 5 pixels below that. It also runs
        /// inside the base constructor, where selectionsFont has already been assigned before the
        /// call.
        /// </summary>
        protected override void PopulateDictionary()
        {
            Vector2 songNameVector = menuFont.MeasureString(Name);
            float yLocation = menuNameLocation.Y + songNameVector.Y + 5;

            drawSelections.Add("Song: ", new Vector2(menuNameLocation.X, yLocation));

            Vector2 sizeOfLine = selectionsFont.MeasureString("Song: ");
            yLocation += sizeOfLine.Y + 5;

            drawSelections.Add("Play/Pause", new Vector2(menuNameLocation.X, yLocation));
        }
    }

    /// <summary>
    /// Holds SpriteFonts so they can be loaded swiftly the first go through of playing
    /// the game. Also keeps the same datatype for passing in game stuff.
    /// </summary>
    public class FontHolder
    {
        public SpriteFont MenuFont { get; private set; }
        public SpriteFont SelectionsFont { get; private set; }
        public SpriteFont ScoreFont { get; private set; }

        /// <summary>
        /// The properties are set only here, so a holder's fonts cannot change after construction.
        /// </summary>
        public FontHolder(SpriteFont MenuFont, SpriteFont SelectionsFont, SpriteFont ScoreFont)
        {
            this.MenuFont = MenuFont;
            this.SelectionsFont = SelectionsFont;
            this.ScoreFont = ScoreFont;
        }
    }
}
