// Stand-in for the console's gamepad and touch screen (Sce.PlayStation.Core.Input): they hold the
// state of the current frame, which SystemEvents.CheckEvents reads from standard input.
using System.Collections.Generic;

namespace Sce.PlayStation.Core.Input
{
	[System.Flags]
	public enum GamePadButtons
	{
		Left = 1, Up = 2, Right = 4, Down = 8, Square = 16, Cross = 32, Circle = 64, Triangle = 128,
		R = 256, Start = 512, Select = 1024
	}

	/// <summary>
	/// Sticks run from -1 to 1, Y positive upward; ButtonsDown holds the buttons that went down in
	/// this frame.
	/// </summary>
	public struct GamePadData
	{
		public GamePadButtons Buttons;
		public GamePadButtons ButtonsDown;
		public float AnalogLeftX, AnalogLeftY, AnalogRightX, AnalogRightY;
	}

	/// <summary>
	/// A finger on the screen, in pixels from the top left.
	/// </summary>
	public struct TouchData
	{
		public float X, Y;
	}

	public static class GamePad
	{
		internal static GamePadData Data;

		public static GamePadData GetData(int deviceIndex)
		{
			return Data;
		}
	}

	public static class Touch
	{
		internal static List<TouchData> Data = new List<TouchData>();

		/// <summary>
		/// Names of the touch buttons tapped in this frame: without a layout the stand-in cannot
		/// tell which button lies under a finger, so a tap on one is given by its name.
		/// </summary>
		internal static List<string> ButtonTaps = new List<string>();

		public static List<TouchData> GetData(int deviceIndex)
		{
			return Data;
		}
	}
}
