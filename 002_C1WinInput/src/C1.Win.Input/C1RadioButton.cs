/*
 * Implements a radio button whose checked state, icons and alignment live in a lazily created icon
 * button element, while this class handles clicks, focus and grouping. Mouse-up, mnemonics, focus
 * entry and PerformClick all lead to OnClick, which sets Checked when AutoCheck is on. The Checked
 * and AutoCheck setters call TabProcessing to keep AutoCheck siblings under the same parent
 * exclusive. Among those siblings, only the checked button keeps TabStop, and any other checked
 * sibling is cleared. Theme changes can replace the checked and unchecked icons.
 */
using C1.Framework;
using C1.Util.Win;
using C1.Win.Input.Base;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.Input
{
    /// <summary>
    /// Represents a Windows radio button (option button) control.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("C1RadioButton", "Represents a Windows radio button (option button) control.")]
    [DefaultProperty("Checked")]
    [DefaultEvent("CheckedChanged")]
    [DefaultBindingProperty("Checked")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1RadioButton), "C1RadioButton.png")]
    [Designer("C1.Win.Input.Design.C1RadioButtonDesigner")]
    public class C1RadioButton : C1ButtonBase, IClickableControl
    {
        /// <summary>
        /// Backing value for Checked; it starts false and changes only through the Checked setter.
        /// </summary>
        private bool _checked;
        /// <summary>
        /// Set only by the ButtonElement getter, so every member that reads it relies on that
        /// getter having already run.
        /// </summary>
        private IIconHolder _nativeEl;
        /// <summary>
        /// AutoCheck starts on, so clicks check the button and the button takes part in sibling
        /// grouping by default.
        /// </summary>
        private bool _autoCheck = true;

        /// <summary>
        /// Occurs when the value of the Checked property changes.
        /// </summary>
        [C1.Win.Input.Localization.C1Category("Property Changed")]
        [C1.Win.Input.Localization.C1Description("C1CheckBox.CheckedChanged", "Occurs when the value of the Checked property changes.")]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Occurs when the value of the Appearance property changes.
        /// </summary>
        [C1.Win.Input.Localization.C1Category("Property Changed")]
        [C1.Win.Input.Localization.C1Description("C1CheckBox.AppearanceChanged", "Occurs when the value of the Appearance property changes.")]
        public event EventHandler AppearanceChanged;

        //---------------------------------------------------------
        #region Ctor

        /// <summary>
        /// C1RadioButton constructor.
        /// </summary>
        public C1RadioButton() : base(new ButtonBaseOptions())
        {
            C1.Util.Licensing.ProviderInfo.Validate(typeof(C1RadioButton), this);

            // Standard clicks are off, so Click is raised by OnMouseUp only when the left button
            // is released over the hot element.
            SetStyle(ControlStyles.StandardClick, false);

            TextAlign = ContentAlignment.MiddleLeft;
            // Grouping later moves TabStop to whichever AutoCheck sibling is checked, so a new
            // unchecked button starts out of the tab order.
            TabStop = false;

            SetAutoSizeMode(AutoSizeMode.GrowAndShrink);

            // Checked is still false here, so the element starts in its unchecked icon state; this
            // works only if ButtonElement was already read during base construction.
            _nativeEl.UpdateIcon(Checked);
            // The Appearance setter acts only on a change, so styles are reapplied here only if
            // the element did not already report Normal.
            this.Appearance = Appearance.Normal;

            this.CheckAlign = ContentAlignment.MiddleLeft;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns the same IconButtonElement on every call; because an IIconHolder is returned as
        /// an IPressableElement, the first interface must convert implicitly to the second.
        /// </summary>
        internal override IPressableElement ButtonElement
        {
            get
            {
                if (_nativeEl == null)
                    _nativeEl = new IconButtonElement();

                return _nativeEl;
            }
        }

        /// <summary>
        /// Gets the default size of the control.
        /// </summary>
        protected override Size DefaultSize => DefaultSizes.RadioButton;

        /// <summary>
        /// Gets or sets whether the user can select the current control using Tab key.
        /// </summary>
        [C1.Win.Input.Localization.C1Category("Behavior")]
        [C1.Win.Input.Localization.C1Description("C1RadioButton.TabStop", "Indicates whether the user can give the focus to this control using the TAB key.")]
        [DefaultValue(false)]
        public new bool TabStop
        {
            // Redeclared so that DefaultValue(false) matches the false value the constructor sets.
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }

        /// <summary>
        /// Returns a string that represents the C1RadioButton current state (Text + CheckState)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Appends the boolean state, so a checked button yields "..., CheckState: True".
            return $"{base.ToString()}, CheckState: {Checked}";
        }

        /// <summary>
        /// Processes a mnemonic character.
        /// </summary>
        /// <param name="charCode">The character to process.</param>
        /// <returns>true if the character was processed as a mnemonic; otherwise, false.</returns>
        protected override bool ProcessMnemonic(char charCode)
        {
            // A first mnemonic press only focuses the button, and a second press while focused
            // clicks it. Focusing also runs OnEnter, which clicks when no mouse button and no Tab
            // key are down, so a single press usually checks the button as well.
            if (UseMnemonic && Control.IsMnemonic(charCode, Text) && CanSelect)
            {
                if (!Focused)
                {
                    Focus();
                }
                else
                {
                    PerformClick();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Changes control style.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ThemeChanged(object newTheme)
        {
            // The base handler runs even for a null theme; only the icon lookup below is skipped.
            base.ThemeChanged(newTheme);

            if (newTheme == null)
                return;

            var theme = new ThemeIconLookup(newTheme);

            
            var root = "C1Input\\C1RadioButton\\";

            // CheckedIcon
            string key = root + "CheckedIcon";
            // Each icon is replaced only when the theme holds its key, so missing keys keep the
            // current icon; a value that is not a C1Icon becomes null.
            if (theme.HasValue(key))
                CheckedIcon = theme.GetC1Icon(key) as C1Icon;

            // UncheckedIcon
            key = root + "UncheckedIcon";
            if (theme.HasValue(key))
                UncheckedIcon = theme.GetC1Icon(key) as C1Icon;
        }
        #endregion

        #region Styles
        /// <summary>
        /// The C1RadioButton styles.
        /// </summary>
        [C1.Win.Input.Localization.C1Category("Appearance")]
        [C1.Win.Input.Localization.C1Description("C1RadioButton.Styles", "The C1RadioButton styles.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RadioButtonStyles Styles
        {
            // Returns null when the current theme is not a RadioButtonStyles.
            get { return ThemeProvider.CurrentTheme as RadioButtonStyles; }
            set
            {
                // The setter copies the given values into the existing theme object instead of
                // replacing it, so the object returned by the getter stays the same.
                if (ThemeProvider.CurrentTheme != value)
                    ThemeProvider.CurrentTheme.Copy(value);
            }
        }
        #endregion

        /// <summary>
        /// Raises the <see cref="M:System.Windows.Forms.Control.Click" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnClick(EventArgs e)
        {
            // Clicking only ever sets Checked to true, never false; Checked is set before base
            // raises Click, so Click handlers already see the new state.
            if (AutoCheck)
                Checked = true;
            base.OnClick(e);
        }

        /// <summary>
        /// Raises Click and MouseClick by hand, and only for the left button while the element is
        /// hot, so releasing outside the button does not check it. MouseUp is raised afterwards by
        /// base.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (ButtonElement.IsHot)
                {
                    OnClick(e);
                    OnMouseClick(e);
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Focus processing.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            // Focus gained by a mouse press is skipped here because the following mouse-up
            // performs the click.
            if (MouseButtons == MouseButtons.None)
            {
                // GetKeyState is negative while the key is down. Without Tab held, as with arrow
                // keys or a mnemonic, entering the button clicks it. With Tab held, the button is
                // only grouped and kept as a tab stop so focus can rest on it unchecked.
                if (Win32.GetKeyState((int)Keys.Tab) >= 0)
                {
                    OnClick(e);
                }
                else
                {
                    TabProcessing(true);
                    TabStop = true;
                }
            }

            base.OnEnter(e);
        }

        /// <summary>
        /// Starts true; in this class only TabOthers(false) changes it, to false, after which
        /// TabProcessing no longer clears siblings' TabStop.
        /// </summary>
        private bool _isTabbing = true;
        internal bool GroupSyncEnabled { get => _isTabbing; set => _isTabbing = value; }

        /// <summary>
        /// Works only for AutoCheck buttons. Example with siblings A, B and C: setting A.Checked
        /// clears TabStop and GroupSyncEnabled on all three, then gives A TabStop. Setting
        /// B.Checked next skips that pass, gives B TabStop and sets A.Checked to false, whose own
        /// pass drops A's TabStop.
        /// </summary>
        void TabProcessing(bool tab)
        {
            if(AutoCheck)
            {
                if (_isTabbing)
                    TabOthers(tab);
                TabStop = Checked;
                

                Control parent = Parent;
                if (Checked && parent != null)
                {
                    // Each unchecked sibling re-enters this method through its Checked setter, but
                    // while unchecked it only drops its TabStop, so the recursion stops after one
                    // level. Siblings with AutoCheck off are never unchecked.
                    parent.Controls.OfType<C1RadioButton>()
                        .Where(x => x != this && x.AutoCheck && x.Checked).ToList()
                        .ForEach(x => x.Checked = false);
                }
            }
        }

        private void TabOthers(bool tab)
        {
            Control parent = Parent;
            if(parent != null)
            {
                // With tab false (from a setter), GroupSyncEnabled is cleared on every sibling,
                // including this button. Only AutoCheck buttons lose TabStop here.
                foreach (C1RadioButton rb in parent.Controls.OfType<C1RadioButton>().ToList())
                {
                    if (!tab)
                        rb.GroupSyncEnabled = false;
                    if (rb.AutoCheck)
                        rb.TabStop = false;
                }
            }
        }

        //---------------------------------------------------------
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the C1RadioButton is in the checked state.
        /// </summary>
        [C1.Win.Input.Localization.C1Category("Appearance")]
        [C1.Win.Input.Localization.C1Description("C1RadioButton.Checked", "A value indicating whether the C1RadioButton is in the checked state.")]
        [DefaultValue(false)]
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // Nothing runs when the value is unchanged. Grouping runs before CheckedChanged,
                // so a previously checked sibling raises its own CheckedChanged before this button
                // does.
                if (_checked != value)
                {
                    _checked = value;
                    _nativeEl.UpdateIcon(value);
                    
                    TabProcessing(false);
                    OnCheckedChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal and vertical alignment of a check mark on a C1RadioButton control.
        /// </summary>
        [C1.Win.Input.Localization.C1Category("Appearance")]
        [C1.Win.Input.Localization.C1Description("C1RadioButton.CheckAlign", "The horizontal and vertical alignment of the check mark on a C1RadioButton control.")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment CheckAlign
        {
            // Stored on the element, not in this control.
            get { return _nativeEl.CheckAlign; }
            set { _nativeEl.CheckAlign = value; }
        }

        /// <summary>
        /// Gets or sets how the text is aligned in the C1RadioButton control.
        /// </summary>
        [C1.Win.Input.Localization.C1Category("Appearance")]
        [C1.Win.Input.Localization.C1Description("C1RadioButton.CheckAlign", "The alignment of the text on the button control.")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public override ContentAlignment TextAlign
        {
            // Overridden only to declare MiddleLeft as its default, matching the constructor.
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines the appearance of a C1RadioButton control.
        /// </summary>
        [C1.Win.Input.Localization.C1Category("Appearance")]
        [C1.Win.Input.Localization.C1Description("C1RadioButton.Appearance", "A value that determines the appearance of a C1RadioButton control.")]
        [DefaultValue(typeof(Appearance), "Normal")]
        public Appearance Appearance
        {
            get { return _nativeEl.Appearance; }
            set
            {
                // On a change, styles are reapplied before AppearanceChanged is raised.
                if (_nativeEl.Appearance != value)
                {
                    _nativeEl.Appearance = value;
                    ApplyStyle();
                    OnAppearanceChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Checked value and the appearance
        /// of the C1RadioButton automatically change when the control is clicked.
        /// </summary>
        [C1.Win.Input.Localization.C1Category("Behavior")]
        [C1.Win.Input.Localization.C1Description("C1RadioButton.AutoCheck", "A value indicating whether the Checked value and the appearance are automatically changed when the control is clicked.")]
        [DefaultValue(true)]
        public bool AutoCheck
        {
            get { return _autoCheck; }
            set
            {
                // Switching AutoCheck on regroups the button like a Checked change. Switching it
                // off leaves its TabStop and the siblings untouched, because TabProcessing does
                // nothing without AutoCheck.
                if (_autoCheck != value)
                {
                    _autoCheck = value;
                    TabProcessing(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets checked state icon.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Icon CheckedIcon
        {
            // Maps to the element's primary icon; UncheckedIcon below maps to the secondary one. A
            // change is followed by UpdateAutoSize.
            get { return _nativeEl.PrimaryIcon; }
            set
            {
                if (_nativeEl.PrimaryIcon != value)
                {
                    _nativeEl.PrimaryIcon = value;
                    UpdateAutoSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets unchecked state icon.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Icon UncheckedIcon
        {
            get { return _nativeEl.SecondaryIcon; }
            set
            {
                if (_nativeEl.SecondaryIcon != value)
                {
                    _nativeEl.SecondaryIcon = value;
                    UpdateAutoSize();
                }
            }
        }
        #endregion

        //---------------------------------------------------------
        #region Event invokers
        /// <summary>
        /// Raises the CheckedChanged event.
        /// </summary>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            // Invoked only when at least one handler is attached.
            if (CheckedChanged != null)
                CheckedChanged(this, e);
        }

        /// <summary>
        /// Raises the AppearanceChanged event.
        /// </summary>
        protected virtual void OnAppearanceChanged(EventArgs e)
        {
            if (AppearanceChanged != null)
                AppearanceChanged(this, e);
        }

        #endregion

        /// <summary>
        /// Generates a Click event for the button.
        /// </summary>
        public void PerformClick()
        {
            // Does nothing unless the control can be selected; otherwise it goes straight to
            // OnClick, skipping the mouse and hot checks.
            if (CanSelect)
            {
                OnClick(EventArgs.Empty);
            }
        }

        #region Hide thoses events

        /// <summary>
        /// Explicit implementations reachable only through an IClickableControl reference; they
        /// forward to the base control's double-click events.
        /// </summary>
        event MouseEventHandler IClickableControl.MouseDoubleClick
        {
            add { base.MouseDoubleClick += value; }
            remove { base.MouseDoubleClick -= value; }
        }

        event EventHandler IClickableControl.DoubleClick
        {
            add { base.DoubleClick += value; }
            remove { base.DoubleClick -= value; }
        }
        #endregion

        #region UIAutomation

        /// <summary>
        /// Creates the <see cref="UIAutomation.UiaControl"/> instance.
        /// </summary>
        /// <returns><see cref="UIAutomation.UiaControl"/> instance.</returns>
        protected override UiaControl CreateUiaControl()
        {
            // UI Automation for this control is served by a RadioButtonProvider bound to this
            // instance.
            return new RadioButtonProvider(this);
        }

        #endregion
    }
}
