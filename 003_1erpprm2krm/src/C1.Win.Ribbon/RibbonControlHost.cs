using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents an item that hosts a WinForms control in a ribbon group, a gallery drop-down or the status bar.
    /// </summary>
    /// <remarks>
    /// The control itself is not saved to XML: the ribbon's ControlHostFromXmlNode event supplies the item when it is loaded.
    /// </remarks>
    public class RibbonControlHost : RibbonItem
    {
        private Control _control;
        private int _width = -1;
        private int _height = -1;
        private bool _showInMore = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonControlHost"/> class with no control.
        /// </summary>
        public RibbonControlHost()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonControlHost"/> class hosting the given control.
        /// </summary>
        public RibbonControlHost(Control control)
        {
            Control = control;
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new ControlHostContainer(this);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ControlHost;
        }

        /// <summary>
        /// A copy (the gallery's drop-down host) takes over the control and the sizes.
        /// </summary>
        internal override void InitializeCopy(RibbonItem source)
        {
            RibbonControlHost host = (RibbonControlHost)source;
            _showInMore = host._showInMore;
            Control = host.Control;
            Width = host.Width;
            Height = host.Height;
        }

        /// <summary>
        /// The element releases the control (when it is disposed with it).
        /// </summary>
        internal void DetachControl(Control control)
        {
            if (_control == control)
                _control = null;
        }

        /// <summary>
        /// Loads the size options of the item from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            LoadImpl(node);
            Width = XmlUtil.Read(node, "width", -1);
            Height = XmlUtil.Read(node, "height", -1);
            ShowInMore = XmlUtil.Read(node, "showInMore", true);
        }

        /// <summary>
        /// Saves the size options of the item to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("controlHost");
            SaveImpl(writer);
            XmlUtil.Write(writer, "width", Width, -1);
            XmlUtil.Write(writer, "height", Height, -1);
            XmlUtil.Write(writer, "showInMore", ShowInMore, true);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the hosted control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Control
        {
            get { return _control; }
            set
            {
                _control = value;
                HostContainer.HostedControl = value;
                HostContainer.ApplyHeight(_height > 0 ? ((ISupportDpi)this).LogicalToDeviceUnits(_height) : -1);
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the width of the control, in pixels at 96 dpi (-1: the control's own width).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonControlHostContainer.Width", "Gets or sets the width of the hosted control.")]
        [DefaultValue(-1)]
        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                HostContainer.HostElement.Width = value > 0 ? ((ISupportDpi)this).LogicalToDeviceUnits(value) : -1;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the height of the control, in pixels at 96 dpi (-1: the control's own height).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonControlHostContainer.Height", "Gets or sets the height of the hosted control.")]
        [DefaultValue(-1)]
        public int Height
        {
            get { return _height; }
            set
            {
                _height = value;
                HostContainer.ApplyHeight(value > 0 ? ((ISupportDpi)this).LogicalToDeviceUnits(value) : -1);
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets whether the item may move into the drop-down of the More button when the ribbon is simplified.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
        [DefaultValue(true)]
        public bool ShowInMore
        {
            get { return _showInMore; }
            set { _showInMore = value; }
        }

        /// <summary>
        /// Gets the element that hosts the control.
        /// </summary>
        internal ControlHostContainer HostContainer
        {
            get { return (ControlHostContainer)XRibbonElement; }
        }
    }
}
