/*
 * Runs the fractal viewing state and keeps the view in a FractalMap that the overlay and color
 * popup change through the static Instance. Start copies CurrentPreset into the map and the shared
 * renderer, so the preset must be set before the state starts. Each frame, Update pushes the color
 * scale to the renderer, refreshes the detail text, the zoom warning and the camera, then either
 * clears or updates the map cache. PostDraw then renders and draws. NeedReRender marks changes the
 * cache can't show: PostDraw renders a quarter-size target, scales it up, and clears the flag at
 * the end of the frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace Fract
{
    public class FractalNavigator : PixelEngine.PopupGameState
    {
        public static FractalNavigator Instance { get; private set; }
        public FractalPreset CurrentPreset { get; set; }
        public FractalMap Map { get; private set; }
        public bool NeedReRender { get; set; }

        /// <summary>
        /// Slider values are stored multiplied by this factor, so a RedScale of 0.4 becomes a color
        /// scale X of 4.0, and the getters divide it back out.
        /// </summary>
        float colorFact = 10.0f;
        /// <summary>
        /// Per-channel scale sent to the renderer every Update; loaded from and saved to the
        /// preset.
        /// </summary>
        Vector3 colorScale;

        /// <summary>
        /// Bound by name to the options menu in Start; setting any channel sets NeedReRender, so
        /// the next Update clears the map cache and PostDraw renders the whole view again.
        /// </summary>
        public float RedScale
        {
            get { return colorScale.X / colorFact; }
            set
            {
                colorScale = new Vector3(value * colorFact, colorScale.Y, colorScale.Z);
                NeedReRender = true;
            }
        }

        public float GreenScale
        {
            get { return colorScale.Y / colorFact; }
            set
            {
                colorScale = new Vector3(colorScale.X, value * colorFact, colorScale.Z);
                NeedReRender = true;
            }
        }

        public float BlueScale
        {
            get { return colorScale.Z / colorFact; }
            set
            {
                colorScale = new Vector3(colorScale.X, colorScale.Y, value * colorFact);
                NeedReRender = true;
            }
        }

        /// <summary>
        /// Bound to the Show Details option; a layout update is requested so the dock places the
        /// now shown or hidden text.
        /// </summary>
        public bool ShowDetails
        {
            get { return detailDisplay.Visible; }
            set
            {
                detailDisplay.Visible = value;
                PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
            }
        }

        /// <summary>
        /// Quarter-size target used while NeedReRender is set; PostDraw draws it at scale 4 to fill
        /// the screen. For example, a 960x544 screen gives a 240x136 target.
        /// </summary>
        FractalRenderTarget fullScreenRender;

        PixPixelScene scene;

        Dock mainDock;

        GameMenu pauseMenu;

        TextBlock zoomWarningText;
        /// <summary>
        /// Seconds left before the zoom warning hides; counted down in Update.
        /// </summary>
        float zoomWarningSeconds;

        TextBlock detailDisplay;

        ColorInterface colorInterface;

        /// <summary>
        /// Toggled by the ToggleFullRender input; while true, each frame renders straight to the
        /// screen at full size and Update clears the map cache.
        /// </summary>
        bool renderFullResolution = false;

        public FractalNavigator()
            : base(PixGame.Instance.GetImage("PopupOutline"))
        {
            // Set first because the overlay and ColorInterface reach this state only through
            // Instance; a second navigator would replace it.
            Instance = this;
            UpdateWhenPaused = true;
            DrawScene = true;

            fullScreenRender = new FractalRenderTarget(PixGame.Instance.ScreenWidth / 4, PixGame.Instance.ScreenHeight / 4);

            Map = new FractalMap();
            Map.Center = new Vector2(0.0f, 0.0f);
            Map.Zoom = 5.0f;
            Map.Julia = new Vector2(0.39f, -0.20f);

            scene = new PixelEngine.PixPixelScene();

            mainDock = new Dock();
            // The dock is the popup state's root element; the overlay fills it so it covers the
            // whole screen.
            Element = mainDock;

            MapOverlay overlay = new MapOverlay();
            overlay.Map = Map;
            overlay.HorizontalAlignment = EHorizontalAlignment.Fill;
            overlay.VerticalAlignment = EVerticalAlignment.Fill;
            mainDock.Children.Add(overlay);

            zoomWarningText = new TextBlock("Maximum resolution reached");
            zoomWarningText.HorizontalAlignment = EHorizontalAlignment.Center;
            zoomWarningText.VerticalAlignment = EVerticalAlignment.Center;
            zoomWarningText.TextColor = PixColor.Yellow;
            zoomWarningText.Visible = false;
            mainDock.Children.Add(zoomWarningText);

            detailDisplay = new TextBlock();
            detailDisplay.HorizontalPadding = 20.0f;
            detailDisplay.VerticalPadding = 20.0f;
            detailDisplay.Visible = false;
            mainDock.Children.Add(detailDisplay);

            // Not added to the dock; it appears only as a popup from ShowColors.
            colorInterface = new ColorInterface();
            colorInterface.HorizontalAlignment = EHorizontalAlignment.Center;
            colorInterface.VerticalAlignment = EVerticalAlignment.Center;

            // Create the pause menu

            List<GameMenuItem> pauseMenuItems = new List<GameMenuItem>();

            pauseMenuItems.Add(new GameMenuItem() { Name = "Continue", ExitOnSelect = true });
            pauseMenuItems.Add(new GameMenuItem() { Name = "Help", SelectAction = ShowHelp, ExitOnSelect = false });
            // ShowColors runs after the menu exits, so the color popup opens once the pause menu
            // is gone.
            pauseMenuItems.Add(new GameMenuItem() { Name = "Options", AfterExitAction = ShowColors, ExitOnSelect = true });
            pauseMenuItems.Add(new GameMenuItem() { Name = "Save as new preset", AfterExitAction = SavePreset, ExitOnSelect = true });
            pauseMenuItems.Add(new GameMenuItem()
            {
                Name = "Delete this preset",
                AfterExitAction = DeletePreset,
                ExitOnSelect = false
            });
            pauseMenuItems.Add(new GameMenuItem() { Name = "Exit to main menu", ExitOnSelect = true, SelectAction = Exit });

            // CloseMenu is handed to the menu as its callback; it closes the popup and resumes the
            // game paused by ShowMenu.
            pauseMenu = new GameMenu(pauseMenuItems, CloseMenu);
        }

        public override void Start()
        {
            base.Start();

            // The scene is pushed on every Start; its camera is what UpdateCamera moves.
            PixGame.Instance.PushScene(scene);

            zoomWarningText.Visible = false;

            // Copies the preset's view into the map and its mode into the shared renderer, whose
            // IsJulia would otherwise keep the previous preset's value.
            Map.Center = CurrentPreset.Center;
            Map.Julia = CurrentPreset.JuliaSeed;
            Map.Zoom = CurrentPreset.Zoom;
            colorScale = CurrentPreset.ColorScale;
            FractGame.Instance.Renderer.IsJulia = CurrentPreset.IsJulia;
            Map.ForceTopLevel = true;

            // Make the color interface

            List<OptionsMenuItem> colorItems = new List<OptionsMenuItem>();

            // The items bind to properties by name, so renaming RedScale, GreenScale, BlueScale or
            // ShowDetails breaks them; the list is rebuilt on each Start after the preset's colors
            // are loaded.
            colorItems.Add(new PercentOptionsMenuItem("Red Scale", this, "RedScale") { IsContinuous = true });
            colorItems.Add(new PercentOptionsMenuItem("Green Scale", this, "GreenScale") { IsContinuous = true });
            colorItems.Add(new PercentOptionsMenuItem("Blue Scale", this, "BlueScale") { IsContinuous = true });
            colorItems.Add(new BooleanOptionsMenuItem("Show Details", this, "ShowDetails", "Yes", "No", true));

            colorInterface.Menu.SetMenuItems(colorItems);
            colorInterface.Menu.UpdateBindings();

            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }

        void CloseMenu()
        {
            ClosePopup();
            PixGame.Instance.ResumeGame();
        }

        /// <summary>
        /// Snapshots the current view into a new deletable preset that also becomes CurrentPreset,
        /// so a following delete removes the copy just saved.
        /// </summary>
        void SavePreset()
        {
            CurrentPreset = new FractalPreset();
            CurrentPreset.CanBeDeleted = true;
            CurrentPreset.IsJulia = FractGame.Instance.Renderer.IsJulia;
            CurrentPreset.JuliaSeed = Map.Julia;
            CurrentPreset.Center = Map.Center;
            CurrentPreset.Zoom = Map.Zoom;
            CurrentPreset.ColorScale = colorScale;

            MainMenu.Instance.AddPreset(CurrentPreset);

            ShowPopup("New preset has been saved.",
                new DialogInput() { Text = "Continue", CloseOnInput = true, ButtonName = "Continue" });
        }

        /// <summary>
        /// Presets with CanBeDeleted false only get a notice; otherwise the preset is removed from
        /// the main menu and the dialog's action closes the menu and leaves this state.
        /// </summary>
        void DeletePreset()
        {
            if (!CurrentPreset.CanBeDeleted)
            {
                ShowPopup("The current preset cannot be deleted.",
                new DialogInput() { Text = "Continue", CloseOnInput = true, ButtonName = "Continue" });
            }
            else
            {
                MainMenu.Instance.DeletePreset(CurrentPreset);

                ShowPopup("Preset has been deleted.\nReturning to main menu.",
                    new DialogInput() { Text = "Continue", CloseOnInput = true, ButtonName = "Continue", Action = CloseMenuAndExit });
            }
        }

        void ShowHelp()
        {
            ShowPopup(
@"To move, touch and drag the screen or use the
left thumbstick.

To zoom, pinch the screen or use the right
thumbstick.

To change the Julia Seed (Julia Set only), hold
the square button and move the left thumbstick
or hold the bottom-left corner and drag the screen.",
                new DialogInput() { ButtonName = "ContinueOrBack", Text = "Continue", CloseOnInput = true });
        }

        /// <summary>
        /// The game stays paused while the color popup is open; its Back button closes it and
        /// reopens the pause menu.
        /// </summary>
        void ShowColors()
        {
            PixGame.Instance.PauseGame();
            ShowPopup(colorInterface);
        }

        /// <summary>
        /// Shows the warning for three seconds; calling again restarts the count.
        /// </summary>
        public void ShowZoomWarning()
        {
            zoomWarningText.Visible = true;
            zoomWarningSeconds = 3;

            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }

        /// <summary>
        /// CloseMenu runs first so the popup is closed and the game resumed before the state is
        /// popped.
        /// </summary>
        void CloseMenuAndExit()
        {
            CloseMenu();
            Exit();
        }

        public void Exit()
        {
            Map.ClearCache();
            PixGame.Instance.PopGameState();
        }

        public void ToggleDetails()
        {
            detailDisplay.Visible = !detailDisplay.Visible;
            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }

        /// <summary>
        /// Pauses the game and reselects the first item, Continue, each time the menu opens.
        /// </summary>
        public void ShowMenu()
        {
            PixGame.Instance.PauseGame();
            PixGame.Instance.PlaySound("MenuSelect");
            pauseMenu.SelectIndex(0, false);

            FractalNavigator.Instance.ShowPopup(pauseMenu);
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Copied every frame because the renderer is shared by Map.Render and by both full
            // renders in PostDraw.
            FractGame.Instance.Renderer.ColorScale = colorScale;

            if (PixGameBase.InputManager.WasClicked("ToggleFullRender"))
            {
                renderFullResolution = !renderFullResolution;
            }

            if (detailDisplay.Visible)
            {
                // Rebuilt only while visible; zoom is shown as its reciprocal, so Zoom 5 reads
                // 0.20x and Zoom 0.5 reads 2.00x.
                detailDisplay.Text = "Fractal Type: " +
                    (CurrentPreset.IsJulia ? "Julia (" + Map.Julia.X + ", " + Map.Julia.Y + ")" : "Mandelbrot");
                detailDisplay.Text += "\nCenter: " + Map.Center.X + ", " + Map.Center.Y;
                detailDisplay.Text += "\nZoom Factor: " + (1.0f / Map.Zoom).ToString("0.00") + "x";
            }

            // After ShowZoomWarning sets 3, about 180 frames at 1/60 s pass before the text hides.
            if (zoomWarningSeconds > 0)
            {
                zoomWarningSeconds -= secondsElapsed;
                if (zoomWarningSeconds <= 0)
                {
                    zoomWarningText.Visible = false;
                }
            }

            UpdateCamera();

            // A pending re-render or full-resolution mode discards the cached map content instead
            // of updating it, since PostDraw won't draw from the map that frame.
            if (NeedReRender || renderFullResolution)
            {
                Map.ClearCache();
            }
            else
            {
                Map.Update();
            }
        }

        /// <summary>
        /// Offsets the scene camera by half the screen so the map center sits mid-screen; if the
        /// center maps to (1000, 600) on a 960x544 screen, the camera becomes (520, 328).
        /// </summary>
        public void UpdateCamera()
        {
            Vector2 center = Map.FractalToScreen(Map.Center);

            scene.CameraX = center.X - PixGame.Instance.ScreenWidth / 2;
            scene.CameraY = center.Y - PixGame.Instance.ScreenHeight / 2;
        }

        public override void PostDraw()
        {
            base.PostDraw();
            
            // Rendering into the map or the quarter target happens before the screen is cleared,
            // because Render switches frame buffers and restores the screen afterward.
            if (!renderFullResolution)
            {
                if (NeedReRender)
                {
                    // The ratio is the screen size over its shorter side, so the shorter axis
                    // spans exactly Zoom fractal units. On 960x544 it is about (1.76, 1); with
                    // Zoom 5 and center (0, 0), the view starts at (-4.41, -2.5) with size (8.82,
                    // 5).
                    Vector2 ratio = new Vector2(PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);
                    ratio /= Math.Min(PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);

                    Vector2 startPosition = Map.Center - ratio / 2 * Map.Zoom;
                    Vector2 size = ratio * Map.Zoom;

                    FractGame.Instance.Renderer.Render(
                        fullScreenRender,
                        Map.Julia,
                        startPosition,
                        size);

                    Map.ForceTopLevel = true;
                }
                else
                {
                    Map.Render(FractGame.Instance.Renderer);
                }
            }

            PixGame.Instance.GameHost.ClearScreen(PixColor.Black);

            FractGame.Instance.GameHost.BeginDrawImages(true);

            if (renderFullResolution)
            {
                Vector2 ratio = new Vector2(PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);
                ratio /= Math.Min(PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);

                Vector2 startPosition = Map.Center - ratio / 2 * Map.Zoom;
                Vector2 size = ratio * Map.Zoom;

                // A null target makes Render draw straight to the screen at full size, using the
                // same view rectangle as the quarter render.
                FractGame.Instance.Renderer.Render(
                    null,
                    Map.Julia,
                    startPosition,
                    size);

                Map.ForceTopLevel = true;
            }
            else
            {
                if (NeedReRender)
                {
                    // Scale 4 undoes the quarter size of the target so it fills the screen.
                    fullScreenRender.DrawAbsolute(0, 0, 0.5f, PixColor.White, 4.0f);
                }
                else
                {
                    Map.Draw();
                }
            }

            // Cleared after drawing, so both Update and PostDraw of this frame saw the flag and
            // later frames use the map again.
            NeedReRender = false;

            PixGame.Instance.GameHost.EndDrawImages();
        }
    }
}
