using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Hosts a Windows Forms control in a ribbon group, toolbar, gallery drop-down or status bar.
    /// </summary>
    public class RibbonControlHost : RibbonItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonControlHost"/> class without a control.
        /// </summary>
        public RibbonControlHost()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonControlHost"/> class that hosts the specified control.
        /// </summary>
        public RibbonControlHost(Control control)
        {
            Control = control;
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new ControlHostContainer(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new HostSettings((ControlHostContainer)XRibbonElement);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ControlHost;
        }

        /// <summary>
        /// Gets the element that shows the control (the one of this copy of the item).
        /// </summary>
        internal ControlHostContainer HostContainer
        {
            get { return (ControlHostContainer)XRibbonElement; }
        }

        /// <summary>
        /// Lets go of the control (the element is disposed): the item no longer follows its size.
        /// </summary>
        internal void DetachControl(Control control)
        {
            control.SizeChanged -= Control_SizeChanged;
            if (Settings.Control == control)
                Settings.Control = null;
        }

        private void Control_SizeChanged(object sender, EventArgs e)
        {
            foreach (XRibbonElement el in Settings.SyncElements)
                ((ControlHostContainer)el).ApplyHeight();
        }

        /// <summary>
        /// Loads the control host from XML (its size; the control itself is the application's).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            Width = XmlUtil.Read(node, "width", -1);
            Height = XmlUtil.Read(node, "height", -1);
            ShowInMore = XmlUtil.Read(node, "showInMore", true);
        }

        /// <summary>
        /// Saves the control host to XML.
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
            get { return Settings.Control; }
            set
            {
                Control old = Settings.Control;
                if (old == value)
                    return;
                if (old != null)
                    old.SizeChanged -= Control_SizeChanged;
                Settings.Control = value;
                if (value != null)
                    value.SizeChanged += Control_SizeChanged;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the width of the hosted control in logical pixels (-1: the control's own width).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonControlHost.Width", "Gets or sets the width of the hosted control.")]
        [DefaultValue(-1)]
        public int Width
        {
            get { return Settings.Width; }
            set
            {
                Settings.Width = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the height of the hosted control in logical pixels (-1: the control's own height).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonControlHost.Height", "Gets or sets the height of the hosted control.")]
        [DefaultValue(-1)]
        public int Height
        {
            get { return Settings.Height; }
            set
            {
                Settings.Height = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
        [DefaultValue(true)]
        public bool ShowInMore
        {
            get { return Settings.ShowInMore; }
            set { Settings.ShowInMore = value; }
        }

        private HostSettings Settings
        {
            get { return (HostSettings)SharedItem; }
        }

        /// <summary>
        /// The control and its size, shared by the copies of the item (a gallery's drop-down takes a copy).
        /// </summary>
        private class HostSettings : RibbonItemSettings
        {
            private Control _control;
            private int _width = -1;
            private int _height = -1;

            internal HostSettings(ControlHostContainer firstElement)
                : base(firstElement)
            {
            }

            internal bool ShowInMore { get; set; } = true;

            internal override void ApplyTo(XRibbonElement element)
            {
                base.ApplyTo(element);
                ControlHostContainer host = (ControlHostContainer)element;
                host.HostedControl = _control;
                ApplySize(host);
            }

            internal Control Control
            {
                get { return _control; }
                set
                {
                    _control = value;
                    foreach (XRibbonElement el in SyncElements)
                        ApplyTo(el);
                }
            }

            internal int Width
            {
                get { return _width; }
                set
                {
                    _width = value;
                    foreach (XRibbonElement el in SyncElements)
                        ApplySize((ControlHostContainer)el);
                }
            }

            internal int Height
            {
                get { return _height; }
                set
                {
                    _height = value;
                    foreach (XRibbonElement el in SyncElements)
                        ApplySize((ControlHostContainer)el);
                }
            }

            private void ApplySize(ControlHostContainer host)
            {
                if (_control == null)
                    return;
                ISupportDpi dpi = (ISupportDpi)host.RibbonItem;
                if (_width > 0)
                    host.HostElement.Width = dpi.LogicalToDeviceUnits(_width);
                host.ApplyHeight(_height > 0 ? dpi.LogicalToDeviceUnits(_height) : -1);
            }
        }
    }
}
