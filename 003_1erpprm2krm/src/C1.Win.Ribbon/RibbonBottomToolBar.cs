using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Contains ribbon items that are displayed in the ribbon's tab strip area.
	/// </summary>
	public class RibbonBottomToolBar : RibbonItemContainer
	{
		/// <summary>
		/// Right is the default. DefaultValue, the fallback in Load and the omission in Save all
		/// assume it.
		/// </summary>
		ToolBarHorizontalAlignment _horizAlignment = ToolBarHorizontalAlignment.Right;

		#region Ctor

		/// <summary>
		/// Creates new instance of RibbonBottomToolBar class.
		/// </summary>
		public RibbonBottomToolBar() { }
		#endregion

		#region RibbonElement

		internal override void CreateXRibbonElement()
		{
			this.XRibbonElement = new BottomToolBarElement(this);
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets whether RibbonBottomToolBar is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonBottomToolBar.Visible", "Gets or sets whether RibbonBottomToolBar is visible.")]
		public override bool Visible
		{
			get { return base.Visible; }
			set 
			{
				if (this.Visible != value)
				{
					base.Visible = value;
					// While the ribbon is suspended, no ribbon update is requested.
					if (!_bRibbonSuspended)
						this.Ribbon.UpdateState(true, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how RibbonBottomToolBar is horizontally positioned with respect to the surrounding content.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonBottomToolBar.HorizontalAlignment", "The value that determines the horizontal alignment of the RibbonBottomToolBar.")]
		[DefaultValue(ToolBarHorizontalAlignment.Right)]
		public ToolBarHorizontalAlignment HorizontalAlignment
		{
			get { return _horizAlignment; }
			set
			{
				if (_horizAlignment != value)
				{
					_horizAlignment = value;
					C1Ribbon ribbon = this.Ribbon;
					// Without a ribbon or root, the value is only stored and is not applied to the
					// layout.
					if (ribbon != null && ribbon.Root != null)
						ribbon.Root.ApplyToolBarAlignment(this.XRibbonElement, value);
				}
			}
		}
		#endregion

		#region TypeCode
		internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.BottomToolBar;
		}
		#endregion // TypeCode

		#region ... Editor specific ...

		internal override String GetEditorCaption(ItemListType listType)
		{
			if (listType == ItemListType.Items)
				return Strings.MiscStrings.BottomToolBarItemsCE;

			return null;
		}

		#endregion ... Editor specific ...

		#region Serializer implementation
		/// <summary>
		/// Loads this ribbon item from the specified XML node.
		/// </summary>
		/// <param name="node">The XML node used to load this ribbon item.</param>
		/// <param name="rc">The ISupportDeserialization provides information about deserialization process.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			this.Name = XmlUtil.Read(node, "id", String.Empty);

			// A missing or empty attribute resets the alignment to Right. Enum.Parse is
			// case-sensitive and throws on an unknown name.
			string sa = XmlUtil.Read(node, "horizontalAlignment", String.Empty);
			if (sa.Length > 0)
				this.HorizontalAlignment = (ToolBarHorizontalAlignment)Enum.Parse(typeof(ToolBarHorizontalAlignment), sa);
			else
				this.HorizontalAlignment = ToolBarHorizontalAlignment.Right;

			base.Load(node, rc);
		}

		/// <summary>
		/// Saves this ribbon item to the specified <see cref="System.Xml.XmlWriter">XmlWriter</see>.
		/// </summary>
		/// <param name="writer">The <see cref="System.Xml.XmlWriter">XmlWriter</see> used to save this ribbon item.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("bottomToolBar");

			// Right is never written. The attribute goes out before base.Save so it comes ahead of
			// any child content.
			if (this.HorizontalAlignment != ToolBarHorizontalAlignment.Right)
				writer.WriteAttributeString("horizontalAlignment", this.HorizontalAlignment.ToString());

			base.Save(writer);

			writer.WriteEndElement();
		}
		#endregion		
	}
}
