// Stand-in for the studio's engine (PixelEngine): the element tree of the user interface, without
// layout. Elements pass input and gestures down the tree and give their texts for the screen line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PixelEngine
{
	public enum EHorizontalAlignment { Left, Center, Right, Fill }

	public enum EVerticalAlignment { Top, Middle, Center, Fill }

	public class UIElement
	{
		public EHorizontalAlignment HorizontalAlignment { get; set; }
		public EVerticalAlignment VerticalAlignment { get; set; }
		public float HorizontalPadding { get; set; }
		public float VerticalPadding { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }
		public PixColor BackgroundColor { get; set; }
		public bool Visible { get; set; }

		public UIElement()
		{
			Visible = true;
		}

		/// <summary>
		/// The element's children, in tree order.
		/// </summary>
		internal virtual IEnumerable<UIElement> Items { get { return Enumerable.Empty<UIElement>(); } }

		internal virtual void AddTexts(List<string> texts)
		{
			foreach (UIElement item in Items)
				if (item.Visible)
					item.AddTexts(texts);
		}

		internal void Draw()
		{
			if (Visible)
				DrawContents();
		}

		protected virtual void DrawContents()
		{
			foreach (UIElement item in Items)
				item.Draw();
		}

		public virtual void HandleInput(PixInputManager inputManager)
		{
			foreach (UIElement item in Items.ToArray())
				if (item.Visible)
					item.HandleInput(inputManager);
		}

		/// <summary>
		/// Offers the gesture to the children until one takes it.
		/// </summary>
		public virtual bool HandleGesture(PixGesture gesture)
		{
			return Items.ToArray().Any(item => item.Visible && item.HandleGesture(gesture));
		}
	}

	public class Panel : UIElement
	{
		public List<UIElement> Children { get; private set; }

		public Panel()
		{
			Children = new List<UIElement>();
		}

		internal override IEnumerable<UIElement> Items { get { return Children; } }
	}

	public class Dock : Panel { }

	public class VerticalStack : Panel { }

	public class HorizontalStack : Panel { }

	public class UIElementWrapper : UIElement
	{
		public UIElement Child { get; set; }

		internal override IEnumerable<UIElement> Items { get { return Child == null ? base.Items : new[] { Child }; } }
	}

	public class TextBlock : UIElement
	{
		public string Text { get; set; }
		public PixColor TextColor { get; set; }

		public TextBlock() : this("") { }

		public TextBlock(string text)
		{
			Text = text;
			TextColor = PixColor.White;
		}

		internal override void AddTexts(List<string> texts)
		{
			if (!string.IsNullOrEmpty(Text))
				texts.Add(Text.Replace("\n", " / "));
		}
	}

	public class ImageElement : UIElement
	{
		public PixImage Image { get; set; }
		public float Scale { get; set; }
		public PixColor Color { get; set; }

		public ImageElement() : this((PixImage)null) { }

		public ImageElement(string imageName) : this(PixGame.Instance.GetImage(imageName)) { }

		public ImageElement(PixImage image)
		{
			Image = image;
			Scale = 1;
			Color = PixColor.White;
		}
	}

	/// <summary>
	/// A button that is pressed in the frame its input is clicked: the mapping of its name, or a
	/// tap on it.
	/// </summary>
	public class TouchButton : UIElementWrapper
	{
		public string Name { get; private set; }
		public bool Pressed { get; private set; }

		public TouchButton(string name)
		{
			Name = name;
		}

		protected virtual void PressedChanged() { }

		public override void HandleInput(PixInputManager inputManager)
		{
			base.HandleInput(inputManager);
			if (inputManager.WasClicked(Name) != Pressed)
			{
				Pressed = !Pressed;
				PressedChanged();
			}
		}
	}

	public class TextTouchButton : TouchButton
	{
		public static float DefaultTextHorizontalPadding { get; set; }
		public static float DefaultTextVerticalPadding { get; set; }

		public TextTouchButton(string name, string text) : base(name)
		{
			Child = new TextBlock(text) { HorizontalPadding = DefaultTextHorizontalPadding, VerticalPadding = DefaultTextVerticalPadding };
		}
	}

	public class DialogButton : TextTouchButton
	{
		public DialogButton(string name, string text) : base(name, text) { }
	}

	public class DialogInput
	{
		public string Text { get; set; }
		public string ButtonName { get; set; }
		public Action Action { get; set; }
		public bool CloseOnInput { get; set; }
	}

	/// <summary>
	/// Contents with inputs under them: a clicked input runs its Action, then CloseAction when it
	/// closes the dialog.
	/// </summary>
	public class InputDialog : UIElement
	{
		UIElement contents;
		List<DialogInput> inputs = new List<DialogInput>();

		public Action CloseAction { get; set; }

		public InputDialog(PixImage outline) { }

		public void SetContents(UIElement contents)
		{
			this.contents = contents;
		}

		public void AddInput(DialogInput input)
		{
			inputs.Add(input);
		}

		internal override IEnumerable<UIElement> Items { get { return new[] { contents }; } }

		internal override void AddTexts(List<string> texts)
		{
			base.AddTexts(texts);
			foreach (DialogInput input in inputs)
				texts.Add("[" + input.Text + "]");
		}

		public override void HandleInput(PixInputManager inputManager)
		{
			base.HandleInput(inputManager);
			DialogInput clicked = inputs.FirstOrDefault(input => inputManager.WasClicked(input.ButtonName));
			if (clicked == null)
				return;
			if (clicked.Action != null)
				clicked.Action();
			if (clicked.CloseOnInput && CloseAction != null)
				CloseAction();
		}
	}
}

namespace PixelEngine.Utility
{
	public class NinePatch : UIElement
	{
		public PixColor Color { get; set; }

		public NinePatch(PixImage image) { }
	}
}
