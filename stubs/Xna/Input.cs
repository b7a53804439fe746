// Stand-in for the XNA 4.0 Framework (see README.md): the mouse and keyboard are state that
// SetState replaces (only tests call it); there is no real device.
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    /// <summary>
    /// Only None and Escape are defined; XNA's Keys names every key, with the same value 27 for
    /// Escape.
    /// </summary>
    public enum Keys { None = 0, Escape = 27 }

    public struct MouseState
    {
        public MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState middleButton, ButtonState rightButton, ButtonState xButton1, ButtonState xButton2)
            : this()
        {
            X = x;
            Y = y;
            ScrollWheelValue = scrollWheel;
            LeftButton = leftButton;
            MiddleButton = middleButton;
            RightButton = rightButton;
            XButton1 = xButton1;
            XButton2 = xButton2;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public int ScrollWheelValue { get; private set; }
        public ButtonState LeftButton { get; private set; }
        public ButtonState MiddleButton { get; private set; }
        public ButtonState RightButton { get; private set; }
        public ButtonState XButton1 { get; private set; }
        public ButtonState XButton2 { get; private set; }
    }

    public struct KeyboardState
    {
        private readonly Keys[] pressed;

        public KeyboardState(params Keys[] keys)
        {
            pressed = keys;
        }

        public bool IsKeyDown(Keys key) { return pressed != null && pressed.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Mouse
    {
        private static MouseState state;

        /// <summary>
        /// Until SetState runs this returns the default state, cursor at 0,0 and every button
        /// Released.
        /// </summary>
        public static MouseState GetState() { return state; }

        /// <summary>Stand-in setter: replaces the device's state.</summary>
        public static void SetState(MouseState newState) { state = newState; }
    }

    public static class Keyboard
    {
        private static KeyboardState state;

        public static KeyboardState GetState() { return state; }

        /// <summary>Stand-in setter: replaces the device's state.</summary>
        public static void SetState(KeyboardState newState) { state = newState; }
    }
}
