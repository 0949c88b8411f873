/*
 * Groups contextual ribbon tabs under one coloured header that shows and hides them together.
 * Text, colour and tooltip live on the header element `_xgroup`, and the group only forwards them.
 * The tabs live in `_tabs`. Attaching the group through `SetOwner` or the `RibbonControl` setter
 * registers it with the ribbon's client designer and passes the ribbon on to the tabs. Changing
 * `Visible` updates the header, the tab border and the tabs, and moves the selection off a hidden
 * tab. `Dispose` first runs `NotifyRemove` and then takes the group out of its owner's collection.
 * `Load` and `Save` round-trip the group and its tabs as a `tabGroup` element.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a group of contextual tabs: tabs shown under a coloured header, all hidden or shown together.
    /// </summary>
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    [DefaultEvent("Click")]
    public class RibbonContextualTabGroup : Component, IRibbonItem, ISupportDpi
    {
        /// <summary>
        /// Header element that stores Text, Color and ToolTip; the group keeps no copies, so these
        /// properties read straight from it.
        /// </summary>
        private readonly XRibbonContextualTabGroup _xgroup;
        private readonly RibbonTabCollection _tabs;
        /// <summary>
        /// Only used as the name while the group is not sited; once sited, `Name` returns
        /// `Site.Name` instead.
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// Assigned only by `SetRibbonControl`, and only with a non-null value, so this file never
        /// detaches the group from a ribbon.
        /// </summary>
        private IRibbonControl _ribbon;
        private IRibbonItem _owner;
        private object _tag;
        /// <summary>
        /// Starts as true, matching the `DefaultValue` and the XML default for "visible".
        /// </summary>
        private bool _visible = true;
        private bool _disposed;
        /// <summary>
        /// Makes `NotifyRemove` run its body once, so the tabs are not disposed twice when it is
        /// called again, for example by `Dispose`.
        /// </summary>
        private bool _removed;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonContextualTabGroup"/> class.
        /// </summary>
        public RibbonContextualTabGroup()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonContextualTabGroup"/> class with the specified header text.
        /// </summary>
        public RibbonContextualTabGroup(string text)
        {
            // Must be created before `Text` is assigned below, because the `Text` setter writes
            // into this element.
            _xgroup = new XRibbonContextualTabGroup(this);
            _tabs = new RibbonTabCollection(this);
            Text = text;
        }

        /// <summary>
        /// Releases the tabs of the group, before the group leaves the ribbon.
        /// </summary>
        internal void NotifyRemove()
        {
            // Repeated calls do nothing after the first.
            if (!_removed)
            {
                // Undoes the floatie registration made in `SetRibbonControl`, but only when a
                // designer is present.
                if (_ribbon != null && _ribbon.ClientDesigner != null)
                    _ribbon.ClientDesigner.RemoveFloatieOwner(_xgroup);
                // Tabs are disposed along with being cleared, so the group cannot be reused with
                // its old tabs after removal.
                _tabs.ClearAndDisposeTabs();
                _removed = true;
            }
        }

        /// <summary>
        /// Releases the resources used by the group and removes it from the ribbon.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs once, and only on explicit disposal; a finalizer-style call with `disposing`
            // false skips all ribbon cleanup.
            if (disposing && !_disposed)
            {
                NotifyRemove();
                // Removal from the collection happens only when the owner is a `C1Ribbon`; the
                // `Contains` check avoids a second removal if the collection has already dropped
                // the group.
                C1Ribbon ribbon = _owner as C1Ribbon;
                if (ribbon != null && ribbon.ContextualTabGroups.Contains(this))
                    ribbon.ContextualTabGroups.Remove(this);
                _disposed = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the default text of a group added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void InitializeNew()
        {
            Text = Strings.MiscStrings.TabGroup;
        }

        #region XML

        /// <summary>
        /// Loads the group and its tabs from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Load(XmlNode node, IRibbonControl rc)
        {
            Text = XmlUtil.Read(node, "text", string.Empty);
            string tag = XmlUtil.Read(node, "tag", string.Empty);
            // An empty or missing tag leaves `Tag` unchanged rather than setting it to an empty
            // string.
            if (tag.Length > 0)
                Tag = tag;
            Visible = XmlUtil.Read(node, "visible", true);
            ToolTip = XmlUtil.Read(node, "toolTip", string.Empty);
            string color = XmlUtil.Read(node, "color", string.Empty);
            // A missing colour gives Orange. Otherwise `Enum.Parse` is case-sensitive and throws
            // on any name that is not a `RibbonTabColor` member.
            Color = color.Length > 0 ? (RibbonTabColor)Enum.Parse(typeof(RibbonTabColor), color) : RibbonTabColor.Orange;

            // Loading replaces the group's tabs; earlier tabs are disposed, not merged with the
            // loaded ones.
            _tabs.ClearAndDisposeTabs();
            foreach (XmlNode n in node.SelectNodes("tab"))
            {
                RibbonTab tab = new RibbonTab();
                tab.Name = XmlUtil.Read(n, "id", string.Empty);
                // The tab joins the collection before its own `Load` runs, so it already has its
                // owner while loading.
                _tabs.Add(tab);
                tab.Load(n, rc);
            }
            // Raised once, after every tab has been loaded.
            rc.RaiseTabGroupDeserialized(new TabGroupDeserializedEventArgs(this));
        }

        /// <summary>
        /// Saves the group and its tabs to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Save(XmlWriter writer)
        {
            writer.WriteStartElement("tabGroup");
            XmlUtil.Write(writer, "id", Name, string.Empty);
            XmlUtil.Write(writer, "text", Text, string.Empty);
            // Only string tags are written, so any other `Tag` object is lost on a save-and-load
            // round trip.
            if (Tag is string)
                XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
            XmlUtil.Write(writer, "visible", Visible, true);
            XmlUtil.Write(writer, "toolTip", ToolTip, string.Empty);
            // Orange is omitted, matching the default that `Load` applies when "color" is absent.
            if (Color != RibbonTabColor.Orange)
                writer.WriteAttributeString("color", Color.ToString());
            foreach (RibbonTab tab in _tabs)
                tab.Save(writer);
            writer.WriteEndElement();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name used to identify the group.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            // When sited this can differ from `ID`, which always returns the stored `_name`.
            get { return Site == null ? _name : Site.Name; }
            // Null is stored as an empty string, so `Name` never returns null when unsited.
            set { _name = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the ID used to identify the group in XML.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ID
        {
            get { return _name; }
            // Goes through `Name`, so the same null-to-empty rule applies.
            set { Name = value; }
        }

        /// <summary>
        /// Gets or sets the text of the group header.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonContextualTabGroup.Text", "Gets or sets the text of the contextual tab group header.")]
        [Localizable(true)]
        public string Text
        {
            get { return _xgroup.Text; }
            set { _xgroup.Text = value; }
        }

        /// <summary>
        /// Gets or sets the colour of the group header and its tabs.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonContextualTabGroup.Color", "Gets or sets the color of the contextual tab group.")]
        [DefaultValue(RibbonTabColor.Orange)]
        public RibbonTabColor Color
        {
            get { return _xgroup.TabColor; }
            set { _xgroup.TabColor = value; }
        }

        /// <summary>
        /// Gets or sets the tooltip of the group header.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonContextualTabGroup.ToolTip", "Gets or sets the ToolTip string.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string ToolTip
        {
            get { return _xgroup.ToolTipText; }
            set { _xgroup.ToolTipText = value; }
        }

        /// <summary>
        /// Gets or sets the object that contains data about the group.
        /// </summary>
        [C1Category("Data")]
        [C1Description("RibbonContextualTabGroup.Tag", "User-defined data associated with the contextual tab group.")]
        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets or sets whether the group and its tabs are shown.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonContextualTabGroup.Visible", "Gets or sets whether the contextual tab group is visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                // Setting the current value is a no-op, so no relayout or selection change
                // happens.
                if (_visible != value)
                {
                    _visible = value;
                    _xgroup.Visible = value;
                    _xgroup.TabBorder.Visible = value;
                    // Tabs are told their parent's visibility changed; they can read it through
                    // `IRibbonItem.ParentVisible`.
                    _tabs.NotifyParentVisibleUpdated();
                    C1Ribbon ribbon = Ribbon;
                    // While the ribbon is initializing, or while the group is detached, only the
                    // flags change and the selection is not touched.
                    if (ribbon != null && !ribbon.Initializing)
                    {
                        // Hiding the group while one of its tabs is selected moves the selection,
                        // passing the current tab to `SelectFirstVisibleTab`.
                        if (!value && ribbon.SelectedTab != null && _tabs.Contains(ribbon.SelectedTab))
                            ribbon.SelectFirstVisibleTab(ribbon.SelectedTab);
                        ribbon.UpdateState(true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the tabs of the group.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonContextualTabGroup.Tabs", "Gets the collection of tabs of the contextual tab group.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonTabCollection Tabs
        {
            get { return _tabs; }
        }

        /// <summary>
        /// Gets the ribbon that owns the group.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Ribbon Ribbon
        {
            // Null both when detached and when the attached control is not a `C1Ribbon`.
            get { return _ribbon as C1Ribbon; }
        }

        /// <summary>
        /// Gets the element of the group header.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XRibbonContextualTabGroup XTabGroup
        {
            get { return _xgroup; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the group header is clicked (its first visible tab is selected first).
        /// </summary>
        [C1Category("Action")]
        [C1Description("RibbonContextualTabGroup.Click", "Occurs when the contextual tab group header is clicked.")]
        public event EventHandler Click;

        internal void OnClick()
        {
            // A disposed group raises neither the `Click` event nor the ribbon event.
            if (!_disposed)
            {
                Click?.Invoke(this, EventArgs.Empty);
                // The ribbon-level event follows the `Click` handlers and is skipped during
                // initialization.
                if (_ribbon != null && !_ribbon.Initializing)
                    _ribbon.RaiseRibbonEvent(this, RibbonEventType.Click);
            }
        }

        #endregion

        #region IRibbonItem

        bool IRibbonItem.Initializing
        {
            // A detached or disposed group reports itself as initializing, like one whose ribbon
            // is still loading.
            get { return _ribbon == null || _ribbon.Initializing || _disposed; }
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
            // Reports the group's own flag, with no ancestor consulted.
            get { return _visible; }
        }

        void IRibbonItem.OnParentVisibleUpdated()
        {
            _tabs.NotifyParentVisibleUpdated();
        }

        IRibbonItem IRibbonItem.Owner
        {
            get { return _owner; }
        }

        void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase ownerCollection)
        {
            _owner = owner;
            // A null owner passes null on, and `SetRibbonControl` ignores null, so the group keeps
            // its previous ribbon.
            SetRibbonControl(owner?.RibbonControl);
        }

        private void SetRibbonControl(IRibbonControl rc)
        {
            // Re-setting the same ribbon returns early, so the designer registration and the
            // propagation to tabs happen once per ribbon.
            if (rc == null || rc == _ribbon)
                return;
            _ribbon = rc;
            rc.ClientDesigner?.AddTabGroupFloatieOwner(this);
            // Tabs take the ribbon from here, which is also how tabs added earlier get attached.
            _tabs.SetRibbonControl(rc);
        }

        RibbonItemTypeCode IRibbonItem.TypeCode
        {
            get { return RibbonItemTypeCode.ContextualTabGroup; }
        }

        Element IRibbonItem.ThisElement
        {
            get { return _xgroup; }
        }

        string IRibbonItem.TextLabel
        {
            get { return Text; }
        }

        RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
        {
            return null;
        }

        ElementList IRibbonItem.GetElements(ItemListType listType)
        {
            return null;
        }

        IContainer IRibbonItem.Container
        {
            get { return Container; }
        }

        Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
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

        bool IRibbonItem.Visible
        {
            get { return _visible; }
        }

        #endregion

        #region ISupportDpi

        int ISupportDpi.LogicalToDeviceUnits(int value)
        {
            // Without a ribbon, values pass through unscaled, as at 96 dpi.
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
            // When detached, the bitmap is left as it is.
            _ribbon?.ScaleBitmapLogicalToDevice(ref bitmap);
        }

        #endregion
    }
}
