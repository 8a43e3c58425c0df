/*
 * Opens the pause menu on a preset and picks its items with Choose, checking the screen, sound and
 * draw lines and the save file. Game.Run deletes the save before it starts. The tests that call
 * Game.Start with true restart on the file their first run wrote, so they see what saving or
 * deleting left in it.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Fract.Tests
{
	/// <summary>
	/// Opens the first preset (built-in, Mandelbrot) or the last one (deletable), then the pause menu.
	/// </summary>
	public class PauseMenuTests
	{
		const string Menu = "Cross\n\nStart\n\n";
		/// <summary>
		/// Seven Rights move from the first of the eight presets to the last.
		/// </summary>
		const string MenuOnLastPreset = "Right\n\nRight\n\nRight\n\nRight\n\nRight\n\nRight\n\nRight\n\n" + Menu;
		const string Items = "Continue | Help | Options | Save as new preset | Delete this preset | Exit to main menu";

		static string Choose(int item)
		{
			// Each Down moves the marker one item and Cross picks it, so item counts from 0 in the
			// order of Items.
			return string.Concat(Enumerable.Repeat("Down\n\n", item)) + "Cross\n\n";
		}

		[Fact]
		public void MenuOpensPausedAndContinueResumes()
		{
			string output = Game.Run(Menu + Choose(0) + "Triangle\n\nleft=1,0\n\n").WithoutDraws();
			Assert.Contains("sound MenuSelect\nscreen >" + Items + "\nsound MenuSelect\nscreen\n", output);
			Assert.Contains("Center: -0.47494474, 0 /", output);

			// A finger held for 70 frames at (30, 520), near the bottom-left corner of the 960x544
			// screen, is expected to open the same menu.
			Assert.EndsWith("screen >" + Items, Game.Run("Cross\n\ntouch=30,520 *70\n").Lines("screen").Last());
		}

		[Fact]
		public void HelpShowsTheTextAndReturnsToTheMenu()
		{
			string[] screens = Game.Run(Menu + Choose(1) + "Circle\n\n").Lines("screen");
			Assert.StartsWith("screen To move, touch and drag the screen or use the / left thumbstick.", screens[screens.Length - 2]);
			Assert.EndsWith(" | [Continue]", screens[screens.Length - 2]);
			Assert.Equal("screen Continue | >Help | Options | Save as new preset | Delete this preset | Exit to main menu", screens.Last());
		}

		[Fact]
		public void OptionsChangeTheColoursAndDetailsAtOnce()
		{
			// Right held for three frames is expected to raise Red from 40% to 43%, one step a
			// frame. The percentage is ColorScale × 10, and the 4.1 thumbnail shows that each step
			// is rendered at once.
			string output = Game.Run(Menu + Choose(2) + "Right *3\n\nDown\n\nDown\n\nDown\n\nRight\n\nCircle\n\n");
			string[] screens = output.Lines("screen");

			Assert.Contains("screen Red Scale: 40% | Green Scale: 50% | Blue Scale: 60% | Show Details: No | Back", screens);
			Assert.Contains("draw 240x136 IsJulia=0 JuliaSeed=(0, 0) StartPostion=(-2.7058823, -1.25) Size=(4.4117646, 2.5) ColorScale=(4.1, 5, 6)", output);
			Assert.Contains("screen Fractal Type: Mandelbrot / Center: -0.5, 0 / Zoom Factor: 0.40x | Red Scale: 43% | Green Scale: 50% | Blue Scale: 60% | Show Details: Yes | Back", screens);
			Assert.StartsWith("sound MenuBack\nsound MenuSelect\n", output.WithoutDraws().After("sound MenuBack"));
			Assert.Equal("screen Fractal Type: Mandelbrot / Center: -0.5, 0 / Zoom Factor: 0.40x | >" + Items, screens.Last());
		}

		[Fact]
		public void SaveAddsTheViewAsADeletablePresetAndTheNextStartLoadsIt()
		{
			string output = Game.Run("Cross\n\nleft=1,0\n\nStart\n\n" + Choose(3) + "Cross\n\n").WithoutDraws();
			Assert.Contains("screen New preset has been saved. | [Continue]\nscreen\n", output);
			Assert.Contains("<CanBeDeleted>true</CanBeDeleted>", File.ReadAllText(Game.SavePath));

			string[] thumbnails = Game.Start("*361\n", true).Lines("draw 240x136");
			Assert.Equal(9, thumbnails.Length);
			// The panned centre -0.47494474 less half the width, 2.2058823, gives the saved
			// preset's start of -2.6808271.
			Assert.Contains("StartPostion=(-2.6808271, -1.25) Size=(4.4117646, 2.5) ColorScale=(4, 5, 6)", thumbnails.Last());
		}

		[Fact]
		public void ABuiltInPresetCannotBeDeleted()
		{
			string[] screens = Game.Run(Menu + Choose(4) + "Cross\n\n").Lines("screen");
			Assert.Equal("screen The current preset cannot be deleted. | [Continue]", screens[screens.Length - 2]);
			Assert.Equal("screen Continue | Help | Options | Save as new preset | >Delete this preset | Exit to main menu", screens.Last());
			// Run removed the save before starting, so the refused delete is expected to leave no
			// file behind.
			Assert.False(File.Exists(Game.SavePath));
		}

		[Fact]
		public void DeleteRemovesADeletablePresetAndReturnsToTheFirst()
		{
			string output = Game.Run(MenuOnLastPreset + Choose(4) + "Cross\n\nCross\n\nTriangle\n\n").WithoutDraws();
			Assert.Contains("screen Preset has been deleted. / Returning to main menu. | [Continue]\nstate MainMenu\nscreen About | More Apps\n", output);
			Assert.EndsWith("Fractal Type: Mandelbrot / Center: -0.5, 0 / Zoom Factor: 0.40x", output.Lines("screen").Last());

			string[] thumbnails = Game.Start("*361\n", true).Lines("draw 240x136");
			// The restart loads the save the delete wrote: seven of the eight presets remain, and
			// the deleted preset's colour scale is gone.
			Assert.Equal(7, thumbnails.Length);
			Assert.DoesNotContain(thumbnails, line => line.Contains("ColorScale=(1.693411, 1.217417, 7.939198)"));
		}

		[Fact]
		public void ExitReturnsToTheMainMenu()
		{
			Assert.EndsWith("sound MenuSelect\nstate MainMenu\nscreen About | More Apps\n", Game.Run(Menu + Choose(5)));
		}

		[Fact]
		public void AnUnreadableSaveFallsBackToTheBuiltInPresets()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Game.SavePath));
			File.WriteAllText(Game.SavePath, "not a list of presets");

			// A file that cannot be read as presets leaves the game on the eight built-in ones,
			// the first starting at -2.7058823 as on a fresh start.
			string[] thumbnails = Game.Start("*361\n", true).Lines("draw 240x136");
			Assert.Equal(8, thumbnails.Length);
			Assert.Contains("StartPostion=(-2.7058823, -1.25)", thumbnails[0]);
		}
	}
}
