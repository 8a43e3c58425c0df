// Stand-in for the studio's engine (PixelEngine): the game menu, the options menu bound to
// properties, and the flip list. The d-pad moves through them, with the menu sounds.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PixelEngine
{
	public class GameMenuItem
	{
		public string Name { get; set; }
		public bool ExitOnSelect { get; set; }
		public Action SelectAction { get; set; }
		public Action AfterExitAction { get; set; }
	}

	/// <summary>
	/// Up and Down move, Cross selects: SelectAction, then the close action when ExitOnSelect, then
	/// AfterExitAction. Circle closes.
	/// </summary>
	public class GameMenu : UIElement
	{
		List<GameMenuItem> items;
		Action closeAction;
		int selectedIndex;

		public GameMenu(List<GameMenuItem> items, Action closeAction)
		{
			this.items = items;
			this.closeAction = closeAction;
		}

		public void SelectIndex(int index, bool playSound)
		{
			selectedIndex = index;
			if (playSound)
				PixGame.Instance.PlaySound("MenuMove");
		}

		internal override void AddTexts(List<string> texts)
		{
			for (int i = 0; i < items.Count; i++)
				texts.Add((i == selectedIndex ? ">" : "") + items[i].Name);
		}

		public override void HandleInput(PixInputManager inputManager)
		{
			int index = selectedIndex + inputManager.Step("MenuUp", "MenuDown");
			if (index != selectedIndex && index >= 0 && index < items.Count)
				SelectIndex(index, true);
			else if (inputManager.WasClicked("MenuSelect"))
			{
				GameMenuItem item = items[selectedIndex];
				PixGame.Instance.PlaySound("MenuSelect");
				if (item.SelectAction != null)
					item.SelectAction();
				if (item.ExitOnSelect)
					closeAction();
				if (item.AfterExitAction != null)
					item.AfterExitAction();
			}
			else if (inputManager.WasClicked("MenuBack"))
			{
				PixGame.Instance.PlaySound("MenuBack");
				closeAction();
			}
		}
	}

	/// <summary>
	/// An option bound to a property of the target by name: it holds the value read from the
	/// property, and writes a changed value back at once.
	/// </summary>
	public abstract class OptionsMenuItem
	{
		object target;
		PropertyInfo property;

		public string Name { get; private set; }
		public bool IsContinuous { get; set; }
		protected object Value { get; private set; }

		protected OptionsMenuItem(string name, object target, string propertyName)
		{
			Name = name;
			this.target = target;
			property = target.GetType().GetProperty(propertyName);
		}

		internal void ReadBinding()
		{
			Value = property.GetValue(target);
		}

		protected void Write(object value)
		{
			Value = value;
			property.SetValue(target, value);
		}

		internal abstract string ValueText { get; }

		internal abstract void Change(int direction);
	}

	/// <summary>
	/// A value from 0 to 1, shown as a percentage and changed a percent at a time.
	/// </summary>
	public class PercentOptionsMenuItem : OptionsMenuItem
	{
		public PercentOptionsMenuItem(string name, object target, string propertyName) : base(name, target, propertyName) { }

		internal override string ValueText { get { return Math.Round((float)Value * 100) + "%"; } }

		internal override void Change(int direction)
		{
			Write(Math.Clamp((float)Value + direction * 0.01f, 0f, 1f));
		}
	}

	public class BooleanOptionsMenuItem : OptionsMenuItem
	{
		string trueText, falseText;

		public BooleanOptionsMenuItem(string name, object target, string propertyName, string trueText, string falseText, bool trueFirst)
			: base(name, target, propertyName)
		{
			this.trueText = trueText;
			this.falseText = falseText;
		}

		internal override string ValueText { get { return (bool)Value ? trueText : falseText; } }

		internal override void Change(int direction)
		{
			Write(!(bool)Value);
		}
	}

	/// <summary>
	/// Up and Down choose an item, Left and Right change its value: while held for a continuous
	/// item, once a click for the others.
	/// </summary>
	public class OptionsMenu : UIElement
	{
		List<OptionsMenuItem> items = new List<OptionsMenuItem>();
		int selectedIndex;

		public void SetMenuItems(List<OptionsMenuItem> items)
		{
			this.items = items;
			selectedIndex = 0;
		}

		public void UpdateBindings()
		{
			foreach (OptionsMenuItem item in items)
				item.ReadBinding();
		}

		internal override void AddTexts(List<string> texts)
		{
			foreach (OptionsMenuItem item in items)
				texts.Add(item.Name + ": " + item.ValueText);
		}

		public override void HandleInput(PixInputManager inputManager)
		{
			selectedIndex = Math.Clamp(selectedIndex + inputManager.Step("MenuUp", "MenuDown"), 0, items.Count - 1);
			OptionsMenuItem item = items[selectedIndex];
			int direction = !item.IsContinuous ? inputManager.Step("MenuLeft", "MenuRight")
				: (inputManager.IsDown("MenuRight") ? 1 : 0) - (inputManager.IsDown("MenuLeft") ? 1 : 0);
			if (direction != 0)
				item.Change(direction);
		}
	}
}

namespace PixelEngine.Touch
{
	public interface IFlipListItem
	{
		bool IsSelected { get; set; }
	}

	/// <summary>
	/// A row of items of which one is selected: Left and Right, or a sideways drag of half an item,
	/// move the selection; other gestures go to the selected item.
	/// </summary>
	public class FlipList : Panel
	{
		float itemWidth;
		float offset;

		public string SwipeSound { get; set; }
		public int SelectedIndex { get; private set; }

		public FlipList(float itemWidth)
		{
			this.itemWidth = itemWidth;
		}

		public void SetSelectedIndex(int index)
		{
			SelectedIndex = index;
			for (int i = 0; i < Children.Count; i++)
				((IFlipListItem)Children[i]).IsSelected = i == index;
		}

		public void SetOffset(float offset)
		{
			this.offset = offset;
		}

		public void SetDesiredOffset(float offset)
		{
			this.offset = offset;
		}

		void Move(int step)
		{
			int index = Math.Clamp(SelectedIndex + step, 0, Children.Count - 1);
			if (index != SelectedIndex)
				PixGame.Instance.PlaySound(SwipeSound);
			SetSelectedIndex(index);
		}

		public override void HandleInput(PixInputManager inputManager)
		{
			Move(inputManager.Step("MenuLeft", "MenuRight"));
		}

		public override bool HandleGesture(PixGesture gesture)
		{
			if (gesture.GestureType != EPixGestureType.Dragged || Math.Abs(gesture.Delta.X) <= Math.Abs(gesture.Delta.Y))
				return Children[SelectedIndex].HandleGesture(gesture);
			offset += gesture.Delta.X;
			if (Math.Abs(offset) >= itemWidth / 2)
			{
				Move(offset < 0 ? 1 : -1);
				offset = 0;
			}
			return true;
		}
	}
}
