using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents the backstage view of a <see cref="C1Ribbon"/> (set as its <see cref="C1Ribbon.BackstageView"/>):
    /// the application button opens it over the form, with its tabs and buttons in the left pane (top and bottom)
    /// and the control of the selected <see cref="BackstageViewTab"/> on the right.
    /// </summary>
    public class C1BackstageView : RibbonDropDownBase
    {
        /// <summary>
        /// Created in InitializeCollections rather than here, as the ExtraItems list.
        /// DisposeCollections and Reset assume it exists.
        /// </summary>
        private RibbonItemCollection _bottomItems;
        private readonly BackButtonSettings _backButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1BackstageView"/> class.
        /// </summary>
        public C1BackstageView()
        {
            _backButton = new BackButtonSettings(this);
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new AppButtonDropDown(this);
        }

        // the left pane: Items at the top, ExtraItems at the bottom
        internal override void InitializeCollections()
        {
            base.InitializeCollections();
            // The null check keeps the existing bottom items if InitializeCollections runs again.
            if (_bottomItems == null)
                _bottomItems = new RibbonItemCollection(this, ItemListType.ExtraItems);
        }

        internal override void DisposeCollections()
        {
            _bottomItems.ClearAndDisposeItemsDirect();
            base.DisposeCollections();
        }

        internal override void Reset()
        {
            _bottomItems.ClearAndDisposeItems();
            base.Reset();
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.BackstageView;
        }

        /// <summary>
        /// Gets the top (Items) or bottom (ExtraItems) items of the left pane.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            // Every list type other than ExtraItems is answered by the base.
            return listType == ItemListType.ExtraItems ? _bottomItems : base.GetItems(listType);
        }

        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            return new[] { typeof(BackstageViewTab), typeof(RibbonButton) };
        }

        internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            // Only tabs and plain buttons are accepted, and only in the two left-pane lists.
            return (listType == ItemListType.Items || listType == ItemListType.ExtraItems)
                && (item.TypeCode == RibbonItemTypeCode.BackstageViewTab || item.TypeCode == RibbonItemTypeCode.Button);
        }

        #region Called by the ribbon and the elements

        /// <summary>
        /// The application button that opens the backstage (the ribbon shows it in place of the application menu's).
        /// </summary>
        internal AppButtonDropDown AppButtonElement
        {
            get { return (AppButtonDropDown)XRibbonElement; }
        }

        /// <summary>
        /// The backstage itself, for its settings (as the back button's callers name it).
        /// </summary>
        internal C1BackstageView RibbonParent
        {
            get { return this; }
        }

        /// <summary>
        /// The drop-down pane of the backstage: its left pane, back button and selected tab.
        /// </summary>
        internal BackstageDropDown InternalSurfaceLayer
        {
            get { return AppButtonElement.Pane; }
        }

        /// <summary>
        /// Selects the first visible and enabled tab of the left pane (as the backstage opens).
        /// </summary>
        internal void ResetSelectedTab()
        {
            // Top items are scanned before bottom ones, so a qualifying top tab wins. Every other
            // tab, hidden or disabled ones included, is deselected. If none qualifies, all end up
            // deselected and SelectTab gets null.
            BackstageViewTab first = null;
            foreach (RibbonItemCollection items in new[] { _sharedItems_, _bottomItems })
            {
                foreach (RibbonItem item in items)
                {
                    BackstageViewTab tab = item as BackstageViewTab;
                    if (tab == null)
                        continue;
                    if (first == null && tab.Visible && tab.Enabled)
                        first = tab;
                    else
                        tab.Selected = false;
                }
            }
            // Selecting last means an already-selected first tab raises no Select again.
            if (first != null)
                first.Selected = true;
            InternalSurfaceLayer?.SelectTab(first?.XRibbonElement as BackstageTabItem);
        }

        /// <summary>
        /// The backstage is asked to close: the Closing handlers may cancel.
        /// </summary>
        internal void RaiseClosing(CancelEventArgs e)
        {
            // With no handlers, e keeps whatever Cancel value the caller passed.
            Closing?.Invoke(this, e);
        }

        /// <summary>
        /// Closes the open backstage when the ribbon is hidden or its form minimized.
        /// </summary>
        internal void UpdateHandleVisibility()
        {
            C1Ribbon ribbon = Ribbon;
            Form form = ribbon?.FindForm();
            // && binds tighter than ||, so a null form never counts as minimized. Only an open
            // backstage is closed.
            if (DroppedDown && (ribbon == null || !ribbon.Visible || form != null && form.WindowState == FormWindowState.Minimized))
                DroppedDown = false;
        }

        #endregion

        #region XML

        /// <summary>
        /// Loads the backstage view and the items of its left pane from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            LoadImpl(node);
            LoadFromXmlNode(node);
            // The back button stays enabled when the attribute is absent.
            BackButton.Enabled = XmlUtil.Read(node, "backButtonEnabled", true);
            // Both lists are emptied first, so loading replaces rather than appends.
            _sharedItems_.ClearAndDisposeItems();
            _bottomItems.ClearAndDisposeItems();
            foreach (XmlNode child in node.ChildNodes)
            {
                // Every other element is a top item, except bottomItems, whose element children
                // become bottom items.
                if (child.NodeType != XmlNodeType.Element || child.Name.StartsWith("iconSet", StringComparison.Ordinal))
                    continue;
                bool bottom = child.Name == "bottomItems";
                foreach (XmlNode itemNode in bottom ? (System.Collections.IEnumerable)child.ChildNodes : new[] { child })
                {
                    if (itemNode.NodeType != XmlNodeType.Element)
                        continue;
                    RibbonItem item = Create(itemNode, rc);
                    (bottom ? _bottomItems : _sharedItems_).Add(item);
                    item.Load(itemNode, rc);
                    rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                }
            }
        }

        /// <summary>
        /// Saves the backstage view and the items of its left pane to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("backstageView");
            XmlUtil.Write(writer, "backButtonEnabled", BackButton.Enabled, true);
            base.Save(writer);
            // bottomItems is written only when non-empty. Load treats its absence as an empty
            // bottom list.
            if (_bottomItems.Count > 0)
            {
                writer.WriteStartElement("bottomItems");
                foreach (RibbonItem item in _bottomItems)
                    item.Save(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #region Public properties and events

        /// <summary>
        /// Gets the tabs and buttons at the top of the left pane.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1BackstageView.LeftPaneItems", "Gets the items at the top of the left pane.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection LeftPaneItems
        {
            get { return _sharedItems_; }
        }

        /// <summary>
        /// Gets the tabs and buttons at the bottom of the left pane.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1BackstageView.LeftBottomPaneItems", "Gets the items at the bottom of the left pane.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection LeftBottomPaneItems
        {
            get { return _bottomItems; }
        }

        /// <summary>
        /// Gets the settings of the back button that closes the backstage.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1BackstageView.BackButton", "Gets the settings of the back button.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BackButtonSettings BackButton
        {
            get { return _backButton; }
        }

        /// <summary>
        /// Occurs when the backstage is about to close; a handler may cancel.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1BackstageView.Closing", "Occurs when the backstage view is about to close.")]
        public event CancelEventHandler Closing;

        #endregion
    }
}
