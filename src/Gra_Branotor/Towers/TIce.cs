/*
 * Ice tower whose stats, direction sprites and freeze effect depend on its level, from 1 to 4. The
 * constructor fills in the name, level and assets. It then subscribes to its own level-up event so
 * that calculateVars runs again for each new level. Finally it raises the instantiation event with
 * the map and position.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Gra_Branotor.Classes;
using Gra_Branotor.Creatures;

namespace Gra_Branotor.Towers
{
    public class TIce : Tower // wieża oziębiająca
    {
        public TIce(Map map, Vector2 relativePosition, int level)
        {
            // Name must be set before calculateVars and the texture load, because every asset path
            // is built from it, as in Towers/Ice/Level 1/main.
            Name = "Ice";
            Level = level;
            calculateVars();

            projectileAssetName = @"Towers/" + Name + @"/shoot";
            // Only the constructor loads the main texture, and calculateVars leaves Texture alone
            // when the level changes.
            Texture = Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/main");

            lightColor = Color.Blue;

            towerEffect = TowerEffectType.Freeze;

            leveledUp += tower_leveledUp;
            
            childTowerInstantiated(new TowerInstantiatedArgs(map, relativePosition)); // ten wywoływany event ustawia wieżę w wybranej lokalizacji w mapie
        }

        void calculateVars()
        {
            // A level outside 1 to 4 matches no case and leaves every value as it was.
            switch (Level)
            {
                case 1:
                    // Cost is assigned only in this case. The other levels keep whatever Cost
                    // already holds.
                    Cost = 25;
                    Range = 2;
                    Damage = 10;
                    AttackSpeed = 1000;
                    // Each level builds a fresh dictionary of three direction sprites, so the
                    // previous level's sprites are replaced, not merged.
                    spriteCollection = new Dictionary<Enum, Texture2D>();
                    spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/u"));
                    spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/ul"));
                    spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/l"));
                    effectsStrenght = new Dictionary<TowerEffectType, int[]>();
                    effectsStrenght.Add(TowerEffectType.Freeze, new int[] {1000, 10}); // mili-sekundy na jakie zostaje wieżyczka oziębiona i procent spowolnienia wrogów
                    CanAdvance = true;
                    break;

                case 2:
                    // Range stays at 2 on every level, while Damage runs 10, 18, 32, 64 and
                    // AttackSpeed runs 1000, 950, 850, 625.
                    Range = 2;
                    Damage = 18;
                    AttackSpeed = 950;
       
                    spriteCollection = new Dictionary<Enum, Texture2D>();
                    spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/u"));
                    spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/ul"));
                    spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/l"));
                    effectsStrenght = new Dictionary<TowerEffectType, int[]>();
                    // Freeze values grow with the level: level n freezes for n times 1000
                    // milliseconds with n times 10 percent slowdown, so level 2 gives 2000 and 20.
                    effectsStrenght.Add(TowerEffectType.Freeze, new int[] { 2000, 20});
                    CanAdvance = true;
                    break;

                case 3:
                    Range = 2;
                    Damage = 32;
                    AttackSpeed = 850;

                    spriteCollection = new Dictionary<Enum, Texture2D>();
                    spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/u"));
                    spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/ul"));
                    spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/l"));
                    effectsStrenght = new Dictionary<TowerEffectType, int[]>();
                    effectsStrenght.Add(TowerEffectType.Freeze, new int[] { 3000, 30 });
                    CanAdvance = true;
                    break;

                case 4:
                    Range = 2;
                    Damage = 64;
                    AttackSpeed = 625;

                    spriteCollection = new Dictionary<Enum, Texture2D>();
                    spriteCollection.Add(SpriteLocation.Up, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/u"));
                    spriteCollection.Add(SpriteLocation.UpperLeft, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/ul"));
                    spriteCollection.Add(SpriteLocation.Left, Kontroler.Kontent.Load<Texture2D>(@"Towers/" + Name + @"/Level " + Level + @"/l"));
                    effectsStrenght = new Dictionary<TowerEffectType, int[]>();
                    effectsStrenght.Add(TowerEffectType.Freeze, new int[]{ 4000, 40});
                    // Level 4 is the only level with CanAdvance false, which makes it the last
                    // level.
                    CanAdvance = false;
                    break;
            }
        }

        void tower_leveledUp(LevelUpArgs e)
        {
            // Re-reads Level, so the stats and sprites follow whatever Level holds when the event
            // fires.
            calculateVars();
        }


    }
}
