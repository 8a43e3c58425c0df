/*
 * Shows an about popup with a text block and two logo buttons in a left-aligned stack, plus dialog
 * inputs below it. The website input and the reaction to logo-button clicks both depend on
 * AppStore.CanOpenURLs. HandleInput lets the base dialog process its own inputs first, then checks
 * the logo buttons by name.
 */
using System;
using PixelEngine;

namespace Fract
{
	public class AboutDialog : PixelEngine.InputDialog
	{
		public AboutDialog() : base(PixGame.Instance.GetImage("PopupOutline"))
		{
			VerticalStack stack = new VerticalStack();
			stack.HorizontalAlignment = EHorizontalAlignment.Left;
			stack.VerticalAlignment = EVerticalAlignment.Top;

			stack.Children.Add(new TextBlock("Fractopia v1.0 - An Example Studio App\nCopyright 2013 Sam Sample\n\nVisit us on the web at examplestudio.example\n"));
			stack.Children.Add(new LogoTouchButton("Facebook", "LogoFacebook", "Facebook:  ExampleStudio") { VerticalPadding = 5 });
			stack.Children.Add(new LogoTouchButton("Twitter", "LogoTwitter", "Twitter:  @ExampleStudio") { VerticalPadding = 5 });

			SetContents(stack);
			// The website input is added only when URLs can be opened, but Close is always added
			// and closes the dialog.
			if (AppStore.CanOpenURLs)
				AddInput(new DialogInput() { Text = "Visit Website", ButtonName = "VisitWebsite", Action = PixGame.Instance.ShowWebsite, CloseOnInput = false });
			AddInput(new DialogInput() { Text = "Close", ButtonName = "MenuBack", CloseOnInput = true });
		}

		public override void HandleInput(PixInputManager inputManager)
		{
			base.HandleInput(inputManager);

			if (AppStore.CanOpenURLs)
			{
				// These names must match the first constructor arguments of the logo buttons. When
				// URLs cannot be opened, clicks on those buttons do nothing.
				if (inputManager.WasClicked("Facebook"))
					PixGame.Instance.OpenUrl("http://facebook.com/examplestudio");
				else if (inputManager.WasClicked("Twitter"))
					PixGame.Instance.OpenUrl("http://twitter.com/ExampleStudio");
			}
		}
	}
}
