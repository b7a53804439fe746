/*
 * Holds a grid of Tile objects, 24 per row, and draws them with a sprite batch that must be set
 * through SetSpriteBatch before Draw or OverDraw runs. AddTiles appends tiles in reading order.
 * Tiles are found by column and row, with out-of-range values clamped onto an edge, or by a pixel
 * point. OverDraw paints a texture over one tile and records that tile in BlockedTiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Gra_Branotor.Towers;

namespace Gra_Branotor.Classes
{
    public class Map
    {
        // mapa zawiera listę obiektów Tile, BlockedTiles jest listą kafelków, na które nie można wejść
        List<Tile> tiles = new List<Tile>();
        public List<Vector2> BlockedTiles = new List<Vector2>();
        /// <summary>
        /// Row given to the next added tile. It starts at 1 and grows by one each time a row of 24
        /// fills.
        /// </summary>
        int nextTileRow = 1;
        public int DrawnTiles;
        public int TileNumberInRow;

        public int Width;
        public int Height;

        public int WidestPoint;

        SpriteBatch gameSpriteBatch;

        public void AddTiles(string tileName, int count, bool walkable)
        {
            for (int i = 0; i < count; i++)
            {
                // TileNumberInRow is kept between calls, so later AddTiles calls continue the same
                // row. For example, 30 tiles on an empty map give 24 in row 1, numbered 0 to 23,
                // and 6 in row 2, numbered 0 to 5.
                if (TileNumberInRow == 24)
                {
                    TileNumberInRow = 0;
                    nextTileRow++;
                }
                tiles.Add(new Tile(tiles.Count, tileName, nextTileRow, TileNumberInRow, walkable));
                TileNumberInRow++;
            }

            
        }

        public void Draw()
        {
            foreach (Tile tile in tiles)
            {
                gameSpriteBatch.Draw(tile.Texture, tile.Rectangle, Color.White);
                // Counts every tile drawn and is never reset here, so it keeps growing across
                // frames.
                DrawnTiles++;
            }
     
        }

        public Tile GetTileByColumnAndRow(int column, int row)
        {
            // Valid columns are 1 to 24 and valid rows are 1 to 14. The branches are tested in
            // order: (30, 5) becomes (24, 5), (-2, -3) becomes (1, 1), and (10, 20) falls to the
            // last branch as (10, 1). First throws when no tile matches.
            if (column > 0 && column < 25 && row > 0 && row < 15)
                return tiles.First(t => t.RelativePosition.X == column && t.RelativePosition.Y == row);
            else if (column <= 0 && row > 0)
            {
                return tiles.First(t => t.RelativePosition.X == 1 && t.RelativePosition.Y == row);
            }
            else if (column >= 25 && row < 15)
            {
                return tiles.First(t => t.RelativePosition.X == 24 && t.RelativePosition.Y == row);
            }
            else if (column <= 0 && row <= 0)
            {
                return tiles.First(t => t.RelativePosition.X == 1 && t.RelativePosition.Y == 1);
            }
            else
            {
                return tiles.First(t => t.RelativePosition.X == column && t.RelativePosition.Y == 1);
            }
        }

        public Tile GetTileByColumnAndRow(Vector2 position)
        {
            // The fractional parts of the vector are truncated before the lookup.
            return GetTileByColumnAndRow((int)position.X, (int)position.Y);
        }

        public int GetNumberOfTiles()
        {
            return tiles.Count;
        }

        public void OverDraw(string graphicLocation, Vector2 relativePosition)
        {
            // The tile is recorded once, however often it is overdrawn.
            if (!BlockedTiles.Contains(relativePosition))
                BlockedTiles.Add(relativePosition);

            Texture2D texture = Kontroler.Kontent.Load<Texture2D>(graphicLocation);
            // The texture is drawn at its own size from the tile's position, so it may cover more
            // than one tile.
            Rectangle rect = new Rectangle((int)GetTileByColumnAndRow(relativePosition).Position.X, (int)GetTileByColumnAndRow(relativePosition).Position.Y, texture.Width, texture.Height);

            gameSpriteBatch.Draw(texture, rect, Color.White);
        }

        public void SetSpriteBatch(SpriteBatch spriteBatch)
        {
            gameSpriteBatch = spriteBatch;
        }

        public Tile GetTileByXAndY(int x, int y)
        {
            // A point outside every tile falls back to the first tile. This throws only when the
            // map has no tiles.
            if (tiles.Any(t => t.Rectangle.Contains(x,y)))
                return tiles.First(t => t.Rectangle.Contains(x,y));
            else
                return tiles.First();
        }
    }
}
