using System;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using C1.Win.Themes;

/// <summary>
/// The column of item elements of a drop-down list.
/// </summary>
internal class ItemsElement : StackPanel
{
	/// <summary>Gets or sets how far the items are scrolled.</summary>
	public Point ScrollPosition
	{
		get { return _scrollPosition; }
		set
		{
			// Setting the same value does nothing; a new value marks the host dirty.
			if (_scrollPosition == value)
				return;
			_scrollPosition = value;
			(Parent as DropDownElementHost)?.SetDirty(true, false);
		}
	}

	private Point _scrollPosition;

	/// <summary>Occurs when items are added or removed.</summary>
	public event EventHandler ChildrenChanged;

	/// <summary>
	/// ChildrenChanged is raised once per call, not once per element.
	/// </summary>
	public void Clear()
	{
		Children.Clear();
		SetDirty(true, true);
		ChildrenChanged?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// An empty array still raises ChildrenChanged.
	/// </summary>
	public void AddRange(Element[] elements)
	{
		foreach (Element e in elements)
			Children.Add(e);
		SetDirty(true, true);
		ChildrenChanged?.Invoke(this, EventArgs.Empty);
	}
}

/// <summary>
/// The root element of a drop-down list: a frame around a column of items that scrolls when the screen
/// leaves the drop-down less height than the items need.
/// </summary>
internal class DropDownElementHost : Element, ElementBase
{
	private readonly ItemsElement _items = new ItemsElement();

	/// <summary>Whether the items are laid out right to left.</summary>
	internal bool IsRightToLeft;
	/// <summary>The ticks of the last keyboard navigation: a mouse enter right after it comes from the scrolling, not the user.</summary>
	internal long KeyNavigationTicks;
	/// <summary>The smallest height of the visible part of the list.</summary>
	internal int MinVisibleHeight;
	/// <summary>The height of the whole list.</summary>
	internal int ListHeight;

	public DropDownElementHost(IDropDownOwner owner)
	{
		Owner = owner;
		Style = new Style(this) { Name = "DropDown", Padding = new Thickness(2) };
		Children.Add(_items);
	}

	protected IDropDownOwner Owner { get; }

	/// <summary>Gets the panel of the item elements.</summary>
	internal ItemsElement ItemsHost => _items;

	public Element GetElement() => this;

	/// <summary>Scrolls the list so that an item is in view.</summary>
	internal void ScrollIntoView(Element e)
	{
		if (e == null)
			return;
		// The item's top is measured from the top of the list. With a content height of 100, an
		// item top of 150 and an item height of 20, bottom 170 > 100, so offset becomes 70.
		Rectangle content = ContentBounds;
		int offset = _items.ScrollPosition.Y;
		int top = e.Bounds.Top - _items.Bounds.Top, bottom = top + e.Height;
		if (top < offset)
			offset = top;
		else if (bottom > offset + content.Height)
			offset = bottom - content.Height;
		// The offset is clamped to 0 through ListHeight - content.Height. A list 80 high in a
		// content of 100 always scrolls to 0.
		_items.ScrollPosition = new Point(0, Math.Max(0, Math.Min(offset, Math.Max(0, ListHeight - content.Height))));
		SetDirty(true, false);
		Layout();
		Invalidate();
	}

	protected override void LayoutChildren(Graphics g)
	{
		Rectangle content = ContentBounds;
		_items.Layout(g);
		// The list is shifted up by the scroll offset. It is never shorter than the visible area.
		_items.SetBounds(g, new Rectangle(content.X, content.Y - _items.ScrollPosition.Y, content.Width, Math.Max(_items.Height, content.Height)));
	}

	/// <summary>Applies the drop-down colours of a theme.</summary>
	public virtual void ApplyStyle(BaseStyle style, int states)
	{
		// Themes without drop-down styles leave the current style unchanged.
		if (style is IDropDownStyles<C1.Win.Input.Styles.DropDownStyle> ds)
		{
			Style.BackColor = ds.DropDown.BackColor;
			Style.Border = new Thickness(1);
			Style.BorderColor = ds.DropDown.BorderColor;
			Style.Corners = ds.DropDown.Corners;
		}
	}
}

/// <summary>
/// The root element of a split button's drop-down: its items take the item styles of the split button.
/// </summary>
internal class SplitDropDownElement : DropDownElementHost
{
	public SplitDropDownElement(IDropDownOwner owner) : base(owner)
	{
	}

	public override void ApplyStyle(BaseStyle style, int states)
	{
		base.ApplyStyle(style, states);
		if (style is SplitButtonStyles styles)
		{
			Style.ForeColor = styles.Item.Default.ForeColor;
			// Only IconTextItem children are styled. The hot style is rebuilt on every call with
			// only the back colour.
			foreach (Element e in ItemsHost.Children)
				if (e is IconTextItem item)
				{
					item.ApplyStyles(styles);
					item.Style.Hot = new Style { BackColor = styles.Item.Hot.BackColor };
				}
		}
	}
}

/// <summary>
/// The view of a split button's drop-down.
/// </summary>
internal class SplitDropDownView : DropDownContentView
{
	public SplitDropDownView(SplitDropDownForm form)
	{
		OwnerForm = form;
	}

	/// <summary>Gets how far the list is scrolled down, in percent (-1 when it does not scroll).</summary>
	internal double GetScrollPercentValue() => GetScrollPercent(0x115); // WM_VSCROLL

	/// <summary>Gets the part of the list in view, in percent.</summary>
	internal double GetScrollSizeValue() => GetScrollSize(0x115);

	protected override UiaControl CreateUiaControl()
	{
		return new SplitButtonListProvider(this, (SplitDropDownForm)OwnerForm);
	}
}

/// <summary>
/// Keeps one sub-list of a split button open: the one of the item the user is on.
/// </summary>
internal class DropDownManager
{
	private IItemOwner _active;

	/// <summary>Makes an item the active one: closes the sub-list of the item before, opens the item's own.</summary>
	internal void SetActiveItem(IItemOwner item)
	{
		// The same item again does nothing. A null item closes the open sub-list and opens none.
		if (_active == item)
			return;
		if (_active != null && _active.DropDownForm != null && _active.DropDownForm.Visible)
			_active.CloseForm();
		_active = item;
		// Only split button items with visible sub-items open a sub-list.
		if (item is SplitButtonItem si && si.HasVisibleItems)
			si.OpenDropDown();
	}
}

/// <summary>
/// The UI Automation provider of a split button's drop-down: a menu under the split button.
/// </summary>
internal class SplitButtonUiaControl : UiaControl
{
	private readonly SplitDropDownForm _form;
	private readonly C1SplitButton _owner;

	internal SplitButtonUiaControl(SplitDropDownForm form, C1SplitButton owner) : base(form)
	{
		_form = form;
		_owner = owner;
	}

	public override object GetPatternProvider(int patternId)
	{
		// The drop-down exposes no control patterns.
		return null;
	}

	public override object GetPropertyValue(int propertyId)
	{
		if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
			return ControlType.Menu.Id;
		return base.GetPropertyValue(propertyId);
	}

	/// <summary>
	/// Null when there is no split button owner.
	/// </summary>
	public override IRawElementProviderFragmentRoot FragmentRoot => _owner?.UiaElement as IRawElementProviderFragmentRoot;

	public override System.Windows.Rect BoundingRectangle
	{
		get
		{
			Rectangle r = _form.Bounds;
			return new System.Windows.Rect(r.X, r.Y, r.Width, r.Height);
		}
	}
}

/// <summary>
/// The screen bounds of the elements of a view.
/// </summary>
internal static class ViewExtensions
{
	public static Rectangle GetBounds(this XViewLight view, Element element)
	{
		// Element bounds are in content coordinates; the view's scroll is taken off first. An
		// element at Y 120 in a view scrolled by 40 maps from Y 80.
		Rectangle r = element.Bounds;
		if (view is XView x)
			r.Offset(-x.ScrollPosition.X, -x.ScrollPosition.Y);
		return view.RectangleToScreen(r);
	}
}
