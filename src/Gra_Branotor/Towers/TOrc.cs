/*
 * Defines the Orc tower. The constructor sets the name and level, then loads per-level stats and
 * directional sprites through calculateVars. It also sets the projectile asset, the main texture
 * and a gray light colour. It subscribes to the base class's leveledUp event, so every level
 * change reruns calculateVars. It ends by handing the map and tile position to the base through
 * childTowerInstantiated. Levels 1 to 5 are defined; from level 1 to 5, damage rises from 7 to 70
 * and AttackSpeed drops from 800 to 450.
 */
using System;
using System.Collections.Generic;
using Gra_Branotor.Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Gra_Branotor.Towers
{
    public class TOrc : Tower
    {
        public TOrc(Map map, Vector2 relativePosition, int level)
        {
            this.Name = "Orc";
            this.Level = level;
            // AttackSpeed keeps 1000 only for a level that calculateVars does not know.
            this.AttackSpeed = 1000;
            // This has to run after Level and before Texture, because it loads per-level assets.
            this.calculateVars();
            this.towerEffect = TowerEffectType.None;
            // Resolves to "Towers/Orc/shoot", one projectile asset shared by all levels.
            this.projectileAssetName = "Towers/" + this.Name + "/shoot";
            // Loaded here only, from the level given at construction; for example, level 2 gives
            // "Towers/Orc/Level 2/main".
            this.Texture = Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/main");
            this.lightColor = Color.Gray;
            // Whenever the base raises leveledUp, stats and sprites are rebuilt from the new
            // Level.
            this.leveledUp += new LevelUpEvent(tower_leveledUp);
            // Passes the map and relative tile position to the base; this runs after every field
            // above is set.
            this.childTowerInstantiated(new TowerInstantiatedArgs(map, relativePosition));
        }
        /// <summary>
        /// Sets stats and sprites from Level. A level outside 1 to 5 matches no case and leaves
        /// every value, including spriteCollection, as it was.
        /// </summary>
        private void calculateVars()
        {
            switch (this.Level)
            {
                case 1:
                    {
                        // Cost is set only at level 1, and Range only at levels 1, 4 and 5. An
                        // upgrade from 1 to 2 therefore keeps Cost 30 and Range 3.
                        this.Cost = 30;
                        this.Range = 3;
                        this.Damage = 7;
                        this.AttackSpeed = 800;
                        // A new dictionary is created on each call, because calling Add again with
                        // an existing key on the old one would throw.
                        this.spriteCollection = new Dictionary<Enum, Texture2D>();
                        // Only three directions are loaded per level; at level 3 the paths are
                        // "Towers/Orc/Level 3/u", ".../ul" and ".../l".
                        this.spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                        this.spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                        this.spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                        // Levels 1 to 4 allow a further upgrade.
                        this.CanAdvance = true;
                        break;
                    }
                case 2:
                    {
                        this.Damage = 11;
                        this.AttackSpeed = 750;
                        this.spriteCollection = new Dictionary<Enum, Texture2D>();
                        this.spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                        this.spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                        this.spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                        this.CanAdvance = true;
                        break;
                    }
                case 3:
                    {
                        this.Damage = 20;
                        this.AttackSpeed = 600;
                        this.spriteCollection = new Dictionary<Enum, Texture2D>();
                        this.spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                        this.spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                        this.spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                        this.CanAdvance = true;
                        break;
                    }
                case 4:
                    {
                        this.Range = 3;
                        this.Damage = 50;
                        this.AttackSpeed = 550;
                        this.spriteCollection = new Dictionary<Enum, Texture2D>();
                        this.spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                        this.spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                        this.spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                        this.CanAdvance = true;
                        break;
                    }
                case 5:
                    {
                        // Level 5 is the only level that raises Range, from 3 to 4.
                        this.Range = 4;
                        this.Damage = 70;
                        this.AttackSpeed = 450;
                        this.spriteCollection = new Dictionary<Enum, Texture2D>();
                        this.spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                        this.spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                        this.spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                        // Level 5 is the last level handled, so it blocks further upgrades.
                        this.CanAdvance = false;
                        break;
                    }
            }
        }
        /// <summary>
        /// Receives the event arguments but does not use them; it reads the new Level directly from
        /// the tower.
        /// </summary>
        void tower_leveledUp(LevelUpArgs e)
        {
            this.calculateVars();
        }
    }
}
