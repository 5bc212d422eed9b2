// Stand-in for the console's controller: one Xbox 360 pad on PlayerIndex.One, made as an SDL virtual
// game controller in the SDL2 library that MonoGame loads, so GamePad.GetState reads it like a real
// pad. GamerServicesComponent feeds it from the keyboard: Enter = Start, Escape = Back, A B X Y =
// the buttons A B X Y, L = LeftShoulder (the orange fret), arrow keys = D-pad.
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class VirtualGamePad
    {
        private const string SdlLibrary = "libSDL2-2.0.so.0";
        private const int GameControllerType = 1;

        /// <summary>
        /// The pad's buttons in SDL's order; the mapping below names each by its index.
        /// </summary>
        private static readonly Buttons[] buttons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        private const string mapping = ",Keyboard Pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7," +
            "rightstick:b8,leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14,";

        private static readonly Keys[] keys =
        {
            Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Escape, Keys.None, Keys.Enter,
            Keys.None, Keys.None, Keys.L, Keys.None,
            Keys.Up, Keys.Down, Keys.Left, Keys.Right
        };

        private static IntPtr joystick;

        [StructLayout(LayoutKind.Sequential)]
        private struct JoystickGuid
        {
            public long Low;
            public long High;
        }

        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(SdlLibrary)]
        private static extern JoystickGuid SDL_JoystickGetDeviceGUID(int deviceIndex);

        [DllImport(SdlLibrary)]
        private static extern void SDL_JoystickGetGUIDString(JoystickGuid guid, byte[] text, int size);

        [DllImport(SdlLibrary)]
        private static extern int SDL_GameControllerAddMapping(byte[] mapping);

        [DllImport(SdlLibrary)]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(SdlLibrary)]
        private static extern void SDL_JoystickUpdate();

        /// <summary>
        /// Plugs the pad in; MonoGame sees it when it next reads SDL's events.
        /// </summary>
        internal static void Attach()
        {
            int index = SDL_JoystickAttachVirtual(GameControllerType, 0, buttons.Length, 0);
            byte[] guid = new byte[33];
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(index), guid, guid.Length);
            SDL_GameControllerAddMapping(Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(guid).TrimEnd('\0') + mapping + "\0"));
            joystick = SDL_JoystickOpen(index);
        }

        /// <summary>
        /// Presses or releases one button of the pad.
        /// </summary>
        public static void SetButton(Buttons button, bool pressed)
        {
            SDL_JoystickSetVirtualButton(joystick, Array.IndexOf(buttons, button), (byte)(pressed ? 1 : 0));
            // The game may run frames without pumping SDL's events, so the pad's state is updated
            // here.
            SDL_JoystickUpdate();
        }

        /// <summary>
        /// Presses and releases the pad's buttons as their keys go down and up.
        /// </summary>
        internal static void Feed(KeyboardState oldKeys, KeyboardState newKeys)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] != Keys.None && newKeys.IsKeyDown(keys[i]) != oldKeys.IsKeyDown(keys[i]))
                {
                    SetButton(buttons[i], newKeys.IsKeyDown(keys[i]));
                }
            }
        }
    }
}
