/*
 * Drives the whole game through a GameSession, with one test for each job from the splash screen
 * onward. Each test signs in with a controller type and then feeds button presses or dialog
 * answers. It steps frames or runs for set times, then checks Game1's static presence and
 * controller, the session's output text, the files in its high-score folder, and private fields
 * read by name through GameSession.Field. Every session sits in a using block, so it is disposed
 * even when an assertion fails. Two sessions built on one storage path carry a saved score from
 * one start to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Distortion_King.Tests
{
    /// <summary>
    /// One test for each job the game offers, from its start.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Start_ShowsTheSplashThenPressStart()
        {
            using (GameSession session = new GameSession())
            {
                // The 6.2-second run takes the game past the splash, so this Start opens the
                // controller prompt; RuleTests shows that a Start at 0.5 seconds only skips the
                // splash.
                session.RunFor(6.2);
                session.Press(Buttons.Start);

                // RunUntil returns whether its condition came true, so wrapping it in Assert.True
                // fails the test when the guide never shows.
                Assert.True(session.RunUntil(() => Guide.IsVisible));
                Assert.Contains("What type of controller are you going to use today?", session.Output);
            }
        }

        [Fact]
        public void SignIn_AsStandardPad_ReachesTheMainMenuAndMakesTheHighScoreFiles()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.StandardXbox360);
                session.Frame();

                // The output names the button mapping for the chosen pad, which also checks that
                // StandardXbox360 was taken up.
                Assert.Contains("the Orange Button is equal to Left Bumper", session.Output);
                Assert.Equal(ControllerType.StandardXbox360, Game1.PlayerController);
                Assert.Equal(GamerPresenceMode.AtMenu, Game1.GamerPresence);
                // Sign-in leaves fifteen files in the session's high-score folder. Each one starts
                // with a four-byte integer that BitConverter reads as zero, the empty score that
                // later tests compare against.
                string[] files = Directory.GetFiles(session.HighScoresFolder);
                Assert.Equal(15, files.Length);
                Assert.All(files, file => Assert.Equal(0, BitConverter.ToInt32(File.ReadAllBytes(file), 0)));
            }
        }

        [Fact]
        public void MainMenu_WrapsUpwardsToCreditsAndLoopsItsMusic()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                session.RunFor(3.5);
                // The menu song cue is read from private fields after 3.5 seconds of running, not
                // straight after sign-in.
                Cue menuSong = (Cue)GameSession.Field(GameSession.Field(session.Game, "mainMenu"), "menuSongCue");
                Assert.True(menuSong.IsPlaying);

                // Two Up presses from Play Game wrap past the top of the list and land on Credits.
                // The Credits test reaches the same entry with four Down presses.
                session.Press(Buttons.DPadUp, Buttons.DPadUp, Buttons.A);
                session.Frame();

                Assert.Equal(GamerPresenceMode.WatchingCredits, Game1.GamerPresence);
            }
        }

        [Fact]
        public void SongSelect_CyclesSongsAndDifficultiesAndKeepsLockedSongsFromTrial()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                // The first A on the main menu opens song select on BreakingDown. The highest
                // possible score is 20 per note, and 20 × 11 = 220 matches the total the
                // end-of-song test saves after hitting every BreakingDownEasy note.
                session.Press(Buttons.A);
                Assert.Equal(Song.BreakingDown, session.Game.currentSong);
                Assert.Equal(20 * 11, session.Game.HighestPossibleScore);
                session.RunFor(3.5);
                // The preview cue is kept in the current menu's private clipCue field.
                Cue preview = (Cue)GameSession.Field(GameSession.Field(session.Game, "currentMenu"), "clipCue");
                Assert.Equal("BreakingDownClip", preview.Name);
                Assert.True(preview.IsPlaying);

                // After A, Down, A the choice is Revenge on Medium. The highest possible score is
                // then recomputed from that chart's own note count, and GetPlayerHighScore reads
                // the zero that sign-in wrote.
                session.Press(Buttons.A, Buttons.DPadDown, Buttons.A);
                Assert.Equal(Song.Revenge, session.Game.currentSong);
                Assert.Equal(Difficulty.Medium, session.Game.currentDifficulty);
                Assert.Equal(20 * Game1.DeserializeSong("RevengeMedium").buttons.Count, session.Game.HighestPossibleScore);
                Assert.Equal(0, session.Game.GetPlayerHighScore());

                // After another Down and A, presence is still AtMenu 2.5 seconds later, so no song
                // started. Guide.IsTrialMode is not set to false in this test.
                session.Press(Buttons.DPadDown, Buttons.A);
                session.RunFor(2.5);
                Assert.Equal(GamerPresenceMode.AtMenu, Game1.GamerPresence);

                // B leaves song select and puts song and difficulty back to BreakingDown on Easy.
                session.Press(Buttons.B);
                Assert.Equal(Song.BreakingDown, session.Game.currentSong);
                Assert.Equal(Difficulty.Easy, session.Game.currentDifficulty);
            }
        }

        [Fact]
        public void Play_HitsScoreTwentyAndLateNotesAreMissed()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.StandardXbox360);
                session.StartSong();
                DKData chart = Game1.DeserializeSong("BreakingDownEasy");

                // At 40 frames a second and 10 px a frame on Easy, the note at 2000 ms starts 800
                // px above its lane and has come down 200 px by 500 ms.
                ButtonToPress first = ((List<ButtonToPress>)GameSession.Field(session.Play, "buttonsToPress"))[0];
                int lane = ((TextureToDraw[])GameSession.Field(session.Play, "emptyButtons"))[0].Area.Y;
                Assert.Equal(lane - 800, first.GetArea(0, 10, Game.FramesPerSecond).Y);
                Assert.Equal(lane - 600, first.GetArea(500, 10, Game.FramesPerSecond).Y);

                // The first two notes are played with their own chart buttons. The third is never
                // pressed, and the run goes on until 200 ms past its time. Two hits at 20 points
                // give the 40 asserted below, and songAtFullVolume is false afterwards.
                session.PlayNote(chart.buttons[0], chart.buttons[0].button);
                session.PlayNote(chart.buttons[1], chart.buttons[1].button);
                Assert.True(session.RunUntil(() => session.SongMilliseconds > chart.buttons[2].millisecond + 200));

                Score score = (Score)GameSession.Field(session.Play, "score");
                Assert.Equal(40, score.PlayerScore);
                Assert.False((bool)GameSession.Field(session.Play, "songAtFullVolume"));
                Assert.Equal(GamerPresenceMode.SinglePlayer, Game1.GamerPresence);
            }
        }

        [Fact]
        public void Pause_ResumesRestartsAndQuitsTheSong()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                session.StartSong();

                // Start mid-song sets presence to Paused at once. After A, presence returns to
                // SinglePlayer only within the bound given to RunUntil, because resuming waits
                // first, as the pause test in RuleTests shows.
                session.Press(Buttons.Start);
                Assert.Equal(GamerPresenceMode.Paused, Game1.GamerPresence);
                session.Press(Buttons.A);
                Assert.True(session.RunUntil(() => Game1.GamerPresence == GamerPresenceMode.SinglePlayer, 1));

                // Keeping the old Play lets NotSame prove that Restart, one Down below Resume,
                // builds a new Play object.
                Play before = session.Play;
                session.Press(Buttons.Start, Buttons.DPadDown, Buttons.A);
                Assert.True(session.RunUntil(() => Game1.GamerPresence == GamerPresenceMode.SinglePlayer));
                Assert.NotSame(before, session.Play);

                // Two Downs reach the third pause entry, which quits to the menu. One frame is
                // stepped before presence is read.
                session.Press(Buttons.Start, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
                session.Frame();
                Assert.Equal(GamerPresenceMode.AtMenu, Game1.GamerPresence);
            }
        }

        [Fact]
        public void EndOfSong_SavesTheBetterScoreWhichTheNextStartReadsBack()
        {
            // The storage path is kept outside the first using block. The second session, built on
            // the same path after the first is disposed, can then read what the first wrote.
            string storage;
            using (GameSession session = new GameSession())
            {
                storage = session.Storage;
                session.SignIn(ControllerType.StandardXbox360);
                session.StartSong();
                // Every note is played with its own button, so the run scores the full 20 × 11 =
                // 220.
                foreach (SavedButton note in Game1.DeserializeSong("BreakingDownEasy").buttons)
                {
                    session.PlayNote(note, note.button);
                }
                Assert.True(session.RunUntil(() => (bool)GameSession.Field(session.Play, "gameOver"), 25));
                session.Frame();

                // One frame after gameOver, the file named after the chart holds the score in its
                // first four bytes.
                string file = Path.Combine(session.HighScoresFolder, "BreakingDownEasy");
                Assert.Equal(220, BitConverter.ToInt32(File.ReadAllBytes(file), 0));
                session.Press(Buttons.DPadDown, Buttons.A);
                Assert.Equal(GamerPresenceMode.AtMenu, Game1.GamerPresence);
            }

            using (GameSession session = new GameSession(storage))
            {
                // The second session signs in with a guitar, so reading the score back does not
                // depend on the controller used when it was saved.
                session.SignIn(ControllerType.Guitar);
                Assert.Equal(220, session.Game.GetPlayerHighScore());
            }
        }

        [Fact]
        public void ListenToSongs_PlaysTheNextSongWhenOneEndsAndPauses()
        {
            using (GameSession session = new GameSession())
            {
                // Trial mode is turned off before sign-in; the trial test in RuleTests shows that
                // otherwise Revenge does not play.
                Guide.IsTrialMode = false;
                session.SignIn(ControllerType.Guitar);
                // The first Down, A opens the listening menu and the second starts playback. The
                // first song is then left to end, with a bound of 25 for currentSong to move on to
                // Revenge.
                session.Press(Buttons.DPadDown, Buttons.A, Buttons.DPadDown, Buttons.A);

                Assert.True(session.RunUntil(() => session.Game.currentSong == Song.Revenge, 25));
                Cue playing = (Cue)GameSession.Field(GameSession.Field(session.Game, "currentMenu"), "currentCue");
                Assert.True(playing.IsPlaying);
                // A on a playing song pauses the same cue object, so IsPaused is true rather than
                // the cue being dropped.
                session.Press(Buttons.A);
                Assert.True(playing.IsPaused);
            }
        }

        [Fact]
        public void SwitchProfile_GoesBackToPressStartAndSignsInAgain()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                // Two Downs select Switch Profile. Afterwards the session is not ready and
                // presence is SurvivalMode, the same value that the storage-loss recovery leaves.
                session.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
                session.Frame();

                Assert.False(session.Ready);
                Assert.Equal(GamerPresenceMode.SurvivalMode, Game1.GamerPresence);
                // Signing in again from that state leads back to the main menu.
                session.SignIn(ControllerType.Guitar);
                session.Frame();
                Assert.Equal(GamerPresenceMode.AtMenu, Game1.GamerPresence);
            }
        }

        [Fact]
        public void Purchase_SaysTheProfileIsNotOnLiveAndThanksAFullVersion()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                // Three Downs select Purchase. In trial mode, Answer(0) closes the prompt, and the
                // output asks for an Xbox Live sign-in.
                session.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
                session.Answer(0);
                Assert.Contains("You need to be signed in to Xbox Live to download the full version", session.Output);

                // With trial mode turned off, A on the same entry ends with the thank-you message
                // instead.
                Guide.IsTrialMode = false;
                session.Press(Buttons.A);
                session.Answer(0);
                Assert.Contains("Thank You for purchasing Distortion King.", session.Output);
            }
        }

        [Fact]
        public void Credits_ShowWithTheirPresenceAndLeaveOnB()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                // Four Downs select Credits. Presence changes on the next frame, while B returns
                // to the menu with no frame stepped.
                session.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
                session.Frame();
                Assert.Equal(GamerPresenceMode.WatchingCredits, Game1.GamerPresence);

                session.Press(Buttons.B);
                Assert.Equal(GamerPresenceMode.AtMenu, Game1.GamerPresence);
            }
        }

        [Fact]
        public void Quit_BGoesBackAndAExits()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                // On the main menu, B opens the quit prompt and a second B closes it. After two
                // frames the current menu is still MainMenu and the game has not exited.
                session.Press(Buttons.B, Buttons.B);
                session.Frame(2);
                Assert.IsType<MainMenu>(GameSession.Field(session.Game, "currentMenu"));
                Assert.False(session.Exited);

                // B then A confirms the quit, and Exited is true after one more frame.
                session.Press(Buttons.B, Buttons.A);
                session.Frame();
                Assert.True(session.Exited);
            }
        }

        [Fact]
        public void Recovery_ASignOutDuringPlayShowsTheErrorAndPressStart()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                session.StartSong();

                // The profile is signed out mid-song. Answer(0) closes the error box, and the
                // session drops to the not-ready press-start state.
                SignedInGamer.SignOutOrIn();
                session.Answer(0);
                Assert.Contains("The active profile has signed out.", session.Output);
                Assert.False(session.Ready);

                // SignOutOrIn is called again before SignIn, and the game then reaches the menu.
                SignedInGamer.SignOutOrIn();
                session.SignIn(ControllerType.Guitar);
                session.Frame();
                Assert.Equal(GamerPresenceMode.AtMenu, Game1.GamerPresence);
            }
        }
    }
}
