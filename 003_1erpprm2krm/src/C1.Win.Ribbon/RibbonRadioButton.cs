#pragma warning disable 1591

#region Using directives

using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

using C1.Framework;
using C1.Util;
using System.Diagnostics.CodeAnalysis;

using C1.Win.Ribbon.Localization;
using System.Xml;

#endregion

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The RibbonRadioButton control represents a radio button in a <see cref="C1.Win.Ribbon.RibbonGroup"/>.
	/// </summary>
	public class RibbonRadioButton : RibbonToggleButton
	{
		/// <summary>
		/// Initializes a new instance of the <b>RibbonRadioButton</b> class.
		/// </summary>
		public RibbonRadioButton() : this(null) { }

		/// <summary>
		/// Initializes a new instance of the <b>RibbonRadioButton</b> class with an image.
		/// </summary>
		/// <param name="smallImage">A small image displayed in the small size mode.</param>
		public RibbonRadioButton(Image smallImage)
			: base(smallImage)
		{
			CanDepress = false;
		}

		#region Private

		/// <summary>
		/// The cast holds as long as CreateXRibbonElement makes a RadioButtonItem.
		/// </summary>
		private RadioButtonItem RadioButtonElement
		{
			get { return (RadioButtonItem)XRibbonElement; }
		}

		#region Instantiation

		internal override void CreateXRibbonElement()
		{
			XRibbonElement = new RadioButtonItem(this);
		}

		internal override void CreateSharedItem()
		{
			// The shared item takes RadioButtonElement, so XRibbonElement must be created first.
			SharedItem = new RibbonRadioButtonItem(RadioButtonElement);
		}

		#endregion

		#region IInitializable

		/// <summary>
		/// This member overrides <see cref="IInitializable.InitializeNew"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitializeNew(RibbonItemCollection collection)
		{
			// A new radio button starts with the localized default text.
			Text = Strings.MiscStrings.RadioButton;
		}

		#endregion

		#region Type Code

		internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.RadioButton;
		}

		#endregion

		#region XML Serialization

		/// <summary>
		/// This member overrides <see cref="ISupportXmlSerialization.Save"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			// Save start tag
			writer.WriteStartElement("radioButton");
			// Save basic members
			((RibbonItem)this).SaveImpl(writer);
			// Save RibbonToggleButton members
			XmlUtil.Write(writer, "pressed", Pressed, false);
			// toggleGroupName is written only when ShouldSerializeToggleGroupName allows it.
			if (ShouldSerializeToggleGroupName())
			{
				writer.WriteAttributeString("toggleGroupName", ToggleGroupName);
			}
			// Save RibbonButton members
			base.SaveImpl(writer);
			// Save RibbonIconItem members
			base.WriteXmlAttributes(writer);
			// Save RibbonRadioButton members
			PressedIconSet.WriteXml(writer, "Pressed");
			// Closes the radioButton element after the attributes of every level and the pressed
			// icon set.
			writer.WriteEndElement();
		}

		#endregion

		#endregion

		#region Public

		/// <summary>
		/// This member overrides <see cref="C1.Win.Ribbon.RibbonToggleButton.CanDepress"/>.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override bool CanDepress
		{
			get
			{
				// Always false, whatever is assigned; the setter drops the value.
				return false;
			}

			set
			{
				// Do nothing
			}
		}

		#endregion
	}
}
