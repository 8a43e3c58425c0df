using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;

namespace Fract
{
	public class AppMain
	{
		static void Main(string[] args)
		{
            // The host is created first because the game's size comes from its ScreenWidth and
            // ScreenHeight.
            PSMHost host = new PSMHost();
            FractGame game = new FractGame(host.ScreenWidth, host.ScreenHeight, true);
            // Main never returns; the loop below keeps pumping events and updating the host.
            host.StartGame(game);

			// Loop until the program exits
			while (true)
			{
				// Check for new system event
				SystemEvents.CheckEvents();

				// Update
                host.Update();
			}
		}
	}
}
