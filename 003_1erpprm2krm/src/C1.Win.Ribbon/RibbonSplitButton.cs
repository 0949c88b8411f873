#pragma warning disable 1591

#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

using C1.Framework;
using C1.Util;
using C1.Util.Win;
using System.Windows.Automation;
using Microsoft.Win32;
using System.Security;

using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon.Localization;
using System.Diagnostics.CodeAnalysis;
using SysKeys = System.Windows.Forms.Keys;
using System.Xml;

#endregion

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The RibbonSplitButton represents a split button that provides both button and menu functionality.
	/// </summary>
	[DefaultEvent("Click")]
	public class RibbonSplitButton : RibbonDropDownBase, DropDownHostItem, ISupportUiaContainer, IUiaSplitButton
	{
		/// <summary>
		/// Initializes a new instance of the <b>RibbonSplitButton</b> class.
		/// </summary>
		public RibbonSplitButton() { }

		/// <summary>
		/// Initializes a new instance of the <b>RibbonSplitButton</b> class with the specified text.
		/// </summary>
		/// <param name="text">A string that represents the text of the split button.</param>
		public RibbonSplitButton(string text)
			: this(text, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>RibbonSplitButton</b> class with the specified text and an image.
		/// </summary>
		/// <param name="text">A string that represents the text of the split button.</param>
		/// <param name="smallImage">A small image displayed in the small size mode, and simplified ribbon state.</param>
		public RibbonSplitButton(string text, Image smallImage)
			: this(text, smallImage, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>RibbonSplitButton</b> class with the specified text, a small and a large image.
		/// </summary>
		/// <param name="text">A string that represents the text of the split button.</param>
		/// <param name="smallImage">A small image displayed in the small size mode, and simplified ribbon state.</param>
		/// <param name="largeImage">A large image displayed in the normal size mode.</param>
		public RibbonSplitButton(string text, Image smallImage, Image largeImage)
			: base(smallImage, largeImage)
		{
			// The text lives in the shared settings, which store a null text as an empty string.
			this.Text = text;
		}

		#region Private

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public XRibbonSplitButton XRibbonSplitButton
		{
			// The cast holds because CreateXRibbonElement always creates an XRibbonSplitButton.
			get { return (XRibbonSplitButton)XRibbonElement; }
		}

		internal RibbonSplitButtonItem SharedSplitItem
		{
			get { return (RibbonSplitButtonItem)SharedItem; }
		}

		#region Instantiation

		internal override void CreateXRibbonElement()
		{
			XRibbonElement = new XRibbonSplitButton(this);
		}

		internal override void CreateSharedItem()
		{
			// This is built from the element created by CreateXRibbonElement, so that method must
			// have run first.
			SharedItem = new RibbonSplitButtonItem(XRibbonSplitButton);
		}

		#endregion

		#region IInitializable

		/// <summary>
		/// This member overrides <see cref="IInitializable.InitializeNew"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitializeNew(RibbonItemCollection collection)
		{
			// A button added in the designer gets the default icon and the localized split-button
			// caption.
			AddDefaultIcon(collection);
			Text = Strings.MiscStrings.SplitButton;			
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// This member overrides <see cref="C1.Win.Ribbon.RibbonItemBase.Dispose(bool)"/>.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// remove shortcut keys for unused items
			if (!IsDisposed && SharedItem.SyncElements.Count == 1 && ShortcutKeys != SysKeys.None && RibbonControl != null)
			{
				// All copies share one shortcut registration keyed by SharedItem. Only the last
				// remaining copy (one sync element) removes it, so disposing one copy keeps the
				// shortcut alive for the others. The IsDisposed check keeps a second Dispose from
				// removing it again.
				RibbonControl.RemoveShortcut(SharedItem);
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Type Code

		internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.SplitButton;
		}

		#endregion

		#region IWinFormsComponent

		internal override bool TryAddShortcut(IRibbonControl control)
		{
			// add this ribbon item to ribbon control
			if (base.TryAddShortcut(control))
			{
				// The shortcut is registered only after the base accepts the control, and never
				// for Keys.None.
				if (ShortcutKeys != SysKeys.None)
					control.AddShortcut(SharedItem, ShortcutKeys);
				// The result is true even when there is no shortcut to register.
				return true;
			}
			return false;
		}

		#endregion

		#region Editors

		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.SplitButtonItemsCE;
				default:
					// Only the Items list has a caption. Every other list type gets null.
					return null;
			}
		}
		#endregion

		#region IUiaName

		internal override string GetButtonText()
		{
			// returns the item's text
			return this.Text;
		}

		#endregion

		#region XML Serialization

		/// <summary>
		/// This member overrides <see cref="ISupportXmlSerialization.Load"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			// The pressed icons are read from the same node after the base members have been
			// loaded.
			base.Load(node, rc);
			LoadPressedIcons(node);
		}

		internal override void ReadXmlAttributes(XmlNode n)
		{
			// RibbonSplitButton own members
			Text = XmlUtil.Read(n, "text", string.Empty);
			KeyTip = XmlUtil.Read(n, "keyTip", string.Empty);
			string s = XmlUtil.Read(n, "shortcutKey", string.Empty);
			// An empty attribute means no shortcut. The value goes through the ShortcutKeys
			// setter, so an invalid shortcut throws InvalidEnumArgumentException, and a changed
			// value is registered with the ribbon control when one is reachable.
			if (s.Length != 0) ShortcutKeys = UiHelper.StringToKeys(s); else ShortcutKeys = SysKeys.None;
			s = XmlUtil.Read(n, "dropDownAlign", string.Empty);
			// A missing attribute means Default, which matches Save writing the attribute only for
			// other values. An unknown name makes Enum.Parse throw an ArgumentException.
			if (s.Length > 0) DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), s); else DropDownAlign = DropDownAlignment.Default;
			// These defaults (0, 0, false, true, false) are the same ones WriteXmlAttributes
			// passes, so the values round-trip.
			LargeItemDropDownWidth = XmlUtil.Read(n, "largeItemDropDownWidth", 0);
			MaxDropDownItems = XmlUtil.Read(n, "maxDropDownItems", 0);
			GripHandleVisible = XmlUtil.Read(n, "gripHandleVisible", false);
			ButtonEnabled = XmlUtil.Read(n, "buttonEnabled", true);
			// Pressed is read after this through its setter, so a loaded value that differs from
			// the current one raises PressedChanged.
			ToggleOnClick = XmlUtil.Read(n, "toggleOnClick", false);
			// RibbonSplitButton members
			Pressed = XmlUtil.Read(n, "pressed", false);
		}

		/// <summary>
		/// This member overrides <see cref="ISupportXmlSerialization.Save"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			// Save start tag
			writer.WriteStartElement("splitButton");
			// Save basic members
			base.Save(writer);
			// Save RibbonSplitButton members
			PressedIconSet.WriteXml(writer, "Pressed");
			// The pressed icons are written inside the splitButton element, after the base members
			// and before the end tag.
			writer.WriteEndElement();
		}

		internal override void WriteXmlAttributes(XmlWriter writer)
		{
			// Save SplitButton members
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			string s = string.Empty;
			// Keys.None is written as an empty string, which ReadXmlAttributes turns back into
			// Keys.None.
			if (ShortcutKeys != SysKeys.None) s = UiHelper.KeysToString(ShortcutKeys);
			XmlUtil.Write(writer, "shortcutKey", s, string.Empty);
			// The attribute is written only for a non-default alignment, and a missing attribute
			// reads back as Default.
			if (DropDownAlign != DropDownAlignment.Default)
				writer.WriteAttributeString("dropDownAlign", DropDownAlign.ToString());
			XmlUtil.Write(writer, "largeItemDropDownWidth", LargeItemDropDownWidth, 0);
			XmlUtil.Write(writer, "maxDropDownItems", MaxDropDownItems, 0);
			XmlUtil.Write(writer, "gripHandleVisible", GripHandleVisible, false);
			XmlUtil.Write(writer, "buttonEnabled", ButtonEnabled, true);
			XmlUtil.Write(writer, "toggleOnClick", ToggleOnClick, false);
			XmlUtil.Write(writer, "pressed", Pressed, false);
		}

		internal void LoadPressedIcons(XmlNode n)
		{
			// The set is cleared first so that loading twice does not pile up icons.
			PressedIconSet.Clear();
			C1BitmapIcon i = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(n, "smallPressedImageIndex", -1),
				ImageKey = XmlUtil.Read(n, "smallPressedImageKey", string.Empty),
				Source = XmlUtil.ReadImage(n, "pressedImage")
			};
			// Small pressed icons are 16x16 and large ones are 32x32.
			i.Size = new Size(16, 16);
			// If an index or key is given, the image comes from the ribbon's image list. For
			// example, smallPressedImageIndex="3" makes this icon show image 3 of
			// Ribbon.SmallImageList even without a pressedImage.
			bool compatibilityMode = i.ImageIndex != -1 || !string.IsNullOrEmpty(i.ImageKey);
			if (compatibilityMode)
			{
				i.ImageList = Ribbon.SmallImageList;
			}
			// An icon with no index, no key and no image is not added.
			if (compatibilityMode || i.Source != null)
			{
				PressedIconSet.Add(i);
			}
			C1BitmapIcon i2 = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(n, "largePressedImageIndex", -1),
				ImageKey = XmlUtil.Read(n, "largePressedImageKey", string.Empty),
				Source = XmlUtil.ReadImage(n, "largePressedImage")
			};
			i2.Size = new Size(32, 32);
			bool compatibilityMode2 = i2.ImageIndex != -1 || !string.IsNullOrEmpty(i2.ImageKey);
			if (compatibilityMode2)
			{
				// Large pressed icons come from LargeImageList, not SmallImageList.
				i2.ImageList = Ribbon.LargeImageList;
			}
			if (compatibilityMode2 || i2.Source != null)
			{
				PressedIconSet.Add(i2);
			}
			// The iconSetPressed node is read after the attribute-based icons, which are already
			// in the set by then.
			XmlNode smallIconSetPartNode = n.SelectSingleNode("iconSetPressed");
			if (smallIconSetPartNode != null)
			{
				PressedIconSet.ReadXml(smallIconSetPartNode);
			}
		}

		#endregion

		#endregion

		#region Public

		#region Properties

		#region CanBeAddedToQat

		/// <summary>
		/// This member overrides <see cref="C1.Win.Ribbon.RibbonItemBase.CanBeAddedToQat"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool CanBeAddedToQat
		{
			get
			{
				return base.CanBeAddedToQat;
			}

			set
			{
				base.CanBeAddedToQat = value;
			}
		}

		#endregion

		#region ShowInMore
		/// <summary>
		/// Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
		[DefaultValue(true)]
		public bool ShowInMore
		{
			get
			{
				return SharedSplitItem.ShowInMore;
			}
			set
			{
				SharedSplitItem.ShowInMore = value;
			}
		}
		#endregion
		#region Text

		/// <summary>
		/// Gets or sets the text associated with the split button.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonSplitButton.Text", "Gets or sets the text associated with the split button.")]
		[Localizable(true)]
		public string Text
		{
			get
			{
				return SharedSplitItem.Text;
			}
			set
			{
				SharedSplitItem.Text = value;
			}
		}

		/// <exclude/>
		protected virtual bool ShouldSerializeText()
		{
			return !string.IsNullOrEmpty(Text);
		}

		/// <exclude/>
		protected virtual void ResetText()
		{
			Text = string.Empty;
		}

		#endregion

		#region KeyTip

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a RibbonSplitButton.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonSplitButton.")]
		[Localizable(true)]
		[DefaultValue("")]
		public string KeyTip
		{
			get
			{
				return SharedSplitItem.KeyTip;
			}
			set
			{
				SharedSplitItem.KeyTip = value;
			}
		}

		#endregion
		
		#region ShortcutKeys

		/// <summary>
		/// Gets or sets the shortcut key associated with the split button.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.ShortcutKeys", "The shortcut keys associated with the split button.")]
		[Localizable(true)]
		[DefaultValue(SysKeys.None)]
		public SysKeys ShortcutKeys
		{
			get
			{
				return SharedSplitItem.ShortcutKeys;
			}
			set
			{
				// Setting the same value again does nothing, so nothing is re-validated or
				// re-registered.
				if (ShortcutKeys != value)
				{
					string s = UiHelper.KeysToString(value);
					// Keys.None is always accepted, since it clears the shortcut. Any other value
					// must be a valid ToolStrip shortcut, or the setter throws with the key text
					// in the message. That text is computed before the check so the message can
					// use it.
					if (value != SysKeys.None && !ToolStripManager.IsValidShortcut(value))
					{
						throw new InvalidEnumArgumentException(string.Format(Strings.MiscStrings.KeysNotShortcut, s));
					}
					// The value is stored before it is registered. Without an owner or ribbon
					// control only the value is kept, and TryAddShortcut registers it later.
					SharedSplitItem.ShortcutKeys = value;
					if (ItemOwner != null && ItemOwner.RibbonControl != null)
					{
						ItemOwner.RibbonControl.AddShortcut(SharedItem, value);
					}
				}
			}
		}
		#endregion

		#region DropDownAlign

		/// <summary>
		/// This member overrides <see cref="C1.Win.Ribbon.RibbonDropDownBase.DropDownAlign"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
		[DefaultValue(DropDownAlignment.Default)]
		[Localizable(true)]
		public new DropDownAlignment DropDownAlign
		{
			get
			{
				return SharedSplitItem.DropDownAlign;
			}

			set
			{
				SharedSplitItem.DropDownAlign = value;
			}
		}

		#endregion

		#region LargeItemDropDownWidth

		/// <summary>
		/// Specifies the width of a drop-down menu with large items if the value is greater than 100.
		/// Large items (buttons and menus) show the Description text.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.LargeItemDropDownWidth", "Specifies the width of a drop-down menu with large items if the value is greater than 100. Large items (buttons and menus) show the Description text.")]
		[DefaultValue(0)]
		public int LargeItemDropDownWidth
		{
			get
			{
				return SharedSplitItem.LargeItemDropDownWidth;
			}
			set
			{
				SharedSplitItem.LargeItemDropDownWidth = value;
			}
		}

		#endregion

		#region PreferredItemSize

		/// <summary>
		/// Specifies the size of the drop down items.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.PreferredItemSize", "Specifies the size of the drop down items.")]
		[DefaultValue(ItemSize.Auto)]
		public ItemSize PreferredItemSize
		{
			get
			{
				return SharedSplitItem.PreferredItemSize;
			}
			set
			{
				SharedSplitItem.PreferredItemSize = value;
			}
		}

		#endregion

		#region MaxDropDownItems

		/// <summary>
		/// Gets or sets the maximum number of items to display in the drop-down list.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.MaxDropDownItems", "Gets or sets the maximum number of items to display in the drop-down list.")]
		[DefaultValue(0)]
		public virtual int MaxDropDownItems
		{
			get
			{
				return SharedSplitItem.MaxDropDownItems;
			}
			set
			{
				SharedSplitItem.MaxDropDownItems = value;
			}
		}

		#endregion

		#region GripHandleVisible

		/// <summary>
		/// Gets or sets a value indicating whether the drop-down can be resized.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonSplitButton.GripHandleVisible", "Gets or sets a value indicating whether the drop-down can be resized.")]
		[DefaultValue(false)]
		public virtual bool GripHandleVisible
		{
			get
			{
				return SharedSplitItem.GripHandleVisible;
			}
			set
			{
				SharedSplitItem.GripHandleVisible = value;
			}
		}

		#endregion

		#region ButtonEnabled

		/// <summary>
		/// Indicates whether the button portion of the split button is enabled or disabled.
		/// It doesn't affect the state of the drop-down.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.ButtonEnabled", "Indicates whether the button portion of the split button is enabled or disabled. It doesn't affect the state of the drop-down.")]
		[DefaultValue(true)]
		public bool ButtonEnabled
		{
			get
			{
				return SharedSplitItem.ButtonEnabled;
			}
			set
			{
				SharedSplitItem.ButtonEnabled = value;
			}
		}

		#endregion

		#region ToggleOnClick

		/// <summary>
		/// Indicates whether the split button should remain in pressed state after clicking on it.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.ToggleOnClick", "Indicates whether the split button should remain in pressed state after clicking on it.")]
		[DefaultValue(false)]
		public bool ToggleOnClick
		{
			get
			{
				return SharedSplitItem.ToggleOnClick;
			}
			set
			{
				SharedSplitItem.ToggleOnClick = value;
			}
		}
		#endregion

		#region PressedIconSet

		/// <summary>
		/// Gets the icon set for the Pressed state.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonSplitButton.PressedIconSet", "Gets the icon set for the Pressed state.")]
		[Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public IconSet PressedIconSet
		{
			get
			{
				// This returns the shared CheckedImage, so all copies show one set of pressed
				// icons. The property has only a getter, and the designer serializes its content.
				return SharedSplitItem.CheckedImage;
			}
		}

		#endregion

		#region Checked
		/// <summary>
		/// Indicates whether the split button is pressed (toggled).
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonSplitButton.Pressed", "Indicates whether the split button is pressed (toggled).")]
		[DefaultValue(false)]
		public bool Pressed
		{
			get
			{
				return SharedSplitItem.Pressed;
			}
			set
			{
				// PressedChanged is raised only on a real change. Setting the current value raises
				// nothing.
				if (SharedSplitItem.Pressed != value)
				{
					SharedSplitItem.Pressed = value;
					RaisePressedChanged();
				}
			}
		}
		#endregion

		#endregion

		#region Events
		/// <summary>
		/// Occurs when the button is clicked.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonSplitButton.Click", "Occurs when the button is clicked.")]
		public event EventHandler Click
		{
			add
			{
				SharedSplitItem.ClickHandler += value;
			}
			remove
			{
				// Removing a handler tolerates a null shared item. Adding one does not.
				if (SharedSplitItem != null)
				{
					SharedSplitItem.ClickHandler -= value;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="Click"/> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnClick(EventArgs e)
		{
			// The handlers live on the shared item, so one subscription fires for a click on any
			// copy. The sender is this button.
			var evandler = SharedSplitItem.ClickHandler;
			if (evandler != null)
			{
				evandler(this, e);
			}
		}

		internal void PerformClick()
		{
			// A disposed button ignores clicks, including ones coming from UI Automation Invoke.
			if (!IsDisposed)
			{
				// Mouse capture is released before any Click handler runs.
				Win32.ReleaseCapture();
				OnClick(EventArgs.Empty);
				// The ribbon-level event follows the Click handlers.
				PerformRibbonEvent(RibbonEventType.Click);
			}
		}

		/// <summary>
		/// Occurs whenever the Pressed property is changed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonToggleButton.PressedChanged", "Occurs whenever the Pressed property is changed.")]
		public event EventHandler PressedChanged
		{
			add
			{
				SharedSplitItem.PressedChangedHandler += value;
			}
			remove
			{
				if (SharedSplitItem != null)
				{
					SharedSplitItem.PressedChangedHandler -= value;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="PressedChanged"/> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnPressedChanged(EventArgs e)
		{
			var evandler = SharedSplitItem.PressedChangedHandler;
			if (evandler != null)
			{
				evandler(this, e);
			}
		}

		internal void RaisePressedChanged()
		{
			// A disposed button raises nothing, although the Pressed setter has already stored and
			// pushed the new value.
			if (!IsDisposed)
			{
				OnPressedChanged(EventArgs.Empty);
				PerformRibbonEvent(RibbonEventType.PressedChanged);
			}
		}

		#endregion

		#region UI Automation

		/// <summary>
		/// This member overrides <see cref="ISupportUiaContainer.InnerItems"/>.
		/// </summary>
		IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
		{
			get
			{
				List<UiaItem> items = new List<UiaItem>();
				// There are two UIA children: the button part first, then the drop-down part.
				items.Add(new UiaButton(UiaPeer, XRibbonSplitButton.ButtonPanel, XRibbonSplitButton.ButtonPanel, null, null));
				items.Add(new UiaButton(UiaPeer, XRibbonSplitButton.DropDownPart, XRibbonSplitButton.DropDownPart, null, null));
				return items;
			}
		}

		#endregion

		#region IUiaSplitButton

		/// <summary>
		/// This member overrides <see cref="IUiaSplitButton.ExpandCollapseState"/>.
		/// </summary>
		ExpandCollapseState System.Windows.Automation.Provider.IExpandCollapseProvider.ExpandCollapseState
		{
			get
			{
				// An open drop-down counts as fully expanded only when its item count equals
				// MaxDropDownItems. For example, with the default MaxDropDownItems of 0 and 5
				// items, it reports PartiallyExpanded.
				if (!DroppedDown) return ExpandCollapseState.Collapsed;
				if (XDropDown.DropDownPane.GetItemList(ItemListType.Items).Count != MaxDropDownItems)
					return ExpandCollapseState.PartiallyExpanded;
				return ExpandCollapseState.Expanded;
			}
		}

		/// <summary>
		/// This member overrides <see cref="IUiaSplitButton.Invoke"/>.
		/// </summary>
		void System.Windows.Automation.Provider.IInvokeProvider.Invoke()
		{
			// behaves just like if the button was clicked
			this.PerformClick();
		}

		/// <summary>
		/// This member overrides <see cref="IUiaSplitButton.Expand"/>.
		/// </summary>
		void System.Windows.Automation.Provider.IExpandCollapseProvider.Expand()
		{
			// Expand toggles, so calling it while the drop-down is already open closes it.
			XDropDown.ToggleDropDown();
		}

		/// <summary>
		/// This member overrides <see cref="IUiaSplitButton.Collapse"/>.
		/// </summary>
		void System.Windows.Automation.Provider.IExpandCollapseProvider.Collapse()
		{
			// Collapse toggles too, so calling it while the drop-down is closed opens it.
			XDropDown.ToggleDropDown();
		}

		#endregion

		#endregion
	}
}
