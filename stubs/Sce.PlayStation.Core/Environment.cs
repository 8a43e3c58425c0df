// Stand-in for the console's system events (Sce.PlayStation.Core.Environment): each CheckEvents
// reads one frame of device input, one line of standard input; at its end the program ends with
// status 0.
using System;
using System.Globalization;
using System.IO;
using Sce.PlayStation.Core.Input;

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemEvents
	{
		static string[] words = new string[0];
		static int repeats;

		public static void CheckEvents()
		{
			if (!ReadFrame(Console.In))
				System.Environment.Exit(0);
		}

		/// <summary>
		/// Sets the gamepad and touch screen for the next frame from a line of input ("*N" gives
		/// the line's frame N times); false, with nothing held, at the end of the input.
		/// </summary>
		public static bool ReadFrame(TextReader input)
		{
			bool more = true;
			if (repeats > 0)
				repeats--;
			else
			{
				string line = input.ReadLine();
				more = line != null;
				words = more ? line.Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
				foreach (string word in words)
					if (word.StartsWith("*"))
						repeats = int.Parse(word.Substring(1)) - 1;
			}

			GamePadData pad = new GamePadData();
			Touch.Data.Clear();
			Touch.ButtonTaps.Clear();
			foreach (string word in words)
			{
				string[] parts = word.Split('=', ',');
				GamePadButtons button;
				if (word.StartsWith("*"))
					continue;
				else if (parts.Length == 3)
				{
					float x = float.Parse(parts[1], CultureInfo.InvariantCulture);
					float y = float.Parse(parts[2], CultureInfo.InvariantCulture);
					if (parts[0] == "left")
					{
						pad.AnalogLeftX = x;
						pad.AnalogLeftY = y;
					}
					else if (parts[0] == "right")
					{
						pad.AnalogRightX = x;
						pad.AnalogRightY = y;
					}
					else
						Touch.Data.Add(new TouchData() { X = x, Y = y });
				}
				else if (Enum.TryParse(word, out button))
					pad.Buttons |= button;
				else
					Touch.ButtonTaps.Add(word);
			}
			pad.ButtonsDown = pad.Buttons & ~GamePad.Data.Buttons;
			GamePad.Data = pad;
			return more;
		}
	}
}
