using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System;
#pragma warning disable 108
#pragma warning disable 114

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The <see cref="BackstageViewTab"/> class extends the <see cref="RibbonItem"/> class to provide a tab in the <see cref="BackstageView"/>.
	/// </summary>
	public class BackstageViewTab : RibbonIconItem
	{
		private Control _control;

		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class.
		/// </summary>
		public BackstageViewTab()
			: this(string.Empty, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class with the specified text.
		/// </summary>
		/// <param name="text">The text displayed with the settings tab.</param>
		public BackstageViewTab(string text)
			: this(text, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class with the specified text and image.
		/// </summary>
		/// <param name="text">The text displayed with the settings tab.</param>
		/// <param name="smallImage">The <see cref="Image"/> displayed on the settings tab.</param>
		public BackstageViewTab(string text, Image smallImage)
			: this(text, smallImage, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class with the specified image.
		/// </summary>
		/// <param name="smallImage">The <see cref="Image"/> displayed on the settings tab.</param>
		public BackstageViewTab(Image smallImage)
			: this(string.Empty, smallImage, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class with the specified text and images.
		/// </summary>
		/// <param name="text">The text displayed with the settings tab.</param>
		/// <param name="smallImage">The small <see cref="Image"/> displayed on the settings tab.</param>
		/// <param name="largeImage">The large <see cref="Image"/> displayed on the settings tab.</param>
		public BackstageViewTab(string text, Image smallImage, Image largeImage)
			: base(smallImage, largeImage)
		{
			// Text lives in the shared item data, so the base constructor must already have
			// created it.
			this.Text = text;
		}
		#endregion

		#region Ribbon element

		internal override void CreateXRibbonElement()
		{
			// BackstageViewTabElementData casts XRibbonElement to BackstageTabItem, so this must
			// stay that type.
			this.XRibbonElement = new BackstageTabItem(this);
		}

		internal override void CreateSharedItem()
		{
			// Reads XRibbonElement, so CreateXRibbonElement must have run first.
			this.SharedItem = new SelectableSharedItem(this.BackstageViewTabElementData);
		}
		#endregion

		#region ISupportInitialize and ISupportDeserialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitializeNew(RibbonItemCollection collection)
		{
			// Used for designer-created tabs: a default icon and the localized tab text.
			AddDefaultIcon(collection);
			Text = Strings.MiscStrings.Tab;
		}
		#endregion

		#region Serrializer implementation

		internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.BackstageViewTab;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			LoadImpl(node);
			// This LoadFromXmlNode hides the base one, so the base version is called explicitly
			// next. Dropping either call loses its attributes.
			LoadFromXmlNode(node);

			base.LoadFromXmlNode(node);
		}

		internal void LoadFromXmlNode(XmlNode node)
		{
			// A missing attribute reads as empty, the same default Save uses.
			this.Text = XmlUtil.Read(node, "text", string.Empty);
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("backstageViewTab");
			SaveImpl(writer);
			// Save mirrors Load's order: SaveImpl, then this class's attributes, then the base
			// ones, inside backstageViewTab.
			WriteXmlAttributes(writer);

			base.WriteXmlAttributes(writer);
			writer.WriteEndElement();
		}

		internal void WriteXmlAttributes(XmlWriter writer)
		{
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets the control to be displayed within the backstage.
		/// </summary>
		[DefaultValue(null)]
		public Control Control
		{
			get 
			{ 
				return _control; 
			}
			set
			{ 
				_control = value;

				// An assigned control is detached from its current parent. At run time it is also
				// stored in the shared data's ImageRelation; in design mode only the field holds
				// it.
				if (_control != null)
					_control.Parent = null;

				if (!DesignMode)
					this.BackstageViewTabSharedItemData.ImageRelation = value;
			}
		}

		/// <summary>
		/// Indicates whether current backstage view tab is selected.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			// The selected state is kept in the shared data's Resizable. Select or Deselect is
			// raised only on an actual change.
			get { return this.BackstageViewTabSharedItemData.Resizable; }
			set
			{
				if (this.BackstageViewTabSharedItemData.Resizable != value)
				{
					this.BackstageViewTabSharedItemData.Resizable = value;

					if (this.BackstageViewTabSharedItemData.Resizable)
						this.RaiseSelect();
					else
						this.RaiseDeselect();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with the <see cref="BackstageViewTab"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("BackstageViewTab.Text", "Gets or sets the text associated with the BackstageViewTab.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return this.BackstageViewTabSharedItemData.Text; }
			set { this.BackstageViewTabSharedItemData.Text = value; }
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to the <see cref="BackstageViewTab"/>.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("BackstageViewTab.KeyTip", "Gets or sets the KeyTip providing keyboard access to the BackstageViewTab.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get { return this.BackstageViewTabSharedItemData.KeyTip; }
			set { this.BackstageViewTabSharedItemData.KeyTip = value; }
		}
		#endregion

		#region Events

		/// <summary>
		/// Occurs after a <see cref="BackstageViewTab"/> is selected.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("BackstageViewTab.Select", "Occurs after a BackstageViewTab is selected.")]
		public event EventHandler Select
		{
			add
			{
				// Select handlers are stored as the shared data's MouseEntered. Adding needs the
				// shared data; removing tolerates its absence.
				this.BackstageViewTabSharedItemData.MouseEntered += value;
			}
			remove
			{
				if (this.BackstageViewTabSharedItemData != null)
					this.BackstageViewTabSharedItemData.MouseEntered -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="Select"/> event.
		/// </summary>
		protected virtual void OnSelect(EventArgs e)
		{
			EventHandler eh = this.BackstageViewTabSharedItemData.GetMouseEntered();
			if (eh != null)
				eh(this, e);
		}

		internal void RaiseSelect()
		{
			// Nothing is raised once the tab is disposed. Handlers run before the ribbon event.
			if (!this.IsDisposed)
			{
				this.OnSelect(EventArgs.Empty);
				this.PerformRibbonEvent(RibbonEventType.SelectBackstageViewTab);
			}
		}

		/// <summary>
		/// Occurs after a <see cref="BackstageViewTab"/> is deselected.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("BackstageViewTab.Deselect", "Occurs after a BackstageViewTab is deselected.")]
		public event EventHandler Deselect
		{
			add
			{
				// Deselect handlers are stored as MouseLeft, the same way Select uses
				// MouseEntered.
				this.BackstageViewTabSharedItemData.MouseLeft += value;
			}
			remove
			{
				if (this.BackstageViewTabSharedItemData != null)
					this.BackstageViewTabSharedItemData.MouseLeft -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="Deselect"/> event.
		/// </summary>
		protected virtual void OnDeselect(EventArgs e)
		{
			EventHandler eh = this.BackstageViewTabSharedItemData.GetMouseLeft();
			if (eh != null)
				eh(this, e);
		}

		internal void RaiseDeselect()
		{
			if (!this.IsDisposed)
			{
				this.OnDeselect(EventArgs.Empty);
				this.PerformRibbonEvent(RibbonEventType.DeselectBackstageViewTab);
			}
		}
		#endregion

		#region Hidden properties
		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="BackstageViewTab"/> is displayed in the simplified <see cref="C1Ribbon"/>.
		/// </summary>
		/// <value>This property is always set to false.</value>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool ShowInSimplified
		{
			// Always false. The setter ignores its value.
			get { return false; }
			set { }
		}
		#endregion

		#region Private members and properties
		internal BackstageTabItem BackstageViewTabElementData
		{
			get { return (BackstageTabItem)this.XRibbonElement; }
		}

		internal SelectableSharedItem BackstageViewTabSharedItemData
		{
			get { return (SelectableSharedItem)this.SharedItem; }
		}
		#endregion
	}
}
