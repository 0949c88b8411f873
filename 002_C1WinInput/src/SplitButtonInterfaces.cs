using System;
using System.Collections.Generic;
using C1.Framework;
using C1.Win.Input;

/// <summary>
/// An object that is shown by an element of its own.
/// </summary>
internal interface ElementBase
{
	/// <summary>
	/// Returns the element that shows this object.
	/// </summary>
	Element GetElement();
}

/// <summary>
/// A split button or one of its items: it has items of its own, shown in its drop-down.
/// </summary>
internal interface IItemOwner : IDropDownOwner
{
	/// <summary>Gets the items shown in the drop-down.</summary>
	IEnumerable<SplitButtonItem> Items { get; }

	/// <summary>Gets the split button the item belongs to.</summary>
	C1SplitButton SplitButton { get; }

	/// <summary>Gets whether the item is a separator line.</summary>
	bool IsSeparator { get; }

	/// <summary>Runs the item: raises its click, or opens its sub-list.</summary>
	void PerformClick();
}

/// <summary>
/// The element that shows an item of a split button's drop-down.
/// </summary>
internal interface IItemElement : ElementBase
{
	bool Enabled { get; set; }

	bool Visible { get; set; }

	bool IsHot { get; }

	event EventHandler Clicked;

	/// <summary>Occurs when the element becomes hot or stops being hot.</summary>
	event EventHandler HotStateChanged;

	/// <summary>
	/// Returns the item this element shows.
	/// </summary>
	IItemOwner GetItem();
}
