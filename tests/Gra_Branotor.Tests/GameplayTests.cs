/*
 * Drives the running game through the Play helper, one scenario per test: the main menu, starting
 * a game, the shop, building, waves, combat, escapes, the tower menu, pause, mute, lights, losing,
 * winning and the score window. Every test but the last builds its own Play in a using block, so
 * the game and any open forms are disposed before the next test starts. Assertions read private
 * game fields by name through Play.Get and Play.Field, so a renamed field fails at run time with
 * MissingFieldException, not at compile time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Gra_Branotor.Classes;
using Gra_Branotor.Towers;
using Krypton;
using Krypton.Lights;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Gra_Branotor.Tests
{
    /// <summary>One test for each thing the game does, each through the running game.</summary>
    public class GameplayTests
    {
        /// <summary>
        /// Single throws when no ThanksForm is open or more than one is, so callers first wait
        /// until one appears. Play.Dispose closes forms between tests, so a window left by an
        /// earlier test cannot break this.
        /// </summary>
        private static string ThanksText()
        {
            return Application.OpenForms.OfType<ThanksForm>().Single().textBox1.Text;
        }

        [Fact]
        public void Start_OpensTheScrollingMainMenuAndShowsTheAuthorsOnHover()
        {
            using (var play = new Play())
            {
                // The Play constructor has already run one frame. The 875 by 448 viewport checked
                // here feeds numbers in later tests, such as the 437 pixel blur width and the
                // light position.
                Assert.Equal("MainMenu", play.State);
                Assert.Equal(875, play.Game.GraphicsDevice.Viewport.Width);
                Assert.Equal(448, play.Game.GraphicsDevice.Viewport.Height);

                int x = play.Get<Rectangle>("mainMenuRectangle").X;
                // The menu background moves one pixel right per frame, so three frames shift X by
                // exactly 3.
                play.Frames(3);
                Assert.Equal(x + 3, play.Get<Rectangle>("mainMenuRectangle").X);

                // Move runs a frame, so the hover flag is updated before it is read: a point near
                // the bottom left corner shows the authors, and a point mid screen hides them
                // again.
                play.Move(25, 420);
                Assert.True(play.Get<bool>("showAuthors"));
                play.Move(400, 100);
                Assert.False(play.Get<bool>("showAuthors"));
            }
        }

        [Fact]
        public void NewGame_StartButtonEntersPlayWithTheStartingPanel()
        {
            using (var play = new Play())
            {
                play.NewGame();

                Assert.Equal("Playing", play.State);
                // These are the start values of a new game, and later tests compute gold from the
                // 75 set here.
                Assert.Equal(30, play.Player.Lives);
                Assert.Equal(0, play.Player.Score);
                Assert.Equal(75, play.Player.Gold);
                Assert.Equal("0 / 11", play.Waves.WaveDisplay);
                Assert.Equal("Witaj!", play.Get<string>("bottomDisplayString"));
            }
        }

        [Fact]
        public void Shop_HoverShowsStatsAndTheCarriedTowerMarksTheTileUnderIt()
        {
            using (var play = new Play())
            {
                play.NewGame();
                Slot ice = play.Slot("Ice");
                play.Move(ice.Rectangle.X + 5, ice.Rectangle.Y + 5);
                // Hovering a shop slot fills the four displays with cost, damage, range and delay,
                // in that order; the method group Get<int> reads each field name in turn.
                Assert.Equal(new[] { 25, 10, 2, 1000 }, new[] { "costDisplay", "damageDisplay", "rangeDisplay", "delayDisplay" }.Select(play.Get<int>));

                // While the tower is carried, the system cursor is hidden.
                play.Click(ice.Rectangle);
                Assert.True(ice.IsAttached);
                Assert.True(play.Get<bool>("cursorInvisible"));

                play.Move(300, 200);
                // The preview follows the mouse pixel for pixel, while the helper rectangle snaps
                // to the tile under it.
                Assert.Equal(new Vector2(300, 200), new Vector2(ice.PreviewTowerRectangle.X, ice.PreviewTowerRectangle.Y));
                Assert.Equal(play.Tile(10, 7), ice.PreciseHelperRect);

                // At x 768 the mark stays on the last tile it showed, and a click there builds
                // nothing.
                play.Move(768, 200);
                Assert.Equal(play.Tile(10, 7), ice.PreciseHelperRect);
                play.Click(768, 200);
                Assert.Empty(play.Player.Buildings);
            }
        }

        [Fact]
        public void Build_EachKindIsBoughtOnAFreeTileAndFadesInWithItsLight()
        {
            using (var play = new Play())
            {
                play.NewGame();
                // Gold is raised so that all five kinds, 25 + 30 + 45 + 60 + 120 = 280 gold, can
                // be bought in a row.
                play.Player.Gold = 1000;
                var kinds = new[] { "Ice", "Orc", "Electro", "Fire", "Light" };
                var costs = new[] { 25, 30, 45, 60, 120 };
                var towers = new List<Tower>();
                for (int i = 0; i < kinds.Length; i++)
                {
                    int gold = play.Player.Gold;
                    // Towers go on row 2 at columns 7, 9, 11, 13 and 15. Each one's class name is
                    // T plus the kind, and exactly its cost is taken from gold.
                    Tower tower = play.Build(kinds[i], 7 + 2 * i, 2);
                    Assert.Equal("T" + kinds[i], tower.GetType().Name);
                    Assert.Equal(gold - costs[i], play.Player.Gold);
                    Assert.Contains(new Vector2(7 + 2 * i, 2), play.Map.BlockedTiles);
                    Assert.False(play.Get<bool>("cursorInvisible"));
                    towers.Add(tower);
                }

                play.Frames(10);
                // Ten frames later every tower is mid fade, with its private transparency above 0
                // and below 255.
                Assert.All(towers, t => Assert.InRange(Play.Field<int>(t, "transparency"), 1, 254));
                play.FramesUntil(() => towers.All(t => t.Built), 600);
                // Six lights: one per built tower plus the light that follows the mouse. The light
                // test counts two after a single tower.
                Assert.Equal(6, play.Get<KryptonEngine>("krypton").Lights.Count);
            }
        }

        [Fact]
        public void Waves_NextWaveSpawnsAtTheIntervalWalksTheRouteAndWaitsForTheEnd()
        {
            using (var play = new Play())
            {
                play.NewGame();
                play.NextWave();
                Wave first = play.Waves.Waves[0];
                Assert.Same(first, play.Waves.CurrentWave);

                // Counted from the click, the first creature appears between frames 61 and 70, and
                // the second between frames 136 and 140.
                play.Frames(60);
                Assert.Empty(play.Creatures);
                play.Frames(10);
                var creature = play.Creatures.Single();
                play.Frames(65);
                Assert.Single(play.Creatures);
                play.Frames(5);
                Assert.Equal(2, play.Creatures.Count);
                // By then the first creature has passed tile 4,2 and faces down.
                Assert.Contains(new Vector2(4, 2), creature.MoveHistory);
                Assert.Equal(Creatures.Creature.Direction.Down, creature.DirectionFacing);

                // A second click while the wave is still running does not move on to the next
                // wave.
                play.NextWave();
                Assert.Same(first, play.Waves.CurrentWave);

                // The wave counts as over only when the display reads 1 / 11. Only after that does
                // the button start the second wave.
                play.FramesUntil(() => play.Waves.WaveDisplay == "1 / 11", 5000);
                play.NextWave();
                Assert.Same(play.Waves.Waves[1], play.Waves.CurrentWave);
            }
        }

        [Fact]
        public void Combat_ABuiltTowerKillsAndTheKillPaysGoldAndScore()
        {
            using (var play = new Play())
            {
                play.NewGame();
                // The Orc finishes building before the wave starts, so it is ready when the first
                // creature comes in range.
                Tower orc = play.Build("Orc", 6, 3);
                play.FramesUntil(() => orc.Built, 600);
                play.NextWave();

                // A non-empty projectile list shows the tower fired. The kill is then detected
                // through the score.
                play.FramesUntil(() => play.Get<List<Projectile>>("projectiles").Count > 0, 200);
                play.FramesUntil(() => play.Player.Score > 0, 500);
                Assert.Equal(1, orc.Kills);
                Assert.Equal(1, play.Player.Score);
                // 75 minus the 30 paid for the Orc, plus 1: this kill pays one gold and one score
                // point.
                Assert.Equal(75 - 30 + 1, play.Player.Gold);
            }
        }

        [Fact]
        public void Escape_ACreatureLeavingAtTheExitCostsOneLife()
        {
            using (var play = new Play())
            {
                play.NewGame();
                play.NextWave();
                play.FramesUntil(() => play.Creatures.Count > 0, 100);
                var creature = play.Creatures[0];

                // With no towers, the first creature walks the whole route. Losing one life marks
                // it Successed.
                play.FramesUntil(() => play.Player.Lives < 30, 2500);
                Assert.Equal(29, play.Player.Lives);
                Assert.True(creature.Successed);
                // The creature leaves the list only on the frame after the life is lost.
                play.Frames(1);
                Assert.DoesNotContain(creature, play.Creatures);
            }
        }

        [Fact]
        public void TowerMenu_HoverShowsStatsUpgradeNeedsKillsAndGoldSellRefunds()
        {
            using (var play = new Play())
            {
                play.NewGame();
                Tower orc = play.Build("Orc", 6, 3);
                // Right after the build, the cost display shows 20, the upgrade price, and not the
                // 30 paid. The bottom line names the same 8 kills that TryUpgrade checks in the
                // rule tests.
                Assert.Equal(new[] { 20, 7, 3, 800 }, new[] { "costDisplay", "damageDisplay", "rangeDisplay", "delayDisplay" }.Select(play.Get<int>));
                Assert.Equal("Zabójstwa do następnego poziomu: 8", play.Get<string>("bottomDisplayString"));

                play.Click(play.Tile(6, 3));
                Rectangle upgrade = play.Icon(orc, false), sell = play.Icon(orc, true);
                // Clicking the tower opens its upgrade and sell icons, and neither covers the
                // tower's own tile.
                Assert.False(upgrade.Intersects(play.Tile(6, 3)) || sell.Intersects(play.Tile(6, 3)));

                // Without 8 kills the upgrade click does nothing.
                play.Click(upgrade);
                Assert.Equal(1, orc.Level);

                orc.Kills = 8;
                play.Click(upgrade);
                // With 8 kills and 45 gold left after the build, upgrading costs 20, leaving 25,
                // and raises damage from 7 to 11.
                Assert.Equal(2, orc.Level);
                Assert.Equal(11, orc.Damage);
                Assert.Equal(45 - 20, play.Player.Gold);

                orc.Kills = 20;
                play.Click(sell);
                // At level 2 with 20 kills, the refund is still 20 gold: 25 becomes 45, and the
                // tile is unblocked.
                Assert.Equal(25 + 20, play.Player.Gold);
                Assert.Empty(play.Player.Buildings);
                Assert.DoesNotContain(new Vector2(6, 3), play.Map.BlockedTiles);

                play.Player.Gold = 50;
                // After the sale, clicking where the upgrade icon was spends nothing.
                play.Click(upgrade);
                Assert.Equal(50, play.Player.Gold);
            }
        }

        [Fact]
        public async Task Pause_EscapeBlursTheFrameAndTheMenuResumesResetsOrExits()
        {
            using (var play = new Play())
            {
                play.NewGame();
                play.Press(Keys.Escape);
                Assert.Equal("Paused", play.State);
                // Assert.Same shows the blurred screenshot is the second render target object
                // itself. Its width is 875 / 2 rounded down to 437.
                Assert.Same(play.Get<RenderTarget2D>("renderTarget2"), play.Get<Texture2D>("blurredPauseScreenshot"));
                Assert.Equal(437, play.Get<Texture2D>("blurredPauseScreenshot").Width);

                play.Move(play.Get<Rectangle>("pMenuRectangle").X + 5, play.Get<Rectangle>("pMenuRectangle").Y + 5);
                // Hovering the menu button records BackToMenu as the last hovered button.
                Assert.Equal("BackToMenu", play.Get<object>("lastHoveredButton").ToString());

                // Press releases and then presses the key, so this second Escape is a new key down
                // and resumes play.
                play.Press(Keys.Escape);
                Assert.Equal("Playing", play.State);

                play.Click(play.Get<Rectangle>("pauseRectangle"));
                // One further frame runs after the pause button click before the state is checked.
                play.Frames(1);
                Assert.Equal("Paused", play.State);
                play.Click(play.Get<Rectangle>("pResumeRectangle"));
                Assert.Equal("Playing", play.State);

                play.Player.Gold = 5;
                play.Press(Keys.Escape);
                play.Click(play.Get<Rectangle>("pMenuRectangle"));
                Assert.Equal("MainMenu", play.State);
                // Going back to the menu resets the player, so the 5 gold set above returns to the
                // starting 75.
                Assert.Equal(75, play.Player.Gold);

                play.NewGame();
                play.Press(Keys.Escape);
                play.Click(play.Get<Rectangle>("pExitRectangle"));
                // Exit from the pause menu should make Game.Run return. It runs on a worker task,
                // and if it has not finished within 5000 ms, WhenAny returns the delay and
                // Assert.Same fails.
                var run = Task.Run(() => play.Game.Run());
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(5000)));
            }
        }

        [Fact]
        public void Mute_PausesTheMusicAndSoundsThenResumesBoth()
        {
            using (var play = new Play())
            {
                play.NewGame();
                var soundHandler = play.Get<SoundHandler>("soundHandler");

                // The mute button pauses the MediaPlayer music and sets the sound handler's
                // private muted flag. A second click restores both.
                play.Click(play.Get<Rectangle>("muteRectangle"));
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                Assert.True(Play.Field<bool>(soundHandler, "muted"));

                play.Click(play.Get<Rectangle>("muteRectangle"));
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.False(Play.Field<bool>(soundHandler, "muted"));
            }
        }

        [Fact]
        public void Light_FollowsTheMouseOrTheLeadingCreatureAndEachTowerAddsOne()
        {
            using (var play = new Play())
            {
                play.NewGame();
                play.Move(0, 0);
                play.Scroll(300);
                var light = play.Get<Light2D>("light");
                // With the mouse at 0,0, the light's X is -100 × 875 / 448 / 2, about -97.656, and
                // its Y is 50. The wheel value of 300 becomes its range.
                Assert.Equal(-100f * 875 / 448 / 2, light.X, 3);
                Assert.Equal(50f, light.Y, 3);
                Assert.Equal(300f, light.Range);

                play.Build("Ice", 8, 2);
                // One tower adds one light to the light that follows the mouse.
                Assert.Equal(2, play.Get<KryptonEngine>("krypton").Lights.Count);

                play.NextWave();
                play.FramesUntil(() => play.Creatures.Count > 0 && play.Creatures[0].Rectangle.Y > 40, 200);
                var creature = play.Creatures[0];
                // Once a creature is below y 40, the light follows the first creature: its Y is
                // GetYCoord of the creature's Y as a percentage of the 448 pixel height.
                Assert.Equal(Kontroler.GetYCoord(creature.Rectangle.Y / 448f * 100f), light.Y, 3);
            }
        }

        [Fact]
        public void GameOver_LosingTheLastLifeShowsTheScoreAndReturnsToTheMenu()
        {
            using (var play = new Play())
            {
                play.NewGame();
                // With one life left, the first escaping creature ends the game. Score 7 lets the
                // window text be checked.
                play.Player.Lives = 1;
                play.Player.Score = 7;
                play.NextWave();

                play.FramesUntil(() => Application.OpenForms.OfType<ThanksForm>().Any(), 2500);
                Assert.Equal("Twój wynik to: 7", ThanksText());
                Assert.Equal("MainMenu", play.State);
                // After the game ends, the game is back in the menu with lives reset to 30.
                Assert.Equal(30, play.Player.Lives);
            }
        }

        [Fact]
        public void Victory_FinishingTheLastWaveShowsTheScoreAndResets()
        {
            using (var play = new Play())
            {
                play.NewGame();
                play.Player.Score = 12;
                // Ten waves are over; the first is the one left to play.
                play.Waves.WavesFinished.AddRange(play.Waves.Waves.Skip(1));
                // This starts the only unfinished wave, so clearing it ends the game as a win.
                play.NextWave();

                play.FramesUntil(() => Application.OpenForms.OfType<ThanksForm>().Any(), 5000);
                Assert.Equal("Twój wynik to: 12", ThanksText());
                Assert.Equal("MainMenu", play.State);
                // The score window shows 12, and the wave counter is back to 0 / 11.
                Assert.Equal("0 / 11", play.Waves.WaveDisplay);
            }
        }

        [Fact]
        public void ThanksWindow_IsARealWindowWithTheScoreAndTheForumButton()
        {
            // The form is built directly with score 42, with no game running.
            using (var form = new ThanksForm(42))
            {
                form.Show();
                // DoEvents processes the pending window messages, so Visible and OpenForms reflect
                // the shown form.
                Application.DoEvents();

                Assert.True(form.Visible);
                Assert.Contains(form, Application.OpenForms.Cast<Form>());
                Assert.Equal("Twój wynik to: 42", form.textBox1.Text);
                Assert.Contains(form.Controls.OfType<Button>(), b => b.Text == "Odwiedź forum.example!");
            }
        }
    }
}
