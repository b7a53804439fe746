/*
 * Defines the fire tower, whose special attack ignores distance and hits a random set of distinct
 * creatures, each with an explosion animation. Per-level stats and directional sprites come from
 * calculateVars. It runs once in the constructor and again on every leveledUp event, and each run
 * replaces the sprite dictionary. The number of creatures hit per attack rises with level, from 5
 * at level 1 to 16 at level 5.
 */
namespace Gra_Branotor.Towers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Gra_Branotor.Classes;
    using Gra_Branotor.Creatures;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class TFire : Tower
    {
        /// <summary>
        /// Picks targets in specialAttack; Next(0, n) returns an index from 0 to n-1, so every
        /// candidate can be chosen.
        /// </summary>
        private readonly Random random;

        /// <summary>
        /// Upper limit on distinct creatures hit by one special attack, set per level by
        /// calculateVars as 5, 8, 10, 12 or 16.
        /// </summary>
        private int ammount;

        /// <summary>
        /// Explosion sprite sheet used by every animation this tower adds to fx; loaded once, it
        /// does not change with level.
        /// </summary>
        private readonly Texture2D fireAnimationSheet;

        /// <summary>
        /// Name and Level must be set before calculateVars, because it builds sprite asset paths
        /// from both, e.g. level 2 loads "Towers/Fire/Level 2/uul". The main Texture is loaded only
        /// here from the starting level; level-ups reload spriteCollection but not Texture.
        /// </summary>
        public TFire(Map map, Vector2 relativePosition, int level)
        {
            this.Name = "Fire";
            this.Level = level;
            this.calculateVars();

            this.projectileAssetName = "Towers/" + this.Name + "/shoot";
            this.Texture = Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/main");
            this.fireAnimationSheet = Kontroler.Kontent.Load<Texture2D>("exploAnimation");
            this.lightColor = Color.Red;

            // Each level-up then recomputes stats and sprites from the current Level.
            leveledUp += this.tower_leveledUp;

            this.random = new Random();

            // Runs last, after stats and textures are set, passing the map and tile position to
            // the base class.
            childTowerInstantiated(new TowerInstantiatedArgs(map, relativePosition));
        }

        public override void specialAttack(List<Creature> creatures, PlayerInfo playerInfo, SoundHandler soundHandler)
        {
            // The explosion sound plays on every call, even when no creature qualifies.
            soundHandler.Play(SoundHandler.SoundName.Explosion);

            // Candidates are living creatures that have not succeeded and have recorded at least
            // one tile; no distance check is made, consistent with Range being 0.
            var allarivedCreatures =
                creatures.Where(c => c.Alive && !c.Successed && c.MoveHistory.Count > 0)
                         .ToList();

            // Each hit creature is removed from the candidates, so none is hit twice per attack;
            // with ammount 5 and 3 candidates, three are hit and the last two iterations do
            // nothing.
            for (var i = 0; i < this.ammount; i++)
            {
                if (allarivedCreatures.Count > 0)
                {
                    var currentCreature = allarivedCreatures[this.random.Next(0, allarivedCreatures.Count)];
                    currentCreature.TakeHealth(playerInfo, this);
                    // The +16 offsets shift the animation 16 pixels right and down from the
                    // creature rectangle's corner, half of a 32-pixel tile.
                    this.fx.Add(
                        new SpriteSheetAnimation(
                            this.fireAnimationSheet,
                            32,
                            32,
                            8,
                            8,
                            200,
                            new Vector2(currentCreature.Rectangle.X + 16, currentCreature.Rectangle.Y + 16), 
                            false));
                    allarivedCreatures.Remove(currentCreature);
                }
            }
        }

        /// <summary>
        /// Cost, Range and hasSpecialAttack are assigned only for level 1; higher levels change
        /// damage, attack speed, target count and sprites and leave those fields as they were. A
        /// Level outside 1 to 5 matches no case and changes nothing.
        /// </summary>
        private void calculateVars()
        {
            switch (this.Level)
            {
                case 1:
                    this.Cost = 60;
                    this.Range = 0;
                    this.Damage = 14;
                    this.AttackSpeed = 7000;
                    this.hasSpecialAttack = true;
                    this.ammount = 5;

                    // A new dictionary per level replaces the old one, dropping the previous
                    // level's sprites; keys within a case must stay distinct because
                    // Dictionary.Add throws on a repeated key.
                    this.spriteCollection = new Dictionary<Enum, Texture2D>();
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));

                    this.CanAdvance = true;
                    break;

                // Level 2 adds the UpperUpperLeft sprite, four directions in all.
                case 2:
                    this.Damage = 18;
                    this.AttackSpeed = 6800;
                    this.ammount = 8;

                    this.spriteCollection = new Dictionary<Enum, Texture2D>();
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperUpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/uul"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                    this.CanAdvance = true;
                    break;

                // Level 3 adds UpperLeftLeft and UpperUpperLeftLeft, six directions in all.
                case 3:
                    this.Damage = 22;
                    this.AttackSpeed = 6400;
                    this.ammount = 10;

                    this.spriteCollection = new Dictionary<Enum, Texture2D>();
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperUpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/uul"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ull"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperUpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/uull"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                    this.CanAdvance = true;
                    break;

                // Level 4 adds LeftLeft for seven directions, and damage almost doubles from 22 to
                // 42.
                case 4:
                    this.Damage = 42;
                    this.AttackSpeed = 6000;
                    this.ammount = 12;

                    this.spriteCollection = new Dictionary<Enum, Texture2D>();
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperUpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/uul"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ull"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperUpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/uull"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.LeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ll"));
                    this.CanAdvance = true;
                    break;

                case 5:
                    this.Damage = 60;
                    this.AttackSpeed = 5000;
                    this.ammount = 16;

                    this.spriteCollection = new Dictionary<Enum, Texture2D>();
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperUpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/uul"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ull"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.UpperUpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/uull"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                    this.spriteCollection.Add(
                        Tower.SpriteLocation.LeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ll"));
                    // The only case that sets CanAdvance to false.
                    this.CanAdvance = false;
                    break;
            }
        }

        /// <summary>
        /// Ignores the event data and rebuilds everything from this.Level.
        /// </summary>
        private void tower_leveledUp(LevelUpArgs e)
        {
            this.calculateVars();
        }
    }
}
