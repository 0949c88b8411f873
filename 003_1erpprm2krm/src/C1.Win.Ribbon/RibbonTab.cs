using System.ComponentModel;
using System.Collections.Generic;
using C1.Win.Accessibility;
using System.Windows.Automation.Provider;
using C1.Win.Accessibility.Items;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a tab in a Ribbon control.
	/// </summary>
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[Designer("C1.Win.Ribbon.Design.RibbonTabDesigner")]
	public class RibbonTab 
		: Component, IRibbonItem, ISupportDpi, ISupportUiaContainer, ISelectionItemProvider
	{
		private XRibbonTab _xtab;
		private string _name = string.Empty;
		private RibbonGroupCollection _groups;
		private IRibbonControl _ribbon;
		private IRibbonItem _owner;
		private RibbonTabCollection _collOwner;
		private object _tag;
		/// <summary>
		/// Set once by Dispose and never cleared. It also makes IsInitializing true, which silences
		/// ribbon events.
		/// </summary>
		private bool _disposedTab;
		/// <summary>
		/// Guards ReleaseGroups, so the groups are disposed at most once.
		/// </summary>
		private bool _removedTab;

		internal UiaTabItem uiaTab;

		/// <summary>
		/// Initializes a new instance of the C1.Win.Ribbon.RibbonTab class.
		/// </summary>
		public RibbonTab()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the C1.Win.Ribbon.RibbonTab class with a specified label.
		/// </summary>
		public RibbonTab(string text)
		{
			_xtab = new XRibbonTab(this);
			_groups = new RibbonGroupCollection(this);

			Text = text;
		}

		internal void ReleaseGroups()
		{
			// The floatie owner is unregistered from the designer before the groups are disposed.
			if (!_removedTab)
			{
				if (_ribbon != null)
				{
					IRibbonClientDesigner cd = _ribbon.ClientDesigner;
					if (cd != null)
						cd.RemoveFloatieOwner(_xtab);
				}

				_groups.ClearAndDisposeGroups();

				_removedTab = true;
			}
		}

		/// <summary>
		/// Releases the resources used by the RibbonTab.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Groups are released before base.Dispose. The tab is then taken out of its
				// owner's collection only once, guarded by _disposedTab.
				ReleaseGroups();
			}

			base.Dispose(disposing);

			if (!_disposedTab)
			{
				if (disposing)
				{
					RibbonTabCollection tabColl = null;

					// Only a C1Ribbon or a RibbonContextualTabGroup owner has a tab collection to
					// leave. Any other owner leaves the tab where it is.
					if (_owner is C1Ribbon)
						tabColl = ((C1Ribbon)_owner).Tabs;
					else if (_owner is RibbonContextualTabGroup)
						tabColl = ((RibbonContextualTabGroup)_owner).Tabs;

					if (tabColl != null && tabColl.Count > 0)
						tabColl.Remove(this);

					_xtab.ClearGroups();
				}
				
				_disposedTab = true;
			}
		}

		/// <summary>
		/// Sets the default text of a newly created tab.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void InitializeNew()
		{
			this.Text = C1.Win.Ribbon.Localization.Strings.MiscStrings.Tab;
		}

		#region IRibbonItem members

		bool IRibbonItem.Initializing
		{
			get { return IsInitializing; }
		}

		string IRibbonItem.Name
		{
			get { return this.Name; }
		}

		IRibbonControl IRibbonItem.RibbonControl
		{
			get { return _ribbon; }
			set { SetRibbonControl(value); }
		}

		bool IRibbonItem.ParentVisible
		{
			get
			{
				if (!this.Visible)
					return false;

				// A tab with no owner counts as visible if its own Visible is true.
				return _owner == null || _owner.ParentVisible;
			}
		}

		void IRibbonItem.OnParentVisibleUpdated()
		{
			UpdateParentVisible();
		}


		IRibbonItem IRibbonItem.Owner
		{
			get { return _owner; }
		}

		void IRibbonItem.SetOwner(IRibbonItem owner, System.Collections.CollectionBase collOwner)
		{
			_owner = owner;
			// The collection must be a RibbonTabCollection (or null); any other type throws here.
			_collOwner = (RibbonTabCollection)collOwner;
			if (owner != null)
				SetRibbonControl(owner.RibbonControl);
			else if (_ribbon != null)
			{
				IRibbonClientDesigner cd = _ribbon.ClientDesigner;
				if (cd != null)
					cd.RemoveFloatieOwner(_xtab);
				
				_ribbon = null;
			}

			// Run last, after the ribbon reference has been updated, because visibility handling
			// reads _ribbon.
			UpdateParentVisible();
		}

		RibbonItemTypeCode IRibbonItem.TypeCode
		{
			get { return RibbonItemTypeCode.Tab; }
		}

		C1.Framework.Element IRibbonItem.ThisElement
		{
			get { return _xtab; }
		}

		string IRibbonItem.TextLabel
		{
			get { return Text; }
		}

		RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
		{
			return null;
		}

		C1.Framework.ElementList IRibbonItem.GetElements(ItemListType listType)
		{
			return null;
		}

		System.Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
		{
			return null;
		}

		bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
		{
			return false;
		}

		string IRibbonItem.GetEditorCaption(ItemListType listType)
		{
			return null;
		}

		internal void SetRibbonControl(IRibbonControl ribbon)
		{
			// A null ribbon is ignored; detaching is done in SetOwner. Reattaching to the same
			// ribbon is a no-op.
			if (ribbon != null)
			{
				if (_ribbon != null)
				{
					if (_ribbon == ribbon)
						return;

					// When moving to another ribbon, the floatie owner is first unregistered from
					// the old designer.
					IRibbonClientDesigner cd = _ribbon.ClientDesigner;
					if (cd != null)
						cd.RemoveFloatieOwner(_xtab);
				}
				
				_ribbon = ribbon;
				IRibbonClientDesigner xd = ribbon.ClientDesigner;
				if (xd != null)
					xd.AddTabFloatieOwner(this);

				// The groups are given the new ribbon too.
				_groups.AssignRibbonControl(_ribbon);
			}
		}

		#endregion

		#region ISupportDpi members


		int ISupportDpi.LogicalToDeviceUnits(int value)
		{
			// These DPI calls forward to the ribbon, so they need the tab to be attached to one.
			return _ribbon.LogicalToDeviceUnits(value);
		}

		System.Drawing.Size ISupportDpi.LogicalToDeviceUnits(System.Drawing.Size value)
		{
			return _ribbon.LogicalToDeviceUnits(value);
		}


		void ISupportDpi.ScaleBitmapLogicalToDevice(ref System.Drawing.Bitmap bitmap)
		{
			_ribbon.ScaleBitmapLogicalToDevice(ref bitmap);
		}


		C1.Framework.Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
		{
			return _ribbon.LogicalToDeviceUnits(left, top, right, bottom);
		}

		C1.Framework.Thickness ISupportDpi.LogicalToDeviceThickness(C1.Framework.Thickness t)
		{
			return _ribbon.LogicalToDeviceThickness(t);
		}
		#endregion //ISupportDpi members

		#region IRibbonItem Serialize implementation

		/// <summary>
		/// IRibbonItem implementation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Load(System.Xml.XmlNode node, IRibbonControl rc)
		{
			Text = C1.Framework.XmlUtil.Read(node, "text", string.Empty);
			string tag = C1.Framework.XmlUtil.Read(node, "tag", string.Empty);
			// An empty or absent "tag" leaves the current Tag unchanged.
			if (tag.Length > 0)
				Tag = tag;

			KeyTip = C1.Framework.XmlUtil.Read(node, "keyTip", string.Empty);
			Visible = C1.Framework.XmlUtil.Read(node, "visible", true);
			Clickable = C1.Framework.XmlUtil.Read(node, "clickable", true);
			Enabled = C1.Framework.XmlUtil.Read(node, "enabled", true);
			ToolTip = C1.Framework.XmlUtil.Read(node, "toolTip", string.Empty);

			// The single-image attributes become one 16x16 icon. An index of -1 and an empty key
			// mean no image-list image.
			IconSet.Clear();

			C1.Framework.C1BitmapIcon bmp = new C1.Framework.C1BitmapIcon()
			{
				ImageIndex = C1.Framework.XmlUtil.Read(node, "smallImageIndex", -1),
				ImageKey = C1.Framework.XmlUtil.Read(node, "largeImageKey", string.Empty),
				Source = C1.Framework.XmlUtil.ReadImage(node, "image"),
				Size = new System.Drawing.Size(16, 16)
			};

			bool useImageList = bmp.ImageIndex != -1 || !string.IsNullOrEmpty(bmp.ImageKey);
			if (useImageList)
				bmp.ImageList = Ribbon.SmallImageList;

			if (useImageList || bmp.Source != null)
				IconSet.Add(bmp);

			var iconSetNode = node.SelectSingleNode("iconSet");
			// The "iconSet" node is read after the single image, so it adds to what was set above.
			if (iconSetNode != null)
				this.IconSet.ReadXml(iconSetNode);

			// The existing groups are disposed and replaced by the groups in the XML.
			_groups.ClearAndDisposeGroups();

			foreach (System.Xml.XmlNode n in node.SelectNodes("group"))
			{
				RibbonGroup g = new RibbonGroup();
				g.Name = C1.Framework.XmlUtil.Read(n, "id", string.Empty);
				// Each group is added to the collection before its own Load runs.
				_groups.Add(g);
				g.Load(n, rc);
			}

			// Raised only after all groups have been loaded.
			rc.RaiseTabDeserialized(
				new TabDeserializedEventArgs(this)
				);
		}

		/// <summary>
		/// IRibbonItem implementation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Save(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("tab");

			// Each value is written with the same default that Load reads it with.
			C1.Framework.XmlUtil.Write(writer, "id", Name, string.Empty);
			C1.Framework.XmlUtil.Write(writer, "text", Text, string.Empty);

			// Only a string Tag is saved; any other Tag type is lost on a save/load round trip.
			if (Tag is string)
			{
				C1.Framework.XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
			}

			C1.Framework.XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			C1.Framework.XmlUtil.Write(writer, "visible", Visible, true);
			C1.Framework.XmlUtil.Write(writer, "clickable", Clickable, true);
			C1.Framework.XmlUtil.Write(writer, "enabled", Enabled, true);
			C1.Framework.XmlUtil.Write(writer, "toolTip", ToolTip, string.Empty);

			IconSet.WriteXml(writer, "");

			foreach (object item in _groups)
				((RibbonGroup)item).Save(writer);

			writer.WriteEndElement();
		}

		#endregion

		/// <summary>
		/// Gets the component which ownes this tab - either C1Ribbon or RibbonContextualTabGroup. Returns null, if none.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.ComponentModel.Component Owner
		{
			get { return _owner as System.ComponentModel.Component; }
		}

		/// <summary>
		/// Gets a value that determines whether the tab is disposed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDisposed
		{
			get { return _disposedTab; }
		}

		/// <summary>
		/// Gets or sets the name used to identify the RibbonTab object.
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get
			{
				// When the tab is sited, the site name wins. The setter still stores into _name,
				// which ID returns.
				if (this.Site == null)
					return _name;
				else
					return this.Site.Name;
			}
			set { _name = value != null ? value : string.Empty; }
		}

		/// <summary>
		/// Determines whether to serialize the Name property.
		/// </summary>
		protected bool ShouldSerializeName()
		{
			// Name and ID are never both serialized: PermanentIDs decides which one is written.
			// With no ribbon, Name is written.
			return _ribbon == null || !_ribbon.PermanentIDs;
		}

		/// <summary>
		/// Gets or sets the ID used to identify the RibbonTab object.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string ID
		{
			// ID always reads _name and ignores the site name.
			get { return _name; }
			set { this.Name = value; }
		}

		/// <summary>
		/// Determines whether to serialize the ID property.
		/// </summary>
		protected bool ShouldSerializeID()
		{
			return _ribbon != null && _ribbon.PermanentIDs;
		}

		// ---------------------------------------------------------------------
		#region ** object model

		/// <summary>
		/// Gets or sets the text for this tab.
		/// </summary>
		[
		C1.Win.Ribbon.Localization.C1Category("Appearance"),
		C1.Win.Ribbon.Localization.C1Description("RibbonTab.Text", "Gets or sets the text for this tab."),
		Localizable(true)
		]
		public string Text
		{
			get { return _xtab.Text; }
			set { _xtab.Text = value; }
		}

		/// <summary>
		/// Determines whether to serialize the Text property.
		/// </summary>
		protected virtual bool ShouldSerializeText()
		{
			return !string.IsNullOrEmpty(Text);
		}

		/// <summary>
		/// Resets the Text property to the default value.
		/// </summary>
		protected virtual void ResetText()
		{
			this.Text = string.Empty;
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a ribbon tab.
		/// </summary>
		[
		C1.Win.Ribbon.Localization.C1Category("Behavior"),
		C1.Win.Ribbon.Localization.C1Description("RibbonTab.KeyTip", "Gets or sets the KeyTip providing keyboard access to a ribbon tab."),
		DefaultValue(""),
		Localizable(true)
		]
		public string KeyTip
		{
			get { return _xtab.KeyTipText; }
			set { _xtab.KeyTipText = value; }
		}

		/// <summary>
		/// Gets or sets the object that contains data about the RibbonTab.
		/// </summary>
		[
		C1.Win.Ribbon.Localization.C1Category("Data"),
		C1.Win.Ribbon.Localization.C1Description("RibbonTab.Tag", "User-defined data associated with the RibbonTab."),
		DefaultValue(null),
		TypeConverter(typeof(StringConverter))
		]
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Gets the icon set.
		/// </summary>
		[
		C1.Win.Ribbon.Localization.C1Category("Appearance"),
		C1.Win.Ribbon.Localization.C1Description("RibbonTab.IconSet", "Gets the icon set."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		RefreshProperties(RefreshProperties.Repaint),
		Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(System.Drawing.Design.UITypeEditor))
		]
		public C1.Framework.IconSet IconSet
		{
			get { return _xtab.Icons; }
		}

		/// <summary>
		/// Gets or sets the tooltip string.
		/// </summary>
		[
		C1.Win.Ribbon.Localization.C1Category("Behavior"),
		C1.Win.Ribbon.Localization.C1Description("RibbonTab.ToolTip", "Gets or sets the ToolTip string."),
		Editor("C1.Win.Ribbon.Design.ToolTipEditor", typeof(System.Drawing.Design.UITypeEditor)),
		DefaultValue(""),
		Localizable(true)
		]
		public string ToolTip
		{
			get { return _xtab.ToolTipText; }
			set { _xtab.SetToolTip(value); }
		}

		/// <summary>
		/// Gets or sets whether to allow clicking this tab.
		/// </summary>
		[
		C1.Win.Ribbon.Localization.C1Category("Behavior"),
		C1.Win.Ribbon.Localization.C1Description("RibbonTab.Clickable", "Specifies whether it is allowed to click this tab."),
		DefaultValue(true)
		]
		public bool Clickable
		{
			// Clickable drives the header element only, while Enabled drives the content. A tab
			// can therefore be clickable with disabled contents, or the reverse.
			get { return _xtab.Enabled; }
			set { _xtab.Enabled = value; }
		}

		/// <summary>
		/// Gets or set whether the contents of this tab are enabled.
		/// </summary>
		[
		C1.Win.Ribbon.Localization.C1Category("Behavior"),
		C1.Win.Ribbon.Localization.C1Description("RibbonTab.Enabled", "Gets or set whether the contents of this tab are enabled."),
		DefaultValue(true)
		]
		public bool Enabled
		{
			get { return _xtab.ContentElement.Enabled; }
			set
			{
				// Enabled is read from the content element, and all three elements are set
				// together so that they stay in step.
				if (Enabled != value)
				{
					_xtab.TextElement.Enabled = value;
					_xtab.ImageElement.Enabled = value;
					_xtab.ContentElement.Enabled = value;

					// The repaint needs the ribbon to be a Control; it is skipped while the tab is
					// initializing, which includes having no ribbon.
					if (!IsInitializing)
						((System.Windows.Forms.Control)_ribbon).Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets whether this tab is visible.
		/// </summary>
		[
		C1.Win.Ribbon.Localization.C1Category("Behavior"),
		C1.Win.Ribbon.Localization.C1Description("RibbonTab.Visible", "Gets or sets whether this tab is visible."),
		DefaultValue(true)
		]
		public bool Visible
		{
			get { return _xtab.ShowContent; }
			set
			{
				if (Visible != value)
				{
					_xtab.ShowContent = value;
					UpdateParentVisible();
				}
			}
		}

		private void UpdateParentVisible()
		{
			// The effective visibility combines this tab's Visible with its owner's.
			bool pv = ((IRibbonItem)this).ParentVisible;

			if (_xtab.Visible != pv)
			{
				// The groups are notified before the tab element's own Visible changes.
				_groups.NotifyParentVisibleUpdated();
				_xtab.Visible = pv;

				// With no ribbon, during ribbon initialization or after dispose, only the flag
				// changes and no tab is selected.
				if (IsInitializing)
					return;

				// From here the ribbon must be a C1Ribbon.
				C1Ribbon ribbon = (C1Ribbon)_ribbon;
				RibbonLayoutPanel cp = ribbon.Root;
				XRibbonTab selTab = cp.SelectedTab;

				if (!cp.IsHidden)
				{
					if (pv)
					{
						// Select visible tab if no tab is selected
						if (selTab == null)
							cp.SetActiveTab(_xtab, null);
					}
					else if (selTab == _xtab)
						ribbon.SelectFirstVisibleTab(this);
				}

				// Runs whether or not the root is hidden.
				ribbon.UpdateState(false, true);
			}
		}

		/// <summary>
		/// Gets whether this tab is selected.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get { return _xtab.Checked; }
			set
			{
				// Setting false is ignored, since a tab is deselected only by selecting another.
				// Selecting goes through a click, so the normal click path runs.
				if (value && !this.Selected)
					_xtab.PerformClick();
			}
		}

		/// <summary>
		/// Gets the collection of item groups on this tab.
		/// </summary>
		[
		C1.Win.Ribbon.Localization.C1Category("Behavior"),
		C1.Win.Ribbon.Localization.C1Description("RibbonTab.Groups", "Gets the collection of item groups on this tab."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RibbonGroupCollection Groups
		{
			get { return _groups; }
		}

		/// <summary>
		/// Determines whether to serialize the Groups collection.
		/// </summary>
		protected bool ShouldSerializeGroups()
		{
			return _groups.Count > 0;
		}

		/// <summary>
		/// Gets an instance of the C1Ribbon control which owns this tab.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1Ribbon Ribbon
		{
			get { return (C1Ribbon)_ribbon; }
		}

		/// <summary>
		/// Gets an instance of the RibbonTabCollection which owns this tab. Null, if not set.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTabCollection OwnerCollection
		{
			get { return _collOwner; }
		}

		/// <summary>
		/// Gets the image.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image Image
		{
			get { return GetImage(RibbonConst.Ribbon_SmallImageSize); }
			set { SetImage(value, RibbonConst.Ribbon_SmallImageSize); }
		}

		/// <summary>
		/// Occurs after a Ribbon tab is selected.
		/// </summary>
		[C1.Win.Ribbon.Localization.C1Category("Behavior"),
		 C1.Win.Ribbon.Localization.C1Description("RibbonTab.Select", "Occurs after a Ribbon tab is selected.")]
		public event System.EventHandler Select;

		/// <summary>
		/// Raises the C1.Win.Ribbon.RibbonTab.Select event.
		/// </summary>
		/// <param name="e">
		/// An System.EventArgs that contains the event data.
		/// </param>
		protected virtual void OnSelect(System.EventArgs e)
		{
			if (Select != null)
				Select(this, e);
		}

		internal void NotifySelect()
		{
			// Events are suppressed once the tab is disposed. The ribbon-wide event is also
			// skipped while IsInitializing.
			if (!this.IsDisposed)
			{
				OnSelect(System.EventArgs.Empty);

				FireRibbonEvent(RibbonEventType.SelectTab);
			}
		}

		/// <summary>
		/// Occurs after a Ribbon tab is deselected.
		/// </summary>
		[C1.Win.Ribbon.Localization.C1Category("Behavior"),
		 C1.Win.Ribbon.Localization.C1Description("RibbonTab.Deselect", "Occurs after a Ribbon tab is deselected.")]
		public event System.EventHandler Deselect;

		/// <summary>
		/// Raises the C1.Win.Ribbon.RibbonTab.Deselect event.
		/// </summary>
		/// <param name="e">
		/// An System.EventArgs that contains the event data.
		/// </param>
		protected virtual void OnDeselect(System.EventArgs e)
		{
			if (Deselect != null)
				Deselect(this, e);
		}

		internal void NotifyDeselect()
		{
			if (!this.IsDisposed)
			{
				OnDeselect(System.EventArgs.Empty);

				FireRibbonEvent(RibbonEventType.DeselectTab);
			}
		}

		/// <summary>
		/// Occurs when a Ribbon tab is double clicked.
		/// </summary>
		[C1.Win.Ribbon.Localization.C1Category("Action"),
		 C1.Win.Ribbon.Localization.C1Description("RibbonTab.DoubleClick", "Occurs when a Ribbon tab is double clicked.")]
		public event System.EventHandler DoubleClick;

		/// <summary>
		/// Raises the C1.Win.RibbonTab.DoubleClick event for a given RibbonItem.
		/// </summary>
		/// <param name="e">
		/// An System.EventArgs that contains the event data.
		/// </param>
		protected virtual void OnDoubleClick(System.EventArgs e)
		{
			if (DoubleClick != null)
				DoubleClick(this, e);
		}

		internal void NotifyDoubleClick()
		{
			if (!this.IsDisposed)
			{
				// cancel the mouse capture (for the case when the tab is
				// disabled in the DoubleClick event handler)
				C1.Util.Win.Win32.ReleaseCapture();
				OnDoubleClick(System.EventArgs.Empty);
			}
		}


		/// <summary>
		/// Occurs when the mouse enters the tab header.
		/// </summary>
		[C1.Win.Ribbon.Localization.C1Category("Mouse"),
		 C1.Win.Ribbon.Localization.C1Description("RibbonTab.MouseEnter", "Occurs when the mouse enters the tab header.")]
		public event System.EventHandler MouseEnter;

		/// <summary>
		/// Raises the C1.Win.Ribbon.RibbonTab.MouseEnter event.
		/// </summary>
		/// <param name="e">
		/// An System.EventArgs that contains the event data.
		/// </param>
		protected virtual void OnMouseEnter(System.EventArgs e)
		{
			if (MouseEnter != null)
				MouseEnter(this, e);
		}

		internal void NotifyMouseEnter()
		{
			if (!this.IsDisposed)
			{
				OnMouseEnter(System.EventArgs.Empty);

				FireRibbonEvent(RibbonEventType.MouseEnter);
			}
		}

		/// <summary>
		/// Occurs when the mouse leaves the tab header.
		/// </summary>
		[C1.Win.Ribbon.Localization.C1Category("Mouse"),
		 C1.Win.Ribbon.Localization.C1Description("RibbonTab.MouseLeave", "Occurs when the mouse leaves the tab header.")]
		public event System.EventHandler MouseLeave;

		/// <summary>
		/// Raises the C1.Win.Ribbon.RibbonTab.MouseLeave event.
		/// </summary>
		/// <param name="e">
		/// An System.EventArgs that contains the event data.
		/// </param>
		protected virtual void OnMouseLeave(System.EventArgs e)
		{
			if (MouseLeave != null)
				MouseLeave(this, e);
		}

		internal void NotifyMouseLeave()
		{
			if (!this.IsDisposed)
			{
				OnMouseLeave(System.EventArgs.Empty);

				FireRibbonEvent(RibbonEventType.MouseLeave);
			}
		}

		private void SetImage(System.Drawing.Image val, System.Drawing.Size size)
		{
			// Any icon of this size is replaced; a null value only removes it.
			if (this.IconSet.Contains(size))
				this.IconSet.Remove(size);

			if (val != null)
			{
				C1.Framework.C1BitmapIcon bmp = new C1.Framework.C1BitmapIcon()
				{
					Source = val,
					Size = size
				};

				this.IconSet.Add(bmp);
			}
		}

		private System.Drawing.Image GetImage(System.Drawing.Size size)
		{
			if (this.IconSet.Contains(size))
			{
				// An icon of this size that is not a bitmap icon yields null.
				C1.Framework.C1BitmapIcon bmp = this.IconSet[size] as C1.Framework.C1BitmapIcon;
				if (bmp != null)
					return bmp.Source;
			}

			return null;
		}

		#endregion

		// ---------------------------------------------------------------------
		#region ** implementation

		/// <summary>
		/// Gets an instance of inner XRibbonTab.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XRibbonTab XRibbonTab
		{
			get { return _xtab; }
		}

		internal bool IsInitializing
		{
			// True without a ribbon, while the ribbon initializes, or after dispose. Repaints,
			// selection changes and ribbon events are skipped then.
			get { return _ribbon == null || _ribbon.Initializing || _disposedTab; }
		}

		private void FireRibbonEvent(RibbonEventType evType)
		{
			if (!IsInitializing)
				_ribbon.RaiseRibbonEvent(this, evType);
		}

		#endregion

		#region ISupportUiaContainer

		IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
		{
			get
			{
				List<UiaItem> items = new List<UiaItem>();
				// Groups are exposed only for the selected tab.
				if (Ribbon.SelectedTab != this)
				{
					// Don't expose its groups out if RibbonTab is not selected.
					return items;
				}

				foreach (RibbonGroup group in this.Groups)
				{
					// A new UiaGroup is built on every call and stored on the group, replacing the
					// previous one.
					var uiaGroup = new C1.Win.Accessibility.Items.UiaGroup(this.uiaTab, group.XRibbonGroup, group, null, null);
					group.uiaGroup = uiaGroup;
					items.Add(uiaGroup);
				}
				return items;
			}
		}
		#endregion

		IRawElementProviderSimple ISelectionItemProvider.SelectionContainer
		{
			get
			{
				return Ribbon.UiaProvider;
			}
		}

		bool ISelectionItemProvider.IsSelected
		{
			get
			{
				return Ribbon.SelectedTab == this;
			}
		}

		/// <summary>
		/// A ribbon has exactly one selected tab, so only Select is supported; adding to or
		/// removing from the selection throws.
		/// </summary>
		void ISelectionItemProvider.AddToSelection()
		{
			throw new System.InvalidOperationException();
		}

		void ISelectionItemProvider.RemoveFromSelection()
		{
			throw new System.InvalidOperationException();
		}

		void ISelectionItemProvider.Select()
		{
			Ribbon.SelectedTab = this;
		}

		System.ComponentModel.IContainer IRibbonItem.Container
		{
            get { return this.Container; }
		}
    }
}
