/*
 * Defines the ribbon item that separates other items in a group, pairing a SeparatorItem visual
 * element with a ResetKeyTips shared item that holds its settings. CreateSharedItem wraps the
 * element that CreateXRibbonElement has already stored, and the two private properties cast the
 * base XRibbonElement and SharedItem back to those types. HiddenMode is kept on the shared item
 * and round-trips through the "separator" XML element. ShowInSimplified and SupportedGroupSizing
 * are fixed values whose setters ignore input.
 */
#pragma warning disable 1591

#region Using directives

using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

using C1.Framework;
using C1.Util;
using C1.Util.Win;
using System.Windows.Automation;
using System.Diagnostics.CodeAnalysis;

using C1.Win.Accessibility;
using C1.Win.Ribbon.Localization;
using System.Xml;

#endregion

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The RibbonSeparator separates items in <see cref="C1.Win.Ribbon.RibbonGroup"/>.
	/// </summary>
	public class RibbonSeparator : RibbonItem
	{

		/// <summary>
		/// Initializes a new instance of the <b>RibbonSeparator</b> class.
		/// </summary>
		public RibbonSeparator()
		{
		}

		#region Private

		private SeparatorItem SeparatorElement
		{
			// The cast holds because CreateXRibbonElement stores a SeparatorItem; any other
			// element type would throw InvalidCastException here.
			get { return (SeparatorItem)XRibbonElement; }
		}

		private ResetKeyTips SeparatorSettings
		{
			// Valid only after CreateSharedItem has stored a ResetKeyTips; HiddenMode reads and
			// writes through this cast.
			get { return (ResetKeyTips)SharedItem; }
		}

		#region Instantiation

		internal override void CreateXRibbonElement()
		{
			XRibbonElement = new SeparatorItem(this);
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new ResetKeyTips(SeparatorElement);
		}

		#endregion

		#region Editors

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string GetCollectionEditorDisplayText()
		{
			return Strings.MiscStrings.Separator;
		}

		#endregion

		#region Type Code

		internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.Separator;
		}

		#endregion

		#region XML Serialization

		/// <summary>
		/// This member overrides <see cref="ISupportXmlSerialization.Load"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			// Base attributes are read first; if the hiddenMode attribute is absent, the value
			// falls back to false.
			LoadImpl(node);
			HiddenMode = XmlUtil.Read(node, "hiddenMode", false);
		}

		/// <summary>
		/// This member overrides <see cref="ISupportXmlSerialization.Save"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			// Save start tag
			writer.WriteStartElement("separator");
			// Save basic members
			SaveImpl(writer);
			// Written with false as its default, matching the fallback Load uses, so the round
			// trip keeps the same value.
			XmlUtil.Write(writer, "hiddenMode", HiddenMode, false);
			writer.WriteEndElement();
		}

		#endregion

		#endregion

		#region Public

		#region Properties

		#region CanBeAddedToQat

		/// <summary>
		/// This member overrides <see cref="C1.Win.Ribbon.RibbonItemBase.CanBeAddedToQat"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool CanBeAddedToQat
		{
			get
			{
				// Behaviour is entirely the base's; this override only carries its own
				// EditorBrowsable attribute.
				return base.CanBeAddedToQat;
			}

			set
			{
				base.CanBeAddedToQat = value;
			}
		}

		#endregion

		#region HiddenMode

		/// <summary>
		/// Gets or sets whether the RibbonSeparator works but doesn't appear in a RibbonGroup.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonSeparator.HiddenMode", "Gets or sets whether the RibbonSeparator works but doesn't appear in a RibbonGroup.")]
		[DefaultValue(false)]
		public bool HiddenMode
		{
			get
			{
				// The flag is stored on the shared ResetKeyTips object, not on the separator
				// itself.
				return SeparatorSettings.HiddenMode;
			}

			set
			{
				SeparatorSettings.HiddenMode = value;
			}
		}

		#endregion

		#region ShowInSimplified

		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override bool ShowInSimplified
		{
			get
			{
				// Always reports false, whatever is assigned.
				return false;
			}

			set
			{
				// Do nothing
			}
		}

		#endregion

		#region SupportedGroupSizing

		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get
			{
				// Always reports Any; assigned values are discarded.
				return SupportedGroupSizing.Any;
			}

			set
			{
				// Do nothing
			}
		}

		#endregion

		#endregion

		#endregion

	}
}
