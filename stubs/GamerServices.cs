// Stand-in for the console's gamer services: the Guide, the signed-in profile, its presence and the
// marketplace. They belong to the console and its Xbox Live sign-in and billing service, which can't
// be had here, and MonoGame has no Microsoft.Xna.Framework.GamerServices. Only the members the game
// calls are here. Each frame the component reads the keyboard: the controller keys (VirtualGamePad),
// 1-9 to choose a button of the open message box, 0 to close it with no choice, F2 to sign the
// profile out and in again.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        private KeyboardState oldKeys;

        /// <summary>
        /// The console starts: no message box is open, one profile is signed in on PlayerIndex.One
        /// and the controller is plugged in.
        /// </summary>
        public GamerServicesComponent(Game game)
            : base(game)
        {
            Guide.CloseWithoutCallback();
            SignedInGamer.SignInOnly();
            VirtualGamePad.Attach();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            VirtualGamePad.Feed(oldKeys, keys);

            for (int digit = 0; digit <= 9; digit++)
            {
                Keys key = Keys.D0 + digit;
                if (keys.IsKeyDown(key) && oldKeys.IsKeyUp(key))
                {
                    Guide.ChooseButton(digit == 0 ? (int?)null : digit - 1);
                }
            }

            if (keys.IsKeyDown(Keys.F2) && oldKeys.IsKeyUp(Keys.F2))
            {
                SignedInGamer.SignOutOrIn();
            }

            oldKeys = keys;
            base.Update(gameTime);
        }
    }

    public enum NotificationPosition
    {
        CenterRight
    }

    public enum MessageBoxIcon
    {
        None,
        Warning
    }

    public class GuideAlreadyVisibleException : Exception
    {
    }

    /// <summary>
    /// The console's overlay. A message box is written to standard output and stays open until
    /// ChooseButton answers it.
    /// </summary>
    public static class Guide
    {
        private static ConsoleAsyncResult openBox;
        private static int openBoxButtons;
        private static AsyncCallback openBoxCallback;

        /// <summary>
        /// The game is unpaid: only a test sets this otherwise.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible
        {
            get { return openBox != null; }
        }

        public static NotificationPosition NotificationPosition { get; set; }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            if (IsVisible)
            {
                throw new GuideAlreadyVisibleException();
            }

            Console.WriteLine("[" + title + "]");
            Console.WriteLine(text);
            openBoxButtons = 0;
            foreach (string button in buttons)
            {
                openBoxButtons++;
                Console.WriteLine("  " + openBoxButtons + ": " + button);
            }
            Console.WriteLine("  0: close");

            openBox = new ConsoleAsyncResult(state);
            openBoxCallback = callback;
            return openBox;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((ConsoleAsyncResult)result).Result;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("The marketplace can't be had here: nothing was bought.");
        }

        /// <summary>
        /// Answers the open message box with the index of a button, or null to close it with no
        /// choice; then the Guide closes and the box's callback runs.
        /// </summary>
        public static void ChooseButton(int? button)
        {
            if (openBox == null || button >= openBoxButtons)
            {
                return;
            }

            ConsoleAsyncResult answered = openBox;
            AsyncCallback callback = openBoxCallback;
            CloseWithoutCallback();
            answered.Complete(button, callback);
        }

        internal static void CloseWithoutCallback()
        {
            openBox = null;
            openBoxCallback = null;
        }
    }

    public class Gamer
    {
        internal static readonly List<SignedInGamer> SignedInList = new List<SignedInGamer>();

        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection(SignedInList);
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list)
            : base(list)
        {
        }
    }

    /// <summary>
    /// The one profile of this console: on PlayerIndex.One, not signed in to Xbox Live, and not
    /// allowed to purchase.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public PlayerIndex PlayerIndex
        {
            get { return PlayerIndex.One; }
        }

        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        public GamerPresence Presence { get; } = new GamerPresence();

        /// <summary>
        /// Signs the profile out, raising SignedOut, or signs a profile in when none is.
        /// </summary>
        public static void SignOutOrIn()
        {
            if (SignedInList.Count > 0)
            {
                SignedInGamer gamer = SignedInList[0];
                SignedInList.Clear();
                if (SignedOut != null)
                {
                    SignedOut(null, new SignedOutEventArgs(gamer));
                }
            }
            else
            {
                SignedInList.Add(new SignedInGamer());
            }
        }

        internal static void SignInOnly()
        {
            SignedOut = null;
            SignedInList.Clear();
            SignedInList.Add(new SignedInGamer());
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public enum GamerPresenceMode
    {
        AtMenu,
        Paused,
        SinglePlayer,
        SurvivalMode,
        WatchingCredits
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// What a Guide box or a storage call hands back; complete once it has been answered.
    /// </summary>
    internal sealed class ConsoleAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent done = new ManualResetEvent(false);

        public ConsoleAsyncResult(object state)
        {
            AsyncState = state;
        }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return done; }
        }

        public bool CompletedSynchronously
        {
            get { return IsCompleted; }
        }

        public bool IsCompleted { get; private set; }

        public object Result { get; private set; }

        /// <summary>
        /// Gives the result, then runs the callback if there is one.
        /// </summary>
        public void Complete(object result, AsyncCallback callback)
        {
            Result = result;
            IsCompleted = true;
            done.Set();
            if (callback != null)
            {
                callback(this);
            }
        }

        public static ConsoleAsyncResult Completed(object result, AsyncCallback callback, object state)
        {
            ConsoleAsyncResult completed = new ConsoleAsyncResult(state);
            completed.Complete(result, callback);
            return completed;
        }
    }
}
