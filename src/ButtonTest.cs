/*
 * Detects a fresh press of one controller button by comparing the previous update's pad state with
 * the current one. It returns true only when the button went from released to pressed, so holding
 * a button down reports it once. Menus and Game call it once per update with the state they kept
 * from the last update. Only eight buttons are handled: LeftShoulder, the two D-pad directions,
 * Start, A, B, Y and X.
 */
using Microsoft.Xna.Framework.Input;

namespace Distortion_King
{
    public static class ButtonTest
    {
        /// <summary>
        /// oldpad1 must be the state from the previous update; passing the same state in both
        /// arguments can never return true.
        /// </summary>
        public static bool ControllerPassed(GamePadState oldpad1, GamePadState pad1, Buttons button)
        {

            switch (button)
            {
                case Buttons.LeftShoulder:
                if (oldpad1.Buttons.LeftShoulder == ButtonState.Released)
                {
                    if (pad1.Buttons.LeftShoulder == ButtonState.Pressed)
                    {
                        return true;
                    }
                }
                    break;

                case Buttons.DPadDown:
                // D-pad directions are read from the DPad member rather than from Buttons, with
                // both states tested in one condition.
                if (oldpad1.DPad.Down == ButtonState.Released && pad1.DPad.Down == ButtonState.Pressed)
                {
                    return true;
                }
                    break;

                case Buttons.DPadUp:
                if (oldpad1.DPad.Up == ButtonState.Released && pad1.DPad.Up == ButtonState.Pressed)
                {
                    return true;
                }
                    break;

                case Buttons.Start:
                if (oldpad1.Buttons.Start == ButtonState.Released)
                {
                    if (pad1.Buttons.Start == ButtonState.Pressed)
                    {
                        return true;
                    }
                }
                    break;

                case Buttons.A:
                if (oldpad1.Buttons.A == ButtonState.Released)
                {
                    if (pad1.Buttons.A == ButtonState.Pressed)
                    {
                        return true;
                    }
                }
                    break;

                case Buttons.B:
                if (oldpad1.Buttons.B == ButtonState.Released)
                {
                    if (pad1.Buttons.B == ButtonState.Pressed)
                    {
                        return true;
                    }
                }
                    break;

                case Buttons.Y:
                if (oldpad1.Buttons.Y == ButtonState.Released)
                {
                    if (pad1.Buttons.Y == ButtonState.Pressed)
                    {
                        return true;
                    }
                }
                    break;

                case Buttons.X:
                if (oldpad1.Buttons.X == ButtonState.Released)
                {
                    if (pad1.Buttons.X == ButtonState.Pressed)
                    {
                        return true;
                    }
                }
                    break;
            }
            // Reached when the button was already down, is not down now, or is not one of the
            // handled cases.
            return false;
        }
    }
}
