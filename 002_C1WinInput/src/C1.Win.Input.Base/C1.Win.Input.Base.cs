/*
 * Maps a themed pressable element onto a WinForms button control. The element returned by
 * ButtonElement is also the control's root Element. Text, alignment, trimming and hotkey display
 * pass straight through to that element. Image, index, key, list and icon values are held in an
 * IconBinding, whose events push the resolved icon into the element and trigger repaints. Colour
 * setters write into the current theme's default styles so themed drawing picks them up. Keyboard
 * and mouse handlers drive the element's pressed state and raise Click, and auto-sizing lays the
 * element out against its content with a size cache.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Input.Localization;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input.Base
{
    /// <summary>
    /// Base class for all button controls.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class C1ButtonBase : C1InputControl, IButtonBase
    {
        /// <summary>
        /// Holds the image sources and reports changes through IconChanged and Invalidated, which
        /// are wired up in the constructor.
        /// </summary>
        private readonly IconBinding iconBinding;
        private bool useMnemonic;
        /// <summary>
        /// Size last produced by the auto-size path of GetPreferredSize. Together with the
        /// element's dirty flag it lets a repeated call skip layout.
        /// </summary>
        private Size cachedSize = Size.Empty;
        /// <summary>
        /// Set while GetPreferredSize calls ApplyStyle, so a nested call lays out without applying
        /// the style a second time.
        /// </summary>
        private bool isApplyingStyle;

        /// <summary>
        /// Read during base construction, before a derived constructor body runs. A derived class
        /// must therefore be able to return it by then, for instance from a field initializer.
        /// </summary>
        internal abstract IPressableElement ButtonElement { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1ButtonBase"/> class.
        /// </summary>
        protected C1ButtonBase(BaseThemeProvider provider) : base(provider)
        {
            ControlStyles styleFlag =
               ControlStyles.ResizeRedraw
               | ControlStyles.StandardClick
               | ControlStyles.CacheText
               | ControlStyles.OptimizedDoubleBuffer;
            SetStyle(styleFlag, true);

            iconBinding = new IconBinding();
            iconBinding.Invalidated += new EventHandler(OnIconInvalidated);
            iconBinding.IconChanged += new EventHandler<IconHolder>(OnIconChanged);

            ImageAlign = ContentAlignment.MiddleCenter;
            TextAlign = ContentAlignment.MiddleCenter;
            // The useMnemonic field starts false, so this assignment passes the change check and
            // sets the element's hotkey prefix to Hide.
            UseMnemonic = true;

            // The pressable element must also be an Element, otherwise this cast throws.
            Element = (Element)ButtonElement;
            // Styles the element as soon as it is attached; the base constructor's theme setup ran
            // before any element existed.
            ApplyStyle();
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            if (disposing)
            {
                // The element and icon binding belong to this control and are released before base
                // cleanup disposes the theme provider.
                ButtonElement.Dispose();
                iconBinding.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region ApplyStyle

        protected override void ApplyStyle()
        {
            // The element is themed first so the base step applies the background image onto the
            // freshly styled element.
            ButtonElement.ApplyStyle(ThemeProvider.CurrentTheme);
            base.ApplyStyle();
        }

        #endregion
        #region Icon

        private void OnIconChanged(object sender, IconHolder e)
        {
            // Puts the resolved icon from the binding onto the element for drawing.
            ButtonElement.Icon = e.Icon;
        }

        #endregion
        #region Invalidate

        private void OnIconInvalidated(object sender, EventArgs e)
        {
            Invalidate();
        }

        #endregion

        #region IsDefault

        protected bool IsDefault
        {
            // The default-button state is shown only as the element's focus rectangle; there is no
            // separate flag.
            get { return ButtonElement.FocusRectVisible; }
            set { ButtonElement.FocusRectVisible = value; }
        }

        #endregion
        #region ForeColor

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                // The value is also written into the theme's default style so themed drawing uses
                // it. Themes of other types keep only the Control value. Hidden from serialization
                // because the theme carries it.
                base.ForeColor = value;
                var theme = ThemeProvider.CurrentTheme as ButtonBaseStyles;
                if (theme != null)
                {
                    theme.Default.ForeColor = value;
                    return;
                }

                var theme2 = ThemeProvider.CurrentTheme as CheckBoxBaseStyles;
                if (theme2 != null)
                {
                    // Check-box themes keep separate styles for the text and the box, so both are
                    // set to keep them matching.
                    theme2.Normal.Text.Default.ForeColor = value;
                    theme2.Button.Default.ForeColor = value;
                }
            }
        }

        #endregion
        #region BackColor

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // Same routing as ForeColor: button themes take the value in their default style,
                // check-box themes in both text and box styles.
                base.BackColor = value;
                var theme = ThemeProvider.CurrentTheme as ButtonBaseStyles;
                if (theme != null)
                {
                    theme.Default.BackColor = value;
                    return;
                }

                var theme2 = ThemeProvider.CurrentTheme as CheckBoxBaseStyles;
                if (theme2 != null)
                {
                    theme2.Normal.Text.Default.BackColor = value;
                    theme2.Button.Default.BackColor = value;
                }
            }
        }

        #endregion
        #region GetPreferredSize

        public override Size GetPreferredSize(Size proposedSize)
        {
            if (AutoSize)
            {
                // No layout is needed when the element is clean and the control already has the
                // size this method last returned.
                if (!Element.IsDirty && cachedSize.Equals(Size))
                    return Element.Size;

                // calculate size
                Element.Size = MinimumSize;
                // ApplyStyle is skipped on a re-entrant call so the style is not re-applied while
                // it is already being applied.
                if (!isApplyingStyle)
                {
                    isApplyingStyle = true;
                    ApplyStyle();
                    isApplyingStyle = false;
                }
                // Two passes: a layout at the fixed MinimumSize, then another with AutoWidth and
                // AutoHeight on so the element measures its content. Unlike C1ButtonControl, the
                // result here is never held at the current size.
                Element.SetDirty(true, false);
                Element.Layout();
                Element.AutoHeight = Element.AutoWidth = true;
                Element.SetDirty(true, false);
                Element.Layout();

                cachedSize = Element.Size;
                return cachedSize;
            }
            else
                return base.GetPreferredSize(proposedSize);
        }

        #endregion

        #region DefaultImeMode

        protected override ImeMode DefaultImeMode
        {
            // Buttons accept no text entry, so the input method editor is turned off while one has
            // focus.
            get { return ImeMode.Disable; }
        }

        #endregion
        #region DefaultSize

        protected override Size DefaultSize
        {
            // Also the proposed size that UpdateAutoSize passes to GetPreferredSize.
            get { return DefaultSizes.ButtonSize; }
        }

        #endregion

        #region WndProc

        protected override void WndProc(ref Message m)
        {
            // processing mnemonics.
            if (m.Msg == 0x128 && UseMnemonic)
            {
                // Both words of wParam equal to 2 show the underline, and a low word of 1 hides
                // it; other values leave the prefix as it is.
                if (Win32.LOWORDU(m.WParam) == 2 && Win32.HIWORDU(m.WParam) == 2)
                    ButtonElement.HotkeyPrefix = HotkeyPrefix.Show;
                if (Win32.LOWORDU(m.WParam) == 1)
                    ButtonElement.HotkeyPrefix = HotkeyPrefix.Hide;
            }
            base.WndProc(ref m);
        }

        #endregion
        #region Trimming

        [C1Category("Appearance"), C1Description("C1ButtonBase.Trimming", "A value indicating how to trim characters that do not fit in the space available.")]
        [DefaultValue(StringTrimming.None)]
        public StringTrimming Trimming
        {
            get { return ButtonElement.Trimming; }
            set { ButtonElement.Trimming = value; }
        }

        #endregion
        #region Text

        [C1Category("Appearance"), C1Description("C1ButtonBase.Text", "The text associated with this control.")]
        [DefaultValue("")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        [SettingsBindable(true)]
        public override string Text
        {
            get { return ButtonElement.Text; }
            set
            {
                // Unchanged text raises no TextChanged and triggers no layout.
                if (ButtonElement.Text != value)
                {
                    ButtonElement.Text = value;
                    OnTextChanged(EventArgs.Empty);
                    // Auto-sized buttons need a new layout because the content size may have
                    // changed.
                    if (AutoSize)
                        PerformLayout();
                }
            }
        }

        #endregion
        #region UseMnemonic

        [C1Category("Appearance"), C1Description("C1ButtonBase.UseMnemonic", "A value indicating whether the first character that is preceded by an ampersand (&) is used as the mnemonic key of the control.")]
        [DefaultValue(true)]
        public bool UseMnemonic
        {
            get { return useMnemonic; }
            set
            {
                if (useMnemonic != value)
                {
                    useMnemonic = value;
                    // With mnemonics on, the ampersand is hidden until keyboard cues are shown;
                    // with them off, the prefix is None and the ampersand is not treated as a
                    // mnemonic marker.
                    ButtonElement.HotkeyPrefix = value ? HotkeyPrefix.Hide : HotkeyPrefix.None;
                }
            }
        }

        #endregion
        #region Icon

        [C1Category("Appearance"), C1Description("C1ButtonBase.Icon", "The C1Icon that is displayed on a button control.")]
        [DefaultValue(null)]
        public C1Icon Icon
        {
            // Icon and every image property live in the binding, which resolves them and reports
            // the result through OnIconChanged.
            get { return iconBinding.Icon; }
            set { iconBinding.Icon = value; }
        }

        #endregion
        #region DefaultIconSize

        [C1Category("Appearance"), C1Description("C1ButtonBase.DefaultIconSize", "The default icon size of control.")]
        [DefaultValue(typeof(Size), "16, 16")]
        public Size DefaultIconSize
        {
            // Size used for images; the designer default is 16x16.
            get { return iconBinding.ImageSize; }
            set { iconBinding.ImageSize = value; }
        }

        #endregion
        #region TextImageRelation

        [C1Category("Appearance"), C1Description("C1ButtonBase.TextImageRelation", "The position of text and image relative to each other.")]
        [DefaultValue(TextImageRelation.Overlay)]
        public TextImageRelation TextImageRelation
        {
            get { return ButtonElement.TextImageLayout; }
            set { ButtonElement.TextImageLayout = value; }
        }

        #endregion
        #region TextAlign

        [C1Category("Appearance"), C1Description("C1ButtonBase.TextAlign", "The alignment of the text on the button control.")]
        [DefaultValue(ContentAlignment.MiddleCenter)]
        public virtual ContentAlignment TextAlign
        {
            get { return ButtonElement.TextAlign; }
            set { ButtonElement.TextAlign = value; }
        }

        #endregion
        #region ImageAlign

        [C1Category("Appearance"), C1Description("C1ButtonBase.ImageAlign", "The alignment of the image on the button control.")]
        [DefaultValue(ContentAlignment.MiddleCenter)]
        public ContentAlignment ImageAlign
        {
            get { return ButtonElement.ImageAlign; }
            set { ButtonElement.ImageAlign = value; }
        }

        #endregion
        #region Image

        [C1Category("Appearance"), C1Description("C1ButtonBase.Image", "The image that is displayed on a button control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public Image Image
        {
            get { return iconBinding.Image; }
            set { iconBinding.Image = value; }
        }

        #endregion
        #region ImageIndex

        [C1Category("Appearance"), C1Description("C1ButtonBase.Image", "The image list index value of the image displayed on the button control.")]
        [TypeConverter(typeof(ImageIndexConverter))]
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(-1)]
        public int ImageIndex
        {
            get { return iconBinding.ImageIndex; }
            set { iconBinding.ImageIndex = value; }
        }

        #endregion
        #region ImageKey

        [C1Category("Appearance"), C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property.")]
        [TypeConverter(typeof(ImageKeyConverter))]
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        public string ImageKey
        {
            get { return iconBinding.ImageKey; }
            set { iconBinding.ImageKey = value; }
        }

        #endregion
        #region ImageList

        [C1Category("Appearance"), C1Description("C1ButtonBase.ImageList", "The ImageList that contains the Imagedisplayed on a button control.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public ImageList ImageList
        {
            get { return iconBinding.ImageList; }
            set { iconBinding.ImageList = value; }
        }

        #endregion
        #region AutoSize

        [C1Category("Layout"), C1Description("C1ButtonBase.AutoSize", "A value that indicates whether the control resizes based on its contents.")]
        [DefaultValue(false)]
        [EditorBrowsable(EditorBrowsableState.Always), Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set
            {
                if (base.AutoSize != value)
                {
                    // The element is told about the change before base.AutoSize, whose setter may
                    // lay the control out.
                    ButtonElement.SetContentVisualState(value);
                    if (value)
                        Trimming = StringTrimming.None;
                    base.AutoSize = value;
                }
            }
        }

        [C1Category("Property Changed"), C1Description("C1ButtonBase.AutoSizeChanged", "Occurs when the AutoSize property changes.")]
        [EditorBrowsable(EditorBrowsableState.Always), Browsable(true)]
        public new event EventHandler AutoSizeChanged
        {
            // Re-exposed only to make the inherited event visible in the designer; subscriptions
            // go straight to Control.AutoSizeChanged.
            add { base.AutoSizeChanged += value; }
            remove { base.AutoSizeChanged -= value; }
        }
        #endregion

        #region OnKeyDown

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter clicks on key down, while Space only presses here and clicks on key up.
            // Marking each key handled keeps later handlers from acting on it again.
            if (e.KeyCode == Keys.Enter && !e.Handled)
            {
                OnClick(EventArgs.Empty);
                e.Handled = true;
            }

            if ((e.KeyCode == Keys.Space) && !e.Handled)
            {
                ButtonElement.IsPressed = true;
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        #endregion
        #region OnKeyUp

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Space clicks only if the element is still pressed. For example: Space down presses,
            // Escape up releases, then Space up finds IsPressed false and raises no click.
            if ((e.KeyCode == Keys.Space) && !e.Handled && ButtonElement.IsPressed)
            {
                OnClick(EventArgs.Empty);
                ButtonElement.IsPressed = false;
                e.Handled = true;
            }

            // Escape cancels a pending Space press without clicking. C1ButtonControl handles
            // Escape first when the button is the form's CancelButton, so this branch does not run
            // then.
            if (e.KeyCode == Keys.Escape && !e.Handled)
            {
                ButtonElement.IsPressed = false;
                e.Handled = true;
            }

            base.OnKeyUp(e);
        }

        #endregion
        #region OnMouseUp

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The element that captured the mouse takes the release even if the pointer has left
            // it; otherwise the element under the pointer is used.
            Element mouseGrabber = CapturedElement ?? HitTest(e.Location);
            if (mouseGrabber is IPressableElement && mouseGrabber.IsPressed && e.Button == MouseButtons.Left)
                mouseGrabber.IsPressed = false;

            base.OnMouseUp(e);
        }

        #endregion

        internal new void ShouldShowFocusCues()
        {
            OnClick(EventArgs.Empty);
        }

        #region OnGotFocus

        protected override void OnGotFocus(EventArgs e)
        {
            if (IsDisposed)
                return;
            // Keyboard focus lands on the root element unless an inner element already holds it,
            // so key handling has a target.
            if (FocusedElement == null)
                Focus(Element);
            base.OnGotFocus(e);
        }

        #endregion
        #region IsInputKey

        protected override bool IsInputKey(Keys keyData)
        {
            // Without element-level focus handling, only Tab, Shift+Tab, Left and Right are left
            // to the form for navigation. Every other key, including Enter, Space and Escape, is
            // treated as input and reaches this control's key handlers.
            if (!HandleElementFocus)
            {
                switch (keyData)
                {
                      case Keys.Tab:
                      case Keys.Tab | Keys.Shift:
                      case Keys.Right:
                      case Keys.Left:
                          return false;
                }
                return true;
            }
            return base.IsInputKey(keyData);
        }

        #endregion
    }
}
