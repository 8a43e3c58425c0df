// Stand-in for the studio's engine (PixelEngine): game states, the logo state and states with a
// stack of popups. While a popup is shown, the top one alone gets the frame's input.
using System.Collections.Generic;

namespace PixelEngine
{
	public class GameState
	{
		public UIElement Element { get; set; }
		public bool UpdateWhenPaused { get; set; }
		public bool DrawScene { get; set; }

		internal virtual UIElement Popup { get { return null; } }

		/// <summary>
		/// Runs each time the state becomes the current one.
		/// </summary>
		public virtual void Start() { }

		public virtual void Update(float secondsElapsed) { }

		/// <summary>
		/// Runs after the frame has been drawn.
		/// </summary>
		public virtual void PostDraw() { }
	}

	/// <summary>
	/// Shows the studio's logo, then switches to the next state after the given time.
	/// </summary>
	public class BrarafenLogoState : GameState
	{
		string nextState;
		float secondsLeft;

		public BrarafenLogoState(string nextState, float seconds)
		{
			this.nextState = nextState;
			secondsLeft = seconds;
		}

		public override void Update(float secondsElapsed)
		{
			secondsLeft -= secondsElapsed;
			if (secondsLeft <= 0)
				PixGame.Instance.SetGameState(nextState);
		}
	}

	public class PopupGameState : GameState
	{
		List<UIElement> popups = new List<UIElement>();
		PixImage popupOutline;

		public PopupGameState(PixImage popupOutline)
		{
			this.popupOutline = popupOutline;
		}

		internal override UIElement Popup { get { return popups.Count == 0 ? null : popups[popups.Count - 1]; } }

		public void ShowPopup(UIElement popup)
		{
			popups.Add(popup);
		}

		/// <summary>
		/// Shows the text with the inputs under it, in a dialog that closes itself.
		/// </summary>
		public void ShowPopup(string text, params DialogInput[] inputs)
		{
			InputDialog dialog = new InputDialog(popupOutline);
			dialog.SetContents(new TextBlock(text));
			foreach (DialogInput input in inputs)
				dialog.AddInput(input);
			dialog.CloseAction = ClosePopup;
			ShowPopup(dialog);
		}

		public void ClosePopup()
		{
			popups.RemoveAt(popups.Count - 1);
		}

		/// <summary>
		/// The top popup, or else the element tree, gets the input and each gesture; after a popup
		/// the presses are cleared, so the state's own checks see none.
		/// </summary>
		public override void Update(float secondsElapsed)
		{
			PixInputManager input = PixGameBase.InputManager;
			UIElement target = Popup ?? Element;
			target.HandleInput(input);
			foreach (PixGesture gesture in input.Gestures.ToArray())
				target.HandleGesture(gesture);
			if (target != Element)
				input.ClearPressed();
		}
	}
}
