// Stand-in for the studio's engine (PixelEngine): named input mappings over the gamepad, taps on
// touch buttons by name, and the gestures made from the fingers on the touch screen.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Sce.PlayStation.Core.Input;
using PixelEngine.Touch;

namespace PixelEngine
{
	public class ButtonMapping
	{
		public GamePadButtons Buttons { get; private set; }

		public ButtonMapping(params GamePadButtons[] buttons)
		{
			foreach (GamePadButtons button in buttons)
				Buttons |= button;
		}
	}

	public class PixInputManager
	{
		Dictionary<string, ButtonMapping> mappings = new Dictionary<string, ButtonMapping>();
		Dictionary<string, Func<GamePadData, float>> axes = new Dictionary<string, Func<GamePadData, float>>();
		TouchGestures touchGestures = new TouchGestures();
		GamePadData pad;
		bool cleared;

		internal List<PixGesture> Gestures { get; private set; }

		public PixInputManager()
		{
			Gestures = new List<PixGesture>();
		}

		public void AddMapping(string name, ButtonMapping mapping)
		{
			mappings[name] = mapping;
		}

		public void AddDefaultMappings()
		{
			AddMapping("MenuSelect", new ButtonMapping(GamePadButtons.Cross));
			AddMapping("Continue", new ButtonMapping(GamePadButtons.Cross));
			AddMapping("MenuBack", new ButtonMapping(GamePadButtons.Circle));
			AddMapping("ContinueOrBack", new ButtonMapping(GamePadButtons.Cross, GamePadButtons.Circle));
			AddMapping("MenuUp", new ButtonMapping(GamePadButtons.Up));
			AddMapping("MenuDown", new ButtonMapping(GamePadButtons.Down));
			AddMapping("MenuLeft", new ButtonMapping(GamePadButtons.Left));
			AddMapping("MenuRight", new ButtonMapping(GamePadButtons.Right));
			axes["MoveLeftRight"] = data => data.AnalogLeftX;
			axes["MoveUpDown"] = data => data.AnalogLeftY;
			axes["LookUpDown"] = data => data.AnalogRightY;
		}

		/// <summary>
		/// The image only draws the button's prompt, so the stand-in keeps none.
		/// </summary>
		public void SetButtonImage(GamePadButtons button, PixImage image) { }

		/// <summary>
		/// Takes the device's state for the next frame.
		/// </summary>
		public void Update(GamePadData data, List<TouchData> touches, float secondsElapsed)
		{
			pad = data;
			cleared = false;
			Gestures = touchGestures.Update(touches, secondsElapsed);
		}

		/// <summary>
		/// True in the frame that one of the mapping's buttons went down, or that the touch button
		/// of that name was tapped.
		/// </summary>
		public bool WasClicked(string name)
		{
			return Has(name, pad.ButtonsDown) || (!cleared && Sce.PlayStation.Core.Input.Touch.ButtonTaps.Contains(name));
		}

		public bool IsDown(string name)
		{
			return Has(name, pad.Buttons);
		}

		bool Has(string name, GamePadButtons buttons)
		{
			ButtonMapping mapping;
			return !cleared && mappings.TryGetValue(name, out mapping) && (mapping.Buttons & buttons) != 0;
		}

		public float GetAxis(string name)
		{
			return axes[name](pad);
		}

		/// <summary>
		/// Nothing counts as pressed, clicked or touched for the rest of the frame.
		/// </summary>
		public void ClearPressed()
		{
			cleared = true;
			Gestures.Clear();
		}

		/// <summary>
		/// 1 when forward was clicked, -1 when back was, else 0.
		/// </summary>
		internal int Step(string back, string forward)
		{
			return (WasClicked(forward) ? 1 : 0) - (WasClicked(back) ? 1 : 0);
		}
	}

	public enum EPixGestureType { Tapped, Dragged, Held, SecondPinch }

	public class PixGesture
	{
		public EPixGestureType GestureType { get; set; }
		public Vector2 Position { get; set; }
		public Vector2 Delta { get; set; }
		public Vector2 Position2 { get; set; }
		public Vector2 Delta2 { get; set; }
	}
}

namespace PixelEngine.Touch
{
	/// <summary>
	/// Makes gestures from up to two fingers: a short touch that never moved is Tapped,
	/// one finger that moves is Dragged, a finger kept still for a second is Held, and two fingers
	/// of which one moves are a SecondPinch.
	/// </summary>
	public class TouchGestures
	{
		class Finger
		{
			public Vector2 Last;
			public float StillSeconds;
			public bool Moved, Held;
		}

		Finger[] fingers = new Finger[2];

		public List<PixGesture> Update(List<TouchData> touches, float secondsElapsed)
		{
			List<PixGesture> gestures = new List<PixGesture>();
			Vector2[] deltas = new Vector2[2];
			for (int i = 0; i < fingers.Length; i++)
			{
				Finger finger = fingers[i];
				if (i >= touches.Count)
				{
					if (finger != null && !finger.Moved && !finger.Held)
						gestures.Add(new PixGesture() { GestureType = EPixGestureType.Tapped, Position = finger.Last });
					fingers[i] = null;
					continue;
				}
				Vector2 position = new Vector2(touches[i].X, touches[i].Y);
				if (finger == null)
				{
					fingers[i] = new Finger() { Last = position };
					continue;
				}
				deltas[i] = position - finger.Last;
				finger.Last = position;
				if (deltas[i] != Vector2.Zero)
				{
					finger.Moved = true;
					finger.StillSeconds = 0;
				}
				else if ((finger.StillSeconds += secondsElapsed) >= 1 && !finger.Held)
				{
					finger.Held = true;
					gestures.Add(new PixGesture() { GestureType = EPixGestureType.Held, Position = position });
				}
			}

			if (deltas[0] != Vector2.Zero || deltas[1] != Vector2.Zero)
			{
				// A finger that took part in a pinch was not a tap.
				foreach (Finger finger in fingers)
					if (finger != null)
						finger.Moved = true;
				gestures.Add(new PixGesture()
				{
					GestureType = fingers[1] == null ? EPixGestureType.Dragged : EPixGestureType.SecondPinch,
					Position = fingers[0].Last,
					Delta = deltas[0],
					Position2 = fingers[1] == null ? Vector2.Zero : fingers[1].Last,
					Delta2 = deltas[1]
				});
			}
			return gestures;
		}
	}
}
