/*
 * Tests pin down game rules by building real objects inside a disposable Play fixture, driving
 * them with fixed-length frames and asserting positions, counters and event counts. Frame supplies
 * only an elapsed time, so each loop of N calls advances a component by exactly N times that many
 * milliseconds. Private state with no public accessor is read by name through Play.Field. Several
 * tests count event handlers to check that an event fires once, not once per later update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gra_Branotor.Classes;
using Gra_Branotor.Creatures;
using Gra_Branotor.Towers;
using Gra_Branotor.Towers.Effects;
using Krypton;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Gra_Branotor.Tests
{
    /// <summary>The rules of the map, the creatures' walk, the waves, the player and the effects.</summary>
    public class WorldRuleTests
    {
        /// <summary>
        /// Passed where the game takes an Enum tag, for wave creatures and for the value a clicked
        /// icon reports.
        /// </summary>
        private enum Kind { Penguin, Upgrade }

        /// <summary>
        /// Total time stays zero because only the elapsed span is given.
        /// </summary>
        private static GameTime Frame(int milliseconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds));
        }

        [Fact]
        public void Map_FallsBackToTheNearestEdgeTile()
        {
            using (var play = new Play())
            {
                // Reads the column and row of the tile the map hands back for a request, so a
                // fallback shows up as a different pair.
                Func<int, int, Vector2> at = (c, r) => play.Map.GetTileByColumnAndRow(c, r).RelativePosition;
                Assert.Equal(new Vector2(24, 14), at(24, 14));
                // The pixel position is (column − 1) × 32 on each axis: 23 × 32 = 736 and 13 × 32
                // = 416.
                Assert.Equal(new Vector2(736, 416), play.Map.GetTileByColumnAndRow(24, 14).Position);
                Assert.Equal(new Vector2(1, 5), at(0, 5));
                // Out-of-range columns and rows clamp to the nearest edge (0 to 1, 30 to 24). A
                // pixel point past the right edge, however, yields tile (1, 1) rather than a
                // clamped column.
                Assert.Equal(new Vector2(24, 5), at(30, 5));
                Assert.Equal(new Vector2(1, 1), at(0, 0));
                Assert.Equal(new Vector2(17, 1), at(17, 0));
                Assert.Equal(new Vector2(1, 1), play.Map.GetTileByXAndY(900, 10).RelativePosition);
            }
        }

        [Fact]
        public void AiHandler_WalksTileByTileTurnsAndEscapesOnceAtTheExit()
        {
            using (var play = new Play())
            {
                var player = new PlayerInfo();
                // The creature starts one tile left of this path, so it walks right, then up, then
                // toward the exit row.
                var ai = new AiHandler(new List<Vector2> { new Vector2(17, 2), new Vector2(17, 1), new Vector2(17, 0) });
                var creature = new Creature(new Vector2(16, 2), "Penguin", 4, 10, 14, 1);
                creature.Initialize(play.Map, new List<Creature>());
                int succeeded = 0;
                creature.Succeed += e => succeeded++;

                // Eight 16 ms frames cover one tile. X = 512 is (17 − 1) × 32, so the creature has
                // just reached the first waypoint.
                for (int i = 0; i < 8; i++) ai.MoveThoseBitches(creature, Frame(16), play.Map, player);
                Assert.Equal(new Vector2(17, 2), creature.RelativePosition);
                Assert.Equal(512, creature.Rectangle.X);
                Assert.Equal(Creature.Direction.Right, creature.DirectionFacing);

                for (int i = 0; i < 8; i++) ai.MoveThoseBitches(creature, Frame(16), play.Map, player);
                Assert.Equal(new Vector2(17, 1), creature.RelativePosition);
                Assert.Equal(Creature.Direction.Up, creature.DirectionFacing);

                // Reaching (17, 0) after 24 frames is not yet an escape. Only the following eight
                // frames flag it.
                for (int i = 0; i < 8; i++) ai.MoveThoseBitches(creature, Frame(16), play.Map, player);
                Assert.False(creature.Successed);
                for (int i = 0; i < 8; i++) ai.MoveThoseBitches(creature, Frame(16), play.Map, player);
                Assert.True(creature.Successed);
                // One life is taken, and Succeed is raised a single time.
                Assert.Equal(29, player.Lives);
                Assert.Equal(1, succeeded);
            }
        }

        [Fact]
        public void Freeze_SlowsACreatureUntilItRunsOut()
        {
            using (var play = new Play())
            {
                // Columns 2 to 24 of row 10 form a straight path, so both creatures only move
                // right and their X can be compared directly.
                var ai = new AiHandler(Enumerable.Range(2, 23).Select(c => new Vector2(c, 10)).ToList());
                var plain = new Creature(new Vector2(1, 10), "Penguin", 4, 10, 14, 1);
                var frozen = new Creature(new Vector2(1, 10), "Penguin", 4, 10, 14, 1);
                plain.Initialize(play.Map, new List<Creature>());
                frozen.Initialize(play.Map, new List<Creature>());
                // Only the second creature gets the effect, which makes the first a baseline at
                // normal speed.
                frozen.Effect = new Freeze(new[] { 1000, 10 });
                Action steps = () =>
                {
                    ai.MoveThoseBitches(plain, Frame(16), play.Map, null);
                    ai.MoveThoseBitches(frozen, Frame(16), play.Map, null);
                };

                // After 128 ms the plain creature has moved 32 px, but the frozen one only 16,
                // half as far.
                for (int i = 0; i < 8; i++) steps();
                Assert.Equal(32, plain.Rectangle.X);
                Assert.Equal(16, frozen.Rectangle.X);
                Assert.Equal(Color.LightBlue, frozen.Effect.Color);

                // By 68 frames (1088 ms in all) the effect must have ended.
                for (int i = 0; i < 60; i++) steps();
                Assert.False(frozen.Effect.Active);
                // The gap stays fixed once the freeze is over, so the frozen creature is back at
                // normal speed and nothing is made up.
                int lag = plain.Rectangle.X - frozen.Rectangle.X;
                steps();
                Assert.Equal(lag, plain.Rectangle.X - frozen.Rectangle.X);
            }
        }

        [Fact]
        public void Waves_EndOnTheirLastCreatureRunInOrderAndCompleteOnce()
        {
            using (var play = new Play())
            {
                var sound = play.Get<SoundHandler>("soundHandler");
                var player = new PlayerInfo();
                var orc = new TOrc(play.Map, new Vector2(10, 10), 1);
                var creatures = new List<Creature>();
                // The first wave spawns two creatures, and the second spawns one.
                var first = new Wave(100, 1, sound);
                first.AddCreatures(Kind.Penguin, new Vector2(4, 1), 2, 1, 15, 14, 3);
                var second = new Wave(100, 2, sound);
                second.AddCreatures(Kind.Penguin, new Vector2(4, 1), 1, 1, 15, 14, 3);
                var handler = new WaveHandler();
                handler.Waves.AddRange(new[] { first, second });
                int completed = 0;
                handler.AllWavesCompleted += e => completed++;

                // Nothing spawns at 50 ms. By 110 ms the first creature is in the shared list.
                handler.Start(play.Map, creatures);
                handler.Update(Frame(50), play.Map, creatures);
                Assert.Empty(creatures);
                handler.Update(Frame(60), play.Map, creatures);
                creatures[0].TakeHealth(player, orc);
                creatures[0].TakeHealth(player, orc);
                Assert.False(creatures[0].Alive);
                // Dead creatures stay in the list, which is why later spawns are reached at
                // indexes 1 and 2.
                Assert.Equal(new[] { 78, 3, 1 }, new[] { player.Gold, player.Score, orc.Kills });
                Assert.True(first.Running);

                // Calling Start while a wave is still running keeps the same wave.
                handler.Start(play.Map, creatures);
                Assert.Same(first, handler.CurrentWave);
                handler.Update(Frame(110), play.Map, creatures);
                creatures[1].TakeHealth(player, orc);
                creatures[1].TakeHealth(player, orc);
                // Killing the wave's last creature finishes it and stops the handler until Start
                // is called again. The display then shows the finished wave's number over the
                // total.
                Assert.True(first.Finished);
                Assert.False(handler.Running);
                Assert.Equal("1 / 2", handler.WaveDisplay);

                handler.Start(play.Map, creatures);
                Assert.Same(second, handler.CurrentWave);
                handler.Update(Frame(110), play.Map, creatures);
                // An escape, not only a kill, can end the final wave, and AllWavesCompleted is
                // counted once.
                creatures[2].CelebrateVictory();
                Assert.Equal("2 / 2", handler.WaveDisplay);
                Assert.Equal(1, completed);
            }
        }

        [Fact]
        public void PlayerInfo_NoLivesFiresOnceWithTheScore()
        {
            var player = new PlayerInfo { Score = 9 };
            var scores = new List<int>();
            player.NoLives += e => scores.Add(e.Score);
            // An update while lives remain raises nothing.
            player.Update();
            player.Lives = 0;
            // The second update with no lives must not raise NoLives again, so the handler only
            // ever sees the score 9.
            player.Update();
            player.Update();
            Assert.Equal(new[] { 9 }, scores);
        }

        [Fact]
        public void Projectile_ReachesItsMovingTargetOnce()
        {
            using (var play = new Play())
            {
                var creature = new Creature(new Vector2(5, 1), "Penguin", 1, 15, 14, 1);
                creature.Initialize(play.Map, new List<Creature>());
                var shot = new Projectile(play.Get<Texture2D>("pointerTexture"), 20, creature, Vector2.Zero);
                var reached = new List<Creature>();
                shot.TargetReached += e => reached.Add(e.Target);

                // Seven frames leave the shot short of the creature.
                for (int i = 0; i < 7; i++) shot.Update(Frame(16));
                Assert.True(shot.Active);
                // Moving the target mid-flight must not end the shot early. It still lands two
                // frames later and reports this creature exactly once.
                creature.Rectangle.X += 20;
                shot.Update(Frame(16));
                Assert.True(shot.Active);
                shot.Update(Frame(16));
                shot.Update(Frame(16));
                Assert.False(shot.Active);
                Assert.Equal(new[] { creature }, reached);
            }
        }

        [Fact]
        public void MenuIcon_TakesOnlyFreshClicksWhileEnabled()
        {
            using (var play = new Play())
            {
                var icon = new MenuIcon(play.Get<Texture2D>("upgradeIcon"), new Vector2(10, 10), play.Map, 1, 2, Kind.Upgrade);
                var clicks = new List<Enum>();
                icon.Clicked += a => clicks.Add(a);
                var mouse = new Rectangle(325, 290, 1, 1);
                var up = new MouseState(325, 290, 0, ButtonState.Released, 0, 0, 0, 0);
                var down = new MouseState(325, 290, 0, ButtonState.Pressed, 0, 0, 0, 0);

                // While disabled, even a fresh press (pressed now, released before) is ignored.
                icon.SupplyWithRecentInformation(false);
                icon.Update(mouse, down, up);
                icon.SupplyWithRecentInformation(true);
                // A button held across both states is not a new click. Only the
                // pressed-after-released pair counts.
                icon.Update(mouse, down, down);
                icon.Update(mouse, down, up);
                Assert.Equal(new Enum[] { Kind.Upgrade }, clicks);
            }
        }

        [Fact]
        public void Animations_StepThroughTheirFramesAndStop()
        {
            using (var play = new Play())
            {
                var sheet = play.Get<Texture2D>("iconLives");
                // The two animations share the same frame settings and differ only in the last
                // flag, which decides whether the animation loops.
                var once = new SpriteSheetAnimation(sheet, 10, 10, 2, 4, 50, Vector2.Zero, false);
                var looped = new SpriteSheetAnimation(sheet, 10, 10, 2, 4, 50, Vector2.Zero, true);
                var frames = new List<Rectangle>();
                for (int i = 0; i < 4; i++)
                {
                    once.Update(Frame(60));
                    looped.Update(Frame(60));
                    frames.Add(Play.Field<Rectangle>(looped, "currentRect"));
                }
                // Each 60 ms update passes one 50 ms interval, so the looped animation advances
                // one cell per call. It goes left to right across the two columns, then down a
                // row, and after the fourth cell wraps back to (0, 0).
                Assert.Equal(new[] { new Rectangle(10, 0, 10, 10), new Rectangle(0, 10, 10, 10), new Rectangle(10, 10, 10, 10), new Rectangle(0, 0, 10, 10) }, frames);
                Assert.False(once.Active);
                Assert.True(looped.Active);

                // The rotation alternates between the listed angles on every 110 ms update.
                var spin = new RotatingAnimation(sheet, Vector2.Zero, 0, 500, new List<float> { 30, 50 }, 100);
                var angles = new List<float>();
                for (int i = 0; i < 4; i++)
                {
                    spin.Update(Frame(110));
                    angles.Add(Play.Field<float>(spin, "rotation"));
                }
                Assert.Equal(new[] { 30f, 50f, 50f, 30f }, angles);
                // A fifth update (550 ms total) passes the 500 ms span and stops it.
                spin.Update(Frame(110));
                Assert.False(Play.Field<bool>(spin, "active"));

                var bar = new Bar(Kontroler.Kontent, Vector2.Zero, Color.White);
                int full = 0;
                bar.FullPercentage += e => full++;
                // Reaching 100 raises FullPercentage, but 99 does not.
                bar.SetPercentage(99);
                bar.SetPercentage(100);
                Assert.Equal(1, full);
            }
        }

        [Fact]
        public void Lighting_MapsScreenPercentagesBlursWithUnitWeightsAndFallsOff()
        {
            using (var play = new Play())
            {
                // Half of 100 × 875 / 448, about 97.656. PercentToVert maps 0% and 100% to the
                // negative and positive of this value, while GetYCoord maps 0% to +50 and 100% to
                // −50, reversing the direction.
                float halfWidth = 100f * 875 / 448 / 2;
                Assert.Equal(-halfWidth, Kontroler.PercentToVert(0), 3);
                Assert.Equal(halfWidth, Kontroler.PercentToVert(100), 3);
                Assert.Equal(50f, Kontroler.GetYCoord(0), 3);
                Assert.Equal(-50f, Kontroler.GetYCoord(100), 3);

                // The blur weights have 15 taps that sum to 1 and mirror around index 7, which
                // holds the largest weight.
                var kernel = Play.Field<float[]>(play.Get<GaussianBlur>("gaussianBlur"), "kernel");
                Assert.Equal(15, kernel.Length);
                Assert.Equal(1f, kernel.Sum(), 4);
                Assert.Equal(kernel, kernel.Reverse());
                Assert.Equal(kernel.Max(), kernel[7]);

                var colors = new Color[64 * 64];
                LightTextureBuilder.CreateConicLight(play.Game.GraphicsDevice, 64, MathHelper.Pi / 2).GetData(colors);
                // These are pixels of row 32, at index x + 32 × 64. Red falls from 255 at the
                // centre to 128 at x = 48 and 8 at the right edge, and it is 0 at x = 16 and at
                // the corner, so the cone lights only toward +x.
                Assert.Equal(new byte[] { 255, 128, 8, 0, 0 }, new[] { 32 + 32 * 64, 48 + 32 * 64, 63 + 32 * 64, 16 + 32 * 64, 0 }.Select(i => colors[i].R));
            }
        }
    }
}
