/*
 * Defines the Light tower, which does not aim by range: each special attack strikes a random
 * eligible creature and damages every eligible creature that shares a row or column band with it.
 * The constructor sets the level's stats through calculateVars, loads the main texture and
 * registers a level-up handler, so stats and sprites are rebuilt whenever the level changes. Only
 * then does it hand the map and position to the base through childTowerInstantiated. Level 5 is
 * the last case and clears CanAdvance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Gra_Branotor.Classes;
using Gra_Branotor.Creatures;


namespace Gra_Branotor.Towers
{
    public class TLight : Tower
    {
        /// <summary>
        /// Sprite sheet drawn over the chosen target; it is supplied by the creator rather than
        /// loaded here.
        /// </summary>
        private Texture2D shitmag;
        /// <summary>
        /// One generator per tower, so repeated attacks draw from a single sequence instead of
        /// reseeding each time.
        /// </summary>
        private Random random;
        /// <summary>
        /// Half-width of the splash band around the target, measured in RelativePosition units;
        /// only the level 1 case sets it, so later levels keep 3, and a tower built directly at a
        /// higher level leaves it at zero.
        /// </summary>
        private int ammount;

        public TLight(
            Map map,
            Vector2 relativePosition,
            Texture2D pShitmag,
            int level
            )
        {
            // Name and Level must be set before calculateVars and the texture load, since both
            // build content paths from them, for example Towers/Light/Level 1/main; the main
            // texture is loaded only here and not again on level up.
            Name = "Light";
            Level = level;
            calculateVars();
            // The projectile asset is taken from the Fire tower's folder.
            projectileAssetName = "Towers/Fire/shoot";
            towerEffect = TowerEffectType.None;
            this.Texture = Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/main");

            lightColor = Color.Yellow;

            shitmag = pShitmag;
            random = new Random();

            // Registered after the first calculateVars, so later level changes reload stats and
            // sprites through the same switch.
            leveledUp += new LevelUpEvent(tower_leveledUp);

            // Called last, once textures and stats exist, to pass the map and relative position to
            // the base tower.
            childTowerInstantiated(
                new TowerInstantiatedArgs(
                    map,
                    relativePosition
                    )
                );
        }

        public override void specialAttack(List<Creature> creatures, PlayerInfo playerInfo, SoundHandler soundHandler)
        {
            // Eligible targets are alive, have not succeeded and have a non-empty move history, so
            // creatures that have not yet moved are never hit.
            List<Creature> aliveCreatures =
                creatures.Where<Creature>(
                    c => c.Alive == true
                        && c.Successed == false
                        && c.MoveHistory.Count > 0)
                    .ToList<Creature>();

            // With no eligible creatures the attack does nothing.
            if (aliveCreatures.Count > 0)
            {
                // The upper bound of Next is exclusive, so with 4 eligible creatures rand is 0, 1,
                // 2 or 3.
                int rand = random.Next(0, aliveCreatures.Count);
                Creature dieBitch = aliveCreatures[rand];


                //Effect - sprite sheet animation
                fx.Add(new SpriteSheetAnimation(shitmag, 96, 96, 6, 23, 100, new Vector2(dieBitch.Rectangle.X + 16, dieBitch.Rectangle.Y + 16), false));


                List<Creature> splashedCreatures = new List<Creature>();
                // The splash test ORs two bands tested with Kontroler.Between on truncated
                // positions: X within ammount of the target's X, or Y within ammount of the
                // target's Y. With ammount 3 and a target at (100, 40), a creature at (500, 42) is
                // hit through its Y. Only eligible creatures are tested.
                splashedCreatures.AddRange(
                    aliveCreatures.Where<Creature>(
                        p => Kontroler.Between(
                            (int)p.RelativePosition.X,
                            (int)dieBitch.RelativePosition.X - ammount,
                            (int)dieBitch.RelativePosition.X + ammount)
                            || Kontroler.Between(
                            (int)p.RelativePosition.Y,
                            (int)dieBitch.RelativePosition.Y - ammount,
                            (int)dieBitch.RelativePosition.Y + ammount)));

                //zadaje dmg
                foreach (Creature creature in splashedCreatures)
                {
                    // Damage goes through TakeHealth, which receives the player info and this
                    // tower; a second animation is then added on each creature that was hit.
                    creature.TakeHealth(playerInfo, this);
                    //Effect - sprite sheet animation
                    fx.Add(new SpriteSheetAnimation(Kontroler.Kontent.Load<Texture2D>("piorun"), 96, 96, 7, 7, 100, new Vector2(creature.Rectangle.X + 16, creature.Rectangle.Y + 16), false));
                }
            }
        }


        /// <summary>
        /// Sets stats and sprites for the current Level; a level outside 1 to 5 matches no case and
        /// leaves everything unchanged. Each case builds a new sprite dictionary that replaces the
        /// previous one and keys textures by SpriteLocation, loaded from Towers/Light/Level N/ with
        /// suffixes such as u, ul and l. Level 2 adds five directions without UpperLeftLeft, while
        /// the other levels add six.
        /// </summary>
        private void calculateVars()
        {
            switch (Level)
            {
                // Only this case sets Cost, Range, ammount and hasSpecialAttack; the later cases
                // change just Damage, AttackSpeed, sprites and CanAdvance, so the level 1 values
                // carry over when the tower levels up in place.
                case 1:
                    Cost = 120;
                    Range = 0;
                    Damage = 10;
                    ammount = 3;
                    AttackSpeed = 6000;
                    hasSpecialAttack = true;

                    spriteCollection =
                    new Dictionary<Enum, Texture2D>();
                    spriteCollection.Add(
                        SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/u")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/ul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/l")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/ull")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uull")
                        );
                    
                    this.CanAdvance = true;
                    break;

                // Damage doubles from level 1 to level 4 (10, 20, 40, 80) and reaches 140 at level
                // 5, where AttackSpeed also drops from 6000 to 4000.
                case 2:
                    Damage = 20;
                    AttackSpeed = 6000;

                    spriteCollection =
                        new Dictionary<Enum, Texture2D>();
                    spriteCollection.Add(
                        SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/u")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/ul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/l")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uull")
                        );
                    
                    this.CanAdvance = true;
                    break;

                case 3:
                    Damage = 40;
                    AttackSpeed = 6000;

                    spriteCollection =
                        new Dictionary<Enum, Texture2D>();
                    spriteCollection.Add(
                        SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/u")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/ul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/l")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/ull")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uull")
                        );

                    this.CanAdvance = true;
                    break;

                case 4:
                    Damage = 80;
                    AttackSpeed = 6000;

                    spriteCollection =
                        new Dictionary<Enum, Texture2D>();
                    spriteCollection.Add(
                        SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/u")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/ul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/l")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/ull")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uull")
                        );
                    CanAdvance = true;
                    break;

                case 5:
                    Damage = 140;
                    AttackSpeed = 4000;

                    spriteCollection =
                        new Dictionary<Enum, Texture2D>();
                    spriteCollection.Add(
                        SpriteLocation.Up,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/u")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/ul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.Left,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/l")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/ull")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uul")
                        );
                    spriteCollection.Add(
                        SpriteLocation.UpperUpperLeftLeft,
                        Kontroler.Kontent.Load<Texture2D>("Towers/" + Name + "/Level " + Level + "/uull")
                        );

                    // Level 5 clears CanAdvance, making it the last level this switch handles.
                    this.CanAdvance = false;
                    break;
            }
        }

        /// <summary>
        /// Handler for the leveledUp event; it recomputes everything from Level, so the stats
        /// follow whatever value Level holds when the event fires.
        /// </summary>
        private void tower_leveledUp(LevelUpArgs e)
        {
            calculateVars();
        }
    }
}
