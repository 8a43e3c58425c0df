/*
 * Shows one fractal preset as a 240×136 image inside an outline that turns yellow while the item
 * is selected. The image stays empty until Render is called, and the main menu does this from
 * PostDraw for each item whose Rendered flag is still false. Render maps the preset's center and
 * zoom onto a rectangle in the fractal plane and has the shared renderer draw it. A tap calls the
 * action passed in, and StartNavigator gives the preset to the navigator and pushes its game
 * state.
 */
using System;
using PixelEngine;
using PixelEngine.Utility;
using PixelEngine.Touch;
using Sce.PlayStation.Core;

namespace Fract
{
	public class FractalPresetDisplay : Dock, IFlipListItem
	{
		public const int FractalWidth = 240;
		public const int FractalHeight = 136;

		public bool IsSelected { get; set; }
		public bool Rendered { get; private set; }

		NinePatch outline;
		FractalPreset preset;
		FractalRenderTarget renderTarget;
		ImageElement fractalImage;
		Action<FractalPresetDisplay> tapAction;

		public FractalPresetDisplay(FractalPreset preset, Action<FractalPresetDisplay> tapAction)
		{
			this.preset = preset;
			this.tapAction = tapAction;

			HorizontalAlignment = EHorizontalAlignment.Left;
			VerticalAlignment = EVerticalAlignment.Top;

			UIElementWrapper elementWrapper = new UIElementWrapper();
			elementWrapper.HorizontalAlignment = EHorizontalAlignment.Left;
			elementWrapper.VerticalAlignment = EVerticalAlignment.Top;
			elementWrapper.HorizontalPadding = 4;
			elementWrapper.VerticalPadding = 4;
			Children.Add(elementWrapper);

			fractalImage = new ImageElement();
			fractalImage.Width = FractalWidth;
			fractalImage.Height = FractalHeight;
			elementWrapper.Child = fractalImage;

			outline = new NinePatch(PixGame.Instance.GetImage("PresetOutline"));
			outline.HorizontalAlignment = EHorizontalAlignment.Center;
			outline.VerticalAlignment = EVerticalAlignment.Middle;
			Children.Add(outline);
		}

		protected override void DrawContents()
		{
			// The color is set on every draw, right before the children are drawn, so changes to
			// IsSelected show up on the next frame.
			outline.Color = IsSelected ? PixColor.Yellow : PixColor.White;

			base.DrawContents();
		}

		public void Render()
		{
			// A new render target is made on each call, so callers use Rendered to avoid drawing
			// the same preset twice.
			renderTarget = new FractalRenderTarget(FractalWidth, FractalHeight);

			// The short side of the image spans one unit times Zoom. For 240×136, screenArea is
			// (1.765, 1); with Zoom 2 and Center (0,0), the start is (-1.765, -1) and the area is
			// (3.53, 2).
			var screenArea = new Microsoft.Xna.Framework.Vector2(FractalWidth, FractalHeight);
			screenArea /= Math.Min(FractalWidth, FractalHeight);
			var startPosition = preset.Center - screenArea / 2 * preset.Zoom;
			var area = screenArea * preset.Zoom;

			// The renderer is shared, so its color scale and Julia flag must be overwritten for
			// this preset before each Render call.
			FractGame.Instance.Renderer.ColorScale = preset.ColorScale;
			FractGame.Instance.Renderer.IsJulia = preset.IsJulia;
			FractGame.Instance.Renderer.Render(renderTarget, preset.JuliaSeed, startPosition, area);

			fractalImage.Image = new PixImage(renderTarget.RenderTarget);
			Rendered = true;
		}

		public override bool HandleGesture(PixGesture gesture)
		{
			// Taps are consumed here, and every other gesture goes to the base Dock.
			if (gesture.GestureType == EPixGestureType.Tapped)
			{
				tapAction(this);
				return true;
			}
			else
				return base.HandleGesture(gesture);
		}

		public void StartNavigator()
		{
			// The preset has to be assigned before the state is pushed so the navigator finds it.
			FractalNavigator.Instance.CurrentPreset = preset;
			PixGame.Instance.PlaySound("MenuSelect");
			PixGame.Instance.PushGameState("FractalNavigator", false);
		}
	}
}
