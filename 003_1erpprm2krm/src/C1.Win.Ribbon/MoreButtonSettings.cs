namespace C1.Win.Ribbon
{
    using System.ComponentModel;
    using C1.Win.Ribbon.Localization;
    using System;
    using System.Xml;
    using C1.Framework;

    /// <summary>
    /// Determines more button settings for the <see cref="C1Ribbon"/> control.
    /// </summary>
    [TypeConverter(typeof(GenericExpandableConverter))]
    public class MoreButtonSettings
    {
        internal void ReadXml(XmlNode parentNode)
        {
            // A missing "toolTip" node yields the empty string, which is the same value as the
            // property's default.
            this.ToolTip = XmlUtil.Read(parentNode, "toolTip", "");
        }

        internal void WriteXml(XmlTextWriter w)
        {
            w.WriteStartElement("moreButton");
            // The empty default given here matches the one ReadXml uses, so an empty tooltip
            // round-trips as empty.
            XmlUtil.Write(w, "toolTip", this.ToolTip, "");
            w.WriteEndElement();
        }

        internal void ResetToolTip()
        {
            // Restores the value declared in DefaultValue("") and used by the initializer.
            this.ToolTip = String.Empty;
        }
        /// <summary>
        /// Gets or sets the ToolTip string of more button for simplified view.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("MoreButtonSettings.ToolTip", "The ToolTip string of more button for simplified view.")]
        [DefaultValue("")]
        public string ToolTip { get; set; } = String.Empty;
    }
}
