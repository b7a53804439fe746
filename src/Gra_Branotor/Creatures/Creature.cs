/*
 * Models one enemy creature: it is built with its stats, then Initialize places it on a map tile,
 * loads its textures and adds it to the shared creature list. Each frame, HandleMovementFrames
 * swaps between two walking sprites for the current facing, and Draw renders the sprite, a health
 * bar and a short name label. TakeHealth lowers health by the attacking tower's damage and raises
 * CreatureDead once health reaches zero. CelebrateVictory instead marks success and raises
 * Succeed, while Kill only clears Alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Gra_Branotor.Classes;
using Gra_Branotor.Towers;
using Gra_Branotor.Towers.Effects;

namespace Gra_Branotor.Creatures
{
    public class Creature : ICreature
    {
        #region Enum

        public enum Direction
        {
            Left,
            Right,
            Up,
            Down
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Health is left unset here; Initialize copies MaxHealth into it, so Initialize must run
        /// before the creature takes damage or is drawn.
        /// </summary>
        public Creature(Vector2 startingRelativePosition, string name, int pixelSpeed, int milliSpeed, int health, int gold)
        {
            Alive = true;
            ChangeFrameSpeed = 100;
            DirectionFacing = Direction.Down;
            Name = name;
            RelativePosition = startingRelativePosition;
            MaxHealth = health;
            Gold = gold;
            SpeedInMilliseconds = milliSpeed;
            SpeedInPixels = pixelSpeed;
        } 
        #endregion
        
        #region Variables

        public bool Alive;
        public bool Successed;
        public bool FirstDrawn;
        public int Level;
        public int SpeedInPixels;
        public int SpeedInMilliseconds;
        public int ChangeFrameSpeed;
        public int MovementFrame;
        public int TimeFromLastPositionChange;
        public int TimeFromLastChangeOfFrame;
        public int MaxHealth;
        public int Health;
        public int Gold;
        public int PixelsIntoTile;
        public int Elapsed;
        public Texture2D Texture;
        public Rectangle Rectangle;
        public Rectangle HealthRectangle;
        public Vector2 RelativePosition;
        public string Name { get; protected set; }
        public List<Vector2> MoveHistory { get; protected set; }
        public Direction DirectionFacing { get; protected set; }
        public Color Color;
        public TowerEffect Effect;
        private Texture2D healthBar;

        #endregion

        #region Event handlers

        public event CreatureDeadEvent CreatureDead;

        public event SucceedEvent Succeed;

        #endregion

        #region Public methods

        public void ChangeFacingDirection(string newDirection)
        {
            // The string is parsed with Kontroler.ParseEnum, and the texture is reloaded only when
            // the facing actually changes; the path is "Creatures/{Name}/{Direction}".
            if (DirectionFacing != Kontroler.ParseEnum<Direction>(newDirection))
            {
                DirectionFacing = Kontroler.ParseEnum<Direction>(newDirection);
                Texture = Kontroler.Kontent.Load<Texture2D>("Creatures/" + Name + "/" + DirectionFacing);
            }
        }

        public void Initialize(Map mapa, List<Creature> creatures)
        {
            Health = MaxHealth;
            Texture = Kontroler.Kontent.Load<Texture2D>("Creatures/" + Name + "/" + DirectionFacing);
            // RelativePosition holds a column and row, not pixels: X is the column and Y is the
            // row, and the sprite's rectangle starts at that tile's top-left corner.
            Tile pos = mapa.GetTileByColumnAndRow((int)RelativePosition.X, (int)RelativePosition.Y);
            Rectangle = new Rectangle(pos.Rectangle.X, pos.Rectangle.Y, Texture.Width, Texture.Height);
            healthBar = Kontroler.Kontent.Load<Texture2D>("bar");
            MoveHistory = new List<Vector2>();
            Color = Color.White;
            creatures.Add(this);
        }

        public void TakeHealth(PlayerInfo playerInfo, Tower towerAttacking)
        {
            if(Health > 0 && Alive)
                    Health -= towerAttacking.Damage;

                // Health is checked again here, so a creature whose health is already at or below
                // zero reaches this branch even when no damage was applied.
                if (Health <= 0)
                {
                    if (CreatureDead != null)
                        CreatureDead(new CreatureDeadArgs(playerInfo, Gold, towerAttacking));
                    Alive = false;
                }
        }

        public void Draw(SpriteBatch spriteBatch, Krypton.KryptonEngine krypton, SpriteFont tahomaFont)
        {
            // The tint comes from an active tower effect, otherwise white.
            Color = Effect != null && Effect.Active ? Effect.Color : Color.White;
            spriteBatch.Draw(Texture, Rectangle, Color);
            // After a frame drawn with a red tint, the flag is set; on the next draw the texture
            // is drawn first, then Color is reset to white and the flag cleared.
            if (FirstDrawn)
            {
                Color = Color.White;
                FirstDrawn = false;
            }
            if (Color == Color.Red && !FirstDrawn)
                FirstDrawn = true;
            // The bar turns red under 4 percent health: with MaxHealth 100, Health 3 gives 3 and
            // red, and Health 4 gives 4 and green.
            var healthColor = (Health / (double)MaxHealth) * 100 < 4 ? Color.Red : Color.Green;
            // The width uses integer math: with bar width 40, Health 15 and MaxHealth 60, 40 * 15
            // / 60 gives 10 pixels.
            spriteBatch.Draw(healthBar, new Rectangle(Rectangle.X, Rectangle.Y, healthBar.Width * Health / MaxHealth, 4), new Rectangle(0, 5, healthBar.Width, 4), healthColor);
            spriteBatch.Draw(healthBar, new Rectangle(Rectangle.X, Rectangle.Y, healthBar.Width, 4), new Rectangle(0, 0, healthBar.Width, 4), Color.White);
            // Only up to five characters of the name are shown, so "Goblin" becomes "Gobli".
            Kontroler.DrawText(spriteBatch, Name.Substring(0, (int)MathHelper.Min(5, Name.Length)), Color.Black, Color.White, 1.0f, 0, new Vector2(Rectangle.X + 14, Rectangle.Y - 5), tahomaFont);
        }

        public void Kill()
        {
            Alive = false;
        }

        public void HandleMovementFrames(GameTime gameTime)
        {
            // Elapsed milliseconds build up across calls until ChangeFrameSpeed (100 by default)
            // is reached, and then the frame flips.
            TimeFromLastChangeOfFrame += gameTime.ElapsedGameTime.Milliseconds;
            if (TimeFromLastChangeOfFrame < ChangeFrameSpeed)
                return;
            // Frame 0 is the starting state and leads to _move_1, after which frames alternate
            // between 1 and 2.
            if (MovementFrame == 0 || MovementFrame == 2)
            {
                Texture = Kontroler.Kontent.Load<Texture2D>("Creatures/" + Name + "/" + DirectionFacing + "_move_1");
                MovementFrame = 1;
                TimeFromLastChangeOfFrame = 0;
            }
            else if (MovementFrame == 1)
            {
                Texture = Kontroler.Kontent.Load<Texture2D>("Creatures/" + Name + "/" + DirectionFacing + "_move_2");
                MovementFrame = 2;
                TimeFromLastChangeOfFrame = 0;
            }
        }

        public void CelebrateVictory()
        {
            Successed = true;
            Alive = false;
            if (Succeed != null)
                Succeed(EventArgs.Empty);
        }
        #endregion
    }
}
