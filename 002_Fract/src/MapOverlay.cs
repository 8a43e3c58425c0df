/*
 * Turns controller axes, buttons and touch gestures into changes of the navigator's map: its zoom,
 * center and Julia seed. HandleInput runs each frame and zooms with one stick. It then either
 * moves with the other stick, at a speed that grows with zoom, or shifts the seed while the modify
 * button is held, and finally clamps zoom. HandleGesture drags the center and zooms on taps and
 * pinches around the touch point. It also uses the bottom-left corner for opening the menu and for
 * seed changes.
 */
using System;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace Fract
{
    public class MapOverlay : UIElement
    {
        /// <summary>
        /// Lower limit on Zoom, which is the view's size, so smaller values mean a closer view;
        /// reaching it shows the zoom warning.
        /// </summary>
        float minZoom = 0.00004f;
        /// <summary>
        /// Radius in pixels around the bottom-left screen corner, used for the menu hold and the
        /// seed pinch.
        /// </summary>
        float cornerDist = 100;

        public FractalMap Map { get; set; }

        /// <summary>
        /// Keeps the fractal point under screenCenter fixed: it reads that point, changes zoom and
        /// moves the camera, reads it again, then shifts the center back by the drift.
        /// </summary>
        void ZoomAboutCenter(Vector2 screenCenter, float newZoom)
        {
            // Scale about mouse position

            Vector2 oldPos = FractalNavigator.Instance.Map.ScreenToFractal(screenCenter +
                new Vector2(PixGame.Instance.CameraX, PixGame.Instance.CameraY));

            FractalNavigator.Instance.Map.Zoom = newZoom;
            FractalNavigator.Instance.UpdateCamera();

            Vector2 newPos = FractalNavigator.Instance.Map.ScreenToFractal(screenCenter +
                new Vector2(PixGame.Instance.CameraX, PixGame.Instance.CameraY));

            FractalNavigator.Instance.Map.Center -= newPos - oldPos;
        }

        public override void HandleInput(PixInputManager inputManager)
        {
            base.HandleInput(inputManager);

            if (inputManager.WasClicked("ToggleDetails"))
            {
                FractalNavigator.Instance.ToggleDetails();
            }

            // Returns so no zoom or movement is applied on the frame the menu opens.
            if (inputManager.WasClicked("ShowMenu"))
            {
                FractalNavigator.Instance.ShowMenu();
                return;
            }

            // Zoom
            float zoomValue = -PixGameBase.InputManager.GetAxis("LookUpDown") * 0.01f;
            // Zooming in divides and zooming out multiplies by 1 plus the amount, so opposite
            // inputs cancel. A full axis value of -1 gives 0.01, making Zoom 1% larger per frame.
            if (zoomValue < 0)
            {
                // Zoom in
                Map.Zoom /= 1.0f + -zoomValue;
            }
            else if (zoomValue > 0)
            {
                // Zoom Out
                Map.Zoom *= 1.0f + zoomValue;
            }

            // Our distance formula: Distance = 0.02 * log(Zoom + 1)

            float dist = 0.02f * (float)Math.Log(Map.Zoom + 1);

            // Move speed follows 0.02 * ln(Zoom + 1): at Zoom 5 a full stick moves about 0.036
            // units per frame, and at Zoom 0.001 about 0.00002.
            Vector2 moveDelta = Vector2.Zero;

            Vector2 seedDelta = Vector2.Zero;

            // While the seed is modified the map doesn't move; the horizontal axis is negated here
            // and the vertical one for movement.
            if (FractalNavigator.Instance.CurrentPreset.IsJulia && PixGameBase.InputManager.IsDown("ModifySeed"))
            {
                seedDelta = new Vector2(
                    -PixGameBase.InputManager.GetAxis("MoveLeftRight"),
                    PixGameBase.InputManager.GetAxis("MoveUpDown"))
                    * 0.0007f;
                Map.Julia += seedDelta;
            }
            else
            {
                // Map movement
                moveDelta = new Vector2(
                    PixGameBase.InputManager.GetAxis("MoveLeftRight"),
                    -PixGameBase.InputManager.GetAxis("MoveUpDown"))
                    * dist;
                Map.Center += moveDelta;
            }

            // Only seed changes force a full re-render; moves and zooms are left to the map's own
            // update.
            if (seedDelta.Length() != 0.0f)
            {
                FractalNavigator.Instance.NeedReRender = true;
            }

            // Handle min zoom
            if (Map.Zoom < minZoom)
            {
                // Clamping runs after every change this frame; only the lower limit shows the
                // warning, and it shows again each frame the limit is held.
                Map.Zoom = minZoom;
                FractalNavigator.Instance.ShowZoomWarning();
            }
            else if (Map.Zoom > FractalMap.MaxZoom)
            {
                Map.Zoom = FractalMap.MaxZoom;
            }
        }

        public override bool HandleGesture(PixGesture gesture)
        {
            switch (gesture.GestureType)
            {
                case EPixGestureType.Dragged:
                    // The drag delta is converted to fractal units and subtracted, so the view
                    // follows the finger.
                    FractalNavigator.Instance.Map.Center -=
                        FractalNavigator.Instance.Map.ScreenToFractal(gesture.Delta);
                    break;


                // Each tap shrinks Zoom to three quarters about the tapped point, e.g. 5 becomes
                // 3.75.
                case EPixGestureType.Tapped:
                    // Zoom in on tap

                    ZoomAboutCenter(gesture.Position, FractalNavigator.Instance.Map.Zoom * 0.75f);


                    break;

                case EPixGestureType.Held:
                    // Only a hold within cornerDist of the bottom-left corner opens the menu.
                    if (Vector2.Distance(gesture.Position, new Vector2(0, PixGame.Instance.ScreenHeight)) <= cornerDist)
                    {
                        FractalNavigator.Instance.ShowMenu();
                    }
                    break;

                case EPixGestureType.SecondPinch:
                    // Zoom about middle

                    Vector2 thisPos = gesture.Position;
                    // Each finger's previous position is rebuilt by subtracting its delta.
                    Vector2 lastPos = gesture.Position - gesture.Delta;

                    Vector2 thisPos2 = gesture.Position2;
                    Vector2 lastPos2 = gesture.Position2 - gesture.Delta2;

                    // For Julia presets, with the first finger in the corner, the second finger's
                    // movement shifts the seed instead of zooming, and the cache is cleared.
                    if (FractalNavigator.Instance.CurrentPreset.IsJulia && Vector2.Distance(thisPos, new Vector2(0, PixGame.Instance.ScreenHeight)) < cornerDist)
                    {
                        FractalNavigator.Instance.Map.Julia += gesture.Delta2 * 0.001f;
                        FractalNavigator.Instance.Map.ClearCache();
                        FractalNavigator.Instance.NeedReRender = true;
                        break;
                    }

                    // New finger spread over old spread: spreading from 100 to 125 pixels gives
                    // 1.25, so Zoom is divided by 1.25 about the midpoint of the fingers.
                    float distRatio = (thisPos - thisPos2).Length() / (lastPos - lastPos2).Length();
                    Vector2 screenCenter = (thisPos + thisPos2) / 2;

                    ZoomAboutCenter(screenCenter, FractalNavigator.Instance.Map.Zoom / distRatio);

                    break;

            }

            return base.HandleGesture(gesture);
        }
    }
}
