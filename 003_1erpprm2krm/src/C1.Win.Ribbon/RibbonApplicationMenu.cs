using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using C1.Framework;
using System.Reflection;
using C1.Util.Win;
using System.Xml;
using C1.Win.Ribbon.Localization;

#pragma warning disable 108
#pragma warning disable 114

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents an application menu button in a <see cref="C1Ribbon"/> control.
	/// </summary>
	[DefaultEvent("DoubleClick")]
	public class RibbonApplicationMenu : RibbonDropDownBase, IReadyCheck
	{
		/// <summary>
		/// Save writes this name as the element tag. Load reads whatever node it is given and does
		/// not check the tag.
		/// </summary>
		private string _rootXmlName = "appMenu";

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonApplicationMenu"/> class.
		/// </summary>
		public RibbonApplicationMenu()
		{ }

		/// <summary>
		/// These back RightPaneItems and BottomPaneItems. The left pane reuses the inherited
		/// _sharedItems_ list, which is ItemListType.Items.
		/// </summary>
		internal RibbonItemCollection rightPaneItemList;

		internal RibbonItemCollection bottomPaneItemList;

		internal string GetElementName()
		{
			return _rootXmlName;
		}

		#region RibbonElement

		internal override void CreateXRibbonElement()
		{
			this.XRibbonElement = new AppMenuButton(this);
		}
		#endregion

		#region Internal shared collections cereation and destrucion
		internal override void InitializeCollections()
		{
			base.InitializeCollections();
			// The bottom pane is registered as ItemListType.ExtraItems. GetItems,
			// GetEditorNewItemTypes, IsValidItem and GetEditorCaption all depend on this same
			// mapping, so they must change together.
			rightPaneItemList = new RibbonItemCollection(this, ItemListType.RightPaneItems);
			bottomPaneItemList = new RibbonItemCollection(this, ItemListType.ExtraItems);
		}

		internal override void DisposeCollections()
		{
			// Both pane lists are assumed to exist here. They are only created in
			// InitializeCollections.
			base.DisposeCollections();
			rightPaneItemList.ClearAndDisposeItemsDirect();
			bottomPaneItemList.ClearAndDisposeItemsDirect();
		}
		#endregion

		#region ClearCollectionsOnDesignSurface()
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			PropertyDescriptor pd;

			// Nested collections of the children are cleared before their parent lists are
			// disposed below, so each child is still alive while its own collections are cleared.
			foreach (RibbonItem ri in _sharedItems_)
				ri.ClearCollectionsOnDesignSurface(cd);

			foreach (RibbonItem ri in rightPaneItemList)
				ri.ClearCollectionsOnDesignSurface(cd);

			foreach (RibbonItem ri in bottomPaneItemList)
				ri.ClearCollectionsOnDesignSurface(cd);

			// The descriptor is found by property name, so renaming LeftPaneItems, RightPaneItems
			// or BottomPaneItems makes Find return null. Each clear sits between Changing and
			// Changed for the matching property.
			pd = TypeDescriptor.GetProperties(this).Find("LeftPaneItems", false);
			cd.Changing(this, pd);
			_sharedItems_.ClearAndDisposeItemsDirect();
			cd.Changed(this, pd);

			pd = TypeDescriptor.GetProperties(this).Find("RightPaneItems", false);
			cd.Changing(this, pd);
			rightPaneItemList.ClearAndDisposeItemsDirect();
			cd.Changed(this, pd);

			pd = TypeDescriptor.GetProperties(this).Find("BottomPaneItems", false);
			cd.Changing(this, pd);
			bottomPaneItemList.ClearAndDisposeItemsDirect();
			cd.Changed(this, pd);
		}
		#endregion

		#region TypeCode
		internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.AppMenu;
		}
		#endregion

		#region GetItems()
		/// <summary>
		/// Gets the items this ribbon item hosts and operates with.
		/// </summary>
		/// <param name="listType">The type of items to retrieve.</param>
		/// <returns>Element containing specified list of items.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			// Any list type other than these three returns null. RefreshItemElements checks for
			// that null.
			switch (listType)
			{
				case ItemListType.Items:
					return _sharedItems_;

				case ItemListType.RightPaneItems:
					return rightPaneItemList;

				case ItemListType.ExtraItems:
					return bottomPaneItemList;

				default:
					return null;
			}
		}
		#endregion

		#region ... Editor specific ...
		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return new Type[] 
					{
	                    typeof(RibbonButton),
	                    typeof(RibbonLabel),
						typeof(RibbonMenu),
	                    typeof(RibbonSeparator),
	                    typeof(RibbonSplitButton),
						typeof(RibbonToggleButton)
                    };

				case ItemListType.RightPaneItems:
					return new Type[] { typeof(RibbonListItem) };

				case ItemListType.ExtraItems:
					return new Type[] { typeof(RibbonButton)  };

				default:
					return null;
			}
		}

		/// <summary>
		/// ControlHost is accepted in the left pane even though the editor never offers it. Button
		/// is valid in both the left and the bottom panes, and ListItem only in the right pane.
		/// Every other type is rejected in every pane. OnValidate relies on this unless an internal
		/// update is running.
		/// </summary>
		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			switch (item.TypeCode)
			{
				case RibbonItemTypeCode.Button:
				{
					if (listType == ItemListType.Items || listType == ItemListType.ExtraItems)
						return true;

					break;
				}

				case RibbonItemTypeCode.ControlHost:
				case RibbonItemTypeCode.ToggleButton:
				case RibbonItemTypeCode.Separator:
				case RibbonItemTypeCode.Label:
				case RibbonItemTypeCode.SplitButton:
				case RibbonItemTypeCode.Menu:
				{
					if (listType == ItemListType.Items)
						return true;

					break;
				}

				case RibbonItemTypeCode.ListItem:
				{
					if (listType == ItemListType.RightPaneItems)
						return true;

					break;
				}
			}

			return false;
		}
        
		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.AppMenuLeftCE;

				case ItemListType.RightPaneItems:
					return Strings.MiscStrings.AppMenuRightCE;

				case ItemListType.ExtraItems:
					return Strings.MiscStrings.AppMenuBottomCE;

				default:
					return null;
			}
		}
        
		#endregion ... Editor specific ...

		internal override String GetDisplayText()
		{
			return Text;
		}

		#region Serializer implementation
		/// <summary>
		/// Loads this ribbon item from the specified XML node.
		/// </summary>
		/// <param name="node">The XML node used to load this ribbon item.</param>
		/// <param name="rc">The ISupportDeserialization provides information about deserialization process.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			// Order: id and base state first, then the scalar attributes, then LoadFromXmlNode,
			// and finally the three panes. The fallback of 350 must match the default in Save and
			// DefaultValue(350).
			Name = XmlUtil.Read(node, "id", string.Empty);
			LoadImpl(node);

			this.Text = XmlUtil.Read(node, "text", string.Empty);
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);

			this.AllowExtendedSubmenuHeight = XmlUtil.Read(node, "allowExtendedSubmenuHeight", false);
	     	this.DropDownWidth = XmlUtil.Read(node, "dropDownWidth", 350);

			LoadFromXmlNode(node);

			// The pane is cleared first so that a reload replaces its items instead of appending
			// to them. If the pane element is absent, the pane stays empty.
			this.LeftPaneItems.ClearAndDisposeItems();

			XmlNode leftNode = node.SelectSingleNode("leftPane");
			if (leftNode != null)
			{
				// Only element children become items. Text, whitespace and comment nodes are
				// skipped.
				foreach (XmlNode cn in leftNode.ChildNodes)
				{
					if (cn.NodeType == XmlNodeType.Element)
					{
						RibbonItem item = RibbonItem.Create(cn, rc);
						// The item is added before item.Load, so it already has its owner while it
						// loads its own content.
						this.LeftPaneItems.Add(item);

						item.Load(cn, rc);

						// The event is raised after the item has loaded, so handlers see its final
						// state.
						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}

			this.RightPaneItems.ClearAndDisposeItems();

			XmlNode centerNode = node.SelectSingleNode("rightPane");
			if (centerNode != null)
			{
				foreach (XmlNode cn in centerNode.ChildNodes)
				{
					if (cn.NodeType == XmlNodeType.Element)
					{
						RibbonItem item = RibbonItem.Create(cn, rc);
						this.RightPaneItems.Add(item);

						item.Load(cn, rc);

						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}

			this.BottomPaneItems.ClearAndDisposeItems();

			XmlNode bottomNode = node.SelectSingleNode("bottomPane");
			if (bottomNode != null)
			{
				foreach (XmlNode cn in bottomNode.ChildNodes)
				{
					if (cn.NodeType == XmlNodeType.Element)
					{
						RibbonItem item = RibbonItem.Create(cn, rc);
						this.BottomPaneItems.Add(item);

						item.Load(cn, rc);

						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}
		}

		/// <summary>
		/// Saves this ribbon item to the specified <see cref="System.Xml.XmlWriter">XmlWriter</see>.
		/// </summary>
		/// <param name="writer">The <see cref="System.Xml.XmlWriter">XmlWriter</see> used to save this ribbon item.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			// Scalar values are written before any pane element. The last argument of each call
			// matches the fallback that Load uses for the same name.
			writer.WriteStartElement(this.GetElementName());
			this.SaveImpl(writer);

			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			XmlUtil.Write(writer, "allowExtendedSubmenuHeight", AllowExtendedSubmenuHeight, false);
	 		XmlUtil.Write(writer, "dropDownWidth", DropDownWidth, 350);

			this.WriteXmlAttributes(writer);

			// Empty panes are left out. Load then leaves those panes empty, so a save and reload
			// keeps the same contents.
			if (this.LeftPaneItems.Count > 0)
			{
				writer.WriteStartElement("leftPane");

				foreach (RibbonItem item in LeftPaneItems)
					item.Save(writer);

				writer.WriteEndElement();
			}

			if (this.rightPaneItemList.Count > 0)
			{
				writer.WriteStartElement("rightPane");

				foreach (RibbonItem item in this.RightPaneItems)
					item.Save(writer);

				writer.WriteEndElement();
			}

			if (this.bottomPaneItemList.Count > 0)
			{
				writer.WriteStartElement("bottomPane");

				foreach (RibbonItem item in this.BottomPaneItems)
					item.Save(writer);

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets the collection of items in the left pane of the application menu.
		/// </summary>
		[C1Category("DropDown", "Drop-Down")]
		[C1Description("RibbonApplicationMenu.LeftPaneItems", "Gets the collection of items in the left pane of the application menu.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection LeftPaneItems
		{
			get { return _sharedItems_; }
		}

		/// <summary>
		/// Indicates whether the <see cref="LeftPaneItems"/> property should be persisted.
		/// </summary>
		protected bool ShouldSerializeLeftPaneItems()
		{
			return this._sharedItems_.Count > 0;
		}

		/// <summary>
		/// Gets the collection of items in the right pane of the application menu.
		/// </summary>
		[C1Category("DropDown", "Drop-Down")]
		[C1Description("RibbonApplicationMenu.RightPaneItems", "Gets the collection of items in the right pane of the application menu.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection RightPaneItems
		{
			get { return rightPaneItemList; }
		}

		/// <summary>
		/// Indicates whether the <see cref="RightPaneItems"/> property should be persisted.
		/// </summary>
		protected bool ShouldSerializeRightPaneItems()
		{
			return this.rightPaneItemList.Count > 0;
		}

		/// <summary>
		/// Gets the collection of items in the bottom pane of the application menu.
		/// </summary>
		[C1Category("DropDown", "Drop-Down")]
		[C1Description("RibbonApplicationMenu.BottomPaneItems", "Gets the collection of items in the bottom pane of the application menu.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection BottomPaneItems
		{
			get { return bottomPaneItemList; }
		}

		/// <summary>
		/// Indicates whether the <see cref="BottomPaneItems"/> property should be persisted.
		/// </summary>
		protected bool ShouldSerializeBottomPaneItems()
		{
			return this.BottomPaneItems.Count > 0;
		}

		/// <summary>
		/// Gets or sets whether the application menu button is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonApplicationMenu.Visible", "Gets or sets whether the application menu button is visible.")]
		[DefaultValue(true)]
		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				// Setting the current value again does nothing. If the menu is hidden while
				// dropped down on a C1Ribbon, it is closed and the ribbon refreshed.
				if (Visible != value)
				{
					base.Visible = value;

					C1Ribbon ribbon = this.RibbonControl as C1Ribbon;
					if (ribbon != null && DroppedDown)
					{
						DroppedDown = false;
						this.RibbonControl.Update(true, true);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the application menu appearance.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonApplicationMenu.Appearance", "Gets or sets the application menu appearance.")]
		[DefaultValue(AppMenuAppearance.Default)]
		public AppMenuAppearance Appearance
		{
			get { return ApplicationMenuElementData.Appearance; }
			set { ApplicationMenuElementData.Appearance = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with the <see cref="RibbonApplicationMenu"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonApplicationMenu.Text", "Gets or sets the text associated with the application menu.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return ApplicationMenuElementData.Text; }
			set { ApplicationMenuElementData.Text = value; }
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to the application menu.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonApplicationMenu.KeyTip", "Gets or sets the KeyTip providing keyboard access to the application menu.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get { return ApplicationMenuElementData.XKeyTip; }
			// Null is stored as an empty string. Other values are upper-cased with the current
			// culture, so "f" becomes "F".
			set { ApplicationMenuElementData.XKeyTip = (value != null) ? value.ToUpper(System.Globalization.CultureInfo.CurrentCulture) : string.Empty; }
		}

		/// <summary>
		/// This is a plain field with no side effects. Changing it does not refresh the ribbon.
		/// </summary>
		bool _allowExtendedSubmenuHeight = false;
		/// <summary>
		/// Gets or sets whether submenu options can extend outside the application menu.
		/// </summary>
		[C1Category("DropDown", "Drop-Down")]
		[C1Description("RibbonApplicationMenu.AllowExtendedSubmenuHeight", "Indicates whether the submenu options can extend outside the application menu.")]
		[DefaultValue(false)]
		public bool AllowExtendedSubmenuHeight
		{
			get { return _allowExtendedSubmenuHeight; }
			set { _allowExtendedSubmenuHeight = value; }
		}


		/// <summary>
		/// Gets or sets the width of the application menu.
		/// </summary>
		[C1Category("DropDown", "Drop-Down")]
		[C1Description("RibbonApplicationMenu.MenuWidth", "Gets or sets the width of the application menu.")]
		[DefaultValue(350)]
		[Localizable(true)]
		public int DropDownWidth
		{
			// The width is stored on the element's current pane, not in a field here, so it
			// follows whichever pane is current.
			get { return ApplicationMenuElementData.CurrentPane.Width; }
			set { ApplicationMenuElementData.CurrentPane.Width = value; }
		}
		#endregion

		#region Hidden properties
		/// <summary>
		/// Gets or sets a collection of ribbon items that are children of RibbonApplicationMenu. Use the <see cref="LeftPaneItems"/> collection to add items to the left pane and the <see cref="RightPaneItems"/> collection to add items to the right pane of RibbonApplicationMenu.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new RibbonItemCollection Items
		{
			get { return base.Items; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="RibbonApplicationMenu"/> is displayed in image-only, text-only or both text and image mode.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			// These overrides return fixed values and their setters ignore assignments, so the
			// designer hides them and never persists them.
			get { return TextImageRelation.Automatic; }
			set { }
		}

		/// <summary>
		/// Gets or sets a value indicating the size of the RibbonApplicationMenu if its is part of a RibbonGroup.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get { return SupportedGroupSizing.Any; }
			set { }
		}

		/// <summary>
		/// Indicates whether the image of the <see cref="RibbonApplicationMenu"/> should flip the image while switching from LTR to RTL mode. Images may be aggregated and the original image might not be ready to be flipped automatically. Leave this property unchanged and control flipping by adding a translation record in the ILocalizationProvider implementation. 
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool FlipImageRtl
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Gets or sets a value indicating whether <see cref="RibbonApplicationMenu"/> is displayed in the simplified <see cref="C1Ribbon"/>.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool ShowInSimplified
		{
			get { return false; }
			set { }
		}
		#endregion

		#region Events

		/// <summary>
		/// Occurs when the application menu button is double-clicked.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonApplicationMenu.DoubleClick", "Occurs when the application menu button is double-clicked.")]
		public event EventHandler DoubleClick;

		/// <summary>
		/// Raises the <see cref="DoubleClick"/> event.
		/// </summary>
		protected virtual void OnDoubleClick(EventArgs e)
		{
			if (DoubleClick != null)
				DoubleClick(this, e);
		}

		internal void RaiseDoubleClick()
		{
			// Double-clicks that arrive after disposal are dropped.
			if (!IsDisposed)
			{
				// Mouse capture is released before handlers run. OnDoubleClick is raised first,
				// then the ribbon-level event.
				Win32.ReleaseCapture();

				OnDoubleClick(EventArgs.Empty);
				PerformRibbonEvent(RibbonEventType.DoubleClick);
			}
		}
		#endregion

		#region IReadyCheck
		bool IReadyCheck.IsReady()
		{
			// This is false when there is no ribbon control or style. Otherwise it is true only
			// when the app button brush color is not a light color.
			RibbonStyle rs = this.RibbonControl?.RibbonStyle;
			return rs != null && !UiHelper.IsLightColor(rs.BrushSet.CreateProvider(StyleBrush.AppButton).GetBrushColor());
		}
		#endregion

		#region Private members and properties
		internal AppMenuButton ApplicationMenuElementData
		{
			// The cast holds because CreateXRibbonElement always assigns an AppMenuButton.
			get { return (AppMenuButton)this.XRibbonElement; }
		}
		#endregion
	}
}
