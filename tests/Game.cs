using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fract;
using Sce.PlayStation.Core.Environment;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fract.Tests
{
	/// <summary>
	/// Starts the game as AppMain does and drives it with input lines, one a frame; returns what it
	/// printed.
	/// </summary>
	static class Game
	{
		public static readonly string SavePath = Path.Combine(AppContext.BaseDirectory, "Documents", "Presets.xml");

		/// <summary>
		/// From the main menu, after the six seconds of the logo.
		/// </summary>
		public static string Run(string input, bool keepSave = false)
		{
			return Start("*361\n" + input, keepSave);
		}

		/// <summary>
		/// From the start of the program; the save is removed first unless it is to be kept.
		/// </summary>
		public static string Start(string input, bool keepSave = false)
		{
			if (!keepSave && File.Exists(SavePath))
				File.Delete(SavePath);
			FractalPreset.Presets = new List<FractalPreset>();
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				PSMHost host = new PSMHost();
				FractGame game = new FractGame(host.ScreenWidth, host.ScreenHeight, true);
				host.StartGame(game);
				StringReader reader = new StringReader(input);
				while (SystemEvents.ReadFrame(reader))
					host.Update();
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		/// <summary>
		/// The lines of the output that start with the prefix.
		/// </summary>
		public static string[] Lines(this string output, string prefix)
		{
			return output.Split('\n').Where(line => line.StartsWith(prefix)).ToArray();
		}

		/// <summary>
		/// The output without its draw lines.
		/// </summary>
		public static string WithoutDraws(this string output)
		{
			return string.Join("\n", output.Split('\n').Where(line => !line.StartsWith("draw")));
		}

		/// <summary>
		/// The output from the first line that starts with the marker on.
		/// </summary>
		public static string After(this string output, string marker)
		{
			return output.Substring(output.IndexOf("\n" + marker) + 1);
		}
	}
}
