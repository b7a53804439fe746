using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gra_Branotor.Classes
{
    /// <summary>
    /// One 32x32 map cell. RelativePosition is its column (from 1) and row (from 1); Position and
    /// Rectangle are in pixels. The map keeps the tile's id as its index in the list.
    /// </summary>
    public class Tile
    {
        public Texture2D Texture;
        public Vector2 RelativePosition;
        public Vector2 Position;
        public Rectangle Rectangle;

        public Tile(int id, string name, int row, int numberInRow, bool walkable)
        {
            Texture = Kontroler.Kontent.Load<Texture2D>("Tiles/" + name);
            RelativePosition = new Vector2(numberInRow + 1, row);
            Position = new Vector2(numberInRow * 32, (row - 1) * 32);
            Rectangle = new Rectangle((int)Position.X, (int)Position.Y, 32, 32);
        }
    }
}
