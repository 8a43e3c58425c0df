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
			Assert.Equal(8, lines.Count(line => line.StartsWith("draw 240x136 ")));
			Assert.Contains("draw 240x136 IsJulia=0 JuliaSeed=(0, 0) StartPostion=(-2.7058823, -1.25) Size=(4.4117646, 2.5) ColorScale=(4, 5, 6)", lines);
			Assert.DoesNotContain("state MainMenu", Game.Start("*359\n"));
		}
	}
}
