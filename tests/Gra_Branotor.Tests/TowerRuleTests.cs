/*
 * Checks tower rules, mostly on tower objects called directly rather than through clicks: refused
 * purchases, upgrade requirements, selling, range rectangles at the map edges, and the attacks of
 * Ice, Fire and Light towers. Each test still creates a Play, whose game supplies the Map, a
 * texture and the SoundHandler the towers are given. Creatures are placed on chosen tiles by the
 * Creatures helper, and the attacks run with one fixed 16 ms GameTime.
 */
using System.Collections.Generic;
using System.Linq;
using Gra_Branotor.Classes;
using Gra_Branotor.Creatures;
using Gra_Branotor.Towers;
using Gra_Branotor.Towers.Effects;
using Microsoft.Xna.Framework;
using Xunit;

namespace Gra_Branotor.Tests
{
    /// <summary>The rules towers rest on: buying, levels, selling, range and attacks.</summary>
    public class TowerRuleTests
    {
        /// <summary>
        /// Zero total time and 16 ms elapsed, passed to every GoForBlood and Update call here.
        /// </summary>
        private static readonly GameTime frame = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromMilliseconds(16));

        /// <summary>
        /// Initialize receives the list, and the returned list keeps the creatures in the order of
        /// the tiles given; the tests index into it by that order.
        /// </summary>
        private static List<Creature> Creatures(Map map, params Vector2[] tiles)
        {
            var creatures = new List<Creature>();
            foreach (var tile in tiles)
                new Creature(tile, "Penguin", 1, 15, 100, 1).Initialize(map, creatures);
            return creatures;
        }

        [Fact]
        public void Buy_RefusesAPathTileAnOccupiedTileAndTooLittleGold()
        {
            using (var play = new Play())
            {
                play.NewGame();
                // Tile 4,2 is on the path, so nothing is built and gold stays at 75.
                Assert.Null(play.Build("Ice", 4, 2));
                Assert.Equal(75, play.Player.Gold);

                play.Build("Ice", 7, 2);
                int blocked = play.Map.BlockedTiles.Count;
                // The occupied tile refuses the Orc: gold stays at 50 after the 25 gold Ice, and
                // there is still only one building.
                play.Build("Orc", 7, 2);
                Assert.Equal(50, play.Player.Gold);
                Assert.Single(play.Player.Buildings);

                play.Player.Gold = 10;
                // With 10 gold the 25 gold Ice is refused, and no extra tile is blocked.
                Assert.Null(play.Build("Ice", 9, 2));
                Assert.Equal(10, play.Player.Gold);
                Assert.Equal(blocked, play.Map.BlockedTiles.Count);
            }
        }

        [Fact]
        public void TryUpgrade_NeedsTheKillsTheGoldAndALevelAbove()
        {
            using (var play = new Play())
            {
                var player = new PlayerInfo();
                var orc = new TOrc(play.Map, new Vector2(10, 10), 1);
                // A level 1 Orc asks for 8 kills and 20 gold to advance.
                Assert.True(orc.Buy(player, null));
                Assert.Equal(8, orc.KillsToNextLevel);
                Assert.Equal(20, orc.MoneyToLevelUp);

                player.Gold = 100;
                // 7 kills is one short, so IsAbleToAdvance is false and TryUpgrade leaves the
                // level at 1.
                orc.Kills = 7;
                Assert.False(orc.IsAbleToAdvance());
                orc.TryUpgrade();
                Assert.Equal(1, orc.Level);

                orc.Kills = 8;
                player.Gold = 19;
                // IsAbleToAdvance is true here with 19 gold, yet TryUpgrade still refuses because
                // 19 is one short of 20.
                Assert.True(orc.IsAbleToAdvance());
                orc.TryUpgrade();
                Assert.Equal(1, orc.Level);

                // Exactly 20 gold is enough and is all spent. Level 2 then asks for 20 kills and
                // 50 gold.
                player.Gold = 20;
                orc.TryUpgrade();
                Assert.Equal(2, orc.Level);
                Assert.Equal(0, player.Gold);
                Assert.Equal(20, orc.KillsToNextLevel);
                Assert.Equal(50, orc.MoneyToLevelUp);

                player.Gold = 100;
                // Gold alone is not enough at level 2, because kills are still 8.
                orc.TryUpgrade();
                Assert.Equal(2, orc.Level);

                var electro = new TElectro(play.Map, new Vector2(12, 10), 1);
                player.Gold = 1000;
                Assert.True(electro.Buy(player, null));
                electro.Kills = 100;
                // For an Electro tower at level 1, IsAbleToAdvance stays false even with 100 kills
                // and 1000 gold.
                Assert.False(electro.IsAbleToAdvance());
                electro.TryUpgrade();
                Assert.Equal(1, electro.Level);
            }
        }

        [Fact]
        public void Sell_RefundsTwentyGoldOnceAndFreesTheTile()
        {
            using (var play = new Play())
            {
                var player = new PlayerInfo();
                var ice = new TIce(play.Map, new Vector2(10, 10), 1);
                ice.Buy(player, null);

                // The second Sell changes nothing, so the refund is paid once: 75 - 25 + 20 = 70.
                ice.Sell(null);
                ice.Sell(null);
                Assert.Equal(75 - 25 + 20, player.Gold);
                Assert.Empty(player.Buildings);
                Assert.DoesNotContain(new Vector2(10, 10), play.Map.BlockedTiles);

                // Buy with a null player still charges the player from the first Buy, taking gold
                // from 70 to 45.
                Assert.True(ice.Buy(null, null));
                Assert.Equal(75 - 25 + 20 - 25, player.Gold);
            }
        }

        [Fact]
        public void HandleRectangle_CutsTheRangeAtTheTopAndLeftEdges()
        {
            using (var play = new Play())
            {
                // Away from the edges, an Ice range rectangle is 160 by 160. Near the top or left,
                // the part that would be negative is cut at 0. At row 1 the rectangle would run
                // from y -64 to 96, so it becomes y 0 with height 96. At 2,2 both sides shrink to
                // 128.
                var expected = new Dictionary<Vector2, Rectangle>
                {
                    { new Vector2(10, 10), new Rectangle(224, 224, 160, 160) },
                    { new Vector2(5, 1), new Rectangle(64, 0, 160, 96) },
                    { new Vector2(1, 5), new Rectangle(0, 64, 96, 160) },
                    { new Vector2(2, 2), new Rectangle(0, 0, 128, 128) }
                };
                foreach (var item in expected)
                {
                    var ice = new TIce(play.Map, item.Key, 1);
                    ice.HandleRectangle();
                    Assert.Equal(item.Value, ice.RangeRectangle);
                }
            }
        }

        [Fact]
        public void GoForBlood_ShootsTheFirstCreatureInRangeOnceADelayAndIceFreezesIt()
        {
            using (var play = new Play())
            {
                var sound = play.Get<SoundHandler>("soundHandler");
                var player = new PlayerInfo();
                var ice = new TIce(play.Map, new Vector2(6, 3), 1);
                ice.Buy(player, null);
                // Built is set and HandleRectangle called directly, so the tower attacks without
                // waiting for its fade.
                ice.Built = true;
                ice.HandleRectangle();
                var creatures = Creatures(play.Map, new Vector2(20, 12), new Vector2(5, 2), new Vector2(7, 4));
                var projectiles = new List<Projectile>();

                // Two calls in the same 16 ms frame fire only once. Only the creature at 5,2 is
                // hit, losing 10 of its 100 health, while those at 20,12 and 7,4 are untouched.
                ice.GoForBlood(creatures, projectiles, frame, player, sound);
                ice.GoForBlood(creatures, projectiles, frame, player, sound);
                Assert.Equal(new[] { 100, 90, 100 }, creatures.Select(c => c.Health));
                var shot = Assert.Single(projectiles);

                // The projectile is updated for up to 20 frames until it goes inactive. Its hit
                // leaves an active Freeze of strength 10 on the creature.
                for (int i = 0; i < 20 && shot.Active; i++) shot.Update(frame);
                var freeze = Assert.IsType<Freeze>(creatures[1].Effect);
                Assert.Equal(10, freeze.Strenght);
                Assert.True(freeze.Active);
            }
        }

        [Fact]
        public void FireStrikesUpToItsNumberOfCreaturesThatHaveMovedOnceEach()
        {
            using (var play = new Play())
            {
                // Eight creatures stand on row 7, and all but the first get one move history
                // entry.
                var creatures = Creatures(play.Map, Enumerable.Range(1, 8).Select(c => new Vector2(c, 7)).ToArray());
                creatures.Skip(1).ToList().ForEach(c => c.MoveHistory.Add(c.RelativePosition));
                var fire = new TFire(play.Map, new Vector2(10, 10), 1);

                // A single strike hits five of the seven moved creatures for 14 each and skips the
                // unmoved first one.
                fire.specialAttack(creatures, new PlayerInfo(), play.Get<SoundHandler>("soundHandler"));
                Assert.Equal(100, creatures[0].Health);
                Assert.Equal(5, creatures.Count(c => c.Health == 100 - 14));
                Assert.Equal(2, creatures.Skip(1).Count(c => c.Health == 100));
            }
        }

        [Fact]
        public void LightStrikesARandomCreatureAndThoseInItsRowsOrColumns()
        {
            using (var play = new Play())
            {
                // The first three creatures have moved, and the one at 5,6 has not.
                var creatures = Creatures(play.Map, new Vector2(5, 5), new Vector2(6, 6), new Vector2(20, 12), new Vector2(5, 6));
                creatures.Take(3).ToList().ForEach(c => c.MoveHistory.Add(c.RelativePosition));
                // The texture is read from one of the game's fields and handed to the tower.
                var light = new TLight(play.Map, new Vector2(10, 10), play.Get<Microsoft.Xna.Framework.Graphics.Texture2D>("shitmag"), 1);

                light.specialAttack(creatures, new PlayerInfo(), play.Get<SoundHandler>("soundHandler"));
                var struck = string.Join(",", creatures.Select(c => c.Health));
                // The strike is random, so two results are accepted: 5,5 and 6,6 both hit for 10,
                // or only 20,12. The unmoved creature at 5,6 stays at 100 in both.
                Assert.Contains(struck, new[] { "90,90,100,100", "100,100,90,100" });
            }
        }
    }
}
