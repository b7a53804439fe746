/*
 * Abstract base for placeable towers. Setup binds a tower to a map tile, loads its projectile and
 * hit textures and works out which neighbouring tiles its extra sprites cover. Buy then charges
 * gold, blocks the tile and creates the light, construction bar and animations, so Setup must run
 * before Buy, and Buy before Draw or Update. Update fades the tower in until it is Built; after
 * that GoForBlood fires at creatures inside RangeRectangle, whose size HandleRectangle computes.
 * Kills and gold feed IsAbleToAdvance and TryUpgrade, and ToggleMenu publishes upgrade and sell
 * icons that call back into TryUpgrade and Sell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Krypton;
using Krypton.Lights;
using Gra_Branotor.Creatures;
using Gra_Branotor.Classes;

namespace Gra_Branotor.Towers
{
    public abstract class Tower : IArchitecture
    {
        #region enums
        /// <summary>
        /// Passed to each MenuIcon so the icon carries the action it stands for; Upgrade is 0 and
        /// Sell is 1.
        /// </summary>
        private enum iconActions { Upgrade = 0, Sell };
        #endregion enums

        #region fields
        #region textures
        Texture2D projectileTexture, cutSheet;
        public Texture2D Texture, RangeTexture, MenuBackground;
        protected Texture2D lightTexture;
        #endregion textures

        #region rectangles
        public Rectangle Rectangle, RangeRectangle, MenuRectangle;
        #endregion rectangles

        #region positionVectors
        public Vector2 Position, RelativePosition;
        #endregion positionVectors

        #region levelInfo
        public int Kills, MoneyToLevelUp;
        #endregion levelInfo

        #region sprites
        /// <summary>
        /// Extra sprites keyed by SpriteLocation values. Draw only draws an entry whose key Setup
        /// also put into spriteRectangles, and this collection may be null.
        /// </summary>
        protected Dictionary<Enum, Texture2D> spriteCollection;
        protected Dictionary<Enum, Rectangle> spriteRectangles;
        #endregion sprites

        #region effects
        protected enum TowerEffectType { Freeze, None }
        /// <summary>
        /// Strength values per effect type. The Freeze array is handed to a new Freeze effect when
        /// a projectile reaches its target and towerEffect is Freeze.
        /// </summary>
        protected Dictionary<TowerEffectType, int[]> effectsStrenght;
        #endregion effects

        #region strings
        protected string projectileAssetName;
        public string Name;
        #endregion strings

        #region bools
        /// <summary>
        /// attacked is reset at the start of each GoForBlood call and set after the first shot, so
        /// a tower hits at most one creature per call.
        /// </summary>
        protected bool attacked;
        protected bool hasSpecialAttack;
        public bool IsHovered, RangeInitialized,
                    IsMenuOpened, RecreateRangeRect, CanAdvance,
                    ReadyToAdvance, Sold, LightAdded, Built, MenuCalledBefore;
        #endregion bools

        #region ints
        protected List<SpriteSheetAnimation> fx;
        protected TowerEffectType towerEffect;
        protected Color lightColor;
        private Light2D light;
        private Bar constructionBar;
        /// <summary>
        /// transparency is the alpha that rises during construction and is clamped to 0–255 when
        /// drawn; fadingTime accumulates milliseconds between steps.
        /// </summary>
        private int transparency, fadingTime;
        private RotatingAnimation hammerAnimation;
        private SpriteSheetAnimation smokeAnimation, levelUpIconAnimation;
        /// <summary>
        /// AttackSpeed and TimeFromLastAttack are in milliseconds, compared each GoForBlood call;
        /// Kills against KillsToNextLevel gates upgrades.
        /// </summary>
        public int Cost, Range, Original, Damage, TimeFromLastAttack, AttackSpeed,
                    Level, KillsToNextLevel;
        #endregion ints

        #region events
        /// <summary>
        /// Raised by levelUp after each paid upgrade.
        /// </summary>
        protected LevelUpEvent leveledUp;
        protected TowerInstantiatedEvent towerInstantiated; 
        #endregion events

        #region objects
        private PlayerInfo playerInfo;
        public Tile Tile;
        private Map map;
        /// <summary>
        /// alreadyAttacked stays false until the first ready check, which lets the first attack
        /// skip the AttackSpeed cooldown.
        /// </summary>
        private bool menuOpened, alreadyAttacked;
        private MenuIcon upgradeIcon, sellIcon;
        #endregion objects
        #endregion fields

        #region public methods
        /// <summary>
        /// Buys this tower - substracts it's cost from a given PlayerInfo object,
        /// optionally recalculates some fields, creates lights, etc.
        /// </summary>
        /// <param name="information">A PlayerInfo object. When null, this method uses the last PlayerInfo object
        /// it knew of.</param>
        /// <param name="gLightTexture">The texture that Krypton UI Framework will draw lightmaps with.</param>
        /// <returns>True if bought successfully, false otherwise.</returns>
        public bool Buy(PlayerInfo information, Texture2D gLightTexture)
        {
            // Setup must have run first, because map and RelativePosition come from it. An
            // occupied tile makes Buy return false without charging anything.
            if (!map.BlockedTiles.Contains(RelativePosition)) //if the current tile isn't occupied
            {
                // The first PlayerInfo seen is kept for later gold changes in Sell and TryUpgrade;
                // the gold check below reads the argument passed in, or the kept one when it is null.
                if (playerInfo == null) playerInfo = information;
                if ((information ?? playerInfo).Gold >= Cost)
                {
                    #region assigning fields to members
                    lightTexture = gLightTexture;
                    // Needs Level and Name to be set already, since it picks the kill and gold
                    // thresholds for Level and loads the level texture from Name.
                    recalculateLevelThings();
                    #endregion assigning fields to members

                    playerInfo.Gold -= Cost;
                    playerInfo.AddBuilding(this);
                    // OrderBy is stable, so sorting by X and then by Y leaves buildings in row
                    // order, with columns ascending inside each row. For example, (3,1), (1,2),
                    // (2,1) become (2,1), (3,1), (1,2).
                    playerInfo.Buildings = playerInfo.Buildings.OrderBy(b => b.RelativePosition.X).ToList().
                                           OrderBy(b => b.RelativePosition.Y).ToList();

                    // Uses lightTexture from above and Position from Setup; the light only joins
                    // the Krypton engine on the first Draw.
                    createLight();

                    // Blocking the tile after payment makes a second Buy on the same position fail
                    // the check at the top.
                    map.BlockedTiles.Add(RelativePosition);

                    // The bar sits 37 px below the tower's top edge (a 32-px tile plus 5) and
                    // hides itself once Update drives it to 100%.
                    constructionBar = new Bar(Kontroler.Kontent, new Vector2(Position.X, Position.Y + 32 + 5), lightColor);
                    constructionBar.FullPercentage += (e) => {constructionBar.Deactivate();};

                    // Angles handed to the hammer's RotatingAnimation.
                    List<float> angles = new List<float>();
                    angles.Add(30f);
                    angles.Add(50f);
                    angles.Add(70f);
                    angles.Add(90f);

                    hammerAnimation = new RotatingAnimation(Kontroler.Kontent.Load<Texture2D>("Items/Sapphire_Hammer"), Position, 0f, 8000, angles,100);
                    smokeAnimation = new SpriteSheetAnimation(Kontroler.Kontent.Load<Texture2D>("smoke"), 256, 256, 7, 45, 150,
                                                              new Vector2(Position.X + 128, Position.Y + 128),false);

                    // Only drawn and updated while IsAbleToAdvance holds.
                    levelUpIconAnimation = new SpriteSheetAnimation(Kontroler.Kontent.Load<Texture2D>("Towers/upgradeAnimation"), 11, 20, 4, 4, 500, Position, true);

                    return true;
                }
                else return false; 
            }
            else return false;
        }

        /// <summary>
        /// Draws lights. Must be called inside spriteBatch.Begin()*s*.
        /// </summary>
        /// <param name="spriteBatch">The spriteBatch.</param>
        /// <param name="krypton">The Krypton Engine object.</param>
        public void Draw(SpriteBatch spriteBatch, KryptonEngine krypton)
        {
            
            // The tower is drawn with its alpha taken from transparency, so it fades in while
            // being built.
            spriteBatch.Draw(Texture, Rectangle, new Color(255, 255, 255,
                             (byte)MathHelper.Clamp(transparency, 0, 255)));

            if (spriteCollection != null)
                foreach (var item in spriteCollection)
                {
                    // Neighbours off the top or left of the map got no rectangle in Setup, so
                    // their sprites are skipped.
                    if (spriteRectangles.ContainsKey(item.Key))
                        spriteBatch.Draw(item.Value, spriteRectangles[item.Key],new Color(255, 255, 255,
                         (byte)MathHelper.Clamp(transparency, 0, 255)));
                }

            // LightAdded stops the light from being added to the Krypton list again on every
            // frame.
            if (!LightAdded)
            {
                krypton.Lights.Add(light);
                LightAdded = true;
            }

            // These objects are created in Buy, so Draw must not run on a tower that was never
            // bought. Hammer and smoke keep being drawn after Built, but they are no longer
            // updated then.
            constructionBar.Draw(spriteBatch);
            hammerAnimation.Draw(spriteBatch);
            smokeAnimation.Draw(spriteBatch);
            if (IsAbleToAdvance()) levelUpIconAnimation.Draw(spriteBatch);
            // fx holds the hit animations that projectiles add when they arrive; Update prunes the
            // inactive ones.
            fx.ForEach(effect => effect.Draw(spriteBatch)); //draws lights to animations
        }

        /// <summary>
        /// Fires at most one shot per call, and only once the tower is Built. The playerInfo
        /// parameter here, not the field, is what gets passed on to TakeHealth and specialAttack.
        /// </summary>
        public void GoForBlood(List<Creature> creatures, List<Projectile> projectiles, GameTime gameTime, PlayerInfo playerInfo, SoundHandler soundHandler)
        {
            if (!Built) return;
            attacked = false;
            // Elapsed milliseconds build up until a shot resets the count to zero.
            TimeFromLastAttack += gameTime.ElapsedGameTime.Milliseconds;

            // Once ready, the tower stays ready while nothing is in range, because the timer only
            // resets on a shot; it then fires as soon as a creature enters. Example: with
            // AttackSpeed 1000 and 16-ms frames, the first shot after a reset comes when the total
            // reaches 1008 ms, after 63 frames.
            if (AttackSpeed < TimeFromLastAttack || !alreadyAttacked) //if this tower is ready to attack
            {
                if (!hasSpecialAttack)
                {
                    // The first creature in list order that intersects RangeRectangle, is alive
                    // and has not succeeded is hit. The loop keeps running, but attacked blocks
                    // any further shots.
                    foreach (var creature in creatures)
                        if (RangeRectangle.Intersects(creature.Rectangle) && creature.Alive && !creature.Successed && !attacked) //if a creature is within likely range
                        {
                            TimeFromLastAttack = 0;
                            // Health is taken when the shot is fired; the projectile's arrival
                            // only adds the red tint, the cut animation and any effect.
                            creature.TakeHealth(playerInfo, this);
                            Projectile attackProjectile = new Projectile(projectileTexture, 20, creature, new Vector2(Rectangle.X, Rectangle.Y));
                            attackProjectile.TargetReached += (e) =>
                            {
                                e.Target.Color = Color.Red;
                                fx.Add(new Classes.SpriteSheetAnimation(cutSheet, 32, 32, 4, 4, 50, new Vector2(e.Target.Rectangle.X + 32, e.Target.Rectangle.Y + 32),false));
                                
                                #region Hard-coded effects
                                // Matches on the enum's name. Only Freeze does anything, so None
                                // leaves the target without a new effect.
                                switch (towerEffect.ToString()) //can't be bothered to think about a smarter implementation
                                {
                                    case "Freeze":
                                        e.Target.Effect = new Towers.Effects.Freeze(effectsStrenght[TowerEffectType.Freeze]);
                                        break;
                                } 
                                #endregion Hard-coded effects
                            };
                            soundHandler.Play(SoundHandler.SoundName.TowerAttack);

                            projectiles.Add(attackProjectile);
                            attacked = true;
                        }
                }
                else
                {
                    // A special attack resets the timer whether or not it hits anything, so such
                    // towers act once every AttackSpeed milliseconds.
                    TimeFromLastAttack = 0;
                    specialAttack(creatures, playerInfo, soundHandler);
                }

                // Set even when nothing was hit, which ends the first-call bypass of the cooldown.
                alreadyAttacked = true;
            }
        }

        /// <summary>
        /// The translucent fill texture (white at alpha 50) is built once, at RangeRectangle's
        /// size, on the first call, so RangeRectangle needs a positive width and height by then.
        /// Later calls stretch that texture over the current RangeRectangle.
        /// </summary>
        public void DrawRangeRectangle(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice)
        {
            if (!RangeInitialized)
            {
                RangeTexture = new Texture2D(graphicsDevice, RangeRectangle.Width, RangeRectangle.Height, false, SurfaceFormat.Color);
                Color[] colors = new Color[RangeRectangle.Width * RangeRectangle.Height];
                for (int i = 0; i < colors.Length; i++)
                    colors[i] = Color.FromNonPremultiplied(255, 255, 255, 50);
                RangeTexture.SetData(colors);
                RangeInitialized = true;
                spriteBatch.Draw(RangeTexture, RangeRectangle, Color.White);
            }
            else
            {
                spriteBatch.Draw(RangeTexture, RangeRectangle, Color.White);
            }
        }      

        /// <summary>
        /// Handles the rectangle. Quite hardcoded method which determines size of the range rectangle.
        /// </summary>
        public void HandleRectangle()
        {
            // Builds a square of 2·Range+1 tiles of 32 px centred on the tower, trimmed where it
            // would run past the top or left edge. The four branches cover no edge, the top edge,
            // the left edge, or both. Example: Range 2 away from any edge gives 5 tiles, 160 px a
            // side.
            int x, y;

            if (Tile.RelativePosition.X - Range > 0 && Tile.RelativePosition.Y - Range > 0)
            {
                x = (int)map.GetTileByColumnAndRow((int)RelativePosition.X - Range,
                                                               (int)RelativePosition.Y - Range).Position.X;
                y = (int)map.GetTileByColumnAndRow((int)RelativePosition.X - Range,
                                                               (int)RelativePosition.Y - Range).Position.Y;
                int size = 32 * ((Range * 2) + 1);

                RangeRectangle = new Rectangle(x, y, size, size);
            }
            else
            {
                // Near the top edge the height shrinks by the rows that would fall off the map:
                // rowOverflow is zero or negative.
                if (Tile.RelativePosition.X - Range > 0 && Tile.RelativePosition.Y - Range <= 0)
                {
                    x = (int)map.GetTileByColumnAndRow((int)RelativePosition.X - Range,
                                                              (int)RelativePosition.Y - Range).Position.X;
                    y = (int)map.GetTileByColumnAndRow((int)RelativePosition.X - Range,
                                                              (int)RelativePosition.Y - Range).Position.Y;
                    int width = 32 * ((Range * 2) + 1);
                    // Example: Y=2, Range=2 gives rowOverflow -1, so the height is 4 tiles (128 px).
                    int rowOverflow = (int)Tile.RelativePosition.Y - Range - 1;
                    int height = 32 * ((Range * 2) + 1 + rowOverflow);

                    RangeRectangle = new Rectangle(x, y, width, height);
                }
                else
                {
                    // Near the left edge the width shrinks instead. Example: X=1 and Range=2 give
                    // columnOverflow -2, so the width is 3 tiles (96 px).
                    if (Tile.RelativePosition.X - Range <= 0 && Tile.RelativePosition.Y - Range > 0)
                    {
                        x = (int)map.GetTileByColumnAndRow((int)RelativePosition.X - Range,
                                                              (int)RelativePosition.Y - Range).Position.X;
                        y = (int)map.GetTileByColumnAndRow((int)RelativePosition.X - Range,
                                                              (int)RelativePosition.Y - Range).Position.Y;
                        int height = 32 * ((Range * 2) + 1);
                        int columnOverflow = (int)Tile.RelativePosition.X - Range - 1;
                        int width = 32 * ((Range * 2) + 1 + columnOverflow);

                        RangeRectangle = new Rectangle(x, y, width, height);
                    }
                    else
                    {
                        // At both edges, height and width shrink independently, exactly as in the
                        // two branches above.
                        x = (int)map.GetTileByColumnAndRow((int)RelativePosition.X - Range,
                                                                                 (int)RelativePosition.Y - Range).Position.X;
                        y = (int)map.GetTileByColumnAndRow((int)RelativePosition.X - Range,
                                                                                 (int)RelativePosition.Y - Range).Position.Y;
                        int rowOverflow = (int)Tile.RelativePosition.Y - Range - 1;
                        int height = 32 * ((Range * 2) + 1 + rowOverflow);

                        int columnOverflow = (int)Tile.RelativePosition.X - Range - 1;
                        int width = 32 * ((Range * 2) + 1 + columnOverflow);

                        RangeRectangle = new Rectangle(x, y, width, height);


                    }
                }
            }

            // Marks the range as current; Setup and recalculateLevelThings raise this flag again
            // when the range needs recomputing.
            RecreateRangeRect = false;
        }

        /// <summary>
        /// Sets up the Tower to use; usually called in Level.AddBuilding().
        /// </summary>
        /// <param name="gameMap">The instance of Map this Tower will use.</param>
        /// <param name="relativePosition">The position this Tower has according to Map.</param>
        public void Setup(Map gameMap, Vector2 relativePosition)
        {
            // Only the first map given is kept; later calls reuse it and ignore gameMap.
            if (map == null) map = gameMap;

            RelativePosition = relativePosition;
            Tile = map.GetTileByColumnAndRow(RelativePosition);
            // Subclasses must set projectileAssetName and Texture before this runs, because
            // Texture's size becomes Rectangle's size.
            projectileTexture = Kontroler.Kontent.Load<Texture2D>(projectileAssetName);
            cutSheet = Kontroler.Kontent.Load<Texture2D>("Creatures/cut");
            Position.X = Tile.Rectangle.X;
            Position.Y = Tile.Rectangle.Y;
            Rectangle = new Rectangle((int)Position.X, (int)Position.Y, Texture.Width, Texture.Height);
            RecreateRangeRect = true;

            // Both collections are recreated on every Setup, which drops earlier rectangles and
            // hit animations.
            spriteRectangles = new Dictionary<Enum, Rectangle>();
            fx = new List<SpriteSheetAnimation>();

            // Rectangles are made for up to seven tiles above and to the left of the tower, each
            // only when its column and row stay above 0. Example: a tower at (1,5) gets only Up,
            // because every left-hand neighbour would have column 0 or less.
            if (RelativePosition.Y - 1 <= 14 && RelativePosition.Y - 1 > 0)
            {
                Tile upTile = map.GetTileByColumnAndRow(new Vector2(RelativePosition.X, RelativePosition.Y - 1));
                spriteRectangles.Add(SpriteLocation.Up, new Rectangle((int)upTile.Position.X,
                    (int)upTile.Position.Y, 32, 32));
            }

            if (RelativePosition.X - 1 <= 24 && RelativePosition.X - 1 > 0 && RelativePosition.Y - 1 <= 14 && RelativePosition.Y - 1 > 0)
            {
                Tile upLeftTile = map.GetTileByColumnAndRow(new Vector2(RelativePosition.X - 1, RelativePosition.Y - 1));
                spriteRectangles.Add(SpriteLocation.UpperLeft, new Rectangle((int)upLeftTile.Position.X,
                    (int)upLeftTile.Position.Y, 32, 32));

            }

            if (RelativePosition.X - 1 <= 24 && RelativePosition.X - 1 > 0)
            {
                Tile leftTile = map.GetTileByColumnAndRow(new Vector2(RelativePosition.X - 1, RelativePosition.Y));
                spriteRectangles.Add(SpriteLocation.Left, new Rectangle((int)leftTile.Position.X,
                    (int)leftTile.Position.Y, 32, 32));
            }

            if (RelativePosition.X - 2 > 0 && RelativePosition.Y - 1 > 0)
            {
                Tile upLeftLeftTile = map.GetTileByColumnAndRow(new Vector2(RelativePosition.X - 2, RelativePosition.Y - 1));
                spriteRectangles.Add(SpriteLocation.UpperLeftLeft, new Rectangle((int)upLeftLeftTile.Position.X,
                    (int)upLeftLeftTile.Position.Y, 32, 32));
            }

            if (RelativePosition.X - 1 > 0 && RelativePosition.Y - 2 > 0)
            {
                Tile upUpLeftTile = map.GetTileByColumnAndRow(new Vector2(RelativePosition.X - 1, RelativePosition.Y - 2));
                spriteRectangles.Add(SpriteLocation.UpperUpperLeft, new Rectangle((int)upUpLeftTile.Position.X,
                    (int)upUpLeftTile.Position.Y, 32, 32));
            }

            if (RelativePosition.X - 2 > 0 && RelativePosition.Y - 2 > 0)
            {
                Tile upUpLeftLeftTile = map.GetTileByColumnAndRow(new Vector2(RelativePosition.X - 2, RelativePosition.Y - 2));
                spriteRectangles.Add(SpriteLocation.UpperUpperLeftLeft, new Rectangle((int)upUpLeftLeftTile.Position.X,
                    (int)upUpLeftLeftTile.Position.Y, 32, 32));
            }

            if (RelativePosition.X - 2 > 0)
            {
                Tile leftLeftTile = map.GetTileByColumnAndRow(new Vector2(RelativePosition.X - 2, RelativePosition.Y));
                spriteRectangles.Add(SpriteLocation.LeftLeft, new Rectangle((int)leftLeftTile.Position.X,
                    (int)leftLeftTile.Position.Y, 32, 32));
            }
        }

        /// <summary>
        /// Determines whether this instance is ready for an upgrade.
        /// </summary>
        /// <returns>True if this instance has the required amount of kills, false otherwise.</returns>
        public bool IsAbleToAdvance()
        {
            // Side effect: ReadyToAdvance becomes true as soon as it is met and is not reset
            // here; TryUpgrade relies on it and clears it on each level-up.
            if (Kills >= KillsToNextLevel && CanAdvance)
            {
                ReadyToAdvance = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Allows the Tower to update its animations, etc (and spawn new ones, of course).
        /// </summary>
        /// <param name="gameTime">Snapshot of time elapsed, usually provided by the game loop in a form of update method.</param>
        public void Update(GameTime gameTime)
        {
            // During construction, every time more than 23 ms have accumulated, alpha rises by one
            // and the surplus time is discarded. With 16-ms frames that is one step every two
            // frames, so 255 steps take about 510 frames, roughly 8.2 s.
            if (!Built)
            {
                fadingTime += gameTime.ElapsedGameTime.Milliseconds;
                if (23 < fadingTime)
                {
                    transparency += 1;
                    fadingTime = 0;
                    // The bar's percentage is the alpha scaled to 0–100 and truncated; for
                    // example, 128 gives 50. At 255 it reaches 100, the bar hides itself and Built
                    // becomes true.
                    constructionBar.SetPercentage((int)((transparency / 255.0) * 100));

                    if (transparency == 255) Built = true;
                }

                hammerAnimation.Update(gameTime);
                smokeAnimation.Update(gameTime); 
            }

            if (menuOpened)
            {
                // While the menu is open, the upgrade icon is told each frame whether an upgrade
                // is currently allowed.
                upgradeIcon.SupplyWithRecentInformation(IsAbleToAdvance());
            }

            // The level-up icon animates only while an upgrade is allowed; this call also keeps
            // ReadyToAdvance current.
            if (IsAbleToAdvance()) levelUpIconAnimation.Update(gameTime);

            // Finished hit animations are dropped before the rest are updated.
            fx = fx.Where(f => f.Active).ToList();
            fx.ForEach(effect => effect.Update(gameTime));
        }

        /// <summary>
        /// Sold turns any second call into a no-op. The refund is a flat 20 gold whatever Cost was;
        /// the tile is freed for building again, and the light is switched off rather than removed
        /// from Krypton.
        /// </summary>
        public void Sell(Dictionary<Tower, Tuple<MenuIcon, MenuIcon>> gameMenuIcons)
        {
            if (!Sold)
            {
                playerInfo.Buildings.Remove(this);
                playerInfo.Gold += 20;
                map.BlockedTiles.Remove(RelativePosition);
                Sold = true;
                light.IsOn = false;
                menuOpened = false;
            }
        }

        /// <summary>
        /// ReadyToAdvance is set only by IsAbleToAdvance, which Update calls each frame. Example:
        /// at Level 1 with 8 kills and 20 gold, the gold is spent and Level 2 then asks for 20
        /// kills and 50 gold. Kills is not reset.
        /// </summary>
        public void TryUpgrade()
        {
            if (CanAdvance && ReadyToAdvance && playerInfo.Gold >= MoneyToLevelUp)
            {
                playerInfo.Gold -= MoneyToLevelUp;
                ReadyToAdvance = false;
                levelUp();
            }
        }

        /// <summary>
        /// The first call only sets MenuCalledBefore and shows nothing; after that, each call
        /// toggles the menu. Opening creates fresh icons wired to TryUpgrade and Sell and registers
        /// them under this tower; closing removes that entry.
        /// </summary>
        public void ToggleMenu(Texture2D upgradeTexture, Texture2D sellTexture, Map map, Dictionary<Tower, Tuple<MenuIcon, MenuIcon>> gameMenuIcons)
        {
            if (MenuCalledBefore)
            {
                if (!menuOpened)
                {

                    upgradeIcon = new MenuIcon(upgradeTexture, RelativePosition, map, 1, 2, iconActions.Upgrade);
                    upgradeIcon.Clicked += (a) => { this.TryUpgrade(); };
                    sellIcon = new MenuIcon(sellTexture, RelativePosition, map, 2, 2, iconActions.Sell);
                    sellIcon.Clicked += (a) => { this.Sell(gameMenuIcons); };
                    // Dictionary.Add throws if an entry for this tower is still present.
                    gameMenuIcons.Add(this, Tuple.Create(upgradeIcon, sellIcon));
                    menuOpened = true;
                }
                else
                {
                    gameMenuIcons.Remove(this);
                    menuOpened = false;
                }
            } 
            else MenuCalledBefore = true;
        }

        /// <summary>
        /// Does nothing here. GoForBlood calls it in place of the normal shot when hasSpecialAttack
        /// is set, so subclasses that set that flag override it.
        /// </summary>
        public virtual void specialAttack(List<Creature> creatures, PlayerInfo playerInfo, SoundHandler soundHandler)
        {

        }
        #endregion public methods

        #region protected methods

        /// <summary>
        /// Creates a light closely behind this instance.
        /// </summary>
        protected void createLight()
        {
            // Places the light at the tile centre (offset 16 px), converting screen pixels to
            // percentages of the window for the Kontroler helpers.
            light = new Krypton.Lights.Light2D()
            {
                Texture = lightTexture,
                Range = 20,
                Color = lightColor,
                Intensity = 1,
                Angle = MathHelper.Pi,
                X = Kontroler.PercentToVert(((Position.X + 16) / Kontroler.Grafika.PreferredBackBufferWidth) * 100),
                Y = Kontroler.GetYCoord(((Position.Y + 16) / Kontroler.Grafika.PreferredBackBufferHeight) * 100)
            };
        }

        /// <summary>
        /// Sets this instance up when a child tower has been instantiated.
        /// </summary>
        /// <param name="e">The TowerInstantiatedArgs given to this instance in the event.</param>
        protected void childTowerInstantiated(TowerInstantiatedArgs e)
        {
            // Forwards the event's map and position to Setup.
            Setup(e.Map, e.RelativePosition);
        }
        #endregion protected methods

        #region private methods
        /// <summary>
        /// Levels 1 to 5 set the kills and gold needed for the next level; any other Level keeps
        /// the previous values. The texture path is built from Name and Level, e.g.
        /// "Towers/{Name}/Level 2/main", and the range is flagged for recalculation.
        /// </summary>
        private void recalculateLevelThings()
        {
            switch (Level)
            {
                case 1:
                    KillsToNextLevel = 8;
                    MoneyToLevelUp = 20;
                    break;
                case 2:
                    KillsToNextLevel = 20;
                    MoneyToLevelUp = 50;
                    break;
                case 3:
                    KillsToNextLevel = 50;
                    MoneyToLevelUp = 100;
                    break;
                case 4:
                    KillsToNextLevel = 100;
                    MoneyToLevelUp = 200;
                    break;
                case 5:
                    KillsToNextLevel = 200;
                    MoneyToLevelUp = 400;
                    break;
            }

            Texture = Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/main");
            RecreateRangeRect = true;

        }

        /// <summary>
        /// Called only from TryUpgrade after it has paid. It raises leveledUp with fresh arguments
        /// if anything has subscribed.
        /// </summary>
        private void levelUp()
        {
            Level += 1;
            recalculateLevelThings();
            if (leveledUp != null) leveledUp(new LevelUpArgs());
        }

        #endregion private methods

        /// <summary>
        /// Keys for spriteRectangles; each names a tile position relative to the tower's own tile,
        /// and Setup fills in those that fit on the map.
        /// </summary>
        protected enum SpriteLocation
        {
            Up, UpperLeft, UpperLeftLeft, UpperUpperLeft, UpperUpperLeftLeft, Left, LeftLeft
        }
    }
}
