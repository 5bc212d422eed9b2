/*
 * Checks the rules the jobs rest on: Start timing, menu wrapping, note judging for each
 * controller, the rock meter, grading, pausing, trial locks, the credits timer and recovery from a
 * lost storage folder. Each test drives a fresh GameSession as JobTests does. Where no public
 * member shows a rule, it reads or writes private fields by name, through GameSession.Field or
 * reflection on Statistics. Renaming those fields therefore breaks the tests when they run, not
 * when they build.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Distortion_King.Tests
{
    /// <summary>
    /// The rules, branches and error paths the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Reads the current Play's private statistics field. Play is looked up on every call, so a
        /// restarted song yields its new object.
        /// </summary>
        private static Statistics StatisticsOf(GameSession session)
        {
            return (Statistics)GameSession.Field(session.Play, "statistics");
        }

        private static int ScoreOf(GameSession session)
        {
            // The player score lives inside Play's private Score object.
            return ((Score)GameSession.Field(session.Play, "score")).PlayerScore;
        }

        [Fact]
        public void SignIn_StartOnTheSplashOnlySkipsItAndNoControllerChoiceAsksAgain()
        {
            using (GameSession session = new GameSession())
            {
                // A Start at 0.5 seconds only skips the splash, and the guide stays hidden.
                session.Press(Buttons.Start);
                session.RunFor(0.5);
                Assert.False(Guide.IsVisible);

                session.Press(Buttons.Start);
                // Answering null picks no controller. Answer(0) closes the error that follows, and
                // the session is left not ready.
                session.Answer(null);
                session.Answer(0);
                Assert.Contains("You did not select a controller.", session.Output);
                Assert.False(session.Ready);

                // Start presses are not read for 300 ms after the last one.
                session.RunFor(0.3);
                session.Press(Buttons.Start);
                Assert.True(session.RunUntil(() => Guide.IsVisible));
                // Counting the prompt text proves the third Start opened the prompt a second time.
                Assert.Equal(2, Regex.Matches(session.Output, "What type of controller").Count);
            }
        }

        [Fact]
        public void Back_BeforeSignInExits()
        {
            using (GameSession session = new GameSession())
            {
                // Back on the splash, before any sign-in, exits after one frame.
                session.Press(Buttons.Back);
                session.Frame();

                Assert.True(session.Exited);
            }
        }

        [Fact]
        public void MainMenu_DownWrapsBackToPlayGame()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                // Six Down presses from Play Game come round to it again, so the list wraps at the
                // bottom as well as at the top.
                for (int i = 0; i < 6; i++)
                {
                    session.Press(Buttons.DPadDown);
                }
                session.Press(Buttons.A);

                Assert.IsType<PlayGame>(GameSession.Field(session.Game, "currentMenu"));
            }
        }

        [Fact]
        public void StandardPad_AWrongButtonOrAPressWithNoNoteIsAMiss()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.StandardXbox360);
                session.StartSong();
                DKData chart = Game1.DeserializeSong("BreakingDownEasy");

                // The lone B comes before any note, the Y on the first note is the wrong button,
                // and only the second note is hit. Four notes are counted but only one hit, so the
                // score is 20.
                session.Press(Buttons.B);
                session.PlayNote(chart.buttons[0], Buttons.Y);
                session.PlayNote(chart.buttons[1], chart.buttons[1].button);

                Statistics statistics = StatisticsOf(session);
                Assert.Equal(20, ScoreOf(session));
                Assert.Equal(1, (int)GameSession.Field(statistics, "notesHit"));
                Assert.Equal(4, (int)GameSession.Field(statistics, "notesThusFar"));
            }
        }

        [Fact]
        public void Guitar_OnlyAStrumPlaysTheHeldFrets()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                session.StartSong();
                DKData chart = Game1.DeserializeSong("BreakingDownEasy");

                // The fret is held from 10 ms before the first note until 200 ms after it, with no
                // strum. The score stays 0, so holding a fret alone plays nothing.
                Assert.True(session.RunUntil(() => session.SongMilliseconds >= chart.buttons[0].millisecond - 10, 5));
                session.Hold(chart.buttons[0].button, true);
                Assert.True(session.RunUntil(() => session.SongMilliseconds > chart.buttons[0].millisecond + 200, 5));
                session.Hold(chart.buttons[0].button, false);
                Assert.Equal(0, ScoreOf(session));

                // The second note is played normally. The extra DPadUp after it changes nothing,
                // leaving 20 points and two counted notes.
                session.PlayNote(chart.buttons[1], chart.buttons[1].button);
                session.Press(Buttons.DPadUp);

                Statistics statistics = StatisticsOf(session);
                Assert.Equal(20, ScoreOf(session));
                Assert.Equal(2, (int)GameSession.Field(statistics, "notesThusFar"));
            }
        }

        [Fact]
        public void RockMeter_EmptiedEndsTheSongUnfinishedAndSavesNoScore()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.StandardXbox360);
                session.StartSong();
                // Twenty-five B presses with no note to hit must set gameOver within a bound of 3.
                // They must also do so before 20000 ms of song time, so the song ends early.
                for (int i = 0; i < 25; i++)
                {
                    session.Press(Buttons.B);
                }
                Assert.True(session.RunUntil(() => (bool)GameSession.Field(session.Play, "gameOver"), 3));

                Assert.True(session.SongMilliseconds < 20000);
                // The Statistics cue then holds the fail clip.
                Cue failClip = (Cue)GameSession.Field(StatisticsOf(session), "songPassedOrFailedCue");
                Assert.Equal("01 Fail Song", failClip.Name);
                session.Press(Buttons.DPadDown, Buttons.A);
                Assert.Equal(GamerPresenceMode.AtMenu, Game1.GamerPresence);
                // Back at the menu the chart's file still reads 0, so a failed song saves nothing.
                Assert.Equal(0, BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(session.HighScoresFolder, "BreakingDownEasy")), 0));
            }
        }

        [Fact]
        public void Grades_FollowTheHitPercentAndAnUnfinishedSongIsF()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                session.StartSong();
                Statistics statistics = StatisticsOf(session);
                MethodInfo performance = typeof(Statistics).GetMethod("GetPerformance", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo hit = typeof(Statistics).GetField("notesHit", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo judged = typeof(Statistics).GetField("notesThusFar", BindingFlags.NonPublic | BindingFlags.Instance);
                // With notesThusFar fixed at 100, notesHit reads as a percent: 98 gives A+, 97
                // gives A and 63 gives D-.
                judged.SetValue(statistics, 100);

                hit.SetValue(statistics, 98);
                Assert.Equal("A+", performance.Invoke(statistics, new object[] { 20000 }));
                hit.SetValue(statistics, 97);
                Assert.Equal("A", performance.Invoke(statistics, new object[] { 20000 }));
                hit.SetValue(statistics, 63);
                Assert.Equal("D-", performance.Invoke(statistics, new object[] { 20000 }));

                // After GameOver, even 100 hits out of 100 grade F when GetPerformance gets 10000,
                // where the earlier calls passed 20000.
                session.Play.GameOver();
                hit.SetValue(statistics, 100);
                Assert.Equal("F", performance.Invoke(statistics, new object[] { 10000 }));
            }
        }

        [Fact]
        public void Pause_StopsTheSongClockAndResumesAfterItsWait()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                session.StartSong();

                session.Press(Buttons.Start);
                // The song clock must stay at this value through a second of running while paused.
                long pausedAt = session.SongMilliseconds;
                session.RunFor(1);
                Assert.Equal(pausedAt, session.SongMilliseconds);

                // Presence is still Paused 0.3 seconds after A, so the resume waits before play
                // goes on. Within a bound of 1, presence becomes SinglePlayer and the clock moves
                // past the paused value.
                session.Press(Buttons.A);
                session.RunFor(0.3);
                Assert.Equal(GamerPresenceMode.Paused, Game1.GamerPresence);
                Assert.True(session.RunUntil(() => Game1.GamerPresence == GamerPresenceMode.SinglePlayer, 1));
                Assert.True(session.RunUntil(() => session.SongMilliseconds > pausedAt, 1));
            }
        }

        [Fact]
        public void ListenToSongs_DoesNotPlayALockedSongInTrial()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                // The later A, Down, A reaches Revenge. Its cue is not playing, and unlike the
                // JobTests listening test, Guide.IsTrialMode is not set to false here.
                session.Press(Buttons.DPadDown, Buttons.A, Buttons.A, Buttons.DPadDown, Buttons.A);

                Cue cue = (Cue)GameSession.Field(GameSession.Field(session.Game, "currentMenu"), "currentCue");
                Assert.Equal(Song.Revenge, session.Game.currentSong);
                Assert.False(cue.IsPlaying);
            }
        }

        [Fact]
        public void Credits_LeaveByThemselvesAfter47Seconds()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                session.Press(Buttons.DPadUp, Buttons.DPadUp, Buttons.A);
                // The Stopwatch measures real time. Reaching AtMenu no sooner than 46 seconds
                // shows the credits leave on their own timer, with a second of slack under 47 and
                // a bound of 50.
                Stopwatch watch = Stopwatch.StartNew();

                Assert.True(session.RunUntil(() => Game1.GamerPresence == GamerPresenceMode.AtMenu, 50));
                Assert.True(watch.Elapsed.TotalSeconds >= 46);
            }
        }

        [Fact]
        public void Recovery_ALostStorageFolderShowsTheErrorAndPressStart()
        {
            using (GameSession session = new GameSession())
            {
                session.SignIn(ControllerType.Guitar);
                // Deleting the StorageDevice folder under the session's storage path makes the
                // game report the lost device. Answer(0) closes the box, and the session returns
                // to the not-ready state with presence SurvivalMode.
                Directory.Delete(Path.Combine(session.Storage, "StorageDevice"), true);

                session.Answer(0);
                Assert.Contains("Lost Connection to the Storage Device.", session.Output);
                Assert.False(session.Ready);
                Assert.Equal(GamerPresenceMode.SurvivalMode, Game1.GamerPresence);
            }
        }
    }
}
