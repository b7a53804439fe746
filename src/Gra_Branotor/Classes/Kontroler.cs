using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Gra_Branotor.Classes
{
    /// <summary>
    /// Shared access to the graphics and content managers, and small helpers the whole game calls.
    /// </summary>
    public static class Kontroler
    {
        // Krypton's view is 100 units high, centred on the origin (TowerDefence's projection).
        private const float verticalUnits = 100f;
        private static readonly Vector2[] outlineOffsets = { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, -1), new Vector2(0, 1) };

        public static GraphicsDeviceManager Grafika;
        public static ContentManager Kontent;

        public static T ParseEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        /// <summary>
        /// Draws the text centred on position, in the fill colour over a one-pixel outline.
        /// </summary>
        public static void DrawText(SpriteBatch spriteBatch, string text, Color outline, Color fill, float scale, float rotation, Vector2 position, SpriteFont font)
        {
            Vector2 origin = font.MeasureString(text) / 2;
            foreach (var offset in outlineOffsets)
                spriteBatch.DrawString(font, text, position + offset, outline, rotation, origin, scale, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, text, position, fill, rotation, origin, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Turns a percentage of the screen's width (0 at the left edge) into Krypton's x.
        /// </summary>
        public static float PercentToVert(float percent)
        {
            float width = verticalUnits * Grafika.PreferredBackBufferWidth / Grafika.PreferredBackBufferHeight;
            return percent / 100 * width - width / 2;
        }

        /// <summary>
        /// Turns a percentage of the screen's height (0 at the top) into Krypton's y.
        /// </summary>
        public static float GetYCoord(float percent)
        {
            return verticalUnits / 2 - percent / 100 * verticalUnits;
        }

        public static bool Between(int value, int min, int max)
        {
            return min <= value && value <= max;
        }

        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }
    }
}
