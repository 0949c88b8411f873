using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Xml;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The base class of the items placed in ribbon groups, menus, toolbars, the QAT and the status bar.
    /// </summary>
    /// <remarks>
    /// An item is the public half of a pair: it creates its visual element (an <see cref="C1.Win.Ribbon.XRibbonElement"/>)
    /// and a <see cref="C1.Win.Ribbon.SharedItem"/> that holds the settings. Copies of the item (in the QAT, in a collapsed group)
    /// share the settings, so a change or an event handler reaches every copy.
    /// </remarks>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public abstract class RibbonItem : Component, IRibbonItem, ISupportDpi
    {
        private string _name = string.Empty;
        private IRibbonControl _ribbon;
        private IRibbonItem _owner;
        private CollectionBase _ownerCollection;
        private bool _disposed;
        private bool _canBeAddedToQat = true;
        private bool _showInSimplified = true;

        // UI Automation peers set by the owners (RibbonUiaPeer, C1Ribbon)
        internal UiaItem UiaPeer;
        internal UiaItem UiaElement => UiaPeer;
        internal UiaPane _uiaPane;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonItem"/> class: creates its element and its settings.
        /// </summary>
        protected RibbonItem()
        {
            // The element must exist first, because CreateSharedItem hands XRibbonElement to the
            // SharedItem. Both calls are virtual and run before any derived constructor body.
            CreateXRibbonElement();
            CreateSharedItem();
        }

        #region Instantiation

        /// <summary>
        /// Creates the visual element of the item.
        /// </summary>
        internal abstract void CreateXRibbonElement();

        /// <summary>
        /// Creates the settings shared by the copies of the item.
        /// </summary>
        internal virtual void CreateSharedItem()
        {
            SharedItem = new SharedItem(XRibbonElement);
        }

        /// <summary>
        /// Sets the defaults of an item added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void InitializeNew(RibbonItemCollection collection)
        {
        }

        /// <summary>
        /// Creates an item of the type that the XML node names ("button", "toggleButton", "menu", ...), with its ID.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static RibbonItem Create(XmlNode node, ISupportDeserialization rc)
        {
            RibbonItem item;
            // An unknown node name throws XmlException. A missing "id" leaves Name empty.
            switch (node.Name)
            {
                case "button": item = new RibbonButton(); break;
                case "toggleButton": item = new RibbonToggleButton(); break;
                case "radioButton": item = new RibbonRadioButton(); break;
                case "checkBox": item = new RibbonCheckBox(); break;
                case "separator": item = new RibbonSeparator(); break;
                case "splitButton": item = new RibbonSplitButton(); break;
                case "menu": item = new RibbonMenu(); break;
                case "toggleGroup": item = new RibbonToggleGroup(); break;
                case "toolBar": item = new RibbonToolBar(); break;
                case "trackBar": item = new RibbonTrackBar(); break;
                case "colorPicker": item = new RibbonColorPicker(); break;
                case "colorPickerItem": item = new RibbonColorPickerItem(); break;
                case "backstageViewTab": item = new BackstageViewTab(); break;
                case "comboBox": item = new RibbonComboBox(); break;
                case "fontComboBox": item = new RibbonFontComboBox(); break;
                case "gallery": item = new RibbonGallery(); break;
                case "galleryItem": item = new RibbonGalleryItem(); break;
                case "listItem": item = new RibbonListItem(); break;
                case "label": item = new RibbonLabel(); break;
                case "textBox": item = new RibbonTextBox(); break;
                case "numericBox": item = new RibbonNumericBox(); break;
                case "datePicker": item = new RibbonDatePicker(); break;
                case "timePicker": item = new RibbonTimePicker(); break;
                case "progressBar": item = new RibbonProgressBar(); break;
                case "controlHost":
                    var e = new ControlHostFromXmlNodeEventArgs(node);
                    rc.RaiseControlHostFromXml(e);
                    // A handler of the event may supply the hosted instance; otherwise a plain
                    // RibbonControlHost is created.
                    item = e.ControlHost ?? new RibbonControlHost();
                    break;
                default:
                    throw new XmlException(string.Format("Unknown ribbon item '{0}'.", node.Name));
            }
            item.Name = XmlUtil.Read(node, "id", string.Empty);
            return item;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Releases the element of the item and removes the item from its owner.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // _disposed is set before the removal, so a repeated Dispose, or any call back into
            // Dispose during the removal, returns early.
            if (disposing && !_disposed)
            {
                _disposed = true;
                RibbonItemCollectionBase coll = _ownerCollection as RibbonItemCollectionBase;
                // IndexOfRef matches this instance only. Equals would also match a copy that
                // shares the settings and remove that copy instead.
                int index = coll == null ? -1 : coll.IndexOfRef(this);
                if (index >= 0)
                    coll.RemoveAt(index);
                // Detach comes before the element is disposed, so the shared settings stop
                // reaching a disposed element.
                Detach();
                XRibbonElement.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Takes the element of this item out of the shared settings, so the other copies stay as they are.
        /// </summary>
        internal void Detach()
        {
            // This does nothing when the element is not registered, so calling it twice is
            // harmless.
            if (SharedItem != null && SharedItem.SyncElements.Contains(XRibbonElement))
                SharedItem.RemoveElement(XRibbonElement);
        }

        /// <summary>
        /// Gets a value that determines whether the item is disposed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposed
        {
            get { return _disposed; }
        }

        #endregion

        #region Copies

        /// <summary>
        /// Creates a copy of the item that shares its settings and event handlers (for the QAT or a group popup).
        /// The child items are copied the same way (unless the copy made its own). Null for an item type without a parameterless constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RibbonItem Clone()
        {
            // Non-public parameterless constructors count too, matching the nonPublic flag passed
            // to Activator.CreateInstance.
            if (GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            RibbonItem copy = (RibbonItem)Activator.CreateInstance(GetType(), true);
            // The copy's constructor already made its own SharedItem. It is replaced here, and the
            // copy's element is registered so that setting changes reach it.
            copy.SharedItem = SharedItem;
            SharedItem.AddElement(copy.XRibbonElement);
            // These fields are per instance, not in SharedItem, so they are copied by value. A
            // later change to ShowInSimplified on one instance does not reach the other.
            copy._name = _name;
            copy._canBeAddedToQat = _canBeAddedToQat;
            copy._showInSimplified = _showInSimplified;
            copy.InitializeCopy(this);
            foreach (ItemListType lt in new[] { ItemListType.Items, ItemListType.RightPaneItems, ItemListType.ExtraItems })
            {
                RibbonItemCollectionBase src = GetItems(lt);
                RibbonItemCollectionBase dst = copy.GetItems(lt);
                // A list the copy lacks is skipped, and so is one that InitializeCopy or the
                // constructor already filled, so children are not doubled.
                if (src == null || dst == null || dst.Count > 0)
                    continue;
                foreach (RibbonItem child in src)
                {
                    RibbonItem c = child.Clone();
                    // A child whose type cannot be cloned is left out of the copy.
                    if (c != null)
                        dst.AddDirect(c);
                }
            }
            return copy;
        }

        /// <summary>
        /// Gets whether the object is this item or a copy of it (they share their settings): so a collection
        /// finds the QAT copy of an item by the item (IndexOfRef looks for the instance).
        /// </summary>
        public override bool Equals(object obj)
        {
            RibbonItem other = obj as RibbonItem;
            // Two items are equal when they are the same instance or share the same non-null
            // SharedItem. IndexOf and Contains therefore find an item's copies, and IndexOfRef
            // does not.
            return other != null && (other == this || other.SharedItem == SharedItem && SharedItem != null);
        }

        /// <summary>
        /// Gets a hash code shared by the item and its copies.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from SharedItem, so equal items (an item and its copies) hash alike.
            return SharedItem != null ? SharedItem.GetHashCode() : base.GetHashCode();
        }

        /// <summary>
        /// Gives a new copy what its settings do not share (a hosted control, for instance).
        /// </summary>
        internal virtual void InitializeCopy(RibbonItem source)
        {
        }

        /// <summary>
        /// Returns the item itself while it has no owner, otherwise a copy sharing its settings.
        /// </summary>
        internal RibbonItem GetUnsharedItem()
        {
            // This may be null when the item's type cannot be cloned.
            return _owner == null ? this : Clone();
        }

        #endregion

        #region Element and settings

        /// <summary>
        /// Gets the visual element of the item.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XRibbonElement XRibbonElement { get; internal set; }

        /// <summary>
        /// Gets the settings shared by the copies of the item.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SharedItem SharedItem { get; internal set; }

        #endregion

        #region Type code and editors

        internal virtual RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.Abstract;
        }

        internal virtual string GetEditorCaption(ItemListType listType)
        {
            return null;
        }

        internal virtual Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            return null;
        }

        internal virtual bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            return false;
        }

        /// <summary>
        /// Gets the child items of the given list; null when the item has none.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            return null;
        }

        internal virtual ElementList GetElements(ItemListType listType)
        {
            return null;
        }

        internal virtual string GetDisplayText()
        {
            string text = ((IRibbonItem)this).TextLabel;
            // An item without a label, or with an empty one, is shown by its Name.
            return string.IsNullOrEmpty(text) ? Name : text;
        }

        /// <summary>
        /// Gets the text shown for the item in the collection editor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual string GetCollectionEditorDisplayText()
        {
            return GetDisplayText();
        }

        /// <summary>
        /// Gets the text the item shows (its label), by which UI Automation and the key tips name it.
        /// </summary>
        internal virtual string GetButtonText()
        {
            return SharedItem.Label;
        }

        /// <summary>
        /// Empties the child collections of the item through the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
        }

        /// <summary>
        /// Registers the shortcut keys of the item with the control; false when the item belongs to no control.
        /// </summary>
        internal virtual bool TryAddShortcut(IRibbonControl control)
        {
            // The base version registers nothing. It only reports whether a live control is
            // present.
            return control != null && !_disposed;
        }

        #endregion

        #region XML

        /// <summary>
        /// Loads the item from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Load(XmlNode node, ISupportDeserialization rc)
        {
            LoadImpl(node);
        }

        /// <summary>
        /// Saves the item to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract void Save(XmlWriter writer);

        /// <summary>
        /// Reads the members every item has.
        /// </summary>
        internal void LoadImpl(XmlNode node)
        {
            // An empty or missing tag leaves Tag unchanged. SaveImpl writes the tag only when it
            // is a string.
            string tag = XmlUtil.Read(node, "tag", string.Empty);
            if (tag.Length > 0)
                Tag = tag;
            Visible = XmlUtil.Read(node, "visible", true);
            Enabled = XmlUtil.Read(node, "enabled", true);
            ToolTip = XmlUtil.Read(node, "toolTip", string.Empty);
            CanBeAddedToQat = XmlUtil.Read(node, "canBeAddedToQat", true);
            ShowInSimplified = XmlUtil.Read(node, "showInSimplified", true);
            string s = XmlUtil.Read(node, "supportedGroupSizing", string.Empty);
            // Enum.Parse throws on a name that is not a SupportedGroupSizing member.
            SupportedGroupSizing = s.Length > 0
                ? (SupportedGroupSizing)Enum.Parse(typeof(SupportedGroupSizing), s)
                : SupportedGroupSizing.Any;

            // on the QAT (shown, and listed in its menu): linked now, ordered and copied when the ribbon is loaded
            C1Ribbon ribbon = Ribbon;
            // QAT positions are read only while the ribbon deserializes.
            if (ribbon != null && ribbon.IsDeserializing)
            {
                int qatIndex = XmlUtil.Read(node, "qatIndex", -1);
                int hotIndex = XmlUtil.Read(node, "hotIndex", -1);
                if (qatIndex >= 0)
                    ribbon.Qat.ItemLinks.Add(this);
                if (hotIndex >= 0)
                    ribbon.Qat.HotItemLinks.Add(this);
                if (qatIndex >= 0 || hotIndex >= 0)
                    SharedItem.Index = Math.Max(qatIndex, 0) + (Math.Max(hotIndex, 0) << 16);
            }
        }

        /// <summary>
        /// Writes the members every item has (attributes of the element the caller started).
        /// </summary>
        internal void SaveImpl(XmlWriter writer)
        {
            XmlUtil.Write(writer, "id", Name, string.Empty);
            if (Tag is string)
                XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
            XmlUtil.Write(writer, "visible", Visible, true);
            XmlUtil.Write(writer, "enabled", Enabled, true);
            XmlUtil.Write(writer, "toolTip", ToolTip, string.Empty);
            XmlUtil.Write(writer, "canBeAddedToQat", CanBeAddedToQat, true);
            XmlUtil.Write(writer, "showInSimplified", ShowInSimplified, true);
            if (SupportedGroupSizing != SupportedGroupSizing.Any)
                writer.WriteAttributeString("supportedGroupSizing", SupportedGroupSizing.ToString());
            C1Ribbon ribbon = Ribbon;
            // Positions are written on the original item, never on its QAT copy. IndexOf finds the
            // copy through Equals.
            if (ribbon != null && !(_owner is RibbonQat))
            {
                // -1, meaning not on the QAT, is the default and is not written.
                XmlUtil.Write(writer, "qatIndex", ribbon.Qat.Items.IndexOf(this), -1);
                XmlUtil.Write(writer, "hotIndex", ribbon.Qat.MenuItems.IndexOf(this), -1);
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the name used to identify the item.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            // A sited item reports its site name, so the setter's value shows only when the item
            // is not sited. Null is stored as empty.
            get { return Site == null ? _name : Site.Name; }
            set { _name = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the ID used to identify the item in XML.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ID
        {
            // This always returns the stored name, even when the site name differs.
            get { return _name; }
            set { Name = value; }
        }

        /// <summary>
        /// Gets or sets whether the item is visible.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonItem.Visible", "Gets or sets whether the item is visible.")]
        [DefaultValue(true)]
        public virtual bool Visible
        {
            get { return SharedItem.Visible; }
            set
            {
                // The layout is redone only when the value actually changes.
                if (SharedItem.Visible != value)
                {
                    SharedItem.Visible = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the item is enabled.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonItem.Enabled", "Gets or sets whether the item is enabled.")]
        [DefaultValue(true)]
        public virtual bool Enabled
        {
            get { return SharedItem.Enabled; }
            set { SharedItem.Enabled = value; }
        }

        /// <summary>
        /// Gets or sets the tooltip of the item.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonItem.ToolTip", "Gets or sets the ToolTip string.")]
        [Editor("C1.Win.Ribbon.Design.ToolTipEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [Localizable(true)]
        public string ToolTip
        {
            get { return SharedItem.ToolTip; }
            set { SharedItem.ToolTip = value; }
        }

        /// <summary>
        /// Gets or sets the object that contains data about the item.
        /// </summary>
        [C1Category("Data")]
        [C1Description("RibbonItem.Tag", "User-defined data associated with the item.")]
        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get { return SharedItem.Tag; }
            set { SharedItem.Tag = value; }
        }

        /// <summary>
        /// Gets or sets whether the user may add the item to the Quick Access Toolbar.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonItem.CanBeAddedToQat", "Gets or sets whether the item can be added to the Quick Access Toolbar.")]
        [DefaultValue(true)]
        public virtual bool CanBeAddedToQat
        {
            // This is false whenever the element forbids the QAT, whatever value was set.
            get { return _canBeAddedToQat && XRibbonElement.CanBeAddedToQat; }
            set { _canBeAddedToQat = value; }
        }

        /// <summary>
        /// Gets or sets whether the item is shown when the ribbon is simplified.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonItem.ShowInSimplified", "Gets or sets whether the item is shown when the ribbon is simplified.")]
        [DefaultValue(true)]
        public virtual bool ShowInSimplified
        {
            get { return _showInSimplified; }
            set
            {
                if (_showInSimplified != value)
                {
                    _showInSimplified = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets which sizes the item may take when its group shrinks.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonItem.SupportedGroupSizing", "Specifies which sizes the item may take when its group shrinks.")]
        [DefaultValue(SupportedGroupSizing.Any)]
        public virtual SupportedGroupSizing SupportedGroupSizing
        {
            get { return SharedItem.GroupSizing; }
            set
            {
                if (SharedItem.GroupSizing != value)
                {
                    SharedItem.GroupSizing = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets the item or control that owns this item, or null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Component Owner
        {
            get { return _owner as Component; }
        }

        /// <summary>
        /// Gets the collection that holds this item, or null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonItemCollectionBase OwnerCollection
        {
            get { return _ownerCollection as RibbonItemCollectionBase; }
        }

        /// <summary>
        /// Gets the group the item is in (directly or through a toolbar or toggle group), or null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonGroup Group
        {
            get
            {
                // Walks up the owners to the first RibbonGroup. The result is null when none
                // exists, for example in the QAT or a menu outside any group.
                IRibbonItem o = _owner;
                while (o != null && !(o is RibbonGroup))
                    o = o.Owner;
                return (RibbonGroup)o;
            }
        }

        /// <summary>
        /// Gets the tab that holds the item or, for a copy (in the QAT), the original item: null when none is on a tab.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTab Tab
        {
            get
            {
                // The first instance sharing the settings that sits on a tab decides, so a QAT
                // copy reports the original item's tab.
                foreach (XRibbonElement e in SharedItem.SyncElements)
                {
                    RibbonTab tab = (e.RibbonItem as RibbonItem)?.TabDirect;
                    if (tab != null)
                        return tab;
                }
                return TabDirect;
            }
        }

        /// <summary>
        /// Gets the tab of the group this item (this copy) is in, or null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RibbonTab TabDirect
        {
            get { return Group?.TabDirect; }
        }

        /// <summary>
        /// Gets the ribbon the item belongs to, or null (for an item of a status bar too).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Ribbon Ribbon
        {
            get { return _ribbon as C1Ribbon; }
        }

        #endregion

        #region Internal

        /// <summary>
        /// Gets the ribbon or status bar the item belongs to.
        /// </summary>
        internal IRibbonControl RibbonControl
        {
            get { return _ribbon; }
        }

        /// <summary>
        /// Gets the item, group or control that owns this item.
        /// </summary>
        internal IRibbonItem ItemOwner
        {
            get { return _owner; }
        }

        internal bool Initializing
        {
            // While this is true (no control, the control initializing, or the item disposed),
            // ribbon events and layout updates are skipped.
            get { return _ribbon == null || _ribbon.Initializing || _disposed; }
        }

        /// <summary>
        /// Raises the control's RibbonEvent for this item.
        /// </summary>
        internal void PerformRibbonEvent(RibbonEventType eventType)
        {
            if (!Initializing)
                _ribbon.RaiseRibbonEvent(this, eventType);
        }

        /// <summary>
        /// Lays the control out again after a change of size or visibility.
        /// </summary>
        internal void UpdateLayout()
        {
            if (!Initializing)
                _ribbon.Update(false, true);
        }

        internal virtual void SetRibbonControl(IRibbonControl rc)
        {
            // Returning on the same control keeps shortcuts from being registered again and stops
            // a pointless walk through the children.
            if (_ribbon == rc)
                return;
            _ribbon = rc;
            if (rc != null)
                TryAddShortcut(rc);
            foreach (ItemListType lt in new[] { ItemListType.Items, ItemListType.RightPaneItems, ItemListType.ExtraItems })
                GetItems(lt)?.AssignRibbonControl(rc);
        }

        #endregion

        #region IRibbonItem

        bool IRibbonItem.Initializing
        {
            get { return Initializing; }
        }

        string IRibbonItem.Name
        {
            get { return Name; }
        }

        IRibbonControl IRibbonItem.RibbonControl
        {
            get { return _ribbon; }
            set { SetRibbonControl(value); }
        }

        bool IRibbonItem.ParentVisible
        {
            // An item counts as visible only when it and every owner up the chain are visible.
            get { return Visible && (_owner == null || _owner.ParentVisible); }
        }

        void IRibbonItem.OnParentVisibleUpdated()
        {
            foreach (ItemListType lt in new[] { ItemListType.Items, ItemListType.RightPaneItems, ItemListType.ExtraItems })
                GetItems(lt)?.NotifyParentVisibleUpdated();
        }

        IRibbonItem IRibbonItem.Owner
        {
            get { return _owner; }
        }

        RibbonItemTypeCode IRibbonItem.TypeCode
        {
            get { return GetItemTypeCode(); }
        }

        Element IRibbonItem.ThisElement
        {
            get { return XRibbonElement; }
        }

        string IRibbonItem.TextLabel
        {
            get { return GetButtonText(); }
        }

        void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase ownerCollection)
        {
            SetOwner(owner, ownerCollection);
        }

        /// <summary>
        /// Sets the item, group or control that owns this item (and the collection that holds it, if any).
        /// </summary>
        internal void SetOwner(IRibbonItem owner, CollectionBase ownerCollection)
        {
            _owner = owner;
            _ownerCollection = ownerCollection;
            // The control is taken from the owner, so a null owner detaches the item and its
            // children from any control.
            SetRibbonControl(owner?.RibbonControl);
        }

        RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
        {
            return GetItems(listType);
        }

        ElementList IRibbonItem.GetElements(ItemListType listType)
        {
            return GetElements(listType);
        }

        IContainer IRibbonItem.Container
        {
            get { return Container; }
        }

        Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
        {
            return GetEditorNewItemTypes(listType);
        }

        bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
        {
            return IsValidItem(item, listType);
        }

        string IRibbonItem.GetEditorCaption(ItemListType listType)
        {
            return GetEditorCaption(listType);
        }

        bool IRibbonItem.Visible
        {
            get { return Visible; }
        }

        #endregion

        #region ISupportDpi

        // Before the item belongs to a control it is measured at 96 dpi.

        int ISupportDpi.LogicalToDeviceUnits(int value)
        {
            return _ribbon == null ? value : _ribbon.LogicalToDeviceUnits(value);
        }

        Size ISupportDpi.LogicalToDeviceUnits(Size value)
        {
            return _ribbon == null ? value : _ribbon.LogicalToDeviceUnits(value);
        }

        Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
        {
            return _ribbon == null ? new Thickness(left, top, right, bottom) : _ribbon.LogicalToDeviceUnits(left, top, right, bottom);
        }

        Thickness ISupportDpi.LogicalToDeviceThickness(Thickness value)
        {
            return _ribbon == null ? value : _ribbon.LogicalToDeviceThickness(value);
        }

        void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap bitmap)
        {
            // The bitmap is left as it is when the item belongs to no control.
            _ribbon?.ScaleBitmapLogicalToDevice(ref bitmap);
        }

        #endregion
    }
}
