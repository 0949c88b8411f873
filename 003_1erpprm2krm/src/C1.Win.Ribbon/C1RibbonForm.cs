using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// A form that draws its own frame. Its <see cref="C1Ribbon"/> shows the caption, the Quick Access Toolbar and
    /// the window buttons in the title area; without a visible ribbon the form draws the title, the icon and the
    /// minimize, maximize, close and help buttons itself, and the buttons of a maximized MDI child below them.
    /// Dragging the title (or the ribbon's caption) moves the form; dragging its border resizes it.
    /// </summary>
    public class C1RibbonForm : Form, IRibbonPainter
    {
        static readonly FormButtonStyle[] s_buttonStyles = { FormButtonStyle.Minimize, FormButtonStyle.Maximize, FormButtonStyle.Close, FormButtonStyle.Help };
        static readonly FormButtonStyle[] s_mdiButtonStyles = { FormButtonStyle.MinimizeChild, FormButtonStyle.RestoreChild, FormButtonStyle.CloseChild };

        /// <summary>Cleared by <see cref="C1Ribbon.Visible"/> while it changes, so that the form does not lay out again.</summary>
        internal bool _needRedoLayout = true;
        /// <summary>Cleared by <see cref="C1StatusBar.Visible"/> while it changes, so that the form does not lay out again.</summary>
        internal bool _updatingMcbVisibility = true;

        readonly FormButtonBase[] _buttons;
        readonly MdiChildButton[] _mdiButtons;
        readonly MdiFormIcon _mdiIcon;
        readonly FormTitleText _title;
        C1Ribbon _ribbon;
        RibbonStyle _ownStyle;
        bool _active, _keepActive;
        Icon _iconSource, _mdiIconSource;
        Image _iconImage, _mdiIconImage;
        int _dragEdges = -1; // -1: no drag, 0: move, else the Edge flags being resized
        Point _dragOrigin;
        Rectangle _dragBounds;
        bool _ribbonDrag;

        const int EdgeLeft = 1, EdgeTop = 2, EdgeRight = 4, EdgeBottom = 8;

        /// <summary>Gets the DPI of the form's monitor (the system DPI where WinForms has no per-monitor DPI, as in Mono).</summary>
        public new int DeviceDpi => Element.GetDpi(this);

        /// <summary>Scales a value in 96-dpi units to the DPI of the form.</summary>
        public new int LogicalToDeviceUnits(int value) => Element.ScaleToDeviceDPI(this, value);

        /// <summary>Scales a size in 96-dpi units to the DPI of the form.</summary>
        public new Size LogicalToDeviceUnits(Size value) => new Size(LogicalToDeviceUnits(value.Width), LogicalToDeviceUnits(value.Height));

        /// <summary>Creates the form; the window has no system frame (see <see cref="CreateParams"/>), the form draws its own.</summary>
        public C1RibbonForm()
        {
            _buttons = s_buttonStyles.Select(s => new FormButtonBase(this, s)).ToArray();
            _mdiButtons = s_mdiButtonStyles.Select(s => new MdiChildButton(this, s)).ToArray();
            FormIcon = new FormIconBase(this);
            _mdiIcon = new MdiFormIcon(this);
            _title = new FormTitleText(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        #region properties
        /// <summary>Gets the window styles without the system caption and border: the form draws the frame its
        /// <see cref="Form.FormBorderStyle"/> asks for.</summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (!DesignMode)
                {
                    cp.Style &= ~(0x00C00000 | 0x00040000); // WS_CAPTION | WS_THICKFRAME
                    cp.ExStyle &= ~(0x1 | 0x100 | 0x200); // WS_EX_DLGMODALFRAME | WS_EX_WINDOWEDGE | WS_EX_CLIENTEDGE
                }
                return cp;
            }
        }

        /// <summary>Gets the ribbon shown in the title area of the form.</summary>
        [Browsable(false)]
        public C1Ribbon Ribbon => _ribbon;

        internal FormButtonBase FormMinimizeButton => _buttons[0];
        internal FormButtonBase FormMaximizeButton => _buttons[1];
        internal FormButtonBase FormCloseButton => _buttons[2];
        internal FormButtonBase FormHelpButton => _buttons[3];
        internal FormIconBase FormIcon { get; }

        internal ButtonFlags MinimizeButtonState => new ButtonFlags(FormMinimizeButton);
        internal ButtonFlags MaximizeButtonState => new ButtonFlags(FormMaximizeButton);
        internal ButtonFlags CloseButtonState => new ButtonFlags(FormCloseButton);

        /// <summary>Gets the button under the mouse.</summary>
        internal FormButtonStyle HotButton { get; private set; }
        /// <summary>Gets the button being pressed.</summary>
        internal FormButtonStyle PressedButton { get; private set; }

        internal FormWindowState CurrentWindowState => WindowState;
        internal bool IsRightToLeftLayout => RightToLeftLayout && RightToLeft == RightToLeft.Yes;
        /// <summary>Gets whether the form is the active window (or keeps that look while one of its drop-downs is open).</summary>
        internal bool IsFormFocused => _active || _keepActive;
        /// <summary>Gets whether the frame is drawn active: the form is focused and enabled.</summary>
        internal bool IsFormActive => IsFormFocused && Enabled;
        /// <summary>Gets the font of the title (the form's, the ribbon's caption and the backstage's).</summary>
        internal Font TitleFont => SystemFonts.CaptionFont;
        internal bool HasTitleBar => FormBorderStyle != FormBorderStyle.None && (ControlBox || Text.Length > 0);
        internal bool ShowControlBox => ControlBox && HasTitleBar;
        internal bool IsCloseEnabled => Enabled;
        internal RibbonStyle RibbonStyle => _ribbon != null ? _ribbon.RibbonStyle : _ownStyle ?? (_ownStyle = new RibbonStyle());
        /// <summary>Gets the open drop-downs of the form.</summary>
        internal List<DropDownForm> Forms => OwnedForms.OfType<DropDownForm>().ToList();

        internal Image FormIconImage => IconImage(Icon, ref _iconSource, ref _iconImage);
        internal Image MdiChildIconImage => IconImage(ActiveMdiChild?.Icon, ref _mdiIconSource, ref _mdiIconImage);

        // the form's text without the " - [child]" Mono adds to it while an MDI child is maximized (the ribbon shows the child's text itself)
        string CaptionText
        {
            get
            {
                string suffix = ActiveMdiChild != null ? " - [" + ActiveMdiChild.Text + "]" : null;
                return suffix != null && Text.EndsWith(suffix) ? Text.Substring(0, Text.Length - suffix.Length) : Text;
            }
        }

        bool Sizable => FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow;
        bool RibbonShowsTitle => _ribbon != null && _ribbon.Visible && !DesignMode;
        bool MdiChildMaximized => ActiveMdiChild != null && ActiveMdiChild.WindowState == FormWindowState.Maximized && !(_ribbon?.Visible ?? false);

        static Image IconImage(Icon icon, ref Icon source, ref Image image)
        {
            if (icon != source)
            {
                image?.Dispose();
                image = icon?.ToBitmap();
                source = icon;
            }
            return image;
        }

        /// <summary>The visibility and state of a window button.</summary>
        internal struct ButtonFlags
        {
            public readonly bool Visible, Enabled;

            internal ButtonFlags(FormButtonBase button)
            {
                Visible = button.IsVisible;
                Enabled = button.IsActive;
            }
        }
        #endregion

        #region frame
        /// <summary>Gets the width of the frame border: none when maximized or borderless.</summary>
        internal int GetBorderWidth()
        {
            if (WindowState == FormWindowState.Maximized || FormBorderStyle == FormBorderStyle.None)
                return 0;
            return LogicalToDeviceUnits(Sizable ? 4 : 1);
        }

        /// <summary>Lays out the frame: the padding that keeps the controls inside it, the buttons, icon and title.</summary>
        void UpdateFrame()
        {
            if (IsDisposed || _buttons == null)
                return; // (the base constructor lays out before the parts exist)
            int b = GetBorderWidth(), top = b;
            bool ownTitle = HasTitleBar && !RibbonShowsTitle;
            if (ownTitle)
                top += LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.FormTitleHeight]);
            if (ownTitle && MdiChildMaximized)
                top += LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.MdiFormTitleHeight]);
            Padding = new Padding(b, top, b, b);

            Rectangle r = new Rectangle(Point.Empty, Size);
            foreach (FormButtonBase button in _buttons)
                button.UpdateBounds(r);
            FormIcon.UpdateIconBounds(r);
            if (MdiChildMaximized)
            {
                foreach (MdiChildButton button in _mdiButtons)
                    button.UpdateBounds(r);
                _mdiIcon.UpdateIconBounds(r);
            }
            _title.Title = Text;
            _title.Layout(r);
            if (_ribbon != null)
                ((IRibbonFormHost)_ribbon).UpdateButtons(MinimizeBox, MaximizeBox, ControlBox, Sizable, WindowState == FormWindowState.Maximized, IsMdiContainer, IsMdiChild);
            Invalidate();
        }

        /// <summary>Draws the frame: the title background, icon, title text and buttons (when the ribbon does not show them) and the border.</summary>
        void IRibbonPainter.DrawAt(Graphics g, int x, int y) => DrawFrame(g, x, y);

        void DrawFrame(Graphics g, int x, int y)
        {
            var saved = g.Save();
            g.TranslateTransform(x, y);
            RibbonStyle style = RibbonStyle;
            if (HasTitleBar && !RibbonShowsTitle)
            {
                Rectangle title = new Rectangle(0, 0, Width, Padding.Top);
                IBrushProvider provider = style.BrushSet.CreateProvider(IsFormActive ? StyleBrush.FormBackground2 : StyleBrush.FormInactiveBackground2);
                Brush brush = provider.GetBrush(title);
                if (brush != null)
                {
                    g.FillRectangle(brush, title);
                    if (provider.DisposeBrushAfterUse)
                        brush.Dispose();
                }
                FormIcon.DrawIcon(g);
                _title.Draw(g);
                foreach (FormButtonBase button in _buttons)
                {
                    button.UpdateState();
                    button.Draw(g, 0, 0);
                }
                if (MdiChildMaximized)
                {
                    _mdiIcon.DrawIcon(g);
                    foreach (MdiChildButton button in _mdiButtons)
                    {
                        button.UpdateState();
                        button.Draw(g, 0, 0);
                    }
                }
            }
            if (GetBorderWidth() > 0)
                g.DrawRectangle(IsFormActive ? SystemPens.ActiveBorder : SystemPens.InactiveBorder, 0, 0, Width - 1, Height - 1);
            g.Restore(saved);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawFrame(e.Graphics, 0, 0);
        }
        #endregion

        #region mouse: buttons, move and resize
        FormButtonStyle ButtonAt(Point p)
        {
            if (!HasTitleBar || RibbonShowsTitle)
                return FormButtonStyle.None;
            for (int i = 0; i < _buttons.Length; i++)
                if (_buttons[i].IsVisible && _buttons[i].IsActive && _buttons[i].Bounds.Contains(p))
                    return s_buttonStyles[i];
            if (MdiChildMaximized)
                for (int i = 0; i < _mdiButtons.Length; i++)
                    if (_mdiButtons[i].IsVisible && _mdiButtons[i].IsActive && _mdiButtons[i].Bounds.Contains(p))
                        return s_mdiButtonStyles[i];
            return FormButtonStyle.None;
        }

        int EdgesAt(Point p)
        {
            int b = GetBorderWidth();
            if (!Sizable || b == 0)
                return 0;
            int edges = 0;
            if (p.X < b) edges |= EdgeLeft;
            if (p.X >= Width - b) edges |= EdgeRight;
            if (p.Y < b) edges |= EdgeTop;
            if (p.Y >= Height - b) edges |= EdgeBottom;
            return edges;
        }

        void SetButtons(FormButtonStyle hot, FormButtonStyle pressed)
        {
            if (hot != HotButton || pressed != PressedButton)
            {
                HotButton = hot;
                PressedButton = pressed;
                Invalidate(new Rectangle(0, 0, Width, Padding.Top));
            }
        }

        void PerformButton(FormButtonStyle button)
        {
            switch (button)
            {
                case FormButtonStyle.Minimize: WindowState = FormWindowState.Minimized; break;
                case FormButtonStyle.Maximize: ToggleMaximized(); break;
                case FormButtonStyle.Close: Close(); break;
                case FormButtonStyle.Help: OnHelpButtonClicked(new CancelEventArgs()); break;
                case FormButtonStyle.MinimizeChild: SetChildState(FormWindowState.Minimized); break;
                case FormButtonStyle.RestoreChild: SetChildState(FormWindowState.Normal); break;
                case FormButtonStyle.CloseChild: ActiveMdiChild?.Close(); break;
            }
        }

        void ToggleMaximized()
        {
            if (MaximizeBox)
                WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
        }

        void BeginDrag(int edges)
        {
            _dragEdges = edges;
            _dragOrigin = Cursor.Position;
            _dragBounds = Bounds;
        }

        void DragTo(Point screen)
        {
            int dx = screen.X - _dragOrigin.X, dy = screen.Y - _dragOrigin.Y;
            Rectangle r = _dragBounds;
            if (_dragEdges == 0)
            {
                if (WindowState == FormWindowState.Normal)
                    Location = new Point(r.X + dx, r.Y + dy);
                return;
            }
            Size min = new Size(Math.Max(MinimumSize.Width, SystemInformation.MinWindowTrackSize.Width), Math.Max(MinimumSize.Height, SystemInformation.MinWindowTrackSize.Height));
            if ((_dragEdges & EdgeLeft) != 0) { dx = Math.Min(dx, r.Width - min.Width); r.X += dx; r.Width -= dx; }
            if ((_dragEdges & EdgeRight) != 0) r.Width += dx;
            if ((_dragEdges & EdgeTop) != 0) { dy = Math.Min(dy, r.Height - min.Height); r.Y += dy; r.Height -= dy; }
            if ((_dragEdges & EdgeBottom) != 0) r.Height += dy;
            Bounds = r;
        }

        static Cursor CursorFor(int edges)
        {
            switch (edges)
            {
                case EdgeLeft | EdgeTop:
                case EdgeRight | EdgeBottom: return Cursors.SizeNWSE;
                case EdgeRight | EdgeTop:
                case EdgeLeft | EdgeBottom: return Cursors.SizeNESW;
                case EdgeLeft:
                case EdgeRight: return Cursors.SizeWE;
                case EdgeTop:
                case EdgeBottom: return Cursors.SizeNS;
                default: return Cursors.Default;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            FormButtonStyle button = ButtonAt(e.Location);
            if (button != FormButtonStyle.None)
            {
                SetButtons(button, button);
                return;
            }
            int edges = EdgesAt(e.Location);
            if (edges != 0 || (HasTitleBar && e.Y < Padding.Top))
                BeginDrag(edges);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragEdges >= 0)
            {
                DragTo(Cursor.Position);
                return;
            }
            SetButtons(ButtonAt(e.Location), PressedButton);
            Cursor = CursorFor(EdgesAt(e.Location));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragEdges = -1;
            FormButtonStyle pressed = PressedButton;
            FormButtonStyle hot = ButtonAt(e.Location);
            SetButtons(hot, FormButtonStyle.None);
            if (pressed != FormButtonStyle.None && pressed == hot)
                PerformButton(pressed);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_dragEdges < 0)
                SetButtons(FormButtonStyle.None, FormButtonStyle.None);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (HasTitleBar && e.Y < Padding.Top && EdgesAt(e.Location) == 0 && ButtonAt(e.Location) == FormButtonStyle.None)
                ToggleMaximized();
        }

        // the ribbon's caption area moves the form as the form's own title does
        void Ribbon_MouseDown(object sender, MouseEventArgs e)
        {
            _ribbonDrag = e.Button == MouseButtons.Left && ((IRibbonFormHost)_ribbon).CaptionBounds.Contains(Cursor.Position);
            if (_ribbonDrag)
                BeginDrag(0);
        }

        void Ribbon_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_ribbonDrag)
                return;
            Point p = Cursor.Position;
            Size drag = SystemInformation.DragSize;
            if (_dragEdges == 0 && (Math.Abs(p.X - _dragOrigin.X) >= drag.Width || Math.Abs(p.Y - _dragOrigin.Y) >= drag.Height || Location != _dragBounds.Location))
                DragTo(p);
        }

        void Ribbon_MouseUp(object sender, MouseEventArgs e)
        {
            _ribbonDrag = false;
            _dragEdges = -1;
        }

        void Ribbon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && ((IRibbonFormHost)_ribbon).CaptionBounds.Contains(Cursor.Position))
                ToggleMaximized();
        }

        void Ribbon_VisibleChanged(object sender, EventArgs e)
        {
            if (_needRedoLayout)
                UpdateFrame();
        }

        void StatusBar_VisibleChanged(object sender, EventArgs e)
        {
            if (_updatingMcbVisibility)
                Invalidate();
        }
        #endregion

        #region form events
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is C1Ribbon ribbon && _ribbon == null)
            {
                _ribbon = ribbon;
                ((IRibbonFormHost)ribbon).Attach(this, Visible, WindowState, FormBorderStyle, FormIconImage, CaptionText, MinimizeBox, MaximizeBox, ControlBox,
                    Sizable, WindowState == FormWindowState.Maximized, IsMdiContainer, IsMdiChild);
                ribbon.MouseDown += Ribbon_MouseDown;
                ribbon.MouseMove += Ribbon_MouseMove;
                ribbon.MouseUp += Ribbon_MouseUp;
                ribbon.MouseDoubleClick += Ribbon_MouseDoubleClick;
                ribbon.VisibleChanged += Ribbon_VisibleChanged;
                UpdateFrame();
            }
            else if (e.Control is C1StatusBar statusBar)
            {
                ((IPopupLayer)statusBar).AttachRenderer(this);
                statusBar.VisibleChanged += StatusBar_VisibleChanged;
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (e.Control == _ribbon && _ribbon != null)
            {
                _ribbon.MouseDown -= Ribbon_MouseDown;
                _ribbon.MouseMove -= Ribbon_MouseMove;
                _ribbon.MouseUp -= Ribbon_MouseUp;
                _ribbon.MouseDoubleClick -= Ribbon_MouseDoubleClick;
                _ribbon.VisibleChanged -= Ribbon_VisibleChanged;
                ((IRibbonFormHost)_ribbon).Detach();
                _ribbon = null;
                UpdateFrame();
            }
            else if (e.Control is C1StatusBar statusBar)
            {
                ((IPopupLayer)statusBar).DetachRenderer();
                statusBar.VisibleChanged -= StatusBar_VisibleChanged;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateMaximizedBounds();
            UpdateFrame();
        }

        void UpdateMaximizedBounds()
        {
            // without a system frame, a maximized window would cover the task bar
            Screen s = Screen.FromRectangle(Bounds);
            MaximizedBounds = new Rectangle(s.WorkingArea.X - s.Bounds.X, s.WorkingArea.Y - s.Bounds.Y, s.WorkingArea.Width, s.WorkingArea.Height);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (WindowState == FormWindowState.Normal)
                UpdateMaximizedBounds();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_ribbon != null)
                ((IRibbonFormHost)_ribbon).ApplyWindowState(WindowState, FormBorderStyle, Visible);
            UpdateFrame();
        }

        protected override void OnStyleChanged(EventArgs e)
        {
            base.OnStyleChanged(e);
            UpdateFrame(); // the border style or the window buttons changed
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_ribbon != null)
                ((IRibbonFormHost)_ribbon).SetWindowText(CaptionText);
            UpdateFrame();
        }

        protected override void OnActivated(EventArgs e)
        {
            _active = true;
            base.OnActivated(e);
            Redraw();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            _active = false;
            base.OnDeactivate(e);
            Redraw();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Redraw();
        }

        protected override void OnMdiChildActivate(EventArgs e)
        {
            base.OnMdiChildActivate(e);
            if (_mdiChild != null)
            {
                _mdiChild.SizeChanged -= MdiChild_SizeChanged;
                _mdiChild.FormClosed -= MdiChild_FormClosed;
            }
            _mdiChild = ActiveMdiChild;
            if (_mdiChild != null)
            {
                _mdiChild.SizeChanged += MdiChild_SizeChanged; // maximized or restored later
                _mdiChild.FormClosed += MdiChild_FormClosed;
            }
            MdiChild_SizeChanged(this, e);
        }

        Form _mdiChild;

        // (Mono raises no MdiChildActivate when the last child closes)
        void MdiChild_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (sender == _mdiChild && _ribbon != null)
                ((IRibbonFormHost)_ribbon).RefreshState();
        }

        // the ribbon shows the buttons of the active child while it is maximized
        void MdiChild_SizeChanged(object sender, EventArgs e)
        {
            if (_ribbon != null)
            {
                Form child = ActiveMdiChild;
                if (child != null && child.WindowState == FormWindowState.Maximized)
                    ((IRibbonFormHost)_ribbon).SetForm(child);
                else
                    ((IRibbonFormHost)_ribbon).RefreshState();
            }
            UpdateFrame();
        }

        void Redraw()
        {
            Invalidate();
            if (_ribbon != null)
                ((IRibbonFormHost)_ribbon).Redraw();
        }

        /// <summary>Another window came up over the form while one of its drop-downs was open: the form draws itself inactive again.</summary>
        internal void OwnerFormHasJustBeenUpOnIt()
        {
            _keepActive = false;
            _active = ActiveForm == this;
            Redraw();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (FormButtonBase button in _buttons)
                    button.Dispose();
                foreach (MdiChildButton button in _mdiButtons)
                    button.Dispose();
                _iconImage?.Dispose();
                _mdiIconImage?.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IRibbonPainter: what the ribbon, its window buttons and drop-downs ask of the form
        /// <summary>Lays out and draws the frame again.</summary>
        void IRibbonPainter.DrawBackground() => UpdateFrame();

        /// <summary>Draws the frame again.</summary>
        void IRibbonPainter.DrawBorder() => Invalidate();

        /// <summary>Takes the title text again.</summary>
        void IRibbonPainter.DrawText()
        {
            _title.Title = Text;
            Invalidate(_title.Bounds);
        }

        /// <summary>The ribbon passes on a close request: the form closes.</summary>
        void IRibbonPainter.DrawIcon() => Close();

        /// <summary>The ribbon was shown or hidden: the form lays out its title again.</summary>
        void IRibbonPainter.DrawSeparator() => UpdateFrame();

        /// <summary>Minimizes the active MDI child.</summary>
        void IRibbonPainter.DrawArrow() => SetChildState(FormWindowState.Minimized);

        /// <summary>Restores the active MDI child.</summary>
        void IRibbonPainter.DrawCheckMark() => SetChildState(FormWindowState.Normal);

        void SetChildState(FormWindowState state)
        {
            if (ActiveMdiChild != null)
                ActiveMdiChild.WindowState = state;
        }

        /// <summary>Closes the active MDI child.</summary>
        void IRibbonPainter.DrawHighlight() => ActiveMdiChild?.Close();

        /// <summary>A drop-down of the form opens (true): the form keeps its active look while the drop-down has the focus.</summary>
        void IRibbonPainter.SetPressed(bool pressed)
        {
            _keepActive = pressed;
            Redraw();
        }

        /// <summary>Gets whether a frame button is under the mouse.</summary>
        bool IRibbonPainter.IsHot => HotButton != FormButtonStyle.None;

        /// <summary>Draws the frame again.</summary>
        void IRibbonPainter.Invalidate() => Invalidate();

        /// <summary>Gets whether the form manages the ribbon's caption (it has a title bar the ribbon draws).</summary>
        bool IRibbonPainter.IsPressed => HasTitleBar && !DesignMode;

        /// <summary>Gets whether the form icon is shown.</summary>
        bool IRibbonPainter.IsDisabled => ShowIcon && Icon != null;

        /// <summary>Gets whether the form is maximized.</summary>
        bool IRibbonPainter.IsToggled => WindowState == FormWindowState.Maximized;

        /// <summary>Gets the window state.</summary>
        int IRibbonPainter.Stage => (int)WindowState;

        /// <summary>Gets whether the form lays out right to left.</summary>
        bool IRibbonPainter.Rtl => RightToLeftLayout;

        /// <summary>The ribbon hid itself (the form is smaller than its minimum size): the form draws its own title.</summary>
        void IRibbonPainter.ResetState() => UpdateFrame();

        /// <summary>The ribbon shows again: the form leaves the title to it.</summary>
        void IRibbonPainter.Commit() => UpdateFrame();
        #endregion
    }
}
