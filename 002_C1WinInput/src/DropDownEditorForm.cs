/*
 * Abstract drop-down form that builds its content view and element tree in the constructor, with
 * subclasses supplying the element tree and automation control. Content size is measured by a
 * fresh layout of that tree. Alt+key mnemonics step through matching visible elements with a
 * cached enumerator, and RefreshBounds or a different key resets it. Root UI Automation requests
 * get a lazily created provider, which is disposed with the form.
 */
#region Using directives

using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Framework;
using C1.Win.Input;

using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using C1.Win.Input.UIAutomation;

#endregion

internal abstract class DropDownEditorForm : DropDownFormBase
{
	private IEnumerator<IMnemonicElement> _enumerator;
	private char _mnemonicChar;
	private UiaControl _uiaElement;


	protected override void Dispose(bool disposing)
	{
		if (IsDisposed)
			return;
		if (disposing)
		{

			// 187982: clean up resources used for accessibility
			if (_uiaElement != null)
				_uiaElement.Dispose();
		}
		base.Dispose(disposing);
	}

	readonly XView _view;
	public DropDownEditorForm(IDropDownOwner owner)
		: base(owner)
	{
		this.SetStyle(ControlStyles.Opaque, true);

		// CreateContentView runs before the cast, so an override must return a DropDownContentView
		// or the cast throws InvalidCastException.
		_view = CreateContentView();
		((DropDownContentView)_view).OwnerForm = this;
		_view.BorderStyle = BorderStyle.None;
		_view.Cursor = Cursors.Default;
		_view.ScrollBars = ScrollBars.None;
		_view.Element = CreateContentElement();
		Control = _view;
	}

	public XView ContentView
	{
		get { return _view; }
	}

	public override void ApplyStyle(C1.Win.Themes.BaseStyle bs, int state)
	{
		// Only the corner setting is taken, and only from styles that provide drop-down styles;
		// state is not used.
		if (bs is IDropDownStyles<C1.Win.Input.Styles.DropDownStyle> ds)
			Corners = ds.DropDown.Corners;
	}

	protected override void RefreshBounds()
	{
		//TW57657 SortedDropdown: navigation using mnemonic works wrong
		_enumerator = null;
		base.RefreshBounds();
	}


	protected override System.Drawing.Size GetContentSize()
	{
		Element elementOfForm = _view.Element;
		// SetDirty forces Layout to measure the current content, and the Graphics object from the
		// view is disposed right after measuring.
		elementOfForm.SetDirty();
		using (Graphics g = _view.CreateGraphics())
		{
			elementOfForm.Layout(g);
		}
		return elementOfForm.Size;
	}


	internal virtual XView CreateContentView()
	{
		return new DropDownContentView();
	}


	protected abstract Element CreateContentElement();

	/// <summary>
	/// Creates a new accessibility object for this control.
	/// </summary>
	/// <returns>A new <see cref="T:System.Windows.Forms.AccessibleObject"></see> for this control.</returns>
	protected override AccessibleObject CreateAccessibilityInstance()
	{
		return null;
	}

	internal virtual AccessibleRole DefaultAccessibleRole
	{
		get { return AccessibleRole.MenuPopup; }
	}
	protected override void CheckHover()
	{
		_view.CheckHover();
	}

	public void ClickItem(Element e)
	{
		// A null element posts changes only when AlwaysPostChanges is set.
		ItemClicked(e, e != null || AlwaysPostChanges, false);
	}

	protected override bool ProcessMnemonic(char charCode)
	{
		// Without Alt held, false is returned so the key is handled elsewhere.
		if ((ModifierKeys & Keys.Alt) != 0)
		{
			IMnemonicElement cm = GetMnemonicElement(_view.Element, charCode);
			if (cm != null)
				return cm.HandleMnemonic();
		}
		return false;
	}

	private IMnemonicElement GetMnemonicElement(Element element, char mnemonicChar)
	{
		// The same key pressed again resumes the cached enumerator, so each press moves on to the
		// next visible match. With three matches for 'a', presses one to three return them in
		// order, and the fourth wraps to the first.
		if (_mnemonicChar != mnemonicChar || _enumerator == null)
		{
			_mnemonicChar = mnemonicChar;
			_enumerator = GetMnemonicElements(element, mnemonicChar).GetEnumerator();
		}
		while (_enumerator.MoveNext())
		{
			if (((Element)_enumerator.Current).IsVisible)
			{
				return _enumerator.Current;
			}
		}

		//return back to 0 element in dropdown
		//TW59488 [C1InputPanel] Drops down in wrong state when F6 pressed 
		_enumerator = GetMnemonicElements(element, mnemonicChar).GetEnumerator();
		// Reached when the cached sequence is used up, so the search wraps to the first visible
		// match.
		while (_enumerator.MoveNext())
		{
			if (((Element)_enumerator.Current).IsVisible)
			{
				return _enumerator.Current;
			}
		}
		// Null when no visible element matches the key.
		return null;
	}

	private IEnumerable<IMnemonicElement> GetMnemonicElements(Element element, char mnemonicChar)
	{
		// A hidden or disabled element is skipped along with its whole subtree.
		if (element.IsVisible && element.IsEnabled)
		{
			// Apply mnenonic logic also when HotkeyPrefix is Show
			if (element is ContentElement content && content.RenderStyle.HotkeyPrefix != System.Drawing.Text.HotkeyPrefix.None &&
				content.GetValue() is string text && IsMnemonic(mnemonicChar, text))
			{
				// The element yielded is the IMnemonicElement found above the matching content, so
				// one such element can be yielded several times if it holds several matching
				// contents.
				if (content.GetParentOfType(typeof(IMnemonicElement)) is IMnemonicElement mnemonicElement)
					yield return mnemonicElement;
			}
			if (element.HasChildren)
			{
				foreach (Element child in element.Children)
				{
					foreach (IMnemonicElement elm in GetMnemonicElements(child, mnemonicChar))
						yield return elm;
				}
			}
		}
	}

	#region AccessibilityImplementation
	protected override void WndProc(ref Message m)
	{
		if (m.Msg == NativeMethods.WM_GETOBJECT && m.LParam == NativeMethods.UiaRootObjectId && !DesignMode)
		{
			// The provider is used here without a null check, and Initialize is called on it
			// directly, so CreateUiaControl must return a non-null control.
			m.Result = AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, AutomationProvider);
		}
		else
		{
			base.WndProc(ref m);
		}
	}

	/// <summary>
	/// Gets the accessibility interface of this drop-down form.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public System.Windows.Automation.Provider.IRawElementProviderSimple AutomationProvider
	{
		get
		{
			if (_uiaElement == null)
				_uiaElement = CreateUiaControl();

			_uiaElement.Initialize();
			return _uiaElement;
		}
	}


	[EditorBrowsable(EditorBrowsableState.Never)]
	protected abstract UiaControl CreateUiaControl();

	private bool _isPendingSetup;

	/// <summary>
	/// Only stored here; nothing in this class reads it.
	/// </summary>
	internal bool IsPendingSetup
	{
		get { return _isPendingSetup; }
		set { _isPendingSetup = value; }
	}

	#endregion

}
