// Stand-in for the console's speaker (Sce.PlayStation.Core.Audio): playing a sound prints
// "sound NAME".
using System;

namespace Sce.PlayStation.Core.Audio
{
	public class Sound
	{
		string name;

		public Sound(string name)
		{
			this.name = name;
		}

		public void Play()
		{
			Console.WriteLine("sound " + name);
		}
	}
}
