/*
 * Wraps one TowerDefence so tests can step it frame by frame and feed it input through the static
 * Mouse and Keyboard SetState. Every input helper ends by running at least one frame, so the game
 * has read the new state before the test checks anything. The cached mouse position and wheel let
 * Scroll and Click change one part of the mouse state and keep the rest. Game fields are read by
 * name through reflection, walking up the base types, and Dispose closes all open forms before
 * disposing the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gra_Branotor.Classes;
using Gra_Branotor.Towers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;


// The game, Kontroler and the XNA stand-in's devices are shared state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gra_Branotor.Tests
{
    /// <summary>
    /// Drives a TowerDefence as the program does: one RunOneFrame a frame, the mouse and keyboard
    /// set through the XNA stand-in, state read from the game's fields.
    /// </summary>
    internal class Play : IDisposable
    {
        public readonly TowerDefence Game = new TowerDefence();
        /// <summary>
        /// The last mouse position and wheel value sent: Scroll reuses the position, and Move and
        /// Click reuse the wheel.
        /// </summary>
        private int mouseX, mouseY, wheel;

        public Play()
        {
            // Input is reset to default states, so mouse or key state left by an earlier test is
            // not seen. The single frame then runs before anything is read.
            Mouse.SetState(new MouseState());
            Keyboard.SetState(new KeyboardState());
            Frames(1);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) Game.RunOneFrame();
        }

        public void FramesUntil(Func<bool> done, int most)
        {
            // Stops as soon as done returns true, after at most most frames. For example, with
            // most 3 and done true after the second frame, two frames run. done is checked again
            // after the loop, so hitting the limit fails the test.
            for (int i = 0; i < most && !done(); i++) Game.RunOneFrame();
            Assert.True(done(), "not reached in " + most + " frames");
        }

        public void Move(int x, int y)
        {
            mouseX = x;
            mouseY = y;
            // The left button is carried over from the current state, so moving while pressed
            // keeps it down. The other buttons are passed 0, which is released.
            Mouse.SetState(new MouseState(x, y, wheel, Mouse.GetState().LeftButton, 0, 0, 0, 0));
            Frames(1);
        }

        public void Scroll(int value)
        {
            wheel = value;
            Move(mouseX, mouseY);
        }

        /// <summary>A frame with the button released, then one with it pressed.</summary>
        public void Click(int x, int y)
        {
            // The released frame comes first, so the pressed frame that follows is a change from
            // released to pressed, even if the button was already down.
            Mouse.SetState(new MouseState(x, y, wheel, ButtonState.Released, 0, 0, 0, 0));
            Move(x, y);
            Mouse.SetState(new MouseState(x, y, wheel, ButtonState.Pressed, 0, 0, 0, 0));
            Frames(1);
        }

        public void Click(Rectangle rectangle)
        {
            // Clicks the centre using integer halves: a 10 by 5 rectangle at 0,0 is clicked at
            // 5,2.
            Click(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
        }

        public void Press(Keys key)
        {
            // Same pattern as Click: a frame with no keys down, then a frame with the key held.
            // The key stays down until the next SetState.
            Keyboard.SetState(new KeyboardState());
            Frames(1);
            Keyboard.SetState(new KeyboardState(key));
            Frames(1);
        }

        public T Get<T>(string field)
        {
            return Field<T>(Game, field);
        }

        public static T Field<T>(object owner, string name)
        {
            // Walks from the runtime type up through each base type, because GetField with these
            // flags does not return private fields declared in a base class. The first match wins,
            // so a derived field hides a base field of the same name. A wrong T throws
            // InvalidCastException.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null) return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// The state is an enum value, compared by its name.
        /// </summary>
        public string State { get { return Get<object>("currentGameState").ToString(); } }
        public PlayerInfo Player { get { return Get<PlayerInfo>("playerInfo"); } }
        public Map Map { get { return Get<Map>("map"); } }
        public WaveHandler Waves { get { return Get<WaveHandler>("waveHandler"); } }
        public List<Creatures.Creature> Creatures { get { return Get<List<Creatures.Creature>>("creatures"); } }

        public void NewGame()
        {
            Click(Get<Rectangle>("startGameRectangle"));
        }

        public void NextWave()
        {
            Click(Get<Rectangle>("nextWaveRectangle"));
        }

        public Rectangle Tile(int column, int row)
        {
            return Map.GetTileByColumnAndRow(column, row).Rectangle;
        }

        public Slot Slot(string towerType)
        {
            // Matches a slot by the name of its TowerType enum value. First throws when no slot
            // has that type.
            return Get<List<Slot>>("slots").First(s => Field<Enum>(s, "TowerType").ToString() == towerType);
        }

        /// <summary>Picks the tower up from its slot and drops it on the tile.</summary>
        public Tower Build(string towerType, int column, int row)
        {
            Click(Slot(towerType).Rectangle);
            Click(Tile(column, row));
            // Returns null when nothing was built on that tile, as happens on a path tile or with
            // too little gold.
            return Player.Buildings.FirstOrDefault(b => b.RelativePosition == new Vector2(column, row));
        }

        public Rectangle Icon(Tower tower, bool sell)
        {
            // Item1 is the upgrade icon and Item2 the sell icon. The indexer throws
            // KeyNotFoundException for a tower with no menu open.
            var icons = Get<Dictionary<Tower, Tuple<MenuIcon, MenuIcon>>>("menuIcons")[tower];
            return Field<Rectangle>(sell ? icons.Item2 : icons.Item1, "rectangle");
        }

        public void Dispose()
        {
            // ToList copies the forms first, because closing a form removes it from OpenForms
            // during the loop.
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList()) form.Close();
            Game.Dispose();
        }
    }
}
