using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a progress bar in a ribbon group, toolbar or status bar.
    /// </summary>
    public class RibbonProgressBar : RibbonItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonProgressBar"/> class.
        /// </summary>
        public RibbonProgressBar()
        {
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new ProgressBarItem(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new BarSettings((ProgressBarItem)XRibbonElement);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ProgressBar;
        }

        /// <summary>
        /// Loads the progress bar from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            Minimum = XmlUtil.Read(node, "minimum", 0);
            Maximum = XmlUtil.Read(node, "maximum", 100);
            Value = XmlUtil.Read(node, "value", 0);
            Width = XmlUtil.Read(node, "width", -1);
            Height = XmlUtil.Read(node, "height", -1);
        }

        /// <summary>
        /// Saves the progress bar to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("progressBar");
            SaveImpl(writer);
            XmlUtil.Write(writer, "minimum", Minimum, 0);
            XmlUtil.Write(writer, "maximum", Maximum, 100);
            XmlUtil.Write(writer, "value", Value, 0);
            XmlUtil.Write(writer, "width", Width, -1);
            XmlUtil.Write(writer, "height", Height, -1);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the lower bound of the range; the maximum and the value are raised to it when below.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonProgressBar.Minimum", "The minimum value of the progress bar range.")]
        [DefaultValue(0)]
        public int Minimum
        {
            get { return Bar.Minimum; }
            set
            {
                if (Maximum < value)
                    Maximum = value;
                if (Value < value)
                    Value = value;
                Bar.Minimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the upper bound of the range; the minimum and the value are lowered to it when above.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonProgressBar.Maximum", "The maximum value of the progress bar range.")]
        [DefaultValue(100)]
        public int Maximum
        {
            get { return Bar.Maximum; }
            set
            {
                if (Minimum > value)
                    Minimum = value;
                if (Value > value)
                    Value = value;
                Bar.Maximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the progress, kept between <see cref="Minimum"/> and <see cref="Maximum"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonProgressBar.Value", "The current position of the progress bar.")]
        [DefaultValue(0)]
        public int Value
        {
            get { return Bar.Value; }
            set { Bar.Value = value < Minimum ? Minimum : value > Maximum ? Maximum : value; }
        }

        /// <summary>
        /// Gets or sets the width of the bar in logical pixels (-1: the default width).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonProgressBar.Width", "Gets or sets the width of the progress bar.")]
        [DefaultValue(-1)]
        public int Width
        {
            get { return Bar.Width; }
            set { Bar.Width = value; UpdateLayout(); }
        }

        /// <summary>
        /// Gets or sets the height of the bar in logical pixels (-1: the default height).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonProgressBar.Height", "Gets or sets the height of the progress bar.")]
        [DefaultValue(-1)]
        public int Height
        {
            get { return Bar.Height; }
            set { Bar.Height = value; UpdateLayout(); }
        }

        private BarSettings Bar
        {
            get { return (BarSettings)SharedItem; }
        }

        /// <summary>
        /// The range, value and size shared by the copies of the bar (the status bar's and the QAT's).
        /// </summary>
        private class BarSettings : RibbonItemSettings
        {
            private int _min;
            private int _max = 100;
            private int _value;
            private int _width = -1;
            private int _height = -1;

            internal BarSettings(ProgressBarItem firstElement)
                : base(firstElement)
            {
            }

            internal override void ApplyTo(XRibbonElement element)
            {
                base.ApplyTo(element);
                ProgressBarItem bar = (ProgressBarItem)element;
                bar.Maximum = _max;
                bar.Minimum = _min;
                bar.Value = _value;
                if (_width >= 0)
                    bar.BarWidth = _width;
                if (_height >= 0)
                    bar.BarHeight = _height;
            }

            private void ApplyAll()
            {
                foreach (XRibbonElement el in SyncElements)
                    ApplyTo(el);
            }

            internal int Minimum
            {
                get { return _min; }
                set { _min = value; ApplyAll(); }
            }

            internal int Maximum
            {
                get { return _max; }
                set { _max = value; ApplyAll(); }
            }

            internal int Value
            {
                get { return _value; }
                set { _value = value; ApplyAll(); }
            }

            internal int Width
            {
                get { return _width; }
                set { _width = value; ApplyAll(); }
            }

            internal int Height
            {
                get { return _height; }
                set { _height = value; ApplyAll(); }
            }
        }
    }
}
