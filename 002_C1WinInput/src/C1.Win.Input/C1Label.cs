using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Input.Localization;

namespace C1.Win.Input
{
	/// <summary>
	/// Represents a Windows label control.
	/// </summary>
	[C1Description("C1Label", "Represents a Windows label control."), ToolboxItem(true)]
	[ToolboxBitmap(typeof(C1Label), "C1Label.png")]
	[Designer("C1.Win.Input.Design.C1LabelDesigner")]
	public class C1Label : Base.C1InputControl, ILabelView, ILabelHost
	{
		private bool _useMnemonic;
		private readonly IconBinding _iconPropertyStorage;

		private object _dataSource;
		private string _dataMember;
		private Type _dataType = typeof(string);
		private object _value;

		private CultureInfo _cultureInfo;
		private ErrorProviderHolder _errorHandler;
		private FormatType _formatType;
		private string _customFormat, _nullText;
		/// <summary>
		/// Only _trimEnd is initialised to true. _trimStart starts false, matching the DefaultValue
		/// attributes.
		/// </summary>
		private bool _trimStart, _trimEnd = true;

		private readonly IThemedElement _labelElement = new LabelElement();

		public C1Label() : base(new LabelRenderer())
		{
			C1.Util.Licensing.ProviderInfo.b(typeof(C1Label), this);

			Element = (C1.Framework.Element)LabelElement;
			// GrowOnly means AutoSize enlarges the control but does not shrink it below its
			// current size.
			SetAutoSizeMode(System.Windows.Forms.AutoSizeMode.GrowOnly);

			_iconPropertyStorage = new IconBinding();
			_iconPropertyStorage.IconChanged += OnIconChanged;
			_iconPropertyStorage.Invalidated += OnImageChanged;

			TextAlign = System.Drawing.ContentAlignment.TopLeft;
			ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// _useMnemonic starts false, so this assignment passes the change check and pushes the
			// hotkey mode into the element. If the field were initialised to true, the element
			// would keep its own default.
			UseMnemonic = true;
			// A label is not a tab stop by default. TabStop is hidden from the designer and
			// editor.
			TabStop = false;
			// FormatInfo is get-only and created once here for display formatting, so
			// ResetFormatInfo resets it in place.
			FormatInfo = new C1.Win.Input.Formating.FormatInfo(this, FormatTarget.ForDisplay);
			// Keeps DataSource, DataMember and the cached field descriptor in step with bindings
			// added or removed directly through DataBindings.
			this.DataBindings.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(DataBindings_CollectionChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Guards against a second Dispose releasing the element and icon storage again.
			if (IsDisposed)
			{
				return;
			}

			// Managed parts are released only on an explicit Dispose, not from finalisation.
			if (disposing)
			{
				LabelElement.Dispose();
				_iconPropertyStorage.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets the instance of the <see cref="LabelStyles"/> used by this control.
		/// </summary>
		/// <remarks>
		/// The type of style depends on the type of themes assigned to the control. Key style tags are
		/// the keys to properties of the style.
		/// </remarks>
		[C1Category("Appearance")]
		[C1Description("C1Label.Styles", "The C1Label styles.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Styles.LabelStyles Styles
		{
			get
			{
				return ThemeProvider.CurrentTheme as Styles.LabelStyles;
			}
			set
			{
				// The theme instance is never replaced. The assigned styles are copied into it,
				// and copying is skipped when the same instance is assigned back. The getter
				// returns null when the current theme is not a LabelStyles.
				if (ThemeProvider.CurrentTheme != value)
				{
					ThemeProvider.CurrentTheme.Copy(value);
				}
			}
		}

		/// <summary>
		/// Applies the style of the label. Caller of this method should ensure that the Styles are not null. 
		/// </summary>
		protected override void ApplyStyle()
		{
			LabelElement.ApplyStyle(ThemeProvider.CurrentTheme);
		}

		internal IThemedElement LabelElement
		{
			get { return _labelElement; }
		}

		/// <summary>
		/// A new icon can change the content size, so the label is re-measured. A mere invalidation
		/// only repaints.
		/// </summary>
		void OnIconChanged(object sender, IconHolder e)
		{
			LabelElement.Icon = e.Icon;
			UpdateAutoSize();
		}

		/// <summary>
		/// Style changes can affect the measured size, so AutoSize is re-applied after the base
		/// handler.
		/// </summary>
		protected override void OnStyleChanged(EventArgs e)
		{
			base.OnStyleChanged(e);
			UpdateAutoSize();
		}

		private void OnImageChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can receive focus.
		/// </summary>
		/// <returns>
		/// true if the control can receive focus; otherwise, false.
		/// </returns>
		[DefaultValue(false)]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool TabStop
		{
			get { return base.TabStop; }
			set { base.TabStop = value; }
		}

		/// <summary>
		/// Occurs when the <see cref="TabStop"/> property value has changed.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabStopChanged
		{
			add { base.TabStopChanged += value; }
			remove { base.TabStopChanged -= value; }
		}

		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		/// <returns>
		/// The foreground <see cref="Color"/> of the control.
		/// </returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				base.ForeColor = value;
				// The color is also written into the default style so themed painting uses it.
				// This is skipped when the theme is not a LabelStyles.
				Styles.LabelStyles style = ThemeProvider.CurrentTheme as Styles.LabelStyles;
				if (style != null)
				{
					style.Default.ForeColor = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the background color for the control.
		/// </summary>
		/// <returns>
		/// A <see cref="Color"/> that represents the background color of the control.
		/// </returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				// Mirrored into the default style for the same reason as ForeColor.
				Styles.LabelStyles style = ThemeProvider.CurrentTheme as Styles.LabelStyles;
				if (style != null)
				{
					style.Default.BackColor = value;
				}
			}
		}

		Size cache_size = new Size();
		bool cache_style_dirty;

		/// <summary>
		/// Determines the size of the label that will fit the content.
		/// </summary>
		/// <param name="proposedSize">An optional proposed size for the text and embedded objects.</param>
		/// <returns>
		/// A <see cref="Size"/> that represents the calculated result.
		/// </returns>
		public override Size GetPreferredSize(Size proposedSize)
		{
			// The measurement is cached in cache_size and redone only when the element is dirty or
			// the control's current Size differs from the last measured size. Once AutoSize has
			// applied the returned size, later calls return Element.Size without measuring again.
			if (AutoSize)
			{
				if (Element.IsDirty || !cache_size.Equals(Size))
				{
					// Each measurement starts from MinimumSize so the result can shrink as well as
					// grow. Starting from the previous size would only ever keep or enlarge it.
					Element.Size = MinimumSize;
					// cache_style_dirty guards against re-entry. If applying the style causes
					// GetPreferredSize to run again, that inner call skips ApplyStyle instead of
					// applying it recursively.
					if (!cache_style_dirty)
					{
						cache_style_dirty = true;
						ApplyStyle();
						cache_style_dirty = false;
					}
					// Layout runs twice. The first pass uses the element's current auto-size
					// flags. The second pass runs after AutoHeight and AutoWidth are both forced
					// on, and its size is the one cached and returned.
					Element.SetDirty(true, false);
					Element.Layout();
					Element.AutoHeight = true;
					Element.AutoWidth = true;
					Element.SetDirty(true, false);
					Element.Layout();
					cache_size = Element.Size;
				}
				return Element.Size;
			}
			else
			{
				return base.GetPreferredSize(proposedSize);
			}
		}

		/// <summary>
		/// Gets the default size of the control.
		/// </summary>
		/// <value>
		/// The default size.
		/// </value>
		protected override Size DefaultSize
		{
			get
			{
				// Width is always DefaultSizes.Label.Width. Only the height comes from
				// measurement, and only when AutoSize is on.
				return new Size(DefaultSizes.Label.Width, AutoSize ? GetPreferredSize(DefaultSizes.Label).Height : DefaultSizes.Label.Height);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how to trim characters that do not fit in the space available.
		/// </summary>
		/// <returns>
		/// One of the enumeration values that indicates every action possible. The default is <see cref="StringTrimming.None"/>.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1Label.Trimming", "A value indicating how to trim characters that do not fit in the space available.")]
		[DefaultValue(System.Drawing.StringTrimming.None)]
		public StringTrimming Trimming
		{
			get { return LabelElement.TextTrimming; }
			set { LabelElement.TextTrimming = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		/// <returns>
		/// The text associated with this control.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.Text", "The text associated with this control.")]
		[DefaultValue("")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
		[SettingsBindable(true)]
		public override string Text
		{
			get
			{
				return LabelElement.Text;
			}
			set
			{
				// TextChanged and the re-measure happen only for an actual change. UpdateText can
				// therefore run repeatedly without raising events.
				if (LabelElement.Text != value)
				{
					LabelElement.Text = value;
					OnTextChanged(EventArgs.Empty);
					UpdateAutoSize();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the first character that is preceded by an ampersand (&amp;) is 
		/// used as the mnemonic key of the control.
		/// </summary>
		/// <returns>
		/// True if the ampersand character is interpreted as a mnemonic prefix, otherwise - false.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.UseMnemonic", "A value indicating whether the first character that is preceded by an ampersand (&) is used as the mnemonic key of the control.")]
		[DefaultValue(true)]
		public bool UseMnemonic
		{
			get { return _useMnemonic; }
			set 
			{
				if (_useMnemonic != value)
				{
					_useMnemonic = value;
					// With mnemonics on, the ampersand is consumed and its underline hidden
					// (HotkeyPrefix.Hide). With them off, the ampersand is drawn as text
					// (HotkeyPrefix.None).
					LabelElement.HotkeyPrefix = value ? System.Drawing.Text.HotkeyPrefix.Hide : System.Drawing.Text.HotkeyPrefix.None;
				}
			}
		}

		/// <summary>
		/// Gets or sets an icon that is displayed on a label control.
		/// </summary>
		/// <returns>
		/// A <see cref="C1.Framework.C1Icon"/> that represents the icon of control.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1Label.Icon", "The C1Icon that is displayed on a label control.")]
		[DefaultValue(null)]
		public C1.Framework.C1Icon Icon
		{
			get { return _iconPropertyStorage.Icon; }
			set { _iconPropertyStorage.Icon = value; }
		}

		/// <summary>
		/// Gets or sets the default icon size of control.
		/// </summary>
		/// <returns>
		/// A <see cref="Size"/> that represents the icon size.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.DefaultIconSize", "The default icon size of control.")]
		[DefaultValue(typeof(Size), "16, 16")]
		public Size DefaultIconSize
		{
			get { return _iconPropertyStorage.ImageSize; }
			set { _iconPropertyStorage.ImageSize = value; }
		}

		/// <summary>
		/// Gets or sets the position of text and image relative to each other.
		/// </summary>
		/// <returns>
		/// One of the enumeration values that indicates the relative position of text and an image.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.TextImageRelation", "The position of text and image relative to each other.")]
		[DefaultValue(System.Windows.Forms.TextImageRelation.Overlay)]
		public System.Windows.Forms.TextImageRelation TextImageRelation
		{
			get { return LabelElement.ImageRelation; }
			set { LabelElement.ImageRelation = value; UpdateAutoSize(); }
		}

		/// <summary>
		/// Gets or sets a value indicating the alignment of the text on the button control.
		/// </summary>
		/// <returns>
		/// A <see cref="ContentAlignment"/> value that specifies the alignment of the text on the button control.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.TextAlign", "The alignment of the text on the button control.")]
		[DefaultValue(System.Drawing.ContentAlignment.TopLeft)]
		public virtual System.Drawing.ContentAlignment TextAlign
		{
			get { return LabelElement.TextAlign; }
			set { LabelElement.TextAlign = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating the alignment of the image on the button control.
		/// </summary>
		/// <returns>
		/// A <see cref="ContentAlignment"/> value that specifies the alignment of the image on the button control.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.ImageAlign", "The alignment of the image on the button control.")]
		[DefaultValue(System.Drawing.ContentAlignment.MiddleCenter)]
		public System.Drawing.ContentAlignment ImageAlign
		{
			get { return LabelElement.ImageAlign; }
			set { LabelElement.ImageAlign = value; }
		}

		/// <summary>
		/// Gets or sets an image that is displayed on a button control.
		/// </summary>
		/// <returns>
		/// An <see cref="System.Drawing.Image"/> that represents the image displayed on the control.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.Image", "The image that is displayed on a button control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public System.Drawing.Image Image
		{
			get { return _iconPropertyStorage.Image; }
			set { _iconPropertyStorage.Image = value; }
		}

		/// <summary>
		/// Gets or sets the image list index value of the image displayed on the button control.
		/// </summary>
		/// <returns>
		/// The zero-based index value of the image displayed on the button control.
		/// The default is -1.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.Image", "The image list index value of the image displayed on the button control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter))]
		[DefaultValue(-1)]
		public int ImageIndex
		{
			get { return _iconPropertyStorage.ImageIndex; }
			set { _iconPropertyStorage.ImageIndex = value; }
		}

		/// <summary>
		/// Gets or sets the key accessor for the image in the <see cref="System.Windows.Forms.ButtonBase.ImageList"/>.
		/// </summary>
		/// <returns>
		/// The key accessor for the image in the <see cref="System.Windows.Forms.ButtonBase.ImageList"/> associated with the control.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(System.Windows.Forms.ImageKeyConverter))]
		[DefaultValue("")]
		public string ImageKey
		{
			get { return _iconPropertyStorage.ImageKey; }
			set { _iconPropertyStorage.ImageKey = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="System.Windows.Forms.ImageList"/> that contains the <see cref="System.Windows.Forms.ButtonBase.Image"/> 
		/// displayed on a button control.
		/// </summary>
		/// <returns>
		/// The <see cref="System.Windows.Forms.ImageList"/> that contains the <see cref="System.Windows.Forms.ButtonBase.Image"/> 
		/// displayed on the button control.
		/// </returns>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.ImageList", "The ImageList that contains the Imagedisplayed on a button control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(null)]
		public System.Windows.Forms.ImageList ImageList
		{
			get { return _iconPropertyStorage.ImageList; }
			set { _iconPropertyStorage.ImageList = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the control resizes based on its contents.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the control resizes itself to fit the size of its contents; otherwise, <c>false</c>.
		/// The default value is false.
		/// </returns>
		[C1Category("Layout")]
		[C1Description("C1ButtonBase.AutoSize", "A value that indicates whether the control resizes based on its contents.")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set
			{
				base.AutoSize = value;
				// Turning AutoSize on resets Trimming to None. Turning it off leaves Trimming as
				// it is.
				if (value)
				{
					Trimming = System.Drawing.StringTrimming.None;
				}
			}
		}

		/// <summary>
		/// Gets and sets an <see cref="ErrorProvider"/> value associated with the editor.
		/// </summary>
		/// <returns>
		/// The reference to an <see cref="ErrorProvider"/> value associated with the editor.
		/// </returns>
		[C1Category("Behavior")]
		[C1Description("C1Label.ErrorProvider", "The ErrorProvider object used to indicate error state of the control.")]
		[DefaultValue(null)]
		public System.Windows.Forms.ErrorProvider ErrorProvider
		{
			get { return _errorHandler.GetErrorProvider(this); }
			set { _errorHandler.SetErrorProvider(value); }
		}

		/// <summary>
		/// Gets the height of the control, in pixels, assuming a single line of text is displayed.
		/// </summary>
		/// <returns>
		/// The height, in pixels.
		/// </returns>
		[C1Category("Layout")]
		[C1Description("C1Label.PreferredHeight", "The height of the control (in pixels), assuming a single line of text is displayed.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int PreferredHeight
		{
			// base.PreferredSize goes through GetPreferredSize. With AutoSize on, this is the
			// element-measured height.
			get { return base.PreferredSize.Height; }
		}

		/// <summary>
		/// Gets the width of the control, in pixels, assuming a single line of text is displayed.
		/// </summary>
		/// <returns>
		/// The width, in pixels.
		/// </returns>
		[C1Category("Layout")]
		[C1Description("C1Label.PreferredWidth", "The width of the control (in pixels), assuming a single line of text is displayed.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int PreferredWidth
		{
			// Same source as PreferredHeight. With AutoSize on, this is the element-measured
			// width.
			get { return base.PreferredSize.Width; }
		}

		/// <summary>
		/// Occurs when the <see cref="AutoSize"/> property value has changed.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1Label.AutoSizeChanged", "Occurs when the value of the AutoSize property changes.")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new event EventHandler AutoSizeChanged
		{
			add { base.AutoSizeChanged += value; }
			remove { base.AutoSizeChanged -= value; }
		}

		protected override void OnAutoSizeChanged(EventArgs e)
		{
			// The element's auto-size state and the re-measure happen before the base raises
			// AutoSizeChanged. Handlers therefore see the new layout.
			LabelElement.SetAutoSize(AutoSize);
			UpdateAutoSize();
			base.OnAutoSizeChanged(e);
		}

		/// <summary>
		/// Occurs when the <see cref="TextAlign"/> property value has changed.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1Label.TextAlignChanged", "Occurs when the value of the TextAlign property has changed.")]
		public event EventHandler TextAlignChanged;
		/// <summary>
		/// Raises the <see cref="TextAlignChanged"/> event.
		/// </summary>
		protected virtual void OnTextAlignChanged(EventArgs e)
		{
			if (TextAlignChanged != null)
				TextAlignChanged(this, e);
			// The event is raised before re-measuring, so handlers run against the old layout.
			UpdateAutoSize();
		}

		#region Formating
		/// <summary>
		/// Provides the ability to change the format used to display the <see cref="Value"/> property.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1Label.FormatInfo", "The format used to display the Value property.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Formating.FormatInfo FormatInfo { get; }

		protected bool ShouldSerializeFormatInfo()
		{
			return ObjectConversions.HasSerializableValues(FormatInfo);
		}

		protected void ResetFormatInfo()
		{
			FormatInfo.Reset();
		}

		private void UpdateText()
		{
			// Every format-related setter comes here. The displayed Text is always derived from
			// _value, so a direct Text assignment is replaced on the next format or value change.
			Text = FormatInfo.Format(_value);
		}
		#endregion

		#region Culture info
		/// <summary>
		/// The culture describing default number, currency, date and time formats, and the system's language.
		/// </summary>
		/// <exception cref="ArgumentNullException">Value set to null.</exception>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CultureInfo CultureInfo
		{
			get { return _cultureInfo ?? CultureInfo.CurrentCulture; }
			set
			{
				// Assigning null throws only if it differs from the stored field. While no culture
				// has been set, assigning null is a no-op, and the getter falls back to
				// CultureInfo.CurrentCulture.
				if (_cultureInfo != value)
				{
					_cultureInfo = value ?? throw new ArgumentNullException(nameof(CultureInfo));
					UpdateText();
				}
			}
		}
		#endregion 

		#region FormatType support
		/// <summary>
		/// Gets or sets the enumeration value determining the formatting method, including standard .NET format specifies, custom and programmatic formatting.
		/// </summary>
		/// <remarks>
		/// <para>Standard .NET format specifiers:
		/// If some data type has standard .NET format specifiers they can be used with the control. For example, if you 
		/// are using the control to edit DateTime values you can use date and time standard format specifiers, like "D" 
		/// (long date pattern), "d" (short date pattern) and others. See MSDN for full list of standard format specifiers 
		/// for different types.</para>
		/// <para>Custom format specifiers:
		/// This type of format specifiers can be set using the <see cref="CustomFormat"/> property. 
		/// There are custom format specifiers for formatting dates, numbers and enumerated data types. See MSDN for more details.</para>
		/// </remarks>
		[DefaultValue(FormatType.DefaultFormat)]
		[C1Category("Format")]
		[C1Description("C1Label.FormatType", "The enumeration value determining the formatting method, including standard .NET format specifies, custom and programmatic formatting.")]
		[TypeConverter(typeof(FormatTypeConverter))]
		public FormatType FormatType
		{
			get { return _formatType; }
			set
			{
				// No change check. Every assignment re-formats the text.
				_formatType = value;
				UpdateText();
			}
		}

		/// <summary>
		/// Gets or sets custom format specifier used if <see cref="FormatType"/> property is <see cref="FormatType.CustomFormat"/>.
		/// </summary>
		/// <remarks>
		/// <seealso cref="FormatType"/> 
		/// </remarks>
		[DefaultValue("")]
		[C1Category("Format")]
		[C1Description("C1Label.CustomFormat", "Custom format specifier used if FormatType property is FormatType.CustomFormat.")]
		public string CustomFormat
		{
			get { return _customFormat; }
			set
			{
				// Null is stored as an empty string. Until first assigned, the field is still
				// null.
				_customFormat = value ?? string.Empty;
				UpdateText();
			}
		}

		/// <summary>
		/// Gets or sets the string representing a DbNull <see cref="Value"/>.
		/// </summary>
		/// <remarks>If <see cref="NullText"/> is null, then empty string is used.</remarks>
		[DefaultValue("")]
		[C1Category("Format")]
		[C1Description("C1Label.NullText", "The string representing a DbNull value.")]
		public string NullText
		{
			get { return _nullText; }
			set
			{
				// Null is stored as an empty string, as with CustomFormat.
				_nullText = value ?? string.Empty;
				UpdateText();
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether empty strings are interpreted as null
		/// values(System.DbNull)
		/// </summary>
		[DefaultValue(false)]
		[C1Category("Format")]
		[C1Description("C1Label.EmptyAsNull", "Indicates whether empty strings are interpreted as null values (System.DbNull).")]
		public bool EmptyAsNull { get; set; }

		/// <summary>
		/// Gets or sets whether leading spaces are removed or not.
		/// </summary>
		[DefaultValue(false)]
		[C1Category("Format")]
		[C1Description("C1Label.TrimStart", "Indicates whether leading spaces are removed.")]
		public bool TrimStart
		{
			get { return _trimStart; }
			set
			{
				_trimStart = value;
				UpdateText();
			}
		}

		/// <summary>
		/// Gets or sets whether trailing spaces are removed or not.
		/// </summary>
		[DefaultValue(true)]
		[C1Category("Format")]
		[C1Description("C1Label.TrimEnd", "Indicates whether trailing spaces are removed.")]
		public bool TrimEnd
		{
			get { return _trimEnd; }
			set
			{
				_trimEnd = value;
				UpdateText();
			}
		}

		/// <summary>
		/// A label has no mask, so the host reports no mask info and never an empty mask.
		/// </summary>
		Formating.MaskInfo ILabelHost.MaskInfo
		{
			get { return null; }
		}

		bool ILabelHost.IsEmptyMask()
		{
			return false;
		}

		/// <summary>
		/// A label never reports an error state of its own.
		/// </summary>
		bool ILabelHost.GetErrorState()
		{
			return false;
		}

		ErrorProvider ILabelHost.GetErrorProvider()
		{
			return ErrorProvider;
		}

		Control ILabelHost.GetControl()
		{
			return this;
		}

		/// <summary>
		/// The host's update request re-formats the current value into Text.
		/// </summary>
		void ILabelHost.Update()
		{
			UpdateText();
		}
		#endregion

		#region DataBinding support

		/// <summary>
		/// Gets and sets the source object from which the <see cref="DataMember"/> field is fetched.
		/// </summary>
		/// <returns>
		/// The source object for this <see cref="C1Label"/> to use.
		/// </returns>
		[C1Category("Data")]
		[C1Description("C1Label.DataSource", "The data source object to which the control is bound.")]
		[DefaultValue(null)]
		[TypeConverter(typeof(DataSourceConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[MergableProperty(false)]
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				if (!object.Equals(value, _dataSource))
				{
					try
					{
						// The current member is reused with the new source. If that fails (for
						// example, the member does not exist on the new source), the catch still
						// keeps the source and clears the member, so a later DataMember assignment
						// can complete the binding.
						SetDataBinding(value, _dataMember);
						if (value == null)
						{
							_dataMember = "";
						}
					}
					catch (Exception)
					{
						_dataSource = value;
						_dataMember = "";
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the field of the <see cref="DataSource"/> to bind the label to.
		/// </summary>
		/// <returns>
		/// The data member to bind to.
		/// </returns>
		[C1Category("Data")]
		[C1Description("C1Label.DataMember", "The field of the data source object to which the control is bound.")]
		[DefaultValue("")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[MergableProperty(false)]
		public string DataMember
		{
			get { return _dataMember; }
			set
			{
				// With no source, the member is only stored so a later DataSource assignment can
				// bind it. With a source, _dataMember is updated indirectly through
				// DataBindings_CollectionChanged.
				if (_dataSource == null)
				{
					_dataMember = value;
					return;
				}

				string oldDataMember = _dataMember;
				try
				{
					this.SetDataBinding(_dataSource, value);
				}
				catch (Exception)
				{
					// If binding to the new member fails, the previous member is bound again. An
					// exception from that restore attempt is not caught.
					this.SetDataBinding(_dataSource, oldDataMember);
				}
			}
		}

		/// <summary>
		/// Gets and sets the type of the <see cref="Value"/> property.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1Label.DataType", "The type of the Value property.")]
		[TypeConverter(typeof(DataTypeConverter))]
		[DefaultValue(typeof(string))]
		public Type DataType
		{
			get { return _dataType; }
			set
			{
				if (value != _dataType)
				{
					// The current value is converted before _dataType is assigned. If
					// ObjectConversions.ConvertTo throws, DataType keeps its old type. Null,
					// DBNull, and a switch to Object skip conversion.
					if (!ValueHelpers.IsNullOrDbNull(_value) && !value.Equals(typeof(System.Object)))
					{
						_value = ObjectConversions.ConvertTo(_value, value, CultureInfo);
					}

					_dataType = value;
					OnDataTypeChanged(EventArgs.Empty);
					UpdateText();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether <see cref="Value"/> property is set to a DbNull value.
		/// </summary>
		[Browsable(false)]
		public bool ValueIsDbNull
		{
			get { return ValueHelpers.IsNullOrDbNull(_value); }
		}

		/// <summary>
		/// Gets or sets the current <see cref="DataType"/> representation of the visual information contained in the control.
		/// </summary>
		/// <remarks>Can return <see cref="System.DBNull"/> value if no value is set.</remarks>
		/// <value>
		/// The type of the object returned depends on the <see cref="DataType"/>
		/// property setting.
		/// </value>
		[C1Category("Data")]
		[C1Description("C1Label.Value", "The current DataType representation of the visual information contained in the control.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Bindable(true)]
		[TypeConverter(typeof(MultitypeValueConverter))]
		[Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))]
		public object Value
		{
			get { return _value; }
			set
			{
				// Change detection. Setting DBNull while Value is already DBNull raises no event.
				// Setting null when the stored value is DBNull does raise ValueChanged, because
				// null is stored as DBNull and never compares equal first.
				if ((value == null && _value != null) || (value != null && !value.Equals(_value)))
				{
					if (!ValueHelpers.IsNullOrDbNull(value))
					{
						// Values already of DataType, and any value when DataType is Object, are
						// stored unchanged. Everything else is converted using CultureInfo. For
						// example, a string "12" with DataType int is stored as 12.
						if (value.GetType().Equals(_dataType) || _dataType.Equals(typeof(Object)))
						{
							_value = value;
						}
						else
						{
							_value = ObjectConversions.ConvertTo(value, _dataType, CultureInfo);
						}
					}
					else
					{
						_value = System.DBNull.Value;
					}

					OnValueChanged(EventArgs.Empty);
				}

				// Text is refreshed even when the value did not change. Assigning the same value
				// again therefore re-applies the current formatting.
				UpdateText();
			}
		}

		/// <summary>
		/// Value is serialized only when it holds something other than null or DBNull. Resetting
		/// sets it to DBNull.
		/// </summary>
		protected bool ShouldSerializeValue()
		{
			return !ValueHelpers.IsNullOrDbNull(_value);
		}

		protected void ResetValue()
		{
			Value = System.DBNull.Value;
		}

		/// <summary>
		/// Any existing "Value" binding is removed first, so the control never holds more than one.
		/// The removal raises DataBindings_CollectionChanged, which clears _dataMember.
		/// </summary>
		private void SetDataBinding(object dataSource, string dataMember)
		{
			Binding b = DataBindings["Value"];
			if (b != null) DataBindings.Remove(b);

			// A binding is added only when there is a real source and a non-empty member. Adding
			// it raises DataBindings_CollectionChanged, and that handler sets _dataSource and
			// _dataMember from the binding. The else branch is the only place this method assigns
			// _dataSource directly.
			if (!ValueHelpers.IsNullOrDbNull(dataSource) && !string.IsNullOrEmpty(dataMember))
			{
				DataBindings.Add(new Binding("Value", dataSource, dataMember));
			}
			else
			{
				_dataSource = dataSource;
			}
		}

		private PropertyDescriptor _propertyDescriptor;
		private PropertyDescriptor propertyDescriptor
		{
			get
			{
				// The descriptor is resolved lazily from the currency manager's item properties
				// and cached until the binding changes. It stays null when the binding manager is
				// not a CurrencyManager.
				if (_propertyDescriptor == null)
				{
					Binding b = DataBindings["Value"];
					CurrencyManager cm = b.BindingManagerBase as CurrencyManager;
					if (b != null && cm != null)
					{
						PropertyDescriptorCollection pdc = cm.GetItemProperties();
						_propertyDescriptor = pdc[b.BindingMemberInfo.BindingField];
					}
				}

				return _propertyDescriptor;
			}
		}

		private void DataBindings_CollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
		{
			Binding b = DataBindings["Value"];
			if (b != null)
			{
				// Changes to bindings other than the "Value" binding are ignored. A null element
				// (a whole-collection refresh) still resynchronises the cached source and member.
				if (e.Element != null && !e.Element.Equals(b)) return;
				_dataSource = b.DataSource;
				_dataMember = b.BindingMemberInfo.BindingMember;
				// Clearing the cached descriptor makes propertyDescriptor resolve again against
				// the new binding.
				_propertyDescriptor = null;

				// In design mode, DataType follows the type of the bound field.
				if (DesignMode && b.BindingManagerBase != null && this.propertyDescriptor != null)
				{
					try
					{
						DataType = this.propertyDescriptor.PropertyType;
					}
					catch (Exception)
					{
						// If converting the current Value to the field type throws, Value is
						// cleared to DBNull first. The second assignment then has nothing to
						// convert.
						Value = System.DBNull.Value;
						DataType = this.propertyDescriptor.PropertyType;
					}
				}
			}
			else
			{
				_dataMember = "";
			}
		}

		/// <summary>
		/// Occurs when the <see cref="DataType"/> property value has changed.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1Label.DataTypeChanged", "Occurs when the value of the DataType property changes.")]
		public event EventHandler DataTypeChanged;
		protected virtual void OnDataTypeChanged(EventArgs e)
		{
			if (DataTypeChanged != null) DataTypeChanged(this, e);
		}

		/// <summary>
		/// Occurs when the <see cref="Value"/> property value has changed.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1Label.ValueChanged", "Occurs when the value of the Value property changes.")]
		public event EventHandler ValueChanged;
		protected virtual void OnValueChanged(EventArgs e)
		{
			if (ValueChanged != null) ValueChanged(this, e);
		}
		#endregion


		#region UIA support
		protected override UIAutomation.UiaControl CreateUiaControl()
		{
			return new LabelProvider(this);
		}

		#endregion
	}
}
