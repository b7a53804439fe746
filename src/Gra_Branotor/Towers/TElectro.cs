/*
 * Sets up an Electro tower: the constructor fills in its name and level, lets calculateVars set
 * the level's cost, range, damage, attack speed and three direction sprites, then sets its fixed
 * traits (no effect, projectile asset, main texture, purple light). It subscribes tower_leveledUp
 * to leveledUp, so a later level change reruns calculateVars, and last hands the map and relative
 * position to the base class through childTowerInstantiated.
 */
using System;
using System.Collections.Generic;
using Gra_Branotor.Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gra_Branotor.Towers
{
    /// <summary>
    /// Electro tower: slow and strong. Only level 1 has stats, so it cannot advance.
    /// </summary>
    public class TElectro : Tower
    {
        public TElectro(Map map, Vector2 relativePosition, int level)
        {
            // Set first, since every asset path below is built from it, e.g. Towers/Electro/Level
            // 1/main.
            this.Name = "Electro";
            this.Level = level;
            // Runs after Level is set, because it loads the level's assets.
            this.calculateVars();
            this.towerEffect = TowerEffectType.None;
            this.projectileAssetName = "Towers/" + this.Name + "/shoot";
            this.Texture = Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/main");
            this.lightColor = Color.Purple;
            this.leveledUp += new LevelUpEvent(tower_leveledUp);
            this.childTowerInstantiated(new TowerInstantiatedArgs(map, relativePosition));
        }
        private void calculateVars()
        {
            switch (this.Level)
            {
                case 1:
                    {
                        this.Cost = 45;
                        this.Range = 2;
                        this.Damage = 40;
                        this.AttackSpeed = 2500;
                        // A fresh dictionary on each call lets calculateVars run again after a
                        // level-up, because Add would throw on keys already present.
                        this.spriteCollection = new Dictionary<Enum, Texture2D>();
                        this.spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/u"));
                        this.spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/ul"));
                        this.spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>("Towers/" + this.Name + "/Level " + this.Level + "/l"));
                        // No level past 1 has stats, so the tower stays at level 1.
                        this.CanAdvance = false;
                        break;
                    }
            }
        }
        void tower_leveledUp(LevelUpArgs e)
        {
            this.calculateVars();
        }
    }
}
