/*
 * Drives the main menu through Game.Start and Game.Run and checks the printed state, screen,
 * sound, draw, open and store lines. Each press is followed by an empty line, a frame with nothing
 * held, because ReadFrame counts a button in ButtonsDown only when the frame before lacked it.
 * Words that are not GamePadButtons names, such as ShowAbout or Facebook, arrive as named taps.
 */
using System.Linq;
using Xunit;

namespace Fract.Tests
{
	public class MainMenuTests
	{
		[Fact]
		public void StartShowsLogoThenMainMenuWithEveryPresetRendered()
		{
			string[] lines = Game.Start("*400\n").Split('\n');

			Assert.Equal(new[] { "state BrarafenLogo", "state MainMenu" }, lines.Where(line => line.StartsWith("state")));
			Assert.Contains("screen About | More Apps", lines);
			// One 240x136 thumbnail per preset, eight in all. The first has centre (-0.5, 0) and
			// height 2.5, so its width is 2.5 × 240 / 136 = 4.4117646, its X start -0.5 -
			// 2.2058823 = -2.7058823 and its Y start 0 - 2.5 / 2 = -1.25.
			Assert.Equal(8, lines.Count(line => line.StartsWith("draw 240x136 ")));
			Assert.Contains("draw 240x136 IsJulia=0 JuliaSeed=(0, 0) StartPostion=(-2.7058823, -1.25) Size=(4.4117646, 2.5) ColorScale=(4, 5, 6)", lines);
			// 359 frames leave the logo on screen, while the 400 above reach the menu.
			Assert.DoesNotContain("state MainMenu", Game.Start("*359\n"));
		}

		[Fact]
		public void LeftAndRightBrowseThePresetsAndStopAtTheEnds()
		{
			// From the first of the eight presets Left moves nowhere, seven Rights reach the last,
			// two more stop at the end and the final Left steps back once: eight Swipe sounds in
			// all.
			string output = Game.Run("Left\n\n" + string.Concat(Enumerable.Repeat("Right\n\n", 9)) + "Left\n\nCross\n\nTriangle\n\n");

			Assert.Equal(8, output.Split('\n').Count(line => line == "sound Swipe"));
			Assert.Contains("sound MenuSelect\nstate FractalNavigator", output);
			Assert.Contains("Fractal Type: Julia (-0.7377768, 0.289578)", output);
		}

		[Fact]
		public void TapOpensTheSelectedPresetInTheNavigator()
		{
			string output = Game.Run("Right\n\nRight\n\ntouch=480,300\n\nTriangle\n\n").After("sound MenuSelect");

			Assert.StartsWith("sound MenuSelect\nstate FractalNavigator\n", output);
			Assert.StartsWith("draw 128x128 IsJulia=1 JuliaSeed=(-0.7957958, 0.1836345) ", output.After("draw"));
			Assert.Contains("ColorScale=(2.951587, 1.624569, 10)", output.After("draw"));
			Assert.Contains("screen Fractal Type: Julia (-0.7957958, 0.1836345) / Center: -0.02580571, -0.2844571 / Zoom Factor: 2.67x", output);
		}

		[Fact]
		public void AboutShowsTheDialogAndOpensTheLinks()
		{
			string output = Game.Run("ShowAbout\n\nTriangle\n\nFacebook\nTwitter\nCircle\n\n");

			Assert.Contains("screen About | More Apps | Fractopia v1.0 - An Example Studio App / Copyright 2013 Sam Sample / ", output);
			Assert.Contains(" | Facebook:  ExampleStudio | Twitter:  @ExampleStudio | [Visit Website] | [Close]\nwebsite\n"
				+ "open http://facebook.com/examplestudio\nopen http://twitter.com/ExampleStudio\nscreen About | More Apps\n", output);
		}

		[Fact]
		public void AboutDialogHoldsTheInputWhileOpen()
		{
			string output = Game.Run("Triangle\n\nCross\n\nSquare\n\nShowMoreGames\n");

			Assert.DoesNotContain("state FractalNavigator", output);
			Assert.DoesNotContain("store", output);
		}

		[Fact]
		public void MoreAppsOpensTheStore()
		{
			Assert.EndsWith("sound MenuSelect\nstore\n", Game.Run("Square\n\n"));
		}
	}
}
