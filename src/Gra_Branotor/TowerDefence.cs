/*
 * Runs a tile-based tower defence game on XNA with three states: a main menu with a scrolling
 * background, a playing state, and a pause menu drawn over a blurred capture of the last game
 * frame. Update reads the mouse and keyboard once per frame and keeps the previous states, so a
 * click is a released-to-pressed edge; in play it drives the wave handler, creature AI,
 * projectiles, interface slots and built towers. Draw renders the map, creatures and towers
 * through the Krypton light engine, then the unlit side interface. Pausing spans both methods:
 * Update only raises a flag, and Draw captures, switches state and blurs. PrepareWavesAndInfo
 * rebuilds the map, waves, path and player data at load and on every return to the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Krypton;
using Krypton.Lights;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Gra_Branotor.Classes;
using Gra_Branotor.Creatures;
using Gra_Branotor.Towers;

namespace Gra_Branotor
{
    public class TowerDefence : Game
    {
        /// <summary>
        /// Stores the graphics manager and content manager in the static Kontroler so other classes
        /// can reach them. It also fixes the window size from the tile grid and creates the Krypton
        /// engine with its effect asset.
        /// </summary>
        public TowerDefence()
        {
            Kontroler.Grafika = new GraphicsDeviceManager(this);

            // The map is 24 by 14 tiles of 32 pixels. The map area width, the side interface
            // position (tilesX * 32) and the map passed to PrepareWavesAndInfo all derive from
            // these two values.
            tilesX = 24;
            tilesY = 14;

            Kontroler.Grafika.IsFullScreen = false;
            // With 24 tiles the map is 768 pixels wide, and |875 - 768| = 107 pixels are added for
            // the side interface, giving 875. With 20 tiles it would be 640 + 107 = 747, because
            // the added margin does not change with tilesX. The height is 14 * 32 = 448.
            Kontroler.Grafika.PreferredBackBufferWidth = tilesX * 32 + Math.Abs(875 - 24 * 32); //875 to szerokosc w trybie 24x14 - w tym trybie interfejs klasy TowerDefence jest dostosowany do rozmiaru ekranu, dla innylch tilesow trzeba dodac jakos odleglosc (na szybko jedynie)
            Kontroler.Grafika.PreferredBackBufferHeight = tilesY * 32;

            Kontroler.Kontent = this.Content;
            Kontroler.Kontent.RootDirectory = "Content";

            krypton = new KryptonEngine(this, "Effects/KryptonEffect");
        }

        /// <summary>
        /// Set by Escape or the pause icon during play. Draw reads it to capture the next frame
        /// into a render target, and it is cleared once the capture is blurred.
        /// </summary>
        private bool prepareToPause;
        /// <summary>
        /// True after the captured frame has been blurred. It stops the capture and blur blocks in
        /// Draw from running again during the same pause.
        /// </summary>
        private bool pauseBlurred;
        /// <summary>
        /// True once a frame has been drawn into renderTarget for a pause. The capture-finishing
        /// block in Draw requires it.
        /// </summary>
        private bool drawn;
        /// <summary>
        /// While true, Draw paints the blurred screenshot and the pause buttons every frame.
        /// </summary>
        private bool blurredReady;
        /// <summary>
        /// True while a slot is carrying a tower to place. It hides the custom pointer sprite.
        /// </summary>
        private bool cursorInvisible;
        /// <summary>
        /// Cleared at the start of every Update and set when the mouse is over a built tower or a
        /// slot. These flags decide whether the stat display and bottom text are reset to empty.
        /// </summary>
        private bool anyTowerHovered;
        private bool anySlotHovered;
        /// <summary>
        /// When the mouse is over the authors image in the main menu, Draw shows only the
        /// authorsHover image in place of the whole menu.
        /// </summary>
        private bool showAuthors;

        private enum PauseMenuButton { Resume, BackToMenu, VisitBranotor, Exit }

        private enum GameState { MainMenu, Playing, Paused }

        private enum CreatureType { Penguin, Spider, Summoner, Arcane, Orc, Minotaur, Ghoul, Cat, Scarab, Creeper, Berserker }

        private enum TowerType { Fire, Ice, Orc, Electro, Light }
        
        /// <summary>
        /// Remembers the last pause button the mouse entered, so the selection sound plays once on
        /// entering a button and not on every frame spent over it.
        /// </summary>
        private PauseMenuButton lastHoveredButton;
        /// <summary>
        /// Kernel radius and amount for the pause-screen Gaussian blur. They are computed once in
        /// LoadContent.
        /// </summary>
        private const int BLUR_RADIUS = 7;
        private const float BLUR_AMOUNT = 2.0f;

        private int tilesX;
        private int tilesY;

        /// <summary>
        /// Half the captured screenshot size. The blur runs on these half-size targets.
        /// </summary>
        private int renderTargetWidth;
        private int renderTargetHeight;

        /// <summary>
        /// Stats shown in the side panel for whatever slot or tower is under the mouse. They are
        /// zero when nothing is hovered.
        /// </summary>
        private int costDisplay;
        private int damageDisplay;
        private int rangeDisplay;
        private int delayDisplay;

        private SpriteBatch spriteBatch;

        private List<Creature> creatures;
        private List<Wave> waves;
        private List<Slot> slots;
        private List<Projectile> projectiles;
        /// <summary>
        /// For each tower, the pair of icons for its popup menu. ToggleMenu receives this
        /// dictionary along with the upgrade and sell textures. Entries for sold towers are skipped
        /// when updating and drawing.
        /// </summary>
        private Dictionary<Tower, Tuple<MenuIcon, MenuIcon>> menuIcons;

        private Map map;
        private AiHandler intelligence;
        private PlayerInfo playerInfo;
        private WaveHandler waveHandler;

        private GameState currentGameState;

        private MouseState mouseState;
        private MouseState previousMouseState;
        private KeyboardState keyboardState;
        private KeyboardState previousKeyboardState;

        /// <summary>
        /// A 1×1 rectangle at the mouse position. All hover and click tests intersect it with
        /// button rectangles.
        /// </summary>
        private Rectangle mouseRectangle;
        /// <summary>
        /// Where the pointer sprite is drawn. It follows the mouse each frame and is sized to the
        /// pointer texture.
        /// </summary>
        private Rectangle pointerRectangle;
        private Rectangle nextWaveRectangle;
        private Rectangle interfaceRectangle;
        private Rectangle muteRectangle;
        private Rectangle blurRectangle;
        private Rectangle mainMenuRectangle;
        private Rectangle mainMenuRectangle2;
        private Rectangle startGameRectangle;
        private Rectangle pauseRectangle;
        private Rectangle pMenuRectangle;
        private Rectangle pExitRectangle;
        private Rectangle pResumeRectangle;
        private Rectangle pVisitBranotorRectangle;
        private Rectangle pMenuRectangle_hover;
        private Rectangle pExitRectangle_hover;
        private Rectangle pResumeRectangle_hover;
        private Rectangle pVisitBranotorRectangle_hover;
        private Rectangle authorsRectangle;

        private Texture2D mainMenuBackground;
        private Texture2D interfaceBackground;
        private Texture2D iconLives;
        private Texture2D iconScore;
        private Texture2D iconGold;
        private Texture2D nextWave;
        private Texture2D slotTexture;
        private Texture2D iconMute;
        private Texture2D pausedScreenshot;
        private Texture2D blurredPauseScreenshot;
        private Texture2D logoTexture;
        private Texture2D startGameTexture;
        private Texture2D buttonBackground;
        private Texture2D pointerTexture;
        private Texture2D iconPause;
        private Texture2D btn_menu;
        private Texture2D btn_exit;
        private Texture2D btn_resume;
        private Texture2D btn_visitBranotor;
        private Texture2D btn_menu_hover;
        private Texture2D btn_exit_hover;
        private Texture2D btn_resume_hover;
        private Texture2D btn_visitBranotor_hover;
        private Texture2D lemury;
        private Texture2D zlyLemur;
        private Texture2D browser;
        private Texture2D menuScr;
        private Texture2D upgradeIcon;
        private Texture2D sellIcon;
        private Texture2D shitmag;
        private Texture2D authors;
        private Texture2D authorsHover;

        private SpriteFont livesFont;
        private SpriteFont interfaceFont;
        private SpriteFont tahomaFont;

        /// <summary>
        /// renderTarget receives the full-size frame captured for a pause. renderTarget1 and
        /// renderTarget2 are the half-size targets the blur works through.
        /// </summary>
        private RenderTarget2D renderTarget;
        private RenderTarget2D renderTarget1;
        private RenderTarget2D renderTarget2;

        private GaussianBlur gaussianBlur;

        /// <summary>
        /// Radial light texture built once in LoadContent. It is shared by the game light and
        /// handed to every slot.
        /// </summary>
        private Texture2D mLightTexture;
        private Light2D light;

        /// <summary>
        /// Text drawn under the map. It holds the hovered tower's kill progress and is emptied when
        /// no tower is hovered.
        /// </summary>
        private string bottomDisplayString;

        private KryptonEngine krypton;  
      
        protected override void Initialize()
        {
            // The engine is initialised before base.Initialize, which in XNA calls LoadContent.
            // Krypton is therefore ready when the light is added there.
            krypton.Initialize();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Created first because PrepareWavesAndInfo, called further down, passes soundHandler
            // to every wave and to the tower-built handler.
            soundHandler = new SoundHandler(Kontroler.Kontent);
            
            gaussianBlur = new GaussianBlur(this);
            // The blur kernel depends only on the two constants, so it is built once. The per-size
            // offsets are computed on each pause in InitRenderTargets.
            gaussianBlur.ComputeKernel(BLUR_RADIUS, BLUR_AMOUNT);

            // Same size as the back buffer, so the frame captured for a pause covers the whole
            // window.
            renderTarget = new RenderTarget2D(GraphicsDevice, Kontroler.Grafika.PreferredBackBufferWidth, Kontroler.Grafika.PreferredBackBufferHeight);
            
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // The game always starts in the main menu.
            currentGameState = GameState.MainMenu;

            mLightTexture = LightTextureBuilder.CreatePointLight(GraphicsDevice, 512);

            tahomaFont = Kontroler.Kontent.Load<SpriteFont>("Tahoma");

            menuScr = Kontroler.Kontent.Load<Texture2D>("Interfejs/menu");
            browser = Kontroler.Kontent.Load<Texture2D>("Interfejs/visit");
            zlyLemur = Kontroler.Kontent.Load<Texture2D>("Interfejs/exit_s");

            mainMenuBackground = Kontroler.Kontent.Load<Texture2D>("Interfejs/mainmenu");
            // Two copies of the scrolling menu background, one at x = 0 and one a full texture
            // width to its left. Update moves both right each frame and wraps them.
            mainMenuRectangle = new Rectangle(0, 0, mainMenuBackground.Width, mainMenuBackground.Height);
            mainMenuRectangle2 = new Rectangle(-mainMenuBackground.Width, 0, mainMenuBackground.Width, mainMenuBackground.Height);
            logoTexture = Kontroler.Kontent.Load<Texture2D>("Interfejs/logo");
            startGameTexture = Kontroler.Kontent.Load<Texture2D>("Interfejs/startGameButton");
            buttonBackground = Kontroler.Kontent.Load<Texture2D>("Interfejs/buttonBackground");
            // Centres the start button in the viewport.
            startGameRectangle = new Rectangle(GraphicsDevice.Viewport.Width / 2 - startGameTexture.Width / 2, GraphicsDevice.Viewport.Height / 2 - startGameTexture.Height / 2, startGameTexture.Width, startGameTexture.Height);
            pointerTexture = Kontroler.Kontent.Load<Texture2D>("Interfejs/pointer");

            lemury = Kontroler.Kontent.Load<Texture2D>("Interfejs/plss");

            interfaceBackground = Kontroler.Kontent.Load<Texture2D>("Interfejs/background");
            iconLives = Kontroler.Kontent.Load<Texture2D>("Interfejs/iconLives");
            iconScore = Kontroler.Kontent.Load<Texture2D>("Interfejs/iconScore");
            iconGold = Kontroler.Kontent.Load<Texture2D>("Interfejs/iconGold");
            nextWave = Kontroler.Kontent.Load<Texture2D>("Interfejs/nextWave");
            slotTexture = Kontroler.Kontent.Load<Texture2D>("Interfejs/slot");
            iconMute = Kontroler.Kontent.Load<Texture2D>("Interfejs/iconMute");
            iconPause = Kontroler.Kontent.Load<Texture2D>("Interfejs/iconPause");
            upgradeIcon = Kontroler.Kontent.Load<Texture2D>("Interfejs/upgrade");
            sellIcon = Kontroler.Kontent.Load<Texture2D>("Interfejs/sell");

            authors = Kontroler.Kontent.Load<Texture2D>("Interfejs/tworcy");
            // Bottom-left corner: 20 pixels from the left edge and 10 pixels above the bottom.
            authorsRectangle = new Rectangle(20, GraphicsDevice.Viewport.Height - authors.Height - 10, authors.Width, authors.Height);
            authorsHover = Kontroler.Kontent.Load<Texture2D>("Interfejs/authorss");
            
            shitmag = Kontroler.Kontent.Load<Texture2D>("shitmag");

            btn_exit = Kontroler.Kontent.Load<Texture2D>("Interfejs/exit");
            btn_menu = Kontroler.Kontent.Load<Texture2D>("Interfejs/backtomenu");
            btn_resume = Kontroler.Kontent.Load<Texture2D>("Interfejs/resume");
            btn_visitBranotor = Kontroler.Kontent.Load<Texture2D>("Interfejs/visittnet");

            // The pause buttons form a centred column. Resume is centred vertically, Back to menu
            // is 50 pixels lower, and each following button is 50 pixels below the previous one.
            pResumeRectangle = new Rectangle(GraphicsDevice.Viewport.Width / 2 - btn_resume.Width / 2, GraphicsDevice.Viewport.Height / 2 - btn_resume.Height / 2, btn_resume.Width, btn_resume.Height);
            pMenuRectangle = new Rectangle(GraphicsDevice.Viewport.Width / 2 - btn_menu.Width / 2, GraphicsDevice.Viewport.Height / 2 - btn_menu.Height / 2 + 50, btn_menu.Width, btn_menu.Height);
            pVisitBranotorRectangle = new Rectangle(GraphicsDevice.Viewport.Width / 2 - btn_visitBranotor.Width / 2, pMenuRectangle.Y + 50, btn_visitBranotor.Width, btn_visitBranotor.Height);
            pExitRectangle = new Rectangle(GraphicsDevice.Viewport.Width / 2 - btn_exit.Width / 2, pVisitBranotorRectangle.Y + 50, btn_exit.Width, btn_exit.Height);

            btn_exit_hover = Kontroler.Kontent.Load<Texture2D>("Interfejs/exit_hover");
            btn_menu_hover = Kontroler.Kontent.Load<Texture2D>("Interfejs/backtomenu_hover");
            btn_resume_hover = Kontroler.Kontent.Load<Texture2D>("Interfejs/resume_hover");
            btn_visitBranotor_hover = Kontroler.Kontent.Load<Texture2D>("Interfejs/visittnet_hover");

            // The hover rectangles use the same layout computed from the hover textures' own
            // sizes. A hover image of a different size therefore stays centred on the same spot.
            // Click tests in Update still use the plain rectangles.
            pResumeRectangle_hover = new Rectangle(GraphicsDevice.Viewport.Width / 2 - btn_resume_hover.Width / 2, GraphicsDevice.Viewport.Height / 2 - btn_resume_hover.Height / 2, btn_resume_hover.Width, btn_resume_hover.Height);
            pMenuRectangle_hover = new Rectangle(GraphicsDevice.Viewport.Width / 2 - btn_menu_hover.Width / 2, GraphicsDevice.Viewport.Height / 2 - btn_menu_hover.Height / 2 + 50, btn_menu_hover.Width, btn_menu_hover.Height);
            pVisitBranotorRectangle_hover = new Rectangle(GraphicsDevice.Viewport.Width / 2 - btn_visitBranotor_hover.Width / 2, pMenuRectangle_hover.Y + 50, btn_visitBranotor_hover.Width, btn_visitBranotor_hover.Height);
            pExitRectangle_hover = new Rectangle(GraphicsDevice.Viewport.Width / 2 - btn_exit_hover.Width / 2, pVisitBranotorRectangle_hover.Y + 50, btn_exit_hover.Width, btn_exit_hover.Height);
            
            projectiles = new List<Projectile>();

            slots = new List<Slot>();
            // The slot row starts at y = 28 plus the heights of the three stat icons. That is just
            // under the gold icon, with the same 7-pixel step used between the icons in Draw. The
            // Vector2 argument is the slot's cell in the panel. The numeric arguments go to Slot
            // unchanged.
            slots.Add(new Slot(TowerType.Ice, 1, tilesX, 28 + iconLives.Height + iconScore.Height + iconGold.Height, Vector2.One, Kontroler.Kontent, mLightTexture, 25, 10, 2, 1000));
            slots.Add(new Slot(TowerType.Orc, 1, tilesX, 28 + iconLives.Height + iconScore.Height + iconGold.Height, new Vector2(2, 1), Kontroler.Kontent, mLightTexture, 30, 7, 3, 800));
            slots.Add(new Slot(TowerType.Electro, 1, tilesX, 28 + iconLives.Height + iconScore.Height + iconGold.Height, new Vector2(3, 1), Kontroler.Kontent, mLightTexture, 45, 40, 2, 2500));
            slots.Add(new Slot(TowerType.Fire, 1, tilesX, 28 + iconLives.Height + iconScore.Height + iconGold.Height, new Vector2(1, 2), Kontroler.Kontent, mLightTexture, 60, 10, 0, 1000));
            slots.Add(new Slot(TowerType.Light, 1, tilesX, 28 + iconLives.Height + iconScore.Height + iconGold.Height, new Vector2(2, 2), Kontroler.Kontent, mLightTexture, 120, 10, 0, 6000));

            // All interface elements start at x = tilesX * 32 = 768, the right edge of the map.
            nextWaveRectangle = new Rectangle(tilesX * 32, 360, nextWave.Width, nextWave.Height);

            interfaceRectangle = new Rectangle(tilesX * 32, 0, interfaceBackground.Width, interfaceBackground.Height);
            muteRectangle = new Rectangle(tilesX * 32 + 10, 300, iconMute.Width, iconMute.Height);
            // The pause icon sits 30 pixels to the right of the mute icon, on the same row.
            pauseRectangle = new Rectangle(muteRectangle.X + 30, muteRectangle.Y, iconPause.Width, iconPause.Height);

            livesFont = Kontroler.Kontent.Load<SpriteFont>("Czcionki/LivesFont");
            interfaceFont = Kontroler.Kontent.Load<SpriteFont>("Czcionki/interfaceFont");

            // mouseState has not been read yet at this point, so both rectangles start at the
            // origin. Update moves them every frame.
            mouseRectangle = new Rectangle(mouseState.X, mouseState.Y, 1, 1);
            pointerRectangle = new Rectangle(mouseRectangle.X, mouseRectangle.Y, pointerTexture.Width, pointerTexture.Height);

            // The light comes before the game data. PrepareWavesAndInfo needs soundHandler, and
            // Reset later repeats the same pair of calls.
            PrepareLight();
            PrepareWavesAndInfo();

            var mMusic = Content.Load<Song>("Muzyka/Heroic Demise");

            // The background track loops for the whole run. The mute icon pauses and resumes it
            // through MediaPlayer.
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(mMusic);

            world = Matrix.Identity;
            // A translation by a zero vector, so view is the identity. world * view * projection
            // is then just the projection.
            view = Matrix.CreateTranslation(new Vector3((0f), (0f), 0) * -1);
            // The orthographic volume is 100 units tall and 100 × aspect ratio wide. If the
            // viewport matches the 875 by 448 back buffer, that is about 195 by 100. Krypton uses
            // this matrix to place lights.
            projection = Matrix.CreateOrthographic(mVerticalUnits * GraphicsDevice.Viewport.AspectRatio, mVerticalUnits, 0.0f, 1.0f);
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Height of the orthographic projection in world units.
        /// </summary>
        float mVerticalUnits = 100;

        Matrix world;
        Matrix view;
        Matrix projection;

        SoundHandler soundHandler;

        protected override void Update(GameTime gameTime)
        {
            // The previous states are saved before the new ones are read. Each click and key test
            // compares the two, so an action fires only on the frame the button goes down.
            previousKeyboardState = keyboardState;
            keyboardState = Keyboard.GetState();
            previousMouseState = mouseState;
            mouseState = Mouse.GetState();
            mouseRectangle.X = mouseState.X;
            mouseRectangle.Y = mouseState.Y;

            pointerRectangle.X = mouseRectangle.X;
            pointerRectangle.Y = mouseRectangle.Y;

            // Cleared each frame and set again by the slot and tower loops below. The reset step
            // at the end of the Playing branch depends on them.
            anyTowerHovered = false;
            anySlotHovered = false;

            // Waves, creature movement and projectiles advance only in play and only after the
            // first wave has been started. Towers are still updated in the Playing branch below.
            if (currentGameState == GameState.Playing && waveHandler.Started)
            {
                waveHandler.Update(gameTime, map, creatures);

                if (creatures.Count > 0)
                {
                    // Dead creatures and those that reached the end are dropped, and the rest are
                    // sorted by how long their move history is. The creature with the longest
                    // history comes first, and that is the one the light follows further down. The
                    // field now holds a new list, which is passed to the wave handler on the next
                    // frame.
                    creatures = creatures.Where(c => c.Alive && !c.Successed).OrderByDescending(c => c.MoveHistory.Count).ToList();
                    creatures.ForEach(c => intelligence.MoveThoseBitches(c, gameTime, map, playerInfo));
                }

                if (projectiles.Count > 0)
                {
                    // Inactive projectiles are discarded before the rest are updated.
                    projectiles = projectiles.Where(p => p.Active).ToList();
                    projectiles.ForEach(p => p.Update(gameTime));
                }
            }

            if (currentGameState == GameState.MainMenu)
            {
                // Both background copies move one pixel right per frame. When one passes the right
                // edge it is placed one texture width left of the other. With an 875-pixel
                // texture, when the first reaches x = 876 the second is at 1, so the first jumps
                // to -874 and the two stay joined.
                mainMenuRectangle.X++;
                mainMenuRectangle2.X++;
                if (mainMenuRectangle.X > Kontroler.Grafika.PreferredBackBufferWidth) mainMenuRectangle.X = mainMenuRectangle2.X - mainMenuBackground.Width;
                if (mainMenuRectangle2.X > Kontroler.Grafika.PreferredBackBufferWidth) mainMenuRectangle2.X = mainMenuRectangle.X - mainMenuBackground.Width;
                // The click switches straight to play. The Playing branch starts on the next frame
                // because this is an else-if chain.
                if (mouseRectangle.Intersects(startGameRectangle) && previousMouseState.LeftButton == ButtonState.Released && mouseState.LeftButton == ButtonState.Pressed) currentGameState = GameState.Playing;
                showAuthors = mouseRectangle.Intersects(authorsRectangle);
            }
            else if (currentGameState == GameState.Playing)  // --- zaczyna sie gra ---
            {
                // Pausing
                if (keyboardState.IsKeyDown(Keys.Escape) && previousKeyboardState.IsKeyUp(Keys.Escape))
                    prepareToPause = true;

                // Each click on the next-wave button calls Start with the map and the current
                // creature list.
                if (mouseRectangle.Intersects(nextWaveRectangle) && previousMouseState.LeftButton == ButtonState.Released && mouseState.LeftButton == ButtonState.Pressed)
                    waveHandler.Start(map, creatures);


                foreach (var slot in slots)
                {
                    // A click while a slot is carrying a tower places it through Drop and shows
                    // the pointer again.
                    if (slot.IsAttached && mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released)
                    {
                        slot.Drop(playerInfo, map, shitmag);
                        cursorInvisible = false;
                    }

                    // A slot is picked up only when no slot is carrying a tower, so at most one
                    // tower is held at a time. The pointer sprite is hidden while it is held.
                    if (mouseRectangle.Intersects(slot.Rectangle) && mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released && slots.All(s => !s.IsAttached))
                    {
                        slot.Click(Kontroler.Kontent, GraphicsDevice);
                        cursorInvisible = true;
                    }


                    if (mouseRectangle.Intersects(slot.Rectangle))
                    {
                        // If the mouse is over several slots, the last one in the list sets the
                        // displayed stats.
                        costDisplay = slot.Cost;
                        damageDisplay = slot.Damage;
                        rangeDisplay = slot.Range;
                        delayDisplay = slot.Delay;                        
                        anySlotHovered = true;
                    }

                    // Every slot is updated each frame with the mouse state and the map, whether
                    // or not it is hovered.
                    slot.Update(mouseState, map);
                }

                foreach (var building in playerInfo.Buildings)
                {
                    // The hover flag is set here and read by Draw to show the tower's range
                    // rectangle.
                    building.IsHovered = mouseRectangle.Intersects(building.Rectangle);

                    if (building.IsHovered)
                    {
                        if (mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released)
                            building.ToggleMenu(upgradeIcon, sellIcon, map, menuIcons);

                        // A hovered tower's stats replace any slot stats set above, because towers
                        // are checked after the slots.
                        costDisplay = building.MoneyToLevelUp;
                        damageDisplay = building.Damage;
                        rangeDisplay = building.Range;
                        delayDisplay = building.AttackSpeed;
                        // The remaining kill count is clamped at zero. For example, 10 kills
                        // needed and 12 made gives Max(-2, 0) = 0.
                        bottomDisplayString = "Zabójstwa do następnego poziomu: " + MathHelper.Max(building.KillsToNextLevel - building.Kills, 0);
                        anyTowerHovered = true;
                    }

                    // Towers attack only while at least one living creature is in the list.
                    // building.Update runs every frame regardless.
                    if (creatures.Any(c => c.Alive))
                        building.GoForBlood(creatures, projectiles, gameTime, playerInfo, soundHandler);

                    building.Update(gameTime);
                }

                // Only menus of towers not yet sold receive mouse input. Each tower has two icons.
                foreach (var item in menuIcons.Where(i => !i.Key.Sold))
                {
                    item.Value.Item1.Update(mouseRectangle, mouseState, previousMouseState);
                    item.Value.Item2.Update(mouseRectangle, mouseState, previousMouseState);                    
                }

                // The bottom text is cleared whenever no tower is hovered. The stats are zeroed
                // only if no slot is hovered either, so slot stats set above are kept.
                if (!anyTowerHovered)
                {
                    bottomDisplayString = "";
                    if (!anySlotHovered)
                    {
                        costDisplay = 0;
                        damageDisplay = 0;
                        rangeDisplay = 0;
                        delayDisplay = 0;
                    }
                }



                // Per-frame player update. Its NoLives handler, attached in PrepareWavesAndInfo,
                // can return the game to the menu.
                playerInfo.Update();

                // The pause and mute icons respond only while the window has focus.
                if (IsActive)
                {
                    // A pause-icon click takes the same route as Escape: it only raises
                    // prepareToPause, and the capture and state change happen in Draw.
                    if (mouseRectangle.Intersects(pauseRectangle) && mouseState.LeftButton == ButtonState.Pressed && !prepareToPause && currentGameState != GameState.Paused && previousMouseState.LeftButton == ButtonState.Released)
                        prepareToPause = true;

                    // Mute is a toggle driven by the music state. Playing music is paused and
                    // sounds muted; paused music is resumed and sounds unmuted. Only one branch
                    // runs per click because of the else-if.
                    if (mouseRectangle.Intersects(muteRectangle) && mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released && MediaPlayer.State == MediaState.Playing)
                    {
                        MediaPlayer.Pause();
                        soundHandler.Mute();
                    }
                    else if (mouseRectangle.Intersects(muteRectangle) && mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released && MediaPlayer.State == MediaState.Paused)
                    {
                        MediaPlayer.Resume();
                        soundHandler.UnMute();
                    }
                }

                // With no creatures on the map the light follows the mouse and the scroll wheel
                // sets its Range. Otherwise it tracks the first creature. Pixels become percentages
                // of the window. For example, x = 437 of 875 gives about 50% of the width.
                if (creatures.Count == 0)
                {
                    light.X = Kontroler.PercentToVert(((float)mouseRectangle.X / Kontroler.Grafika.PreferredBackBufferWidth) * 100f);
                    light.Y = Kontroler.GetYCoord(((float)mouseRectangle.Y / Kontroler.Grafika.PreferredBackBufferHeight) * 100f);
                    // The light's range follows the mouse wheel's accumulated value.
                    light.Range = mouseState.ScrollWheelValue;
                }
                else
                {
                    // The first creature in the list is the one with the longest move history,
                    // after the sort above.
                    var creep = creatures.First();
                    light.X = Kontroler.PercentToVert(((float)creep.Rectangle.X / Kontroler.Grafika.PreferredBackBufferWidth) * 100f);
                    light.Y = Kontroler.GetYCoord(((float)creep.Rectangle.Y / Kontroler.Grafika.PreferredBackBufferHeight) * 100f);
                }
            }

            // The state becomes Paused only inside Draw. On the frame after the pause Escape,
            // Escape is still down in both states, so there is no new edge and the game does not
            // unpause at once.
            if (currentGameState == GameState.Paused)
            {
                // Resume by a click on its button or a fresh Escape press.
                if (mouseRectangle.Intersects(pResumeRectangle) && mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released ||
                    keyboardState.IsKeyDown(Keys.Escape) && previousKeyboardState.IsKeyUp(Keys.Escape))
                    Unpause();

                // Back to menu rebuilds all game data through Reset. The current game is
                // discarded.
                if (mouseRectangle.Intersects(pMenuRectangle) && mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released)
                    Reset();

                // Hands a fixed address to the operating system through Process.Start.
                if (mouseRectangle.Intersects(pVisitBranotorRectangle) && mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released)
                    System.Diagnostics.Process.Start("http://forum.example/members/player");

                if (mouseRectangle.Intersects(pExitRectangle) && mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released)
                    Exit();
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // A pause is taken in two steps. The frame that follows an Escape press or a pause
            // click is drawn into renderTarget instead of the back buffer, and that image becomes
            // the blurred pause background. 'pauseBlurred' makes sure the capture happens only once
            // per pause.
            if (prepareToPause && !pauseBlurred)
            {
                // Everything drawn below in this frame goes into renderTarget, not onto the
                // screen. drawn records that the capture has been taken.
                GraphicsDevice.SetRenderTarget(renderTarget);
                drawn = true;
            }

            if (currentGameState == GameState.Playing)
            {
                // Krypton needs the matrix and blur setting before LightMapPrepare. The light map
                // is prepared before any sprite of this frame is drawn.
                krypton.Matrix = world * view * projection;
                krypton.Bluriness = 3;
                krypton.LightMapPrepare();

                spriteBatch.Begin(SpriteSortMode.Texture, BlendState.AlphaBlend);  // Kolejnosc rysowania ma znaczenie!
                // The map draws through the shared batch, so the batch is handed over before
                // map.Draw.
                map.SetSpriteBatch(spriteBatch);
                map.Draw();
                // Paints textured tiles over the rock base, given by texture asset and (column,
                // row) tile coordinates. Together they draw the road the creatures follow. A later
                // call on the same cell paints over an earlier one.
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 1));
                map.OverDraw("Tiles/ugly cobblestone/1", new Vector2(4, 1));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(5, 1));
                map.OverDraw("Tiles/ice stone floor/1", new Vector2(17, 1));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 1));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 2));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 3));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 4));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 5));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 6));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 7));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 8));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 9));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 10));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 11));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 12));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(18, 13));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 1));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 2));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 3));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 4));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 5));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 6));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 7));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 8));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 9));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 10));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(16, 11));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 2));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 2));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(5, 2));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 2));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 3));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 3));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(5, 3));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 3));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 4));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 4));
                map.OverDraw("Tiles/ugly cobblestone/8", new Vector2(5, 4));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(6, 4));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(7, 4));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(8, 4));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(9, 4));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(10, 4));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(11, 4));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(12, 4));
                map.OverDraw("Tiles/ugly cobblestone/6", new Vector2(13, 4));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 4));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(5, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(6, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(7, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(8, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(9, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(10, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(11, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(12, 5));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(13, 5));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 5));
                map.OverDraw("Tiles/ugly cobblestone/12", new Vector2(3, 6));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(4, 6));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(12, 6));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(13, 6));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 6));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(5, 6));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(6, 6));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(7, 6));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(8, 6));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(9, 6));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(10, 6));
                map.OverDraw("Tiles/ugly cobblestone/14", new Vector2(11, 6));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(11, 7));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(12, 7));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(13, 7));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 7));
                map.OverDraw("Tiles/ugly cobblestone/3", new Vector2(3, 8));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(4, 8));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(5, 8));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(6, 8));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(7, 8));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(8, 8));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(9, 8));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(10, 8));
                map.OverDraw("Tiles/ugly cobblestone/15", new Vector2(11, 8));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(12, 8));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(13, 8));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 8));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(12, 9));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(13, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 9));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 10));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(12, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(11, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(10, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(9, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(8, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(7, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(6, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(5, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 9));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 10));
                map.OverDraw("Tiles/ugly cobblestone/10", new Vector2(5, 10));
                map.OverDraw("Tiles/ugly cobblestone/9", new Vector2(13, 10));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 10));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 9));
                map.OverDraw("Tiles/ugly cobblestone/9", new Vector2(13, 9));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 11));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 11));
                map.OverDraw("Tiles/ugly cobblestone/7", new Vector2(5, 11));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 11));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 12));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 12));
                map.OverDraw("Tiles/ugly cobblestone/8", new Vector2(5, 12));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 12));
                map.OverDraw("Tiles/ugly cobblestone/4", new Vector2(3, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(4, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(5, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(6, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(7, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(8, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(9, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(10, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(11, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(12, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(13, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(14, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(15, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(16, 13));
                map.OverDraw("Tiles/ugly cobblestone/2", new Vector2(17, 13));
                map.OverDraw("Tiles/ugly cobblestone/9", new Vector2(18, 14));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(6, 12));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(7, 12));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(8, 12));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(9, 12));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(10, 12));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(11, 12));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(12, 12));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(13, 12));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(14, 12));
                map.OverDraw("Tiles/ugly cobblestone/5", new Vector2(15, 12));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(17, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(16, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(15, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(14, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(13, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(12, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(11, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(10, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(9, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(8, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(7, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(6, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(5, 14));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(4, 14));                
                map.OverDraw("Tiles/ugly cobblestone/12", new Vector2(3, 14));
                map.OverDraw("Tiles/ugly cobblestone/13", new Vector2(16, 12));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(6, 10));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(7, 10));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(8, 10));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(9, 10));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(10, 10));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(11, 10));
                map.OverDraw("Tiles/ugly cobblestone/11", new Vector2(12, 10));

                // Only living creatures that have not reached the end are drawn. Each also
                // receives Krypton and the Tahoma font.
                foreach (var creature in creatures) if (creature.Alive && !creature.Successed) creature.Draw(spriteBatch, krypton, tahomaFont);
                foreach (var building in playerInfo.Buildings)
                {
                    building.Draw(spriteBatch, krypton);

                    if (building.IsHovered)
                    {
                        // The range rectangle is rebuilt only when the tower flags it, then drawn
                        // while the tower is hovered.
                        if (building.RecreateRangeRect) building.HandleRectangle();
                        building.DrawRangeRectangle(spriteBatch, GraphicsDevice);
                    }
                }
                // Only active projectiles are drawn. Update drops inactive ones only while a wave
                // is running.
                projectiles.FindAll(p => p.Active).ForEach(p => p.Draw(spriteBatch));
                // Icons of towers that were sold stay in menuIcons, but they are filtered out
                // here and in Update.
                foreach (var item in menuIcons.Where(i => !i.Key.Sold).ToDictionary(i => i.Key, i => i.Value))
                {
                    item.Value.Item1.Draw(spriteBatch);
                    item.Value.Item2.Draw(spriteBatch);                   
                }                

                // Krypton draws its light map before the batch ends. Everything after this batch
                // is drawn without lighting.
                krypton.Draw(gameTime);
                spriteBatch.End();

                // to na gorze bez krypsy


                spriteBatch.Begin();
                //Rysowanie interfejsu
                spriteBatch.Draw(interfaceBackground, interfaceRectangle, Color.White);
                // The lives, score and gold icons are stacked at y = 7, 14 + lives height and 21 +
                // both heights, a 7-pixel step. Their numbers are drawn to the right of them
                // below.
                spriteBatch.Draw(iconLives, new Rectangle((tilesX * 32) + 21, 7, iconLives.Width, iconLives.Height), Color.White);
                spriteBatch.Draw(iconScore, new Rectangle((tilesX * 32) + 10, 14 + iconLives.Height, iconScore.Width, iconScore.Height), Color.White);
                spriteBatch.Draw(iconGold, new Rectangle((tilesX * 32) + 10, 21 + iconLives.Height + iconScore.Height, iconGold.Width, iconGold.Height), Color.White);
                spriteBatch.Draw(nextWave, nextWaveRectangle, Color.White);
                spriteBatch.Draw(iconMute, muteRectangle, Color.White);
                spriteBatch.Draw(iconPause, pauseRectangle, Color.White);

                // Slots draw themselves, including any tower being carried.
                slots.ForEach(s => s.Draw(spriteBatch));

                spriteBatch.DrawString(livesFont, playerInfo.Lives.ToString(), new Vector2((tilesX * 32) + 53, 7), Color.White);
                spriteBatch.DrawString(interfaceFont, playerInfo.Score.ToString(), new Vector2((tilesX * 32) + 35, 14 + iconLives.Height), Color.White);
                spriteBatch.DrawString(interfaceFont, playerInfo.Gold.ToString(), new Vector2((tilesX * 32) + 35, 21 + iconLives.Height + iconScore.Height), Color.White);
                // The wave text is centred on x = tilesX * 32 + 53 by subtracting half its
                // measured width. It sits 30 pixels above the mute icon, at y = 270.
                spriteBatch.DrawString(interfaceFont, waveHandler.WaveDisplay, new Vector2((tilesX * 32) + 53 - interfaceFont.MeasureString(waveHandler.WaveDisplay).X / 2, muteRectangle.Y - 30), Color.White);
                // The cost is green when the player can afford it and red otherwise. For example,
                // 50 gold against a cost of 60 leaves -10, so red. With nothing hovered the cost
                // is 0.
                spriteBatch.DrawString(interfaceFont, "Koszt: " + costDisplay.ToString(), new Vector2((tilesX * 32) + 10, 170), playerInfo.Gold - costDisplay >= 0 ? Color.Green : Color.Red);
                spriteBatch.DrawString(interfaceFont, "Atak: " + damageDisplay.ToString(), new Vector2((tilesX * 32) + 10, 190), Color.White);
                spriteBatch.DrawString(interfaceFont, "Zasięg: " + rangeDisplay.ToString(), new Vector2((tilesX * 32) + 10, 210), Color.White);
                spriteBatch.DrawString(interfaceFont, "Opóźn.: " + delayDisplay.ToString(), new Vector2((tilesX * 32) + 10, 230), Color.White);

                // The bottom text goes through Kontroler.DrawText with two colours. It is placed
                // under the middle of the map area, at x = 384 with 24 tiles, y = 440.
                Kontroler.DrawText(spriteBatch, bottomDisplayString, Color.Black, Color.White, 1.0f, 0, new Vector2((tilesX * 32) / 2, 440), interfaceFont);
                spriteBatch.End();
            }

            if (currentGameState == GameState.MainMenu)
            {
                spriteBatch.Begin();
                // Hovering the authors image replaces the whole menu with the authorsHover picture
                // drawn at the origin.
                if (showAuthors)
                {
                    spriteBatch.Draw(authorsHover, new Rectangle(0, 0, authorsHover.Width, authorsHover.Height), Color.White);
                }
                else
                {
                    spriteBatch.Draw(mainMenuBackground, mainMenuRectangle, Color.White);
                    spriteBatch.Draw(mainMenuBackground, mainMenuRectangle2, Color.White);
                    // The button backdrop is centred like the start button and drawn before it, so
                    // the button sits on top. The logo goes 100 pixels above the centre.
                    spriteBatch.Draw(buttonBackground, new Rectangle(GraphicsDevice.Viewport.Width / 2 - buttonBackground.Width / 2, GraphicsDevice.Viewport.Height / 2 - buttonBackground.Height / 2, buttonBackground.Width, buttonBackground.Height), Color.White);
                    spriteBatch.Draw(startGameTexture, startGameRectangle, Color.White);
                    spriteBatch.Draw(logoTexture, new Rectangle(GraphicsDevice.Viewport.Width / 2 - logoTexture.Width / 2, GraphicsDevice.Viewport.Height / 2 - logoTexture.Height - 100, logoTexture.Width, logoTexture.Height), Color.White);
                    spriteBatch.Draw(authors, authorsRectangle, Color.White);
                }
                spriteBatch.End();
            }


            if (prepareToPause && !pauseBlurred && drawn)
            {
                // renderTarget is a Texture2D, so the captured frame is used directly as the
                // screenshot. Drawing returns to the back buffer before the pause menu is painted.
                pausedScreenshot = renderTarget;
                GraphicsDevice.SetRenderTarget(null);
                currentGameState = GameState.Paused;

                
            }

            // This block runs exactly once for each pause. It blurs the captured frame and then
            // sets 'pauseBlurred'. Unpause and Reset clear 'pauseBlurred' so the next pause can
            // capture a new frame. Only Reset clears 'drawn', so after the first pause of a game it
            // no longer gates this block.
            if (!pauseBlurred && drawn && currentGameState == GameState.Paused) // !pauseBlurred - pozwala wykonac ten blok tylko raz 
            {
                // Rebuilds the half-size blur targets for the captured size before the blur runs.
                InitRenderTargets();
                blurredPauseScreenshot = gaussianBlur.PerformGaussianBlur(pausedScreenshot, renderTarget1, renderTarget2, spriteBatch);
                // The blurred image is drawn stretched to the full screenshot size. The half-size
                // result is scaled back up to fill the window.
                blurRectangle = new Rectangle(0, 0, pausedScreenshot.Width, pausedScreenshot.Height);
                prepareToPause = false;
                blurredReady = true;
                pauseBlurred = true;
            }

            // Paints the pause menu every frame while paused. The window is cleared first, then
            // the blurred frame and the logo go underneath the buttons.
            if (blurredReady)
            {
                GraphicsDevice.Clear(Color.WhiteSmoke);
                spriteBatch.Begin();
                spriteBatch.Draw(blurredPauseScreenshot, blurRectangle, Color.White);                
                spriteBatch.Draw(logoTexture, new Rectangle(GraphicsDevice.Viewport.Width / 2 - logoTexture.Width / 2, GraphicsDevice.Viewport.Height / 2 - logoTexture.Height - 100, logoTexture.Width, logoTexture.Height), Color.White);

                // Each button follows the same pattern. Entering it plays the selection sound
                // once, then its hover texture and a picture above the Resume button are drawn.
                // Otherwise the plain texture is drawn. lastHoveredButton is not cleared when the
                // mouse leaves all buttons, so returning to the same button is silent.
                if (mouseRectangle.Intersects(pResumeRectangle))
                {
                    if (lastHoveredButton != PauseMenuButton.Resume)
                    {
                        lastHoveredButton = PauseMenuButton.Resume;
                        soundHandler.Play(SoundHandler.SoundName.MenuSelection);
                    }

                    spriteBatch.Draw(btn_resume_hover, pResumeRectangle_hover, Color.White);
                    spriteBatch.Draw(lemury, new Rectangle(GraphicsDevice.Viewport.Width / 2 - lemury.Width / 2, pResumeRectangle.Y - lemury.Height - 5, lemury.Width, lemury.Height), Color.White);
                }
                else spriteBatch.Draw(btn_resume, pResumeRectangle, Color.White);

                if (mouseRectangle.Intersects(pMenuRectangle))
                {
                    if (lastHoveredButton != PauseMenuButton.BackToMenu)
                    {
                        lastHoveredButton = PauseMenuButton.BackToMenu;
                        soundHandler.Play(SoundHandler.SoundName.MenuSelection);
                    }

                    spriteBatch.Draw(btn_menu_hover, pMenuRectangle_hover, Color.White);
                    // All four hover pictures share one rectangle sized from the lemury texture
                    // and placed 5 pixels above the Resume button.
                    spriteBatch.Draw(menuScr, new Rectangle(GraphicsDevice.Viewport.Width / 2 - lemury.Width / 2, pResumeRectangle.Y - lemury.Height - 5, lemury.Width, lemury.Height), Color.White);
                }
                else spriteBatch.Draw(btn_menu, pMenuRectangle, Color.White);
                
                if (mouseRectangle.Intersects(pVisitBranotorRectangle))
                {
                    if (lastHoveredButton != PauseMenuButton.VisitBranotor)
                    {
                        lastHoveredButton = PauseMenuButton.VisitBranotor;
                        soundHandler.Play(SoundHandler.SoundName.MenuSelection);
                    }

                    spriteBatch.Draw(btn_visitBranotor_hover, pVisitBranotorRectangle_hover, Color.White);
                    spriteBatch.Draw(browser, new Rectangle(GraphicsDevice.Viewport.Width / 2 - lemury.Width / 2, pResumeRectangle.Y - lemury.Height - 5, lemury.Width, lemury.Height), Color.White);
                }
                else spriteBatch.Draw(btn_visitBranotor, pVisitBranotorRectangle, Color.White);
                
                if (mouseRectangle.Intersects(pExitRectangle))
                {
                    if (lastHoveredButton != PauseMenuButton.Exit)
                    {
                        lastHoveredButton = PauseMenuButton.Exit;
                        soundHandler.Play(SoundHandler.SoundName.MenuSelection);
                    }

                    spriteBatch.Draw(btn_exit_hover, pExitRectangle_hover, Color.White);
                    spriteBatch.Draw(zlyLemur, new Rectangle(GraphicsDevice.Viewport.Width / 2 - lemury.Width / 2, pResumeRectangle.Y - lemury.Height - 5, lemury.Width, lemury.Height), Color.White);
                }
                else spriteBatch.Draw(btn_exit, pExitRectangle, Color.White);

                spriteBatch.End();
            }

            // The pointer is drawn last so it is on top of every state. It is skipped while a
            // tower is being carried.
            if (!cursorInvisible)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(pointerTexture, pointerRectangle, Color.White);
                spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Returns to the main menu with fresh game data and cleared pause flags. Both NoLives and
        /// AllWavesCompleted call it. The old light is removed from Krypton before PrepareLight
        /// adds a new one, since each call adds another light.
        /// </summary>
        private void Reset()
        {
            currentGameState = GameState.MainMenu;
            
            PrepareWavesAndInfo();            
            pauseBlurred = false;
            drawn = false;
            prepareToPause = false;
            blurredReady = false;

            krypton.Lights.Clear();
            PrepareLight();
        }

        private void PrepareWavesAndInfo()
        {
            // A new map is filled with rock tiles up to width × height. On a map with no tiles yet
            // that is 24 × 14 = 336 tiles.
            map = new Map();
            map.Width = tilesX;
            map.Height = tilesY;
            map.AddTiles("rock/1", (map.Width * map.Height) - map.GetNumberOfTiles(), true);
            // Right pixel edge of the map area, tilesX * 32 = 768.
            map.WidestPoint = tilesX * 32;
            

            // All per-game collections are replaced, not cleared. Anything still holding the old
            // lists keeps the old contents.
            creatures = new List<Creature>();
            waves = new List<Wave>();
            projectiles = new List<Projectile>();
            menuIcons = new Dictionary<Tower, Tuple<MenuIcon, MenuIcon>>();

            // Eleven waves, numbered 1 to 11 by the second argument. Each uses one creature type.
            // Every AddCreatures call spawns at tile (4, 1), directly above the path's first cell
            // (4, 2). The remaining numbers pass unchanged to Wave and AddCreatures.
            var wave0 = new Wave(1100, 1, soundHandler);
            wave0.AddCreatures(CreatureType.Penguin, new Vector2(4, 1), 28, 1, 15, 14, 1);
            waves.Add(wave0);

            var wave1 = new Wave(800, 2, soundHandler);
            wave1.AddCreatures(CreatureType.Spider, new Vector2(4, 1), 20, 1, 10, 20, 1);
            waves.Add(wave1);

            var wave2 = new Wave(4000, 3, soundHandler);
            wave2.AddCreatures(CreatureType.Summoner, new Vector2(4, 1), 10, 1, 40, 180, 3);
            waves.Add(wave2);

            var wave3 = new Wave(2000, 4, soundHandler);
            wave3.AddCreatures(CreatureType.Orc, new Vector2(4, 1), 15, 2, 20, 80, 3);
            waves.Add(wave3);

            var wave4 = new Wave(0, 5, soundHandler);
            wave4.AddCreatures(CreatureType.Minotaur, new Vector2(4, 1), 1, 1, 20, 400, 50);
            waves.Add(wave4);

            var wave5 = new Wave(3000, 6, soundHandler);
            wave5.AddCreatures(CreatureType.Ghoul, new Vector2(4, 1), 14, 1, 50, 200, 5);
            waves.Add(wave5);

            var wave6 = new Wave(300, 7, soundHandler);
            wave6.AddCreatures(CreatureType.Cat, new Vector2(4, 1), 56, 1, 1, 40, 2);
            waves.Add(wave6);

            var wave7 = new Wave(1500, 8, soundHandler);
            wave7.AddCreatures(CreatureType.Arcane, new Vector2(4, 1), 28, 1, 30, 180, 3);
            waves.Add(wave7);

            var wave8 = new Wave(1800, 9, soundHandler);
            wave8.AddCreatures(CreatureType.Scarab, new Vector2(4, 1), 50, 1, 10, 130, 4);
            waves.Add(wave8);

            var wave9 = new Wave(2000, 10, soundHandler);
            wave9.AddCreatures(CreatureType.Creeper, new Vector2(4, 1), 12, 1, 40, 400, 6);
            waves.Add(wave9);

            var wave10 = new Wave(5000, 11, soundHandler);
            wave10.AddCreatures(CreatureType.Berserker, new Vector2(4, 1), 7, 1, 1, 900, 10);
            waves.Add(wave10);

            // A new handler each reset, so the completion handler below is attached only once per
            // game.
            waveHandler = new WaveHandler();

            // When every wave is done, a form shows the final score and the game returns to the
            // menu.
            waveHandler.AllWavesCompleted += e =>
            {
                var form = new ThanksForm(playerInfo.Score);
                form.Show();

                Reset();                
            };

            // The handler gets the waves in list order, which is the order they are started in.
            waveHandler.Waves.AddRange(waves);                       


            // The creatures' route as 54 tile cells in walking order, each one step from the
            // previous. It runs from (4, 2) down, across and back in loops to (17, 0) on the top
            // row. The road painted in Draw covers these cells.
            var sciezki = new[]
            {
                new Vector2(4, 2), new Vector2(4, 3), new Vector2(4, 4), new Vector2(4, 5), new Vector2(5, 5), new Vector2(6, 5),
                new Vector2(7, 5), new Vector2(8, 5), new Vector2(9, 5), new Vector2(10, 5), new Vector2(11, 5), new Vector2(12, 5),
                new Vector2(12, 6), new Vector2(12, 7), new Vector2(12, 8), new Vector2(12, 9), new Vector2(11, 9), new Vector2(10, 9),
                new Vector2(9, 9), new Vector2(8, 9), new Vector2(7, 9), new Vector2(6, 9), new Vector2(5, 9), new Vector2(4, 9),
                new Vector2(4, 10), new Vector2(4, 11), new Vector2(4, 12), new Vector2(4, 13), new Vector2(5, 13), new Vector2(6, 13),
                new Vector2(7, 13), new Vector2(8, 13), new Vector2(9, 13), new Vector2(10, 13), new Vector2(11, 13), new Vector2(12, 13),
                new Vector2(13, 13), new Vector2(14, 13), new Vector2(15, 13), new Vector2(16, 13), new Vector2(17, 13), new Vector2(17, 12),
                new Vector2(17, 11), new Vector2(17, 10), new Vector2(17, 9), new Vector2(17, 8), new Vector2(17, 7), new Vector2(17, 6),
                new Vector2(17, 5), new Vector2(17, 4), new Vector2(17, 3), new Vector2(17, 2), new Vector2(17, 1), new Vector2(17, 0)
            };

            intelligence = new AiHandler(sciezki.ToList());

            costDisplay = 0;
            damageDisplay = 0;
            rangeDisplay = 0;
            delayDisplay = 0;
            // Greeting text for the bottom line. Update empties it on play frames when no tower is
            // hovered.
            bottomDisplayString = "Witaj!";

            // A fresh PlayerInfo drops the handlers attached to the previous one. The three
            // handlers below are attached again on each reset.
            playerInfo = new PlayerInfo();


            // Running out of lives returns to the menu, shows the score from the event, and resets
            // the game.
            playerInfo.NoLives += e =>
            {
                currentGameState = GameState.MainMenu;

                var form = new ThanksForm(e.Score);
                form.Show();

                Reset();
            };

            // Each tower built plays the construction sound.
            playerInfo.TowerBuilt += e =>
            {
                soundHandler.Play(SoundHandler.SoundName.Construction);
            };
        }

        private void PrepareLight()
        {
            // A full-circle (2π) white light of range 200 and low intensity, built on the shared
            // radial texture. It starts at X = -100, Y = 50, and Update moves it from the first
            // play frame.
            light = new Light2D()
            {
                Texture = mLightTexture,
                Range = 200,
                Color = Color.White,
                Intensity = 0.1f,
                Angle = MathHelper.Pi * 2,
                X = -100,
                Y = 50
            };

            krypton.Lights.Add(light);
        }

        /// <summary>
        /// Leaves drawn set, so later pauses in the same game capture and blur again, gated by
        /// pauseBlurred and blurredReady.
        /// </summary>
        private void Unpause()
        {
            blurredReady = false;
            pauseBlurred = false;
            currentGameState = GameState.Playing;
        }

        /// <summary>
        /// The blur runs at half resolution. A capture of 875 by 448 gives 437 by 224 targets,
        /// since integer division drops the half pixel. The blur offsets are recomputed for that
        /// size.
        /// </summary>
        private void InitRenderTargets()
        {
            renderTargetWidth = pausedScreenshot.Width / 2;
            renderTargetHeight = pausedScreenshot.Height / 2;
            // New targets are made on every pause, and the previous pause's targets are released.
            if (renderTarget1 != null) renderTarget1.Dispose();
            if (renderTarget2 != null) renderTarget2.Dispose();
            // The targets use the back buffer's colour format and no depth buffer. The blur only
            // draws 2D quads.
            renderTarget1 = new RenderTarget2D(GraphicsDevice, renderTargetWidth, renderTargetHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(GraphicsDevice, renderTargetWidth, renderTargetHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
            gaussianBlur.ComputeOffsets(renderTargetWidth, renderTargetHeight);
        }
    }
}
