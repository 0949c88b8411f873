using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Util.Win;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Win.Ribbon.Localization;
using System.Xml;
using C1.Framework;
using System.Diagnostics.CodeAnalysis;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a group of RibbonItems that appears on a RibbonTab.
	/// </summary>
	[ToolboxItem(false)]
    [Designer("C1.Win.Ribbon.Design.RibbonGroupDesigner")]
	[DefaultEvent("DialogLauncherClick")]
	[DesignTimeVisible(false)]
	public class RibbonGroup : Component, IRibbonItem, ISupportDpi, ISupportUiaContainer
	{
		#region Fields


		private XRibbonGroup _group;
		/// <summary>
		/// Shared by this group and every clone made by CloneGroup. Each clone adds its own element
		/// to this state, so all of them share the property values, event handlers and equality.
		/// </summary>
		private global::SharedGroupState _subStruct;
		private IRibbonControl _ribbon;
		private RibbonItemCollection _items;
		private IRibbonItem _owner;
		private RibbonGroupCollection _groupColl;
		private bool _disposed;
		private bool _groupWasRemovedFromOwner;
		internal UiaGroup uiaGroup;

		#endregion Fields 

		#region Constructors


		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonGroup"/> class.
		/// </summary>
		public RibbonGroup()
			: this(String.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonGroup"/> class with specified caption.
		/// </summary>
		/// <param name="text">The caption of the group.</param>
		public RibbonGroup(string text)
		{
			InitializeElements();
			_subStruct = new global::SharedGroupState(_group);
			Text = text;
		}

		#endregion Constructors 
		
		#region Methods

		/// <summary>
		/// Runs at most once, guarded by _groupWasRemovedFromOwner. The floatie owner is removed
		/// before the items are disposed and the element leaves the shared state.
		/// </summary>
		internal void ReleaseResources()
		{
			if (!_groupWasRemovedFromOwner)
			{
				// remove the floatie owner
				if (_ribbon != null)
				{
					IRibbonClientDesigner designer = _ribbon.ClientDesigner;
					if (designer != null)
					{
						designer.RemoveFloatieOwner(_group);
					}
				}
				
				// clear and remove the items
				_items.ClearAndDisposeItemsDirect();

				// remove the element from the shared group state
				_subStruct.RemoveGroup(_group);

				_groupWasRemovedFromOwner = true;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="RibbonGroup"/>
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; 
		/// false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Resources are released before base.Dispose.
				ReleaseResources();
			}
			base.Dispose(disposing);

			// _disposed keeps a second Dispose from touching _subStruct or _group again, since
			// _subStruct is null by then.
			if (!_disposed)
			{
				if (disposing)
				{
					// remove the reference to this group
					if (_owner is RibbonTab)
					{
						RibbonGroupCollection groupCollection = ((RibbonTab)_owner).Groups;
						if (groupCollection != null && groupCollection.Count > 0)
							groupCollection.Remove(this);
					}

					// remove link
					_subStruct = null;

					// release the element
					_group.ReleaseGroupButton();
				}
				_disposed = true;
			}
		}

		internal void InitializeElements()
		{
			// create the element and the items collection
			_group = new XRibbonGroup(this);
			_items = new RibbonItemCollection(this, ItemListType.Items);
		}

		internal void CopyItemsFrom(RibbonGroup item)
		{
			// copy items
			foreach (RibbonItem ri in item.Items)
			{
				var cloned = ri.Clone();
				if (cloned != null)
					_items.AddDirect(cloned);
			}
		}

		/// <summary>
		/// Used internally to set the initial value of Text property at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void InitializeNew()
		{
			Text = Strings.MiscStrings.Group;
		}

		#endregion Methods

		#region IRibbonItem Members

		bool IRibbonItem.Initializing
		{
			get
			{
				return _owner == null || _owner.Initializing;
			}
		}

		string IRibbonItem.Name
		{
			get
			{
				return Name;
			}
		}

		IRibbonControl IRibbonItem.RibbonControl
		{
			get
			{
				return _ribbon;
			}
			set
			{
				// set the control and initialize the items
				SetRibbon(value);
			}
		}

		bool IRibbonItem.ParentVisible
		{
			get
			{
                // Visible only if the group itself is visible and the shared state reports its tab
                // as visible. With no shared state left, this reports true.
                return _subStruct == null || (Visible && _subStruct.IsTabVisible);
			}
		}

		void IRibbonItem.OnParentVisibleUpdated()
		{
			// when the group is inside a tab,
			// all we need to do is to update the element's visible state
			SetGroupVisibleInternal();
		}

		IRibbonItem IRibbonItem.Owner
		{
			get
			{
				return _owner;
			}
		}

		void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase collection)
		{
			// set the owner and collection
			_owner = owner;
			// The collection must be a RibbonGroupCollection or null. A null owner keeps the
			// previously assigned ribbon.
			_groupColl = (RibbonGroupCollection)collection;
			if (owner != null)
				SetRibbon(owner.RibbonControl);

			// update the visibility inside the tab
			SetGroupVisibleInternal();
		}

		RibbonItemTypeCode IRibbonItem.TypeCode
		{
			get
			{
				return RibbonItemTypeCode.Group;
			}
		}

		C1.Framework.Element IRibbonItem.ThisElement
		{
			get
			{
				return _group;
			}
		}

		string IRibbonItem.TextLabel
		{
			get
			{
				return Text;
			}
		}

		RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType itemCollType)
		{
			if (itemCollType == ItemListType.Items)
			{
				return _items;
			}
			return null;
		}

		C1.Framework.ElementList IRibbonItem.GetElements(ItemListType itemCollType)
		{
			// the only items in a group are the children
			return _group.ContentPanel.Children;
		}

		Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType itemCollType)
		{
			if (itemCollType == ItemListType.Items)
			{
				return new Type[] { 
					typeof(RibbonButton),
                    typeof(RibbonCheckBox),
                    typeof(RibbonRadioButton),
                    typeof(RibbonColorPicker),
					typeof(RibbonComboBox),
                    typeof(RibbonDatePicker),
                    typeof(RibbonGallery),
                    typeof(RibbonFontComboBox),
					typeof(RibbonLabel),
					typeof(RibbonMenu),
					typeof(RibbonNumericBox),
					typeof(RibbonProgressBar),
					typeof(RibbonSeparator),
					typeof(RibbonSplitButton),
					typeof(RibbonTextBox),
                    typeof(RibbonTimePicker),
					typeof(RibbonToggleButton),
					typeof(RibbonToolBar),
					typeof(RibbonTrackBar),
					typeof(RibbonControlHost)};
			}
			return null;
		}

		bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType itemCollType)
		{
			if (itemCollType == ItemListType.Items)
			{
				RibbonItemTypeCode code = item.TypeCode;
				if (code == RibbonItemTypeCode.Button
					|| code == RibbonItemTypeCode.CheckBox
                    || code == RibbonItemTypeCode.ColorPicker
					|| code == RibbonItemTypeCode.ComboBox
					|| code == RibbonItemTypeCode.ControlHost
                    || code == RibbonItemTypeCode.DatePicker
					|| code == RibbonItemTypeCode.Gallery
					|| code == RibbonItemTypeCode.FontComboBox
					|| code == RibbonItemTypeCode.Label
					|| code == RibbonItemTypeCode.Menu
					|| code == RibbonItemTypeCode.NumericBox
					|| code == RibbonItemTypeCode.ProgressBar
					|| code == RibbonItemTypeCode.RadioButton
					|| code == RibbonItemTypeCode.Separator
					|| code == RibbonItemTypeCode.SplitButton
					|| code == RibbonItemTypeCode.TextBox
                    || code == RibbonItemTypeCode.TimePicker
                    || code == RibbonItemTypeCode.ToggleButton
					|| code == RibbonItemTypeCode.ToggleGroup
					|| code == RibbonItemTypeCode.ToolBar
					|| code == RibbonItemTypeCode.TrackBar)
					return true;
			}
			return false;
		}

		string IRibbonItem.GetEditorCaption(ItemListType itemCollType)
		{
			return Strings.MiscStrings.GroupItemsCE;
		}

		private void SetRibbon(IRibbonControl rc)
		{
			// A null control is ignored. The same control returns early, so the floatie owner is
			// not registered twice.
			if (rc != null)
			{
				// first remove the floatie
				if (_ribbon != null)
				{
					// quit if the Ribbon didn't change
					if (_ribbon == rc)
						return;

					IRibbonClientDesigner designer = _ribbon.ClientDesigner;
					if (designer != null)
					{
						// The floatie owner is unregistered from the old ribbon's designer before
						// it is registered with the new one.
						designer.RemoveFloatieOwner(_group);
					}
				}

				// then set the Ribbon property
				_ribbon = rc;

				// notify the Ribbon that a new group is created
				IRibbonClientDesigner dg = rc.ClientDesigner;
				if (dg != null)
				{
					dg.AddGroupFloatieOwner(this);
				}

				// initialize the items
				_items.AssignRibbonControl(_ribbon);
			}
		}

		#endregion IRibbonItem implementation

		#region ISupportDpi Implementation

		/// <summary>
		/// These DPI conversions need a ribbon control to be assigned first.
		/// </summary>
		int ISupportDpi.LogicalToDeviceUnits(int value)
		{
			return _ribbon.LogicalToDeviceUnits(value);
		}

		Size ISupportDpi.LogicalToDeviceUnits(Size value)
		{
			return _ribbon.LogicalToDeviceUnits(value);
		}

		void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap bitmap)
		{
			_ribbon.ScaleBitmapLogicalToDevice(ref bitmap);
		}

		Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
		{
			return _ribbon.LogicalToDeviceUnits(left, top, right, bottom);
		}

		Thickness ISupportDpi.LogicalToDeviceThickness(Thickness value)
		{
			return _ribbon.LogicalToDeviceThickness(value);
		}

		#endregion ISupportDpi Implementation

		#region Serialization (Save/Load)

		/// <summary>
		/// Loads the RibbonGroup from XML.
		/// </summary>
		/// <param name="node">XmlNode representing the RibbonGroup.</param>
		/// <param name="rc">The associated RibbonControl.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Load(XmlNode node, IRibbonControl rc)
		{
			// load the properties
			Visible = XmlUtil.Read(node, "visible", true);
			Enabled = XmlUtil.Read(node, "enabled", true);
			Text = XmlUtil.Read(node, "text", String.Empty);
			string s = XmlUtil.Read(node, "tag", String.Empty);
			// An empty tag attribute leaves any existing Tag unchanged. Save writes Tag only when
			// it is a string, so it is always read back as a string.
			if (s.Length > 0)
				Tag = s;
			GroupKeyTip = XmlUtil.Read(node, "groupKeyTip", String.Empty);
			GroupToolTip = XmlUtil.Read(node, "groupToolTip", String.Empty);
			CanBeAddedToQat = XmlUtil.Read(node, "canBeAddedToQat", true);
			TrimLongCaption = XmlUtil.Read(node, "trimCaption", false);
			HasLauncherButton = XmlUtil.Read(node, "launcher", false);
			LauncherEnabled = XmlUtil.Read(node, "launcherEnabled", true);
			LauncherKeyTip = XmlUtil.Read(node, "launcherKeyTip", String.Empty);
			CollapseIndex = XmlUtil.Read(node, "collapseIndex", 0);
			AllowCollapsed = XmlUtil.Read(node, "allowCollapsed", true);
			s = XmlUtil.Read(node, "launcherToolTip", String.Empty);
			// Falls back to the "toolTip" attribute when "launcherToolTip" is absent.
			if (s.Length == 0) s = XmlUtil.Read(node, "toolTip", String.Empty);
			LauncherToolTip = s;

			// qat and index
			C1Ribbon ribbon = Ribbon;
			// QAT links are restored only while the ribbon is deserializing. An absent index reads
			// as -1, the same value Save omits.
			if (ribbon != null && ribbon.IsDeserializing)
			{
				int qatIndex = XmlUtil.Read(node, "qatIndex", -1);
				int hotIndex = XmlUtil.Read(node, "hotIndex", -1);
				if (qatIndex >= 0)
				{
					ribbon.Qat.ItemLinks.Add(this);
					if (hotIndex < 0)
					{
						_subStruct.Index = qatIndex;
					}
					else
					{
						ribbon.Qat.HotItemLinks.Add(this);
						// Packs both positions into one int, with the QAT index in the low 16 bits
						// and the hot index above them. For example, qatIndex 3 and hotIndex 2
						// give 3 + 131072 = 131075. qatIndex must stay below 65536 for the two to
						// stay apart.
						_subStruct.Index = qatIndex + (hotIndex << 16);
					}
				}
				else if (hotIndex >= 0)
				{
					ribbon.Qat.HotItemLinks.Add(this);					
					_subStruct.Index = (hotIndex << 16);
				}				
			}

			// icon and icon set
			IconSet.Clear();
			C1BitmapIcon smallImage = new C1BitmapIcon()
			{
				ImageIndex = XmlUtil.Read(node, "smallImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "largeImageKey", String.Empty),
				Source = XmlUtil.ReadImage(node, "image")
			};
			// The loaded image is always registered at 16x16.
			smallImage.Size = new Size(16, 16);
			bool imageListUsed = smallImage.ImageIndex != -1 || !string.IsNullOrEmpty(smallImage.ImageKey);
			if (imageListUsed)
				smallImage.ImageList = Ribbon.SmallImageList;
			if (imageListUsed || smallImage.Source != null)
				IconSet.Add(smallImage);

			// load items
			_items.ClearAndDisposeItems();
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType == XmlNodeType.Element)
				{
					if (child.Name == "iconSet")
					{
						IconSet.ReadXml(child);
					}
					else if (child.Name == "advanced")
					{
						// To keep the compatibility with in old versions, handle the launcher button info
						if (child.SelectSingleNode("button") != null)
						{
							HasLauncherButton = true;
						}
					}
					else
					{
						RibbonItem item = RibbonItem.Create(child, rc);
						// The item joins the group before its own Load runs. ItemDeserialized is
						// raised per item, and GroupDeserialized only after all children are read.
						_items.Add(item);
						item.Load(child, rc);
						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}


			// raise group deserialized event
			rc.RaiseGroupDeserialized(new GroupDeserializedEventArgs(this));
		}

		/// <summary>
		/// Saves the RibbonGroup to XML.
		/// </summary>
		/// <param name="writer">XmlWriter object.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("group");

			// save properties
			XmlUtil.Write(writer, "id", Name, String.Empty);
			XmlUtil.Write(writer, "text", Text, String.Empty);
			if (Tag is string) XmlUtil.Write(writer, "tag", (string)Tag, String.Empty);
			XmlUtil.Write(writer, "groupKeyTip", GroupKeyTip, String.Empty);
			XmlUtil.Write(writer, "groupToolTip", GroupToolTip, String.Empty);
			XmlUtil.Write(writer, "visible", Visible, true);
			XmlUtil.Write(writer, "enabled", Enabled, true);
			XmlUtil.Write(writer, "canBeAddedToQat", CanBeAddedToQat, true);
			XmlUtil.Write(writer, "trimCaption", TrimLongCaption, false);
			XmlUtil.Write(writer, "launcher", HasLauncherButton, false);
			XmlUtil.Write(writer, "launcherEnabled", LauncherEnabled, true);
			XmlUtil.Write(writer, "launcherKeyTip", LauncherKeyTip, String.Empty);
			XmlUtil.Write(writer, "launcherToolTip", LauncherToolTip, String.Empty);
			XmlUtil.Write(writer, "collapseIndex", CollapseIndex, 0);
			XmlUtil.Write(writer, "allowCollapsed", AllowCollapsed, true);

			// qat and index
			C1Ribbon ribbon = Ribbon;
			if (ribbon != null)
			{
				// IndexOf gives -1 for a group not on the QAT. That equals the default, which Load
				// reads back as "not present".
				XmlUtil.Write(writer, "qatIndex", ribbon.Qat.Items.IndexOf(this), -1);
				XmlUtil.Write(writer, "hotIndex", ribbon.Qat.MenuItems.IndexOf(this), -1);
			}			
			
			// save icon set
			IconSet.WriteXml(writer, "");

			//save items
			foreach (RibbonItem item in _items)
				item.Save(writer);

			writer.WriteEndElement();
		}

		#endregion Serialization (Save/Load)

		#region Equals/GetHashCode

		/// <summary>
		/// Determines whether the specified <see cref="RibbonGroup"/> is equal to the current RibbonGroup.
		/// </summary>
		/// <param name="obj">The <see cref="RibbonGroup"/>  to compare with the current RibbonGroup.</param>
		/// <returns>True if the specified RibbonGroup is equal to the current RibbonGroup; otherwise, false.</returns>
		/// <remarks>The Equals implementation compares the internal elements that represent RibbonGroup.</remarks>
		public override bool Equals(object obj)
		{
			// Once the shared state has been released by Dispose, equality falls back to reference
			// identity. Before that, a group and all its clones compare equal.
			if (_subStruct == null)
				return base.Equals(obj);

			RibbonGroup rg = obj as RibbonGroup;
            return rg != null && _subStruct == rg._subStruct;			
		}

		/// <summary>
		/// Determines whether the specified <see cref="RibbonGroup"/> is equal to the other RibbonGroup.
		/// </summary>
		/// <param name="group1">The <see cref="RibbonGroup"/>. </param>
		/// <param name="group2">The  <see cref="RibbonGroup"/>. to compare with the other RibbonGroup.</param>
		/// <returns>True if the specified RibbonGroup is equal to the current RibbonGroup; otherwise, false.</returns>
		/// <remarks>The Equals implementation compares the internal elements that represent RibbonGroup.</remarks>
		public static bool operator == (RibbonGroup group1, RibbonGroup group2)
		{
            // object.Equals handles null on either side before calling the overridden Equals.
            return object.Equals(group1, group2);
		}

		/// <summary>
		/// Determines that the specified <see cref="RibbonGroup"/> is not equal to the other RibbonGroup.
		/// </summary>
		/// <param name="group1">The <see cref="RibbonGroup"/>.</param>
		/// <param name="group2">The  <see cref="RibbonGroup"/> to compare with the current RibbonGroup.</param>
		/// <returns>True if the specified RibbonGroup is not equal to the current RibbonGroup; otherwise, false.</returns>
		/// <remarks>The Equals implementation compares the internal elements that represent RibbonGroup.</remarks>
		public static bool operator != (RibbonGroup group1, RibbonGroup group2)
		{
            return !object.Equals(group1, group2);			
		}

		/// <summary>
		/// Returns the hash code for this RibbonGroup.
		/// </summary>
		/// <returns>A 32-bit signed integer that is the hash code for this RibbonGroup.</returns>
		public override int GetHashCode()
		{
			// Kept consistent with Equals: clones hash alike through the shared state.
			if (_subStruct != null)
				return _subStruct.GetHashCode();

			return base.GetHashCode();
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets whether the group can be collapsed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.AllowCollapsed", "Indicates whether the group can be collapsed.")]
		[DefaultValue(true)]
		public bool AllowCollapsed
		{
			get
			{
				return _subStruct.Sized;
			}
			set
			{
				_subStruct.Sized = value;
			}
		}

		/// <summary>
		/// Gets or sets priority index, which indicates the order of the groups used for group resizing and group collapsing.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.CollapseIndex", "The priority index of the groups for resizing and collapsing.")]
		[DefaultValue(0)]
		public int CollapseIndex
		{
			get
			{
				return _subStruct.Priority;
			}
			set
			{
				_subStruct.Priority = value;
			}
		}

		/// <summary>
		/// Gets whether the RibbonGroup has been disposed of.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDisposed
		{
			get
			{
				return _disposed;
			}
		}

		/// <summary>
		/// Gets or sets the ISite of the RibbonGroup.
		/// </summary>
		public override ISite Site
		{
			get
			{
                return base.Site;
			}
			set
			{
                // SuppressRemoval also serves as a reentry guard. The loop below sets Site on each
                // group sharing the state, this one included. Those nested calls see the flag and
                // take this branch, so each group's base.Site is set exactly once.
                if(_subStruct == null || _subStruct.SuppressRemoval)
                {
                    base.Site = value;
                    return;
                }
                _subStruct.SuppressRemoval = true;
                foreach (XRibbonGroup item in _subStruct.Groups)
                {
                    item.GroupItem.Site = value;
                }
                _subStruct.SuppressRemoval = false;
            }
		}

		/// <summary>
		/// Gets or sets the name of the RibbonGroup.
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get
			{
				// A sited group takes its name from the site. Otherwise the name comes from the
				// shared Description, which ID also uses.
				if (Site == null)
					return _subStruct.Description;

				return Site.Name;
			}
			set
			{
				_subStruct.Description = value;
			}
		}

		/// <summary>
		/// Determines whether the Name property should be persisted.
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeName()
		{
			// Name and ID are persisted mutually exclusively on PermanentIDs. Without a ribbon,
			// only Name is persisted.
			return _ribbon == null || !_ribbon.PermanentIDs;
		}

		/// <summary>
		/// Gets or sets the ID for a RibbonGroup.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string ID
		{
			get
			{
				return _subStruct.Description;
			}
			set
			{
				_subStruct.Description = value;
			}
		}

		/// <summary>
		/// Determines whether the ID property should be persisted.
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeID()
		{
			return _ribbon != null && _ribbon.PermanentIDs;
		}

		/// <summary>
		/// Gets or sets whether RibbonGroup can be added to the Quick Access Toolbar
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.CanBeAddedToQat", "Indicates whether the user can add this RibbonGroup to the Quick Access Toolbar at runtime.")]
		[DefaultValue(true)]
		public bool CanBeAddedToQat
		{
			get
			{
				return _subStruct.AllowOverflow;
			}
			set
			{
				_subStruct.AllowOverflow = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the RibbonGroup has a dialog launcher button
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.HasLauncherButton", "Gets or sets whether this RibbonGroup has a dialog launcher button.")]
		[DefaultValue(false)]
		public bool HasLauncherButton
		{
			get
			{
				return _subStruct.Collapsed;
			}
			set
			{
				_subStruct.Collapsed = value;
			}
		}

        /// <summary>
        /// Gets or sets whether the dialog launcher button of RibbonGroup is enabled
        /// </summary>
		[C1Category("Behavior")]
        [C1Description("RibbonGroup.LauncherEnabled", "Gets or sets whether the dialog launcher button is enabled for this RibbonGroup.")]
		[DefaultValue(true)]
		public bool LauncherEnabled
		{
			get
			{
				return _subStruct.ShowCaption;
			}
			set
			{
				_subStruct.ShowCaption = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the caption of Ribbon group is trimmed.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonGroup.TrimLongCaption", "Specifies whether the group caption should be trimmed if it is longer than the contents of the group.")]
		[DefaultValue(false)]
		public bool TrimLongCaption
		{
			get
			{
				return _subStruct.Pinned;
			}
			set
			{
				_subStruct.Pinned = value;
			}
		}

		/// <summary>
		/// Gets or sets the text that appears in the group caption area of this group.
		/// The caption appears at the bottom of a group by default.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonGroup.Text", "Gets or sets the text that appears at the bottom of this group.")]
		[Localizable(true)]
		public string Text
		{
			get
			{
				return _subStruct.Text;
			}
			set
			{
				_subStruct.Text = value;
			}
		}

		/// <summary>
		/// Determines whether the Text property should be persisted.
		/// </summary>
		/// <returns></returns>
		protected virtual bool ShouldSerializeText()
		{
			return !string.IsNullOrEmpty(Text);
		}

		/// <summary>
		/// Reset the Text property to its default vaule.
		/// </summary>
		protected virtual void ResetText()
		{
			Text = string.Empty;
		}
		
		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a RibbonGroup.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.GroupKeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonGroup.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string GroupKeyTip
		{
			get
			{
				return _subStruct.KeyTipSuffix;
			}
			set
			{
				_subStruct.KeyTipSuffix = value;
			}
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a RibbonGroup dialog launcher button.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.LauncherKeyTip", "Gets or sets the KeyTip providing keyboard access to a dialog launcher button.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string LauncherKeyTip
		{
			get
			{
				return _subStruct.KeyTip;
			}
			set
			{
				_subStruct.KeyTip = value;
			}
		}

		/// <summary>
		/// Gets or sets whether group is enabled or not.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.Enabled", "Gets or sets whether this item group is enabled.")]
		[DefaultValue(true)]
		public bool Enabled
		{
			get
			{
				return _subStruct.Enabled;
			}
			set
			{
				_subStruct.Enabled = value;
				// The ribbon is repainted only when interaction is not blocked, so a group without
				// a ribbon can still be changed.
				if (!IsInteractionBlocked)
					((Control)_ribbon).Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether group is visible or not.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.Visible", "Gets or sets whether this item group is visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return _subStruct.Searchable;
			}
			set
			{
				// Only a real change is stored and propagated, passing true so the layout is not
				// flagged as pending during the update.
				if (Visible != value)
				{
					_subStruct.Searchable = value;
					SetGroupVisibleInternal(true);
				}
			}
		}

		private void SetGroupVisibleInternal(bool fromActive = false)
		{
			// The layout stays pending while the visibility changes, unless the call came from
			// Visible. It is always cleared at the end.
			_group.IsLayoutPending = !fromActive;
			bool parentVisible = ((IRibbonItem)this).ParentVisible;
			// Items are notified and the group elements updated only when the effective visibility
			// differs from the current one.
			if (_subStruct.Visible != parentVisible)
			{
				// notify the items about the visibility change
				_items.NotifyParentVisibleUpdated();

				// and update the visible state of the group
				_subStruct.SetGroupsVisible(parentVisible);
			}
			_group.IsLayoutPending = false;
		}

		/// <summary>
		/// Gets or sets tooltip string for the dialog launcher button
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.LauncherToolTip", "Specifies the tooltip string for the dialog launcher button.")]
        [Editor("C1.Win.Ribbon.Design.ToolTipEditor", typeof(UITypeEditor))]
		[DefaultValue("")]
		[Localizable(true)]
		public string LauncherToolTip
		{
			get
			{
				return _subStruct.Title;
			}
			set
			{
				_subStruct.Title = value;
			}
		}

		/// <summary>
		/// Gets or sets tooltip string for the collapsed group button
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.GroupToolTip", "Specifies the tooltip string for the collapsed group button.")]
        [Editor("C1.Win.Ribbon.Design.ToolTipEditor", typeof(UITypeEditor))]
		[DefaultValue("")]
		[Localizable(true)]
		public string GroupToolTip
		{
			get
			{
				return _subStruct.Label;
			}
			set
			{
				_subStruct.Label = value;
			}
		}

		/// <summary>
		/// Gets or sets tooltip string for either the collapsed group button or the dialog launcher button 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string ToolTip
		{
			get
			{
				// Shares storage with LauncherToolTip, so setting either one changes both.
				return _subStruct.Title;
			}
			set
			{
				_subStruct.Title = value;
			}
		}


		/// <summary>
		/// Gets or sets user-defined data associated with the RibbonGroup.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonGroup.Tag", "User-defined data associated with the RibbonGroup.")]
		[DefaultValue(null)]
		[TypeConverter(typeof(StringConverter))]
		[SuppressMessage("Naming", "RS0030:Do not use banned APIs")]
		public object Tag
		{
			get
			{
				return _subStruct.Tag;
			}
			set
			{
				_subStruct.Tag = value;
			}
		}

		/// <summary>
		/// Gets the C1Ribbon that indirectly contains this RibbonGroup.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1Ribbon Ribbon
		{
			get
			{
				return (C1Ribbon)_ribbon;
			}
		}

		/// <summary>
		/// Gets a RibbonTab that indirectly contains this RibbonGroup.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTab Tab
		{
			get
			{
				if (_subStruct != null)
				{
					// Searches every group in the shared state for one owned by a tab, so a clone
					// outside any tab reports its original's tab.
					foreach (XRibbonGroup group in _subStruct.Groups)
					{
						IRibbonItem item = ((IRibbonItem)group.GroupItem).Owner;
						if (item is RibbonTab)
							return (RibbonTab)item;
					}
				}

				return TabDirect;
			}
		}

		/// <summary>
		/// Gets a parent as a RibbonTab.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RibbonTab TabDirect
		{
			get
			{
				return _owner as RibbonTab;
			}
		}

		/// <summary>
		/// Gets  the collection to which the RibbonGroup object belongs.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonGroupCollection OwnerCollection
		{
			get
			{
				return _groupColl;
			}
		}

		/// <summary>
		/// Gets the collection of Ribbon items in a RibbonGroup.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.Items", "Gets the collection of Ribbon items in this group.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection Items
		{
			get
			{
				return _items;
			}
		}

		/// <summary>
		/// Determines whether the Items collection should be persisted.
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeItems()
		{
			return _items.Count > 0;
		}

		/// <summary>
		/// IconSet containing sets of predefined icons of different sizes for this RibbonGroup.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonGroup.IconSet", "Gets the icon set.")]
		[Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public C1.Framework.IconSet IconSet
		{
			get
			{
				return _subStruct.Icons;
			}
		}

		/// <summary>
		/// Image associated with this RibbonGroup to be displayed at bottom right corner.
		/// If this property is set then the associated image overrides the IconSet.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Image
		{
			get
			{
				return GetImageBySize(RibbonConst.Ribbon_SmallImageSize);
			}
			set
			{
				SetImageBySize(value, RibbonConst.Ribbon_SmallImageSize);
			}
		}


		#endregion Properties 

		#region Events

		/// <summary>
		///  Occurs when the user clicks the dialog launcher button
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonGroup.DialogLauncherClick", "Occurs when the user clicks the dialog launcher button.")]
		public event EventHandler DialogLauncherClick
		{
			add
			{
				// Handlers are stored in the shared state, so a handler added through one group is
				// also raised for its clones. In every case the sender is the group raising the
				// event.
				_subStruct.DialogLauncherClicked += value;
			}
			remove
			{
				if (_subStruct != null)
					_subStruct.DialogLauncherClicked -= value;
			}
		}

		/// <summary>
		/// Raises the DialogLauncherClick event.
		/// </summary>
		protected virtual void OnDialogLauncherClick(EventArgs e)
		{
			if (_subStruct.GetDialogLauncherClicked() != null)
			    _subStruct.GetDialogLauncherClicked()(this, e);
		}

		internal void RaiseDialogLauncherClick()
		{
			if (!IsDisposed)
			{
				// Mouse capture is released before handlers run, so a dialog opened by a handler
				// is not opened while the ribbon holds the mouse.
				Win32.ReleaseCapture();
				OnDialogLauncherClick(EventArgs.Empty);
				// The group's own event fires first. The ribbon-wide event follows only when
				// interaction is not blocked.
				DoRibbonControlEvent(RibbonEventType.DialogLauncherClick);
			}
		}

		/// <summary> 
		/// Occurs when the mouse enters the Ribbon group.
		/// </summary>
		[C1Category("Mouse")]
		[C1Description("RibbonGroup.MouseEnter", "Occurs when the mouse enters the Ribbon group.")]
		public event EventHandler MouseEnter
		{
			add
			{
				_subStruct.MouseEntered += value;
			}
			remove
			{
				if (_subStruct != null)
					_subStruct.MouseEntered -= value;
			}
		}

		/// <summary>
		/// Raises the MouseEnter event.
		/// </summary>
		protected virtual void OnMouseEnter(EventArgs e)
		{
			if (_subStruct.GetMouseEntered() != null)
			    _subStruct.GetMouseEntered()(this, e);
		}

		internal void RaiseMouseEnter()
		{
			if (!IsDisposed)
			{
				OnMouseEnter(EventArgs.Empty);
				DoRibbonControlEvent(RibbonEventType.MouseEnter);
			}
		}

		/// <summary> 
		/// Occurs when the mouse leaves the Ribbon group.
		/// </summary>
		[C1Category("Mouse")]
		[C1Description("RibbonGroup.MouseLeave", "Occurs when the mouse leaves the Ribbon group.")]
		public event EventHandler MouseLeave
		{
			add
			{
				_subStruct.MouseLeft += value;
			}
			remove
			{
				if (_subStruct != null)
					_subStruct.MouseLeft -= value;
			}
		}

		/// <summary>
		/// Raises the MouseLeave event.
		/// </summary>
		protected virtual void OnMouseLeave(EventArgs e)
		{
			if (_subStruct.GetMouseLeft() != null)
			    _subStruct.GetMouseLeft()(this, e);
		}

		internal void RaiseMouseLeave()
		{
			if (!IsDisposed)
			{
				OnMouseLeave(EventArgs.Empty);
				DoRibbonControlEvent(RibbonEventType.MouseLeave);
			}
		}

		#endregion Events 

		#region Images

		/// <summary>
		/// Sets the Image of the specified size into the image set.
		/// </summary>
		/// <param name="image">Image to be added to this collection.</param>
		/// <param name="size">The exact requested size of the image.</param>
		private void SetImageBySize(Image image, System.Drawing.Size size)
		{
			// Any icon of this size is replaced. A null image just removes it.
			if (IconSet.Contains(size))
				IconSet.Remove(size);
			if (image != null)
			{
				C1BitmapIcon icon = new C1BitmapIcon() { Source = image };
				icon.Size = size;
				IconSet.Add(icon);
			}
		}

		/// <summary>
		/// Gets the Image of the specified size from the list of images.
		/// </summary>
		/// <param name="size">The size of the requested image.</param>
		/// <returns>The image with the specified size;otherwise null.</returns>
		private Image GetImageBySize(System.Drawing.Size size)
		{
			if (IconSet.Contains(size))
			{
				// Icons that are not C1BitmapIcon yield null.
				C1BitmapIcon icon = IconSet[size] as C1BitmapIcon;
				if (icon != null)
				{
					return icon.Source;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the XRibbonGroup element that is associated with this group.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XRibbonGroup XRibbonGroup
		{
			get
			{
				return _group;
			}
		}

		internal global::SharedGroupState State
		{
			get
			{
				return _subStruct;
			}
		}
		#endregion

		#region State

		internal bool IsInteractionBlocked
		{
			get
			{
				// Blocked with no ribbon, during ribbon initialization, after removal from the
				// owner, or after disposal.
				return _ribbon == null || _ribbon.Initializing || _groupWasRemovedFromOwner || _disposed;
			}
		}

		#endregion

		#region Clone

		internal RibbonGroup CloneGroup()
		{
			// MemberwiseClone copies _subStruct, which the clone must share. It also copies _group
			// and _items, which the clone must not share. Those two are replaced by
			// InitializeElements just below.
			RibbonGroup ret = (RibbonGroup)MemberwiseClone();
			
			// clear the owner, Ribbon and disposed flag
			ret._owner = null;
			ret._ribbon = null;
			ret._disposed = false;

			// initialize the new instance (creates element and items)
			ret.InitializeElements();


            // attach the new element to the shared group state
            _subStruct.AddGroup(ret._group);

			// assign the source items to the destination
			ret.CopyItemsFrom(this);

			if (Site != null)
			{
				// SuppressRemoval makes the Site setter assign only the clone's own site instead
				// of re-siting every group in the shared state.
				_subStruct.SuppressRemoval = true;
				ret.Site = Site;
				_subStruct.SuppressRemoval = false;
			}

			return ret;
		}

		#endregion

		private void DoRibbonControlEvent(RibbonEventType eventType)
		{
			if (!IsInteractionBlocked)
			{
				_ribbon.RaiseRibbonEvent(this, eventType);
			}
		}

		#region ISupportUiaContainer Members

		IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
		{
			get { return global::RibbonUiaPeer.CollectUiaItems(uiaGroup, Items, null); }
		}

		#endregion
		IContainer IRibbonItem.Container
		{
			get { return Container; }
		}
	}
}
