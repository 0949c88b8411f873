using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a progress bar, mostly of the status bar.
    /// </summary>
    [DefaultProperty("Value")]
    public class RibbonProgressBar : RibbonItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonProgressBar"/> class (0 to 100, at 0).
        /// </summary>
        public RibbonProgressBar()
        {
            foreach (ProgressBarItem el in SharedItem.SyncElements)
            {
                el.Minimum = 0;
                el.Maximum = 100;
                el.BarWidth = 100;
            }
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new ProgressBarItem(this);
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
            LoadImpl(node);
            Minimum = XmlUtil.Read(node, "minimum", 0);
            Maximum = XmlUtil.Read(node, "maximum", 100);
            Value = XmlUtil.Read(node, "value", 0);
            Width = XmlUtil.Read(node, "width", 100);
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
            XmlUtil.Write(writer, "width", Width, 100);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the value at the left end of the bar.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonProgressBar.Minimum", "Gets or sets the minimum value of the progress bar.")]
        [DefaultValue(0)]
        public int Minimum
        {
            get { return Element.Minimum; }
            set
            {
                foreach (ProgressBarItem el in SharedItem.SyncElements)
                {
                    el.Minimum = value;
                    if (el.Maximum < value)
                        el.Maximum = value;
                    if (el.Value < value)
                        el.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value at the right end of the bar.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonProgressBar.Maximum", "Gets or sets the maximum value of the progress bar.")]
        [DefaultValue(100)]
        public int Maximum
        {
            get { return Element.Maximum; }
            set
            {
                foreach (ProgressBarItem el in SharedItem.SyncElements)
                {
                    el.Maximum = value;
                    if (el.Minimum > value)
                        el.Minimum = value;
                    if (el.Value > value)
                        el.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the progress, between <see cref="Minimum"/> and <see cref="Maximum"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonProgressBar.Value", "Gets or sets the current value of the progress bar.")]
        [DefaultValue(0)]
        public int Value
        {
            get { return Element.Value; }
            set
            {
                if (value < Minimum)
                    UiHelper.ThrowMustBeGreaterOrEqual("RibbonProgressBar.Value", value, Minimum);
                if (value > Maximum)
                    UiHelper.ThrowMustBeLessOrEqual("RibbonProgressBar.Value", value, Maximum);
                foreach (ProgressBarItem el in SharedItem.SyncElements)
                    el.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the bar, in pixels at 96 dpi.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonProgressBar.Width", "Gets or sets the width of the progress bar.")]
        [DefaultValue(100)]
        public int Width
        {
            get { return Element.BarWidth; }
            set
            {
                foreach (ProgressBarItem el in SharedItem.SyncElements)
                    el.BarWidth = value;
                UpdateLayout();
            }
        }

        private ProgressBarItem Element
        {
            get { return (ProgressBarItem)XRibbonElement; }
        }
    }
}
