using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Win.Themes;

namespace C1.Framework
{
    /// <summary>
    /// Alignment of a drop-down form relative to its owner control.
    /// </summary>
    public enum DropDownAlignment
    {
        /// <summary>The left edges of the drop-down and the owner are aligned.</summary>
        Left,
        /// <summary>The right edges of the drop-down and the owner are aligned.</summary>
        Right
    }

    /// <summary>
    /// A drop-down form as its owner sees it.
    /// </summary>
    public interface IDropDownForm : IDisposable
    {
        void OpenForm();
        void CloseForm();
        void Close();
        void ApplyStyle(BaseStyle style, int dpi);
        bool Visible { get; }
        bool Focusable { get; }
        bool IsDisposed { get; }
    }

    /// <summary>
    /// The control that opens a drop-down form.
    /// </summary>
    public interface IDropDownOwner
    {
        Control HostControl { get; }
        bool IsRightToLeft { get; }
        bool IsClosing { get; set; }
        IDropDownForm DropDownForm { get; }
        bool StickDropDownToSideBorder { get; }
        void CloseForm();
        Control GetFocusableControl();
        void HandleDropDownClosed();
        void HandleDropDownOpened();
        void OnPostChanges(Element a);
    }

    /// <summary>
    /// A drop-down owner that is an element of another drop-down (an item with a sub-menu).
    /// </summary>
    public interface IDropDownOwnerExtended
    {
        Element ContentElement { get; }
    }

    /// <summary>
    /// A drop-down form that is closed together with the drop-down forms it was opened from.
    /// </summary>
    public interface DropDownFormBase2
    {
    }

    /// <summary>
    /// The pop-up form shown under a <see cref="IDropDownOwner"/>: it hosts a control, posts or cancels the change
    /// when it closes (Enter, Escape, a clicked item, a click outside), and keeps a chain of nested drop-downs.
    /// </summary>
    public class DropDownFormBase : Form, IDropDownForm
    {
        /// <summary>Scales a value in 96-dpi units to the DPI of the form (the system DPI where WinForms has no per-monitor DPI, as in Mono).</summary>
        public new int LogicalToDeviceUnits(int value) => Element.ScaleToDeviceDPI(this, value);

        private readonly IDropDownOwner _owner;
        private Control _control;
        private Element _clicked;
        private Corners _corners;
        private bool _plainBorders;

        public DropDownFormBase(IDropDownOwner owner)
        {
            _owner = owner;
            // The form is borderless and stays out of the taskbar. RefreshBounds places it, and
            // KeyPreview lets OnKeyDown see Enter and Escape before the hosted control does.
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            KeyPreview = true;
            BorderColor = SystemColors.ControlDark;
        }

        public IDropDownOwner DropDownOwner => _owner;

        /// <summary>Gets or sets the control shown in the drop-down.</summary>
        public Control Control
        {
            get { return _control; }
            set
            {
                if (_control == value)
                    return;
                if (_control != null)
                    Controls.Remove(_control);
                _control = value;
                if (_control != null)
                {
                    ClientSize = _control.Size + Padding.Size; // the docked control keeps its own size
                    _control.Dock = DockStyle.Fill;
                    Controls.Add(_control);
                }
            }
        }

        /// <summary>Gets or sets whether the form takes the focus when it opens.</summary>
        public bool Focusable { get; set; }
        /// <summary>Gets or sets the rounded corners of the form.</summary>
        public Corners Corners
        {
            get { return _corners; }
            // The window's region is reshaped at once.
            set { _corners = value; UpdateRegion(); }
        }

        /// <summary>Gets or sets whether the form draws a one-pixel border of <see cref="BorderColor"/> around its control.</summary>
        public bool PlainBorders
        {
            get { return _plainBorders; }
            // The one-pixel padding leaves room for the border OnPaint draws.
            set { _plainBorders = value; Padding = new Padding(value ? 1 : 0); Invalidate(); }
        }

        public Color BorderColor { get; set; }
        /// <summary>Closing the form always posts the change (as a click does), except by Escape.</summary>
        public bool AlwaysPostChanges { get; set; }
        /// <summary>Enter is left to the derived form.</summary>
        public bool NoPostOnEnter { get; set; }
        /// <summary>Escape is left to the derived form.</summary>
        public bool NoCancelOnEscape { get; set; }

        /// <summary>
        /// A form that does not take the focus is shown without taking activation from the owner.
        /// </summary>
        protected override bool ShowWithoutActivation => !Focusable;

        public virtual void ApplyStyle(BaseStyle style, int dpi)
        {
        }

        #region ** open/close
        public void OpenForm()
        {
            // Opening a visible or disposed form does nothing.
            if (Visible || IsDisposed)
                return;
            // The clicked item is reset so a close posts only an item clicked since this opening.
            _clicked = null;
            Control host = _owner.HostControl;
            Form parent = host?.FindForm();
            // Owning the form keeps it above the host's form and lists it in that form's
            // OwnedForms, which CloseDropDown walks to close nested drop-downs. A form cannot own
            // itself.
            if (parent != null && parent != this && Owner != parent)
                Owner = parent;
            _ = _control?.Handle; // the control takes its own size first (a ListBox its integral height), which the form then takes
            RefreshBounds();
            if (Focusable)
            {
                // Focus goes to the owner's focusable control, or else to the hosted control.
                Show();
                Activate();
                (_owner.GetFocusableControl() ?? _control)?.Focus();
            }
            else
            {
                // Mono shows a form activated (it has no ShowWithoutActivation): the owner, losing the focus meanwhile,
                // must not close the drop-down, and takes the focus back
                bool closing = _owner.IsClosing;
                // Focus is given back only if it was inside the host before showing.
                Control focused = host != null && host.ContainsFocus ? parent?.ActiveControl : null;
                _owner.IsClosing = true;
                try
                {
                    Show();
                }
                finally
                {
                    // The earlier value is restored, not false, so opening during a close keeps
                    // the closing flag. The finally block restores it even if Show throws.
                    _owner.IsClosing = closing;
                }
                if (focused != null && !focused.Focused)
                    focused.Focus();
            }
            OnOwnerDropDownOpened();
            CheckHover();
        }

        /// <summary>Closes the form without posting the change.</summary>
        public void CloseForm()
        {
            CloseDropDown(false);
        }

        /// <summary>Closes the form, posting the change to the owner first when <paramref name="post"/> is true.</summary>
        public void CloseDropDown(bool post)
        {
            // IsClosing guards against re-entry: a close that hides or deactivates forms and so
            // comes back here returns at once.
            if (!Visible || _owner.IsClosing)
                return;
            _owner.IsClosing = true;
            try
            {
                // Nested drop-downs close first, without posting, before this form posts.
                foreach (Form f in OwnedForms)
                    if (f is DropDownFormBase child)
                        child.CloseDropDown(false);
                // The owner gets the clicked item, which is null if none was clicked. This happens
                // while the form is still visible and before HandleDropDownClosed.
                if (post)
                    _owner.OnPostChanges(_clicked);
                Hide();
                OnOwnerDropDownClosed();
            }
            finally
            {
                _owner.IsClosing = false;
            }
        }

        /// <summary>Closes this form and the drop-down forms it was opened from.</summary>
        public void CloseAllForms()
        {
            DropDownFormBase top = this;
            // Only forms marked DropDownFormBase2 pass the close up to their parent. The top form
            // then closes the whole chain through its owned forms.
            while (top is DropDownFormBase2 && top.GetParentForm() is DropDownFormBase parent)
                top = parent;
            top.CloseDropDown(false);
        }

        /// <summary>The drop-down form that holds this form's owner, if the owner is an item of another drop-down.</summary>
        public DropDownFormBase GetParentForm()
        {
            // The result is null when the host has no form or its form is not a drop-down.
            return _owner.HostControl?.FindForm() as DropDownFormBase;
        }

        /// <summary>Called when an item of the drop-down is clicked.</summary>
        protected void ItemClicked(Element e, bool post, bool keepOpen)
        {
            _clicked = e;
            // When kept open, the form posts a click without closing, and the clicked item is
            // still what a later post reports.
            if (keepOpen)
            {
                if (post)
                    _owner.OnPostChanges(e);
            }
            else
                CloseDropDown(post);
        }

        protected virtual void OnOwnerDropDownOpened()
        {
            _owner.HandleDropDownOpened();
        }

        protected virtual void OnOwnerDropDownClosed()
        {
            _owner.HandleDropDownClosed();
            // Focus returns to the host only when the drop-down took it.
            if (Focusable && _owner.HostControl != null && _owner.HostControl.CanFocus)
                _owner.HostControl.Focus();
        }

        protected virtual void CheckHover()
        {
        }
        #endregion

        #region ** bounds
        /// <summary>Sizes and places the form beside its owner.</summary>
        protected virtual void RefreshBounds()
        {
            SuspendLayout(); // a derived form may size its docked control first: the form takes those bounds
            Size size = GetContentSize();
            int x = 0, y = 0, width = size.Width, height = size.Height;
            Rectangle ownerBounds = GetOwnerBounds();
            // A derived form that places itself skips the alignment.
            if (!PrepareDropDownLocation(ref x, ref y, ref width, ref height, ownerBounds))
                ApplyDropDownAlign(ref x, ref y, ref width, ref height, ownerBounds);
            SetBounds(x, y, width, height);
            ResumeLayout();
        }

        protected virtual Size GetContentSize()
        {
            // Without a control the form keeps its current size.
            return _control != null ? _control.Size + Padding.Size : Size;
        }

        /// <summary>The screen bounds of the owner.</summary>
        protected virtual Rectangle GetOwnerBounds()
        {
            Control c = _owner.HostControl;
            // HostControl must be set here.
            return c.RectangleToScreen(c.ClientRectangle);
        }

        /// <summary>Lets a derived form place itself; returns false to place it under the owner.</summary>
        protected virtual bool PrepareDropDownLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
        {
            return false;
        }

        /// <summary>Places the form under the owner (above it if there is no room below), aligned with its near edge.</summary>
        protected void ApplyDropDownAlign(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
        {
            // The working area leaves out the taskbar.
            Rectangle screen = Screen.FromRectangle(ownerBounds).WorkingArea;
            x = _owner.IsRightToLeft ? ownerBounds.Right - width : ownerBounds.Left;
            y = ownerBounds.Bottom;
            // The form moves above only when it fits there; otherwise it stays below. Example: for
            // an owner from 980 to 1000, a form 200 high and a working area ending at 1040, 1200
            // overflows but 780 fits, so y = 780.
            if (y + height > screen.Bottom && ownerBounds.Top - height >= screen.Top)
                y = ownerBounds.Top - height;
            // The left edge is checked last, so a form wider than the screen shows its left side.
            if (x + width > screen.Right)
                x = screen.Right - width;
            if (x < screen.Left)
                x = screen.Left;
        }
        #endregion

        #region ** shape
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateRegion();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!_plainBorders)
                return;
            // Width - 1 and Height - 1 keep the pen's right and bottom pixels inside the window.
            using (var pen = new Pen(BorderColor))
            using (GraphicsPath path = RoundedPath(new Rectangle(0, 0, Width - 1, Height - 1), _corners))
                e.Graphics.DrawPath(pen, path);
        }

        private void UpdateRegion()
        {
            // No corners gives the plain rectangular window.
            if (_corners.IsEmpty)
                Region = null;
            else
                using (GraphicsPath path = RoundedPath(new Rectangle(0, 0, Width, Height), _corners))
                    Region = new Region(path);
        }

        private static GraphicsPath RoundedPath(Rectangle r, Corners c)
        {
            var path = new GraphicsPath();
            AddCorner(path, r.X, r.Y, c.LeftTop, 180);
            AddCorner(path, r.Right - 2 * c.RightTop, r.Y, c.RightTop, 270);
            AddCorner(path, r.Right - 2 * c.RightBottom, r.Bottom - 2 * c.RightBottom, c.RightBottom, 0);
            AddCorner(path, r.X, r.Bottom - 2 * c.LeftBottom, c.LeftBottom, 90);
            path.CloseFigure();
            return path;
        }

        // a quarter circle of the radius at (x, y), or the corner point itself when the radius is 0
        private static void AddCorner(GraphicsPath path, int x, int y, int radius, float startAngle)
        {
            if (radius > 0)
                path.AddArc(x, y, 2 * radius, 2 * radius, startAngle, 90);
            else
                path.AddLine(x, y, x, y);
        }
        #endregion

        #region ** keys and activation
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                // Escape cancels and Enter posts unless the flags leave them to the derived form.
                // Handled tells ProcessDialogKey the key was used.
                if (e.KeyCode == Keys.Escape && !NoCancelOnEscape)
                {
                    CloseDropDown(false);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Enter && !NoPostOnEnter)
                {
                    CloseDropDown(true);
                    e.Handled = true;
                }
            }
            // The base runs even for handled keys, so KeyDown handlers still see them with Handled
            // set.
            base.OnKeyDown(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // the drop-down's keys (Enter, Escape, the arrows) are its own before they are dialog keys
            var e = new KeyEventArgs(keyData);
            // KeyCode drops the modifiers of keyData, so Shift+Escape closes just as Escape does.
            OnKeyDown(e);
            return e.Handled || base.ProcessDialogKey(keyData);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            // a click outside closes the drop-down; a nested drop-down taking the focus does not
            // (checked once the activation has settled)
            if (IsHandleCreated)
                BeginInvoke(CloseUnlessNestedIsActive);
        }

        private void CloseUnlessNestedIsActive()
        {
            // The form may have been closed meanwhile.
            if (!Visible)
                return;
            // This walks from the active form up through its drop-down parents. Finding this form
            // means the active form is this one or nested under it, so it stays open.
            for (Form f = ActiveForm; f is DropDownFormBase d; f = d.GetParentForm())
                if (f == this)
                    return;
            // The change is posted only when AlwaysPostChanges is set.
            CloseDropDown(AlwaysPostChanges);
        }
        #endregion
    }
}
