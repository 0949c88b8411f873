using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The caption buttons of a ribbon form (Help, Minimize, Maximize/Restore, Close), drawn by the ribbon in
    /// the form's title row, with the part of the caption left of them. The ribbon passes it the non-client
    /// mouse messages of the form: it answers the hit test over its buttons, tracks them hot and pressed, and
    /// runs them on release.
    /// </summary>
    /// <remarks>
    /// <see cref="WindowButtonsElement"/> holds the buttons of an MDI child in the tab row; this one is the
    /// form's own caption.
    /// </remarks>
    internal class CaptionButtonsElement : XRibbonElement
    {
        /// <summary>
        /// These are the standard Windows caption hit-test codes. Returning one from the hit test
        /// makes Windows send the non-client button messages with that code in wParam, which
        /// ButtonOf matches.
        /// </summary>
        private const int HTMINBUTTON = 8, HTMAXBUTTON = 9, HTCLOSE = 20, HTHELP = 21;
        private const int WM_SYSCOMMAND = 0x112, SC_CONTEXTHELP = 0xF180;

        private RowPanel _captionArea;
        private CaptionButton _help, _minimize, _maximize, _close;
        private CaptionButton _pressed;
        private FormWindowState _windowState;

        internal CaptionButtonsElement(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            _captionArea = new RowPanel();
            _help = new CaptionButton(FormButtonStyle.Help, HTHELP);
            _minimize = new CaptionButton(FormButtonStyle.Minimize, HTMINBUTTON);
            _maximize = new CaptionButton(FormButtonStyle.Maximize, HTMAXBUTTON);
            _close = new CaptionButton(FormButtonStyle.Close, HTCLOSE);
            // Help stays hidden until UpdateButtons or SetButtonFlags shows it.
            _help.Visible = false;
            Children.Add(_captionArea);
            foreach (CaptionButton b in Buttons)
            {
                b.Click += OnButtonClick;
                Children.Add(b);
            }
        }

        private CaptionButton[] Buttons => new[] { _help, _minimize, _maximize, _close };

        internal ButtonElement HelpButton => _help;
        internal ButtonElement MinimizeButton => _minimize;
        internal ButtonElement MaximizeButton => _maximize;
        internal ButtonElement CloseButton => _close;

        /// <summary>Gets the part of the caption left of the buttons (dragging it moves the form).</summary>
        internal Element CaptionArea => _captionArea;

        /// <summary>Gets or sets the custom title of the form's caption (empty: the form's text).</summary>
        internal string Text { get; set; } = string.Empty;

        public override bool IsDraggable => false;

        public override bool CanBeAddedToQat => false;

        #region the state of the form

        /// <summary>The form's window state: the maximize button shows Restore when maximized.</summary>
        internal void UpdateWindowState(FormWindowState state)
        {
            if (_windowState != state)
            {
                _windowState = state;
                // Only the maximize glyph depends on the window state, because it switches between
                // Maximize and Restore.
                _maximize.Invalidate();
            }
        }

        /// <summary>Shows the buttons the form has (as its own caption would).</summary>
        internal void UpdateButtons(bool minimizeBox, bool maximizeBox, bool controlBox, bool sizable,
            bool isWindowMaximized, bool isMdiContainer, bool isMdiChild)
        {
            bool minMax = controlBox && (minimizeBox || maximizeBox);
            // As with a standard caption, Help shows only when the form asks for it, has a control
            // box and shows neither minimize nor maximize.
            bool help = HostControl?.FindForm() is Form f && f.HelpButton;
            SetButtonFlags(help && controlBox && !minMax,
                minMax, minimizeBox, minMax, maximizeBox && (sizable || isWindowMaximized), controlBox, true);
            // Only the maximized state is pushed here. Otherwise the state last given to
            // UpdateWindowState is kept.
            UpdateWindowState(isWindowMaximized ? FormWindowState.Maximized : _windowState);
        }

        /// <summary>Sets which buttons show and which are enabled.</summary>
        internal void SetButtonFlags(bool help, bool minimizeVisible, bool minimizeEnabled,
            bool maximizeVisible, bool maximizeEnabled, bool closeVisible, bool closeEnabled)
        {
            _help.Visible = help;
            _minimize.Visible = minimizeVisible;
            _minimize.Enabled = minimizeEnabled;
            _maximize.Visible = maximizeVisible;
            _maximize.Enabled = maximizeEnabled;
            _close.Visible = closeVisible;
            _close.Enabled = closeEnabled;
            SetDirty(true, true);
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            Form form = HostControl?.FindForm();
            // In design mode the buttons never act on the form.
            if (form == null || DesignMode)
                return;
            if (sender == _minimize)
                form.WindowState = FormWindowState.Minimized;
            else if (sender == _maximize)
                form.WindowState = form.WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
            else if (sender == _close)
                form.Close();
            else if (sender == _help && form.IsHandleCreated)
                Win32.SendMessage(form.Handle, WM_SYSCOMMAND, (IntPtr)SC_CONTEXTHELP, IntPtr.Zero);
        }

        #endregion

        #region non-client mouse messages of the form

        // The visible, enabled button under a screen point.
        private CaptionButton ButtonAt(Point screen)
        {
            Control host = HostControl;
            if (host == null || !Visible)
                return null;
            Point pt = host.PointToClient(screen);
            // Only visibility is tested, so a visible but disabled button still answers the hit
            // test instead of acting as part of the caption. The first match wins, in the order
            // help, minimize, maximize, close.
            foreach (CaptionButton b in Buttons)
                if (b.Visible && b.Bounds.Contains(pt))
                    return b;
            return null;
        }

        private CaptionButton ButtonOf(IntPtr hitCode)
        {
            // Casting through long truncates the value without checking. A direct int cast of a
            // 64-bit IntPtr throws when the value does not fit.
            int code = (int)(long)hitCode;
            foreach (CaptionButton b in Buttons)
                if (b.Visible && b.HitCode == code)
                    return b;
            return null;
        }

        /// <summary>Answers the hit test over a button with the button's caption code.</summary>
        internal bool ProcessNcHitTest(ref Message m)
        {
            long lp = (long)m.LParam;
            // lParam packs the screen x and y as signed 16-bit values. The short casts keep
            // negative coordinates on monitors left of or above the primary one, so 0xFFF6 gives
            // -10.
            CaptionButton b = ButtonAt(new Point((short)(lp & 0xFFFF), (short)((lp >> 16) & 0xFFFF)));
            if (b == null)
                return false;
            m.Result = (IntPtr)b.HitCode;
            return true;
        }

        /// <summary>The left button went down over a caption button: it is pressed.</summary>
        internal bool ProcessNcLButtonDown(ref Message m)
        {
            CaptionButton b = ButtonOf(m.WParam);
            if (b == null)
                return false;
            // A press on a disabled button is still taken, so the default caption does not act on
            // it. Nothing becomes pressed, and the release then returns false.
            _pressed = b.Enabled ? b : null;
            if (_pressed != null)
                _pressed.IsHot = _pressed.IsPressed = true;
            m.Result = IntPtr.Zero;
            return true;
        }

        /// <summary>The left button came up: the pressed button runs if the mouse is still over it.</summary>
        internal bool ProcessNcLButtonUp(ref Message m)
        {
            // _pressed is cleared before the click runs, so a click that closes the form or
            // re-enters these handlers finds no stale press. When no press began here, the message
            // is left to the caller.
            CaptionButton pressed = _pressed;
            _pressed = null;
            if (pressed == null)
                return false;
            pressed.IsPressed = false;
            // The button runs only when released over the same button it was pressed on.
            if (ButtonOf(m.WParam) == pressed)
                pressed.PerformClick();
            m.Result = IntPtr.Zero;
            return true;
        }

        /// <summary>The mouse moved over the caption: the button under it is hot.</summary>
        internal bool ProcessNcMouseMove(ref Message m)
        {
            CaptionButton over = ButtonOf(m.WParam);
            foreach (CaptionButton b in Buttons)
            {
                b.IsHot = b == over && b.Enabled;
                // While a press is held, only the pressed button can look pressed, and only while
                // the mouse is over it. Leaving shows it released, and coming back presses it
                // again.
                if (_pressed != null)
                    b.IsPressed = b == _pressed && b == over;
            }
            return over != null;
        }

        /// <summary>
        /// Any mouse button pressed or released over a caption button is handled as the left
        /// button.
        /// </summary>
        internal bool ProcessNcButtonDown(ref Message m) => ProcessNcLButtonDown(ref m);

        internal bool ProcessNcButtonUp(ref Message m) => ProcessNcLButtonUp(ref m);

        #endregion

        #region styles

        internal override void ApplyStyle(XStyleSet styleSet)
        {
            RibbonStyle rs = styleSet.CurrentRibbonStyle;
            Style = styleSet[XFormAreaStyles.WindowButtonArea];
            _captionArea.Style = styleSet[XFormAreaStyles.WindowCaptionArea];
            // Caption buttons take the size of the MDI child buttons, scaled to the device DPI.
            Size size = RibbonItem.LogicalToDeviceUnits(new Size(rs.ConstSet[StyleConst.MdiChildButtonWidth], rs.ConstSet[StyleConst.SmallItemHeight]));
            foreach (CaptionButton b in Buttons)
            {
                b.Style = styleSet[XFormAreaStyles.WindowButton];
                b.Size = size;
            }
            base.ApplyStyle(styleSet);
        }

        /// <summary>Gives each button its glyph in the colour of its state.</summary>
        protected override bool UpdateStyle(DynamicStyle style, Element element)
        {
            CaptionButton b = element as CaptionButton;
            if (b == null)
                return false;
            RibbonStyle rs = ((XStyleSet)style.Owner).CurrentRibbonStyle;
            StyleColorSet colors = rs.ColorSet;
            bool close = b == _close;
            Color color;
            if (b.IsPressed)
            {
                color = colors[close ? StyleColor.FormPressedCloseButton : StyleColor.FormPressedGlyph];
                style.BackBrushProvider = rs.BrushSet.CreateProvider(close ? StyleBrush.FormPressedCloseButton : StyleBrush.FormPressedButton);
            }
            else if (b.IsHot)
            {
                color = colors[close ? StyleColor.FormHotCloseButton : StyleColor.FormHotGlyph];
                style.BackBrushProvider = rs.BrushSet.CreateProvider(close ? StyleBrush.FormHotCloseButton : StyleBrush.FormHotButton);
            }
            else
                color = colors[IsFormColorStrong ? StyleColor.FormInactiveGlyph : StyleColor.FormActiveGlyph];
            // The style's coloured image is used when it has one. Otherwise the vector icon is
            // drawn, with 96 logical DPI scaled to the device, so 144 at 150%.
            style.BackImage = rs.GlyphSet.GetColored(GlyphOf(b), color, style.RightToLeft)
                ?? b.GetImage(GlyphOf(b), rs, color, style.RightToLeft, RibbonItem.LogicalToDeviceUnits(96));
            return true;
        }

        private StyleGlyph GlyphOf(CaptionButton b)
        {
            switch (b.ButtonStyle)
            {
                case FormButtonStyle.Help: return StyleGlyph.HelpButton;
                case FormButtonStyle.Minimize: return StyleGlyph.MinimizeButton;
                case FormButtonStyle.Maximize:
                    return _windowState == FormWindowState.Maximized ? StyleGlyph.RestoreButton : StyleGlyph.MaximizeButton;
                default: return StyleGlyph.CloseButton;
            }
        }

        #endregion

        /// <summary>A caption button: its kind and the hit-test code the form's caption uses for it.</summary>
        private sealed class CaptionButton : ButtonElement
        {
            internal CaptionButton(FormButtonStyle style, int hitCode)
            {
                ButtonStyle = style;
                HitCode = hitCode;
            }

            internal FormButtonStyle ButtonStyle { get; }

            internal int HitCode { get; }

            private StyleGlyph _glyph;
            private PathIconRenderer _renderer;

            // the glyph drawn from its vector icon where the style has no image, as FormButtonBase and the MDI child buttons do
            internal Image GetImage(StyleGlyph glyph, RibbonStyle rs, Color color, bool rtl, int dpi)
            {
                // The renderer is rebuilt only when the glyph changes, such as Maximize to
                // Restore, and the old one is disposed first. Colour, DPI and direction are set on
                // every call.
                if (_renderer == null || _glyph != glyph)
                {
                    _glyph = glyph;
                    _renderer?.Dispose();
                    _renderer = new PathIconRenderer(rs.GlyphSet.CreateIcon(glyph), 96);
                }
                _renderer.Color = color;
                _renderer.DeviceDpi = dpi;
                _renderer.RightToLeft = rtl;
                return _renderer.GetImage();
            }
        }
    }
}
