using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Licensing;
using C1.Win.Input.Base;
using C1.Win.Input.Localization;
using C1.Win.Input.Styles;

namespace C1.Win.Input
{
	/// <summary>
	/// Represents a split button: its main part runs its own action (<see cref="Control.Click"/>), its arrow
	/// opens a list of <see cref="SplitButtonItem"/> objects.
	/// </summary>
	[C1Description("C1SplitButton", "Represents a button with a drop-down list of items.")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(C1SplitButton), "C1SplitButton.png")]
	public class C1SplitButton : C1ButtonControl, IItemOwner, ElementOwner
	{
		private SplitButtonPanel _button;
		private SplitDropDownForm _form;
		private readonly DropDownManager _manager = new DropDownManager();

		/// <summary>
		/// Initializes a new instance of the <see cref="C1SplitButton"/> class.
		/// </summary>
		public C1SplitButton() : base(new SplitButtonElement())
		{
			ProviderInfo.Validate(typeof(C1SplitButton), this);
			Items = new SplitButtonItemCollection(this);
		}

		internal override IPressableElement ButtonElement
		{
			get
			{
				if (_button == null)
				{
					_button = new SplitButtonPanel();
					// The arrow part toggles the list. The main part only raises Click.
					_button.DropDownClick += (s, e) => DroppedDown = !DroppedDown;
				}
				return _button;
			}
		}

		/// <summary>
		/// Gets the items of the drop-down list.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1SplitButton.Items", "The items of the drop-down list.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SplitButtonItemCollection Items { get; }

		/// <summary>
		/// Gets or sets the C1SplitButton styles.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1SplitButton.Styles", "The C1SplitButton styles.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SplitButtonStyles Styles
		{
			get { return ThemeProvider.CurrentTheme as SplitButtonStyles; }
			set
			{
				if (!ReferenceEquals(ThemeProvider.CurrentTheme, value))
					ThemeProvider.CurrentTheme.Copy(value);
			}
		}

		/// <summary>
		/// Gets or sets whether the drop-down list is open.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DroppedDown
		{
			// The list is open only if its form exists and is visible.
			get { return _form != null && _form.Visible; }
			set
			{
				if (value == DroppedDown)
					return;
				if (value)
				{
					// A list with no visible items is never opened, and no form is created for it.
					if (!Items.Any(i => i.Visible))
						return;
					if (_form == null)
						_form = new SplitDropDownForm(this);
					// Items are reloaded on every opening, so changes to Items appear the next
					// time the list opens.
					SplitButtonItem.Open(_form, Items, Styles, Element.GetDpi(this));
				}
				else
					_form.CloseForm();
			}
		}

		/// <summary>Occurs when the drop-down list opens.</summary>
		[C1Category("Action")]
		public event EventHandler DropDownOpened;

		/// <summary>Occurs when the drop-down list closes.</summary>
		[C1Category("Action")]
		public event EventHandler DropDownClosed;

		internal SplitDropDownForm ActiveDropDownForm => _form;

		/// <summary>Gets the element of the button, whose arrow part opens the list.</summary>
		internal SplitButtonPanel ButtonCore => (SplitButtonPanel)ButtonElement;

		protected override UIAutomation.UiaControl CreateUiaControl()
		{
			return new SplitButtonProvider(this);
		}

		internal DropDownManager Manager => _manager;

		protected override void Dispose(bool disposing)
		{
			if (disposing && _form != null)
			{
				_form.Dispose();
				_form = null;
			}
			base.Dispose(disposing);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// F4 with any modifiers, or exactly Alt+Down, toggles the list. The key is marked
			// handled before KeyDown handlers see it.
			if (!e.Handled && (e.KeyCode == Keys.F4 || e.KeyData == (Keys.Alt | Keys.Down)))
			{
				DroppedDown = !DroppedDown;
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		#region IItemOwner
		IEnumerable<SplitButtonItem> IItemOwner.Items => Items;
		C1SplitButton IItemOwner.SplitButton => this;
		bool IItemOwner.IsSeparator => false;
		Control IDropDownOwner.HostControl => this;
		bool IDropDownOwner.IsRightToLeft => RightToLeft == RightToLeft.Yes;
		bool IDropDownOwner.IsClosing { get; set; }
		IDropDownForm IDropDownOwner.DropDownForm => _form;
		bool IDropDownOwner.StickDropDownToSideBorder => false;
		/// <summary>
		/// Closing from the drop-down goes through DroppedDown, like every other close.
		/// </summary>
		void IDropDownOwner.CloseForm() => DroppedDown = false;
		Control IDropDownOwner.GetFocusableControl() => null;
		void IDropDownOwner.OnPostChanges(Element element) { }

		void IDropDownOwner.HandleDropDownOpened()
		{
			_button.IsDroppedDown = true;
			DropDownOpened?.Invoke(this, EventArgs.Empty);
		}

		void IDropDownOwner.HandleDropDownClosed()
		{
			// The active sub-item is cleared before DropDownClosed is raised.
			_manager.SetActiveItem(null);
			_button.IsDroppedDown = false;
			DropDownClosed?.Invoke(this, EventArgs.Empty);
		}
		#endregion
	}

	/// <summary>
	/// An item of a <see cref="C1SplitButton"/>'s drop-down list: clicking it raises its <see cref="Click"/>
	/// and closes the list; an item with items of its own opens them in a sub-list.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class SplitButtonItem : Component, IItemOwner, IDropDownOwnerExtended
	{
		private readonly IconTextItem _element;
		private SplitDropDownForm _form;
		private bool _visible = true, _enabled = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="SplitButtonItem"/> class.
		/// </summary>
		public SplitButtonItem()
		{
			Items = new SplitButtonItemCollection(this);
			_element = new IconTextItem(this);
			((IItemElement)_element).Clicked += (s, e) => PerformClick();
		}

		/// <summary>Gets or sets the text of the item; "-" makes it a separator line.</summary>
		[DefaultValue("")]
		public string Text
		{
			get { return _element.Text; }
			// A null value is stored as an empty string.
			set { _element.Text = value ?? string.Empty; }
		}

		/// <summary>Gets or sets the icon of the item.</summary>
		[DefaultValue(null)]
		public C1Icon Icon
		{
			get { return _element.Icon; }
			set { _element.Icon = value; }
		}

		/// <summary>Gets or sets whether the item is shown.</summary>
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			// The flag and the element are kept in step. Open shows only items whose flag is true.
			set { _visible = value; _element.Visible = value; }
		}

		/// <summary>Gets or sets whether the item can be clicked.</summary>
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; _element.Enabled = value; }
		}

		/// <summary>Gets the items of the item's sub-list.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SplitButtonItemCollection Items { get; }

		// the split button the item belongs to
		internal C1SplitButton SplitButton { get { return Parent is C1SplitButton b ? b : (Parent as SplitButtonItem)?.SplitButton; } }

		/// <summary>Occurs when the item is clicked.</summary>
		public event EventHandler Click;

		internal IItemOwner Parent { get; set; }

		internal bool HasVisibleItems => Items.Any(i => i.Visible);

		/// <summary>
		/// Clicks the item: an item with a sub-list opens it, other items raise <see cref="Click"/> and close the drop-down.
		/// </summary>
		public void PerformClick()
		{
			// Clicks on disabled items and separators are ignored.
			if (!_enabled || IsSeparator)
				return;
			C1SplitButton button = SplitButton;
			// An item with visible sub-items opens its sub-list and raises no Click. If all its
			// sub-items are hidden, it acts as a plain item.
			if (HasVisibleItems)
			{
				button?.Manager.SetActiveItem(this);
				OpenDropDown();
				return;
			}
			// The whole drop-down is closed before Click is raised, so handlers run with the list
			// closed.
			if (button != null)
				button.DroppedDown = false;
			Click?.Invoke(this, EventArgs.Empty);
		}

		internal void OpenDropDown()
		{
			if (_form == null)
				_form = new SplitDropDownForm(this);
			if (!_form.Visible)
				Open(_form, Items, SplitButton?.Styles, SplitButton != null ? Element.GetDpi(SplitButton) : 96);
		}

		// Fills a drop-down with the visible items and opens it.
		internal static void Open(SplitDropDownForm form, IEnumerable<SplitButtonItem> items, SplitButtonStyles styles, int dpi)
		{
			// Hidden items are left out of the list.
			form.SetItems(items.Where(i => i.Visible));
			if (styles != null)
				form.ApplyStyle(styles, dpi);
			form.OpenForm();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_form?.Dispose();
				_element.Dispose();
			}
			base.Dispose(disposing);
		}

		#region IItemOwner
		IEnumerable<SplitButtonItem> IItemOwner.Items => Items;
		C1SplitButton IItemOwner.SplitButton => SplitButton;
		/// <summary>Gets whether the item is a separator line (its text is "-").</summary>
		[Browsable(false)]
		public bool IsSeparator => Text == "-";
		Element IDropDownOwnerExtended.ContentElement => _element;
		Control IDropDownOwner.HostControl => _element.HostControl;
		bool IDropDownOwner.IsRightToLeft => SplitButton?.RightToLeft == RightToLeft.Yes;
		bool IDropDownOwner.IsClosing { get; set; }
		IDropDownForm IDropDownOwner.DropDownForm => _form;
		/// <summary>
		/// Sub-lists open beside the item's border rather than below it.
		/// </summary>
		bool IDropDownOwner.StickDropDownToSideBorder => true;
		void IDropDownOwner.CloseForm() => _form?.CloseForm();
		Control IDropDownOwner.GetFocusableControl() => null;
		void IDropDownOwner.HandleDropDownOpened() => _element.IconHidden = false;
		void IDropDownOwner.HandleDropDownClosed() { }
		void IDropDownOwner.OnPostChanges(Element element) { }
		#endregion

		public override string ToString() => Text;
	}

	/// <summary>
	/// The items of a <see cref="C1SplitButton"/> or of a <see cref="SplitButtonItem"/>'s sub-list.
	/// </summary>
	public class SplitButtonItemCollection : Collection<SplitButtonItem>
	{
		private readonly IItemOwner _owner;

		internal SplitButtonItemCollection(IItemOwner owner)
		{
			_owner = owner;
		}

		protected override void InsertItem(int index, SplitButtonItem item)
		{
			base.InsertItem(index, item);
			// The parent is set after the base insert, so it is only set when the insert succeeds.
			item.Parent = _owner;
			UpdateArrow();
		}

		protected override void SetItem(int index, SplitButtonItem item)
		{
			// The replaced item is detached. The count does not change, so the arrow stays as it
			// is.
			this[index].Parent = null;
			base.SetItem(index, item);
			item.Parent = _owner;
		}

		protected override void RemoveItem(int index)
		{
			this[index].Parent = null;
			base.RemoveItem(index);
			UpdateArrow();
		}

		protected override void ClearItems()
		{
			// Every item is detached before the list empties, because afterwards they can no
			// longer be reached.
			foreach (SplitButtonItem item in this)
				item.Parent = null;
			base.ClearItems();
			UpdateArrow();
		}

		// an item with a sub-list shows an arrow
		private void UpdateArrow()
		{
			// The arrow is shown whenever the owner has any items, including hidden ones. Only
			// owners whose content element is an IconTextItem are affected.
			if (_owner is IDropDownOwnerExtended o && o.ContentElement is IconTextItem e)
				e.IconHidden = Count == 0;
		}
	}
}
