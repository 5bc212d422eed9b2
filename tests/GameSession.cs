using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Distortion_King.Tests
{
    /// <summary>
    /// Starts the real Game1 as Program.Main does, runs it a frame at a time, and drives it through
    /// the console stand-ins: the pad on PlayerIndex.One, the Guide's message boxes and the sign-in.
    /// Its storage device lives in a folder of its own.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        public readonly Game1 Game1;
        public readonly string Storage;
        public bool Exited;
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter oldOutput = Console.Out;

        public GameSession(string storage = null)
        {
            Storage = storage ?? Directory.CreateTempSubdirectory("dk-tests").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Storage);
            // A new process starts with Game1's static fields at their first values.
            SetStatic("GameIsReady", false);
            SetStatic("exceptionText", "");
            SetStatic("signedInGamer", null);
            SetStatic("device", null);
            SetStatic("startButtonHasBeenPressed", false);
            Game1.PlayerController = ControllerType.Guitar;
            Console.SetOut(output);

            Game1 = new Game1();
            Game1.Exiting += (sender, e) => Exited = true;
            Game1.RunOneFrame();
        }

        /// <summary>
        /// What the console's Guide has shown so far.
        /// </summary>
        public string Output
        {
            get { return output.ToString(); }
        }

        public string HighScoresFolder
        {
            get { return Path.Combine(Storage, "StorageDevice", "Distortion_King", "HighScores"); }
        }

        public bool Ready
        {
            get { return (bool)StaticField("GameIsReady").GetValue(null); }
        }

        public Game Game
        {
            get { return (Game)StaticField("game").GetValue(null); }
        }

        public Play Play
        {
            get { return (Play)Field(Game, "play"); }
        }

        public long SongMilliseconds
        {
            get { return ((Stopwatch)Field(Play, "watch")).ElapsedMilliseconds; }
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static FieldInfo StaticField(string name)
        {
            return typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
        }

        private static void SetStatic(string name, object value)
        {
            StaticField(name).SetValue(null, value);
        }

        public void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                Game1.RunOneFrame();
            }
        }

        public void RunFor(double seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                Frame();
            }
        }

        public bool RunUntil(Func<bool> condition, double seconds = 5)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }

        public void Hold(Buttons button, bool pressed)
        {
            VirtualGamePad.SetButton(button, pressed);
            Frame();
        }

        public void Press(params Buttons[] buttons)
        {
            foreach (Buttons button in buttons)
            {
                Hold(button, true);
                Hold(button, false);
            }
        }

        /// <summary>
        /// Chooses a button of the open message box, or closes it with null.
        /// </summary>
        public void Answer(int? button)
        {
            Assert.True(RunUntil(() => Guide.IsVisible));
            Guide.ChooseButton(button);
            Frame();
        }

        /// <summary>
        /// From the splash or Press Start: Start on pad One, the controller box, and for the
        /// standard pad its advice box, until the main menu runs.
        /// </summary>
        public void SignIn(ControllerType controller)
        {
            Press(Buttons.Start);
            if (!RunUntil(() => Guide.IsVisible, 1))
            {
                Press(Buttons.Start);
            }
            Answer((int)controller);
            if (controller == ControllerType.StandardXbox360)
            {
                Answer(0);
            }
            Assert.True(RunUntil(() => Ready));
        }

        /// <summary>
        /// From the main menu, plays the current song of the song menu once Loading is over.
        /// </summary>
        public void StartSong()
        {
            Press(Buttons.A, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.True(RunUntil(() => Game1.GamerPresence == GamerPresenceMode.SinglePlayer));
        }

        /// <summary>
        /// Waits for the note to reach its lane, then plays it with the button given: a press on
        /// the standard pad, the fret held and a strum on the guitar.
        /// </summary>
        public void PlayNote(SavedButton note, Buttons button)
        {
            Assert.True(RunUntil(() => SongMilliseconds >= note.millisecond - 10, 30));
            if (Game1.PlayerController == ControllerType.Guitar)
            {
                Hold(button, true);
                Press(Buttons.DPadDown);
                Hold(button, false);
            }
            else
            {
                Press(button);
            }
        }

        public void Dispose()
        {
            Guide.IsTrialMode = true;
            // MonoGame closes OpenAL with a disposed game but opens it only once a process: it is
            // left open for the next test's game.
            FieldInfo audioState = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            audioState.SetValue(null, Enum.ToObject(audioState.FieldType, 0));
            Game1.Dispose();
            Console.SetOut(oldOutput);
        }
    }
}
