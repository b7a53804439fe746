using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Gra_Branotor.Classes;

namespace Gra_Branotor.Towers
{
    /// <summary>
    /// One icon of a tower's menu. The icons stand side by side right of the tower's tile, or
    /// left of it at the map's right edge, so a click on an icon never lands on the tile.
    /// </summary>
    public class MenuIcon
    {
        public event ClickedEvent Clicked;

        private Texture2D texture;
        private Rectangle rectangle;
        private Enum action;
        private bool enabled;

        public MenuIcon(Texture2D iconTexture, Vector2 towerRelativePosition, Map map, int number, int count, Enum iconAction)
        {
            texture = iconTexture;
            action = iconAction;
            enabled = true;

            Rectangle tile = map.GetTileByColumnAndRow(towerRelativePosition).Rectangle;
            int x = tile.Right + (number - 1) * texture.Width;
            if (tile.Right + count * texture.Width > map.WidestPoint)
                x = tile.Left - (count - number + 1) * texture.Width;
            rectangle = new Rectangle(x, tile.Y, texture.Width, texture.Height);
        }

        public void Update(Rectangle mouseRectangle, MouseState mouseState, MouseState previousMouseState)
        {
            if (enabled && mouseRectangle.Intersects(rectangle) && mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released)
                if (Clicked != null)
                    Clicked(action);
        }

        /// <summary>
        /// Enables or disables the icon; a disabled icon is drawn dimmed and ignores clicks.
        /// </summary>
        public void SupplyWithRecentInformation(bool enable)
        {
            enabled = enable;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, rectangle, enabled ? Color.White : Color.Gray);
        }
    }
}
