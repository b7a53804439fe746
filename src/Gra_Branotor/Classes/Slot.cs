/*
 * Models one shop slot that sells a single tower type at a single level. The constructor places
 * the slot to the right of the map and loads its background and icon. Click picks the slot up,
 * creating a preview sprite and a translucent tile overlay. While the slot is picked up, Update
 * makes the preview follow the mouse and moves the overlay onto the tile under it. Drop builds a
 * tower of the matching type on that tile, passes it to Buy, and then releases the slot. Draw
 * shows the preview and overlay only between Click and Drop.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Gra_Branotor.Towers;

namespace Gra_Branotor.Classes
{
    public class Slot
    {
        private Microsoft.Xna.Framework.Rectangle rectangle;

        public Rectangle Rectangle
        {
            get { return rectangle; }
            private set { rectangle = value; }
        }
        /// <summary>
        /// True from Click until Drop; Draw and Update only handle the preview while it is set.
        /// </summary>
        private bool isAttached;

        public bool IsAttached
        {
            get { return isAttached; }
            private set { isAttached = value; }
        }
        public Rectangle IconRectangle;
        public Rectangle PreviewTowerRectangle;
        public Rectangle PreciseHelperRect;
        private Texture2D Texture;
        private Texture2D IconTexture;
        private Texture2D PreviewTowerTexture;
        private Texture2D PreciseHelperText;

        /// <summary>
        /// Only its name is used, both to build asset paths and to pick the tower class in Drop.
        /// </summary>
        private Enum TowerType;
        private int TowerLevel;
        private Vector2 Position;
        private Vector2 RelativePosition;
        public int Cost;
        public int Damage;
        public int Range;
        public int Delay;
        /// <summary>
        /// Set the first time Update finds a tile and never cleared, so Draw skips the overlay
        /// until PreciseHelperRect holds a real tile position.
        /// </summary>
        private bool preciseRectInitialized;
        /// <summary>
        /// Last tile found by Update, compared by reference so the overlay rectangle is only
        /// rewritten when the cursor enters a different tile.
        /// </summary>
        private Tile tileHovered;

        private Texture2D lightTexture;

        public Slot(Enum towerType, int level, int tilesX, int baseY, Vector2 relativePos, ContentManager content, Texture2D gameLightTexture, int cost, int damage, int range, int delay)
        {
            this.TowerType = towerType;
            this.TowerLevel = level;
            this.Cost = cost;
            this.Damage = damage;
            this.Range = range;
            this.Delay = delay;
            this.RelativePosition = relativePos;
            this.Texture = content.Load<Texture2D>("Interfejs/slot");
            // Column 1, or any value up to 1, starts at the map's right edge, tilesX * 32; later
            // columns shift by whole slot widths. With tilesX 20, column 3 and a 48-wide slot
            // texture: 640 + 2 * 48 = 736.
            this.Position.X = this.RelativePosition.X > 1 ? tilesX * 32 + (relativePos.X - 1) * this.Texture.Width : tilesX * 32;
            // Rows work the same way from baseY; with baseY 100, row 2 and a 48-high texture, Y is
            // 148.
            this.Position.Y = this.RelativePosition.Y > 1 ? baseY + (this.RelativePosition.Y - 1) * this.Texture.Height : baseY;
            this.Rectangle = new Rectangle((int)this.Position.X, (int)this.Position.Y, this.Texture.Width, this.Texture.Height);
            // With a tower name of Fire and level 2 the path is "Towers/Fire/Level 2/icon".
            this.IconTexture = content.Load<Texture2D>("Towers/" + this.TowerType.ToString() + "/Level " + this.TowerLevel + "/icon");
            // The icon shares the slot's top-left corner but keeps its own size, so it is drawn
            // over the background from that corner.
            this.IconRectangle = new Rectangle((int)this.Position.X, (int)this.Position.Y, this.IconTexture.Width, this.IconTexture.Height);
            this.lightTexture = gameLightTexture;
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            // Background first, then icon, so the icon stays visible on top.
            spriteBatch.Draw(this.Texture, this.Rectangle, Color.White);
            spriteBatch.Draw(this.IconTexture, this.IconRectangle, Color.White);
            if (this.IsAttached)
            {
                if(this.preciseRectInitialized)
                    spriteBatch.Draw(this.PreciseHelperText, this.PreciseHelperRect, Color.White);
                // The preview is drawn after the overlay so the tower sprite sits above the tile
                // highlight.
                spriteBatch.Draw(this.PreviewTowerTexture, this.PreviewTowerRectangle, Color.White);
            }
        }
        public void Click(ContentManager content, GraphicsDevice graphicsDevice)
        {
            // The preview is drawn from the next Draw call onward, once the fields below are set.
            this.IsAttached = true;
            this.PreviewTowerTexture = content.Load<Texture2D>("Towers/" + this.TowerType.ToString() + "/Level " + this.TowerLevel + "/icon");
            // The preview starts at the slot's own corner and only moves on the first Update.
            this.PreviewTowerRectangle = new Rectangle((int)this.Position.X, (int)this.Position.Y, this.PreviewTowerTexture.Width, this.PreviewTowerTexture.Height);

            // Builds a 32x32 white overlay at alpha 50 to mark the hovered tile. The array is 32 *
            // 32 = 1024 entries long, which SetData needs to match the texture size. The overlay
            // from an earlier click is released first.
            if (this.PreciseHelperText != null) this.PreciseHelperText.Dispose();
            this.PreciseHelperText = new Texture2D(graphicsDevice, 32, 32, false, SurfaceFormat.Color);
            Color[] imagedata = new Color[1024];
            for (int i = 0; i < imagedata.Length; i++) imagedata[i] = Color.FromNonPremultiplied(255, 255, 255, 50);
            this.PreciseHelperText.SetData(imagedata);    //Assigns image data to the new texture.
        }
        public void Update(MouseState mouseState, Map map)
        {
            if (this.IsAttached)
            {
                // The cursor sets the preview's top-left corner, not its centre.
                this.PreviewTowerRectangle.X = mouseState.X;
                this.PreviewTowerRectangle.Y = mouseState.Y;

                // Tiles are looked up only while the cursor is left of the map's widest point, so
                // hovering the shop leaves the last tile highlighted.
                if (this.PreviewTowerRectangle.X < map.WidestPoint)
                {
                    // The lookup uses the preview corner, which is the cursor position after the
                    // two lines above.
                    Tile currentTileHovered = map.GetTileByXAndY(this.PreviewTowerRectangle.X, this.PreviewTowerRectangle.Y);
                    if (this.tileHovered != currentTileHovered)
                    {
                        this.tileHovered = currentTileHovered;
                        if (!this.preciseRectInitialized)
                        {
                            // The 32x32 size matches both the overlay texture and the 32-pixel
                            // tile step used in the constructor.
                            this.PreciseHelperRect = new Rectangle((int)this.tileHovered.Position.X, (int)this.tileHovered.Position.Y, 32, 32);
                            this.preciseRectInitialized = true;
                        }
                        else
                        {
                            // After the first tile, only the position changes; the size stays
                            // 32x32.
                            this.PreciseHelperRect.X = (int)this.tileHovered.Position.X;
                            this.PreciseHelperRect.Y = (int)this.tileHovered.Position.Y;
                        }
                    }
                }
            }
        }
        public void Drop(PlayerInfo playerInfo, Map map, Texture2D shitmag)
        {
            // Uses the position stored by the last Update rather than a fresh mouse read, so
            // Update must run before Drop.
            if (this.PreviewTowerRectangle.X < map.WidestPoint)
            {
                Tile tileHovered = map.GetTileByXAndY(this.PreviewTowerRectangle.X, this.PreviewTowerRectangle.Y);
                IArchitecture newTower;
                // Matches on the enum's name; any name not listed builds a Fire tower.
                switch (this.TowerType.ToString())
                {
                    case "Fire":
                        {
                            newTower = new TFire(map, tileHovered.RelativePosition, this.TowerLevel);
                            break;
                        }
                    case "Ice":
                        {
                            newTower = new TIce(map, tileHovered.RelativePosition, this.TowerLevel);
                            break;
                        }
                    case "Orc":
                        {
                            newTower = new TOrc(map, tileHovered.RelativePosition, this.TowerLevel);
                            break;
                        }
                    case "Electro":
                        {
                            newTower = new TElectro(map, tileHovered.RelativePosition, this.TowerLevel);
                            break;
                        }
                    case "Light":
                        {
                            // Light is the only tower that also receives the shitmag texture.
                            newTower = new TLight(map, tileHovered.RelativePosition, shitmag, this.TowerLevel);
                            break;
                        }
                    default:
                        {
                            newTower = new TFire(map, tileHovered.RelativePosition, this.TowerLevel);
                            break;
                        }
                }
                // The new tower receives the player info and the light texture passed in at
                // construction; the cost handling happens inside Buy.
                newTower.Buy(playerInfo, this.lightTexture);
            }
            // Cleared in every case, so releasing at or right of WidestPoint builds nothing and
            // just cancels the drag.
            this.IsAttached = false;
        }
    }
}
