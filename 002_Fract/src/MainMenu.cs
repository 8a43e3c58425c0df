/*
 * Runs the main menu state. It builds a dock holding a tinted background, the logo, a flip list
 * with one display per entry in FractalPreset.Presets, About and More Apps buttons, and a black
 * overlay that fades out. The static Instance lets other code call AddPreset and DeletePreset.
 * Those methods change the preset list and the flip list in step and then save. Update runs the
 * fade, the hue cycle and button polling, and PostDraw renders any display that is not yet
 * rendered.
 */
using System;
using PixelEngine;
using PixelEngine.Touch;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;

namespace Fract
{
	public class MainMenu : PixelEngine.PopupGameState
	{
		/// <summary>
		/// This always refers to the most recently constructed MainMenu.
		/// </summary>
		public static MainMenu Instance { get; private set; }

		private Dock mainDock;
		private FlipList presetFlipList;
		private ImageElement backgroundImage;
		private UIElement fadeOverlay;
		private float fadeAlpha = 1;

		public MainMenu() : base(PixGame.Instance.GetImage("PopupOutline"))
		{
			Instance = this;

			mainDock = new Dock();

			Element = mainDock;

			PixImage backgroundTexture = PixGame.Instance.GetImage("BackgroundGradient");
			backgroundTexture.Texture.SetFilter(TextureFilterMode.Linear);
			backgroundImage = new ImageElement(backgroundTexture);
			// The scale makes the texture's width cover the larger screen side. For example, a
			// 960×544 screen with a 256-wide texture gives a scale of 3.75.
			backgroundImage.Scale = (float)Math.Max(PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight) / backgroundTexture.Width;
			mainDock.Children.Add(backgroundImage);

			VerticalStack mainStack = new VerticalStack();
			mainStack.HorizontalAlignment = EHorizontalAlignment.Center;
			mainStack.VerticalAlignment = EVerticalAlignment.Middle;
			mainDock.Children.Add(mainStack);

			ImageElement logo = new ImageElement("Logo");
			logo.HorizontalPadding = 20;
			logo.VerticalPadding = 20;
			mainStack.Children.Add(logo);

			UIElementWrapper presetWrapper = new UIElementWrapper();
			presetWrapper.VerticalAlignment = EVerticalAlignment.Middle;
			presetWrapper.HorizontalAlignment = EHorizontalAlignment.Center;
			mainStack.Children.Add(presetWrapper);

			presetFlipList = new FlipList(260);
			presetFlipList.SwipeSound = "Swipe";
			// This leaves 10 pixels above the 136-pixel preset height.
			presetFlipList.Height = FractalPresetDisplay.FractalHeight + 10;
			presetFlipList.HorizontalAlignment = EHorizontalAlignment.Center;
			presetFlipList.VerticalAlignment = EVerticalAlignment.Top;
			presetWrapper.Child = presetFlipList;

			foreach (FractalPreset preset in FractalPreset.Presets)
				presetFlipList.Children.Add(new FractalPresetDisplay(preset, PresetSelected));

			VerticalStack buttonStack = new VerticalStack();
			buttonStack.HorizontalAlignment = EHorizontalAlignment.Right;
			buttonStack.HorizontalPadding = 20;
			buttonStack.VerticalPadding = 20;
			mainDock.Children.Add(buttonStack);

			buttonStack.Children.Add(new DialogButton("ShowAbout", "About") { HorizontalAlignment = EHorizontalAlignment.Center });
			buttonStack.Children.Add(new DialogButton("ShowMoreGames", "More Apps") { HorizontalAlignment = EHorizontalAlignment.Center });

			// Because fadeAlpha starts at 1, the menu opens fully black and fades in from there.
			fadeOverlay = new UIElement();
			fadeOverlay.HorizontalAlignment = EHorizontalAlignment.Center;
			fadeOverlay.VerticalAlignment = EVerticalAlignment.Middle;
			fadeOverlay.BackgroundColor = PixColor.Black;
			mainDock.Children.Add(fadeOverlay);
		}

		public void AddPreset(FractalPreset preset)
		{
			// FractalPreset.Presets and the flip list children must stay index-aligned, because
			// DeletePreset removes the same index from both and Update casts the child at
			// SelectedIndex.
			FractalPreset.Presets.Add(preset);

			presetFlipList.Children.Add(new FractalPresetDisplay(preset, PresetSelected));

			SavePresets();
		}

		public void DeletePreset(FractalPreset preset)
		{
			// The preset must be in the list, since IndexOf gives -1 otherwise and RemoveAt(-1)
			// throws. After removal, the selection and scroll go back to the first item.
			int presetIndex = FractalPreset.Presets.IndexOf(preset);

			FractalPreset.Presets.RemoveAt(presetIndex);
			presetFlipList.Children.RemoveAt(presetIndex);
			presetFlipList.SetSelectedIndex(0);
			presetFlipList.SetOffset(0);
			presetFlipList.SetDesiredOffset(0);

			SavePresets();
		}

		public void SavePresets()
		{
			// Any exception from writing is swallowed, so the in-memory list stays changed even if
			// saving fails.
			try
			{
				PixGame.Instance.WriteSaveData("Presets", FractalPreset.Presets);
			}
			catch {}
		}

		/// <summary>
		/// Each display is given this method as its tap action.
		/// </summary>
		private void PresetSelected(FractalPresetDisplay presetDisplay)
		{
			presetDisplay.StartNavigator();
		}

		private void ShowAbout()
		{
			AboutDialog dialog = new AboutDialog();
			dialog.CloseAction = ClosePopup;
			ShowPopup(dialog);
		}

		public override void Update(float secondsElapsed)
		{
			base.Update(secondsElapsed);

			if (fadeOverlay.Visible)
			{
				// At 2 per second, alpha falls from 1 to below 0 after just over half a second.
				// The overlay is then hidden and this block stops running.
				fadeAlpha -= secondsElapsed * 2;
				if (fadeAlpha < 0)
					fadeOverlay.Visible = false;
				else
					fadeOverlay.BackgroundColor = new PixColor(0, 0, 0, fadeAlpha);
			}

			// The hue is |sin(t/175)|·360 + 220, wrapped to 360. At t=0 it is 220, and it sweeps
			// the whole hue circle and back about every 550 seconds (175π).
			backgroundImage.Color = PixColor.FromHSV(((float)Math.Abs(Math.Sin(PixGame.Instance.TotalSecondsElapsed / 175f)) * 360 + 220) % 360, 1, 1);

			// The cast assumes that every flip-list child is a FractalPresetDisplay.
			if (PixGameBase.InputManager.WasClicked("MenuSelect"))
				(presetFlipList.Children[presetFlipList.SelectedIndex] as FractalPresetDisplay).StartNavigator();
			if (PixGameBase.InputManager.WasClicked("ShowAbout"))
			{
				PixGame.Instance.PlaySound("MenuSelect");
				ShowAbout();
			}
			if (PixGameBase.InputManager.WasClicked("ShowMoreGames"))
			{
				PixGame.Instance.PlaySound("MenuSelect");
				PixGame.Instance.ShowCompanyInStore();
			}
		}

		public override void PostDraw()
		{
			base.PostDraw();

			// Each display renders only once, and displays added by AddPreset get rendered after
			// the next draw.
			foreach (FractalPresetDisplay presetDisplay in presetFlipList.Children)
				if (!presetDisplay.Rendered)
					presetDisplay.Render();
		}
	}
}
