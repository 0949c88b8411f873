using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// A control that hosts a tree of <see cref="C1.Framework.Element"/>s: it lays the tree out over its client area,
    /// paints it, and routes the mouse (hot, pressed, capture), the focus and the keyboard to its elements.
    /// </summary>
    [ToolboxItem(false)]
    public class XViewLight : Control
    {
        private Element _element;
        private Element _hot;

        /// <summary>Creates the host.</summary>
        public XViewLight()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>Gets the DPI of the control's monitor; the system DPI where WinForms has no per-monitor DPI (Mono).</summary>
        [Browsable(false)]
        public new int DeviceDpi => Element.GetDpi(this);

        /// <summary>Gets or sets the root element.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Element Element
        {
            get => _element;
            set
            {
                if (_element != null)
                    _element._host = null;
                _element = value;
                _hot = CapturedElement = FocusedElement = null;
                if (value != null)
                {
                    value._host = this;
                    value.SetDirty();
                }
                Invalidate();
            }
        }

        /// <summary>Gets the element that has the mouse captured (pressed on it), or null.</summary>
        [Browsable(false)]
        public Element CapturedElement { get; protected set; }

        /// <summary>Gets the element that has the focus, or null.</summary>
        [Browsable(false)]
        public Element FocusedElement { get; private set; }

        /// <summary>Gets the element under the mouse, or null.</summary>
        [Browsable(false)]
        public Element HoveredElement => _hot;

        /// <summary>Gets or sets whether the view moves the focus between its focusable elements with the Tab and arrow keys.</summary>
        [Browsable(false), DefaultValue(false)]
        public bool HandleElementFocus { get; set; }

        /// <summary>Gets the element at a point of the client area, or null.</summary>
        public Element HitTest(Point pt)
        {
            EnsureLayout();
            return _element?.HitTest(pt);
        }

        /// <summary>Gives the focus to an element of the tree; returns whether it took it.</summary>
        public bool Focus(Element element)
        {
            if (element != null && (!element.Focusable || !element.IsEnabled || element.Root != _element))
                return false;
            if (FocusedElement != element)
            {
                Element old = FocusedElement;
                FocusedElement = element;
                old?.OnLostFocus(EventArgs.Empty);
                element?.OnGotFocus(EventArgs.Empty);
            }
            return true;
        }

        /// <summary>Gets the bounds the root element is laid out at: the client area.</summary>
        protected virtual Rectangle GetElementBounds() => ClientRectangle;

        // Lays the tree out over the client area when it needs it.
        internal void EnsureLayout(Graphics g = null)
        {
            Rectangle bounds = GetElementBounds();
            if (_element == null || (!_element.IsDirty && _element.Bounds == bounds) || IsDisposed)
                return; // (a button that closed the form disposed the view in its mouse handler)
            if (g != null)
            {
                _element.SetBounds(g, bounds);
                _element.Layout(g); // the root's own layout steps too (a combo's list marks its current item once shown)
            }
            else
                using (g = IsHandleCreated ? CreateGraphics() : Graphics.FromHwnd(IntPtr.Zero))
                    EnsureLayout(g);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_element == null)
                return;
            EnsureLayout(e.Graphics);
            _element.Render(e.Graphics, e.ClipRectangle);
        }

        internal void SetHot(Element element)
        {
            if (_hot == element)
                return;
            Element old = _hot;
            _hot = element;
            if (old != null)
            {
                old.IsHot = false;
                old.OnMouseLeaveHover(EventArgs.Empty);
                old.OnMouseLeave(EventArgs.Empty);
            }
            if (element != null)
            {
                element.OnMouseEnterHover(EventArgs.Empty);
                element.OnMouseEnter(EventArgs.Empty);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Element hit = HitTest(e.Location);
            if (CapturedElement != null)
            {
                SetHot(hit == CapturedElement ? hit : null);
                CapturedElement.OnMouseMove(e);
            }
            else
            {
                SetHot(hit != null && hit.IsEnabled ? hit : null);
                _hot?.OnMouseMove(e);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            SetHot(null);
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Element hit = HitTest(e.Location);
            if (hit != null && hit.IsEnabled)
            {
                // a click focuses a selectable view only (not the ribbon); a drop-down that does not take the focus
                // leaves it with its owner (Mono would move it on a click)
                if (CanSelect && !Focused && !(FindForm() is DropDownFormBase d && !d.Focusable))
                    Focus();
                Focus(hit.Focusable ? hit : FocusedElement);
                SetHot(hit);
                if (e.Button == MouseButtons.Left)
                {
                    CapturedElement = hit;
                    hit.IsPressed = true;
                }
                hit.OnMouseDown(e);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Element captured = CapturedElement, target = captured ?? HitTest(e.Location);
            if (e.Button == MouseButtons.Left)
                CapturedElement = null;
            target?.OnMouseUp(e);
            if (target != null && e.Button == MouseButtons.Left)
            {
                bool click = captured != null && target.IsPressed && HitTest(e.Location) == target;
                target.IsPressed = false;
                captured?.OnMouseLostCapture(e);
                if (click)
                    target.OnClick(e);
            }
            base.OnMouseUp(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            _hot?.OnDoubleClick(e);
            base.OnDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            for (Element el = _hot ?? FocusedElement; el != null; el = el.Parent)
                if (el.OnMouseWheel(e))
                    break;
            base.OnMouseWheel(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            FocusedElement?.OnKeyDown(e);
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            FocusedElement?.OnKeyUp(e);
            base.OnKeyUp(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            FocusedElement?.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            FocusedElement?.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            SetHot(null);
            if (_element != null && !Enabled && CapturedElement != null)
            {
                Element captured = CapturedElement;
                captured.IsPressed = false;
                CapturedElement = null;
                captured.OnMouseLostCapture(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
            }
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            _element?.SetDirty();
            base.OnFontChanged(e);
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            Invalidate();
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            _element?.RescaleTree(deviceDpiOld, deviceDpiNew);
        }
    }
}
