/*
 * Exposes a C1SplitButton to UI Automation as an expand/collapse element and a fragment root. Its
 * children are the drop-down arrow element, created once and cached in _textBox, followed by the
 * drop-down form's provider while the list is open. Initialize hooks the drop-down open and close
 * events to report state changes. Dispose removes those handlers and the cached child's
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Windows.Automation.Provider;
using C1.Win.Input;
using C1.Win.Accessibility;

internal class SplitButtonProvider : ButtonBaseProvider, IExpandCollapseProvider, IRawElementProviderFragmentRoot
{
	#region Fields
	private C1.Win.Input.C1SplitButton splitButton;
    /// <summary>
    /// Cached arrow provider, kept so every call returns the same object and Dispose can
    /// unsubscribe it; it stays null until children are first requested.
    /// </summary>
    private ButtonElementProvider _textBox;
	#endregion

	#region Constructors
	internal SplitButtonProvider(C1.Win.Input.C1SplitButton ownerSplitButton)
		:base(ownerSplitButton)
	{
		this.splitButton = ownerSplitButton;
	}
	#endregion

	#region Public methods
	#region Initialize/Dispose
	public override void Initialize()
	{
        // Repeated calls return here, so the drop-down handlers are not attached twice.
        if (Initialized)
            return;

		splitButton.DropDownClosed += new EventHandler(c1SplitButton_DropDownClosed);
		splitButton.DropDownOpened += new EventHandler(c1SplitButton_DropDownOpened);

		base.Initialize();
	}

	/// <summary>
	/// The old value is derived as 1 minus the new one, which flips Collapsed (0) and Expanded (1).
	/// On opening, for example, DroppedDown is true, so the new value is 1 and the old is 0.
	/// </summary>
	void c1SplitButton_DropDownOpened(object sender, EventArgs e)
	{
		this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePattern.ExpandCollapseStateProperty,
			1 - (int)ExpandCollapseState, (int)ExpandCollapseState));
	}

	void c1SplitButton_DropDownClosed(object sender, EventArgs e)
	{
		this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePattern.ExpandCollapseStateProperty,
			1 - (int)ExpandCollapseState, (int)ExpandCollapseState));
	}

	public override void Dispose()
	{
		if (Disposed)
			return;

		splitButton.DropDownClosed -= new EventHandler(c1SplitButton_DropDownClosed);
		splitButton.DropDownOpened -= new EventHandler(c1SplitButton_DropDownOpened);

        // The cached arrow provider holds its own subscriptions, released here before the base
        // removes the owner handlers.
        _textBox?.Unsubscribe();
        base.Dispose();
    }
	#endregion

	#region IRawElementProviderSimple members

	/// <summary>
	/// The arrow provider is built only when ButtonCore exists, taking the arrow's Left and Top at
	/// that moment as its offset; later calls reuse it.
	/// </summary>
	public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
	{
        var subElements = new List<IRawElementProviderSimple>();

		if (splitButton.ButtonCore != null)
		{
			if (_textBox == null)
			{
				var buttonElement = splitButton.ButtonCore.DropDownButton;
				_textBox = new ButtonElementProvider(buttonElement, splitButton, buttonElement.Left, buttonElement.Top);
            }

			subElements.Add(_textBox);
        }

        // While the button is dropped down, the active form is cast to DropDownEditorForm and its
        // provider is appended, so it comes after the arrow.
        if (splitButton.DroppedDown)
            subElements.Add(((DropDownEditorForm)splitButton.ActiveDropDownForm)?.AutomationProvider);

        return subElements.ToArray();
	}

	/// <summary>
	/// Answers FirstChild and LastChild only. When closed the list holds just the arrow, so both
	/// return it; when open, LastChild returns the drop-down provider.
	/// </summary>
	public override IRawElementProviderFragment Navigate(NavigateDirection direction)
	{
		var fragmentRoots = GetEmbeddedFragmentRoots();
		if (fragmentRoots.Length > 0 && (direction == NavigateDirection.FirstChild || direction == NavigateDirection.LastChild))
			return (IRawElementProviderFragment)fragmentRoots[direction == NavigateDirection.FirstChild ? 0 : (fragmentRoots.Length - 1)];

		return null;
	}

	/// <summary>
	/// Expand/collapse requests return this object; other patterns go to ButtonBaseProvider.
	/// </summary>
	public override object GetPatternProvider(int patternId)
	{
		if (patternId == ExpandCollapsePatternIdentifiers.Pattern.Id)
			return this;
		else
			return base.GetPatternProvider(patternId);
	}

	public override object GetPropertyValue(int propertyId)
	{
		if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
			return ControlType.SplitButton.Id;

		return base.GetPropertyValue(propertyId);
	}
	#endregion
	#endregion

	#region IRawElementProviderFragmentRoot members
	/// <summary>
	/// Hit-tests children in order and returns the first whose rectangle contains the point, or
	/// null.
	/// </summary>
	public virtual IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
	{
		foreach (IRawElementProviderFragment embeddedFragmentRoot in GetEmbeddedFragmentRoots())
		{
			if (embeddedFragmentRoot.BoundingRectangle.Contains(x, y))
				return embeddedFragmentRoot;
		}

		return null;
	}

	/// <summary>
	/// Handles both child kinds, checking Button on a ButtonBaseProvider and element on a
	/// ButtonElementProvider. The split button itself is never returned here.
	/// </summary>
	public virtual IRawElementProviderFragment GetFocus()
	{
		foreach (IRawElementProviderFragment embeddedFragmentRoot in GetEmbeddedFragmentRoots())
		{
			var uiaButtonBase = embeddedFragmentRoot as ButtonBaseProvider;
			if (uiaButtonBase != null && uiaButtonBase.Button.Focused)
				return embeddedFragmentRoot;

			var buttonElementProvider = embeddedFragmentRoot as ButtonElementProvider;
			if (buttonElementProvider != null && buttonElementProvider.element.Focused)
				return embeddedFragmentRoot;
		}

		return null;
	}
	#endregion

	#region Implementation of IExpandCollapseProvider
	/// <summary>
	/// Only sets DroppedDown; any state-change event comes from the DropDownOpened and
	/// DropDownClosed handlers when the button raises those events.
	/// </summary>
	public void Collapse()
	{
		splitButton.DroppedDown = false;
	}

	public void Expand()
	{
		splitButton.DroppedDown = true;
	}

	public ExpandCollapseState ExpandCollapseState
	{
		get
		{
			return splitButton.DroppedDown ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;
		}
	}
	#endregion
}
