/*
 * Opens a preset in the navigator and checks the centre, zoom, seed and warning on the screen
 * lines and the uniforms on the draw lines. The screen is 544 pixels high, so at the first
 * preset's height of 2.5 one pixel spans 2.5 / 544 = 0.0045956.
 */
using System.Linq;
using Xunit;

namespace Fract.Tests
{
	/// <summary>
	/// Opens the first preset (Mandelbrot, centre (-0.5, 0), zoom 2.5) or, after Right, the second
	/// (Julia, centre (0, 0), zoom 2), with the details shown.
	/// </summary>
	public class NavigatorTests
	{
		const string Mandelbrot = "Cross\n\nTriangle\n\n";
		const string Julia = "Right\n\nCross\n\nTriangle\n\n";

		[Fact]
		public void StickAndDragPan()
		{
			Assert.Contains("Center: -0.47494474, -0.025055258 /", Game.Run(Mandelbrot + "left=1,1\n\n"));
			// A drag of 50 and 20 pixels moves the centre the other way by 50 × 0.0045956 =
			// 0.2297794 and 20 × 0.0045956 = 0.0919118.
			Assert.Contains("Center: -0.7297794, -0.09191177 /", Game.Run(Mandelbrot + "touch=100,100\ntouch=150,120\n\n"));
		}

		[Fact]
		public void StickTapAndPinchZoom()
		{
			// The tap keeps the point under the finger, (-2.706, -1.25), under it.
			string[] screens = Game.Run(Mandelbrot + "touch=0,0\n\nright=0,1 *70\n\nright=0,-1 *70\n\n").Lines("screen");
			// The tap cuts the height from 2.5 to 1.875, shown as 1 / 1.875 = 0.53x. Keeping
			// (-2.706, -1.25) at pixel (0, 0) puts the centre 480 and 272 pixels of 1.875 / 544
			// away, at (-1.0515, -0.3125).
			Assert.Equal("screen Fractal Type: Mandelbrot / Center: -1.0514705, -0.31249994 / Zoom Factor: 0.53x", screens[3]);
			Assert.Contains("screen Fractal Type: Mandelbrot / Center: -1.0514705, -0.31249994 / Zoom Factor: 1.07x", screens);
			Assert.EndsWith("Zoom Factor: 0.53x", screens.Last());

			screens = Game.Run(Mandelbrot + "touch=400,272 touch=560,272\ntouch=380,272 touch=580,272\n\n").Lines("screen");
			// Fingers 160 pixels apart spreading to 200 scale the zoom by 200 / 160, from 0.40x to
			// 0.50x, about their unmoved midpoint.
			Assert.Equal("screen Fractal Type: Mandelbrot / Center: -0.4999999, 0 / Zoom Factor: 0.50x", screens.Last());
		}

		[Fact]
		public void ZoomStopsAtTheLimitsAndWarnsForThreeSeconds()
		{
			// The warning must still show 179 empty frames after the last stick frame; the second
			// run finds it gone after 180.
			string[] screens = Game.Run(Mandelbrot + "right=0,-1 *300\nright=0,1 *1400\n*179\n").Lines("screen");
			Assert.Contains(screens, line => line.EndsWith("Zoom Factor: 0.10x"));
			Assert.DoesNotContain(screens, line => line.EndsWith("0.09x"));
			Assert.Equal("screen Maximum resolution reached | Fractal Type: Mandelbrot / Center: -0.5, 0 / Zoom Factor: 25000.00x", screens.Last());

			screens = Game.Run(Mandelbrot + "right=0,1 *1400\n*180\n").Lines("screen");
			Assert.Equal("screen Fractal Type: Mandelbrot / Center: -0.5, 0 / Zoom Factor: 25000.00x", screens.Last());
		}

		[Fact]
		public void SquareWithTheStickOrACornerPinchChangesAJuliaSeed()
		{
			string output = Game.Run(Julia + "Square left=1,0\n\n");
			Assert.Equal("screen Fractal Type: Julia (-0.6866447, 0.3209305) / Center: 0, 0 / Zoom Factor: 0.50x", output.Lines("screen").Last());
			Assert.Single(output.Lines("draw 240x136 IsJulia=1 JuliaSeed=(-0.6866447, 0.3209305) StartPostion=(-1.7647059, -1) Size=(3.5294118, 2) "));
			Assert.StartsWith("draw 128x128 ", output.After("draw 240x136 IsJulia=1 JuliaSeed=(-0.6866447").Lines("draw")[1]);

			// With one finger held at the bottom-left corner, the other finger's move is expected
			// to change the seed rather than pinch, so the zoom and centre stay as they were.
			output = Game.Run(Julia + "touch=50,500 touch=400,300\ntouch=50,500 touch=420,290\n\n");
			Assert.Single(output.Lines("draw 240x136 IsJulia=1 JuliaSeed=(-0.6659447, 0.31093052) "));
			Assert.Equal("screen Fractal Type: Julia (-0.6659447, 0.31093052) / Center: 0, 0 / Zoom Factor: 0.50x", output.Lines("screen").Last());

			output = Game.Run(Mandelbrot + "Square left=1,0\n\n");
			Assert.Contains("Center: -0.47494474, 0 /", output);
			Assert.Equal(8, output.Lines("draw 240x136").Length);
		}

		[Fact]
		public void TriangleTogglesTheDetails()
		{
			Assert.Equal(new[] { "screen About | More Apps", "screen", "screen Fractal Type: Mandelbrot / Center: -0.5, 0 / Zoom Factor: 0.40x", "screen" },
				Game.Run(Mandelbrot + "Triangle\n\n").Lines("screen"));
		}

		[Fact]
		public void TilesAroundTheZoomAreRenderedAtTheirFractalPlace()
		{
			string[] draws = Game.Run("Cross\n\n*3\n").After("state FractalNavigator").Split('\n').Where(line => line.StartsWith("draw")).ToArray();

			Assert.All(draws, line => Assert.StartsWith("draw 128x128 IsJulia=0 JuliaSeed=(0, 0) ", line));
			// Size 2.3529413 is 512 pixels at 2.5 / 544, four times the tile's 128 texels. The
			// start is minus one such size, so tiles sit on a grid of their own size; 1.1764706 is
			// the next level, 256 pixels.
			Assert.Contains("draw 128x128 IsJulia=0 JuliaSeed=(0, 0) StartPostion=(-2.3529413, -2.3529413) Size=(2.3529413, 2.3529413) ColorScale=(4, 5, 6)", draws);
			Assert.Contains(draws, line => line.Contains("Size=(1.1764706, 1.1764706)"));
		}

		[Fact]
		public void RRendersTheWholeScreenUntilPressedAgain()
		{
			string output = Game.Run("Cross\n\n*3\nR\n\n\nR\n\n").After("draw 960x544");

			// Three full-screen draws: the frame R goes down in and the two empty frames after it;
			// the second R ends them.
			Assert.Equal(3, output.Split('\n').Count(line => line.StartsWith("draw 960x544 IsJulia=0 JuliaSeed=(0, 0) StartPostion=(-2.7")));
			Assert.StartsWith("draw 128x128 ", output.Split("draw 960x544").Last().After("draw"));
		}
	}
}
