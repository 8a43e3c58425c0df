/*
 * Builds a touch button that shows an image followed by text in a horizontal stack. It highlights
 * itself while pressed only when the app can open URLs.
 */
using PixelEngine;

namespace Fract
{
	public class LogoTouchButton : TouchButton
	{
		public LogoTouchButton(string name, string imageName, string text) : base(name)
		{
			HorizontalAlignment = EHorizontalAlignment.Center;

			HorizontalStack stack = new HorizontalStack();
			stack.Children.Add(new ImageElement(imageName));
			stack.Children.Add(new TextBlock(text) { VerticalAlignment = EVerticalAlignment.Top, HorizontalPadding = PixGame.PixelScale * 5 });

			Child = stack;
		}

		protected override void PressedChanged()
		{
			base.PressedChanged();

			// While pressed the background is half-transparent white, and otherwise it is
			// transparent.
			if(AppStore.CanOpenURLs)
					BackgroundColor = Pressed ? new PixColor(1.0f, 1.0f, 1.0f, 0.5f) : PixColor.Transparent;
		}
	}
}
