using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    public partial class Element
    {
        /// <summary>Called by the host when the element was clicked: pressed and released with the left button over it.</summary>
        public virtual void OnClick(EventArgs e) { }

        /// <summary>Called by the host when the element that had the mouse capture loses it (button released, host disabled).</summary>
        public virtual void OnMouseLostCapture(MouseEventArgs e) { }

        /// <summary>Called by the host when the mouse comes over the element: makes it hot.</summary>
        public virtual void OnMouseEnterHover(EventArgs e)
        {
            IsHot = true;
        }

        /// <summary>Called by the host when the mouse leaves the element, after it stopped being hot.</summary>
        public virtual void OnMouseLeaveHover(EventArgs e) { }

        /// <summary>Called on the whole tree when <see cref="RightToLeft"/> is set on its root.</summary>
        protected virtual void OnRightToLeftChanged() { }

        /// <summary>Sets the parent without changing any list of children (as a list does before it lets an element go).</summary>
        public void SetParent(Element parent) => Parent = parent;

        /// <summary>Gets the bounds (margins and border included) relative to another element (or the host when null).</summary>
        public Rectangle GetBounds(Element relativeTo) => GetBounds(relativeTo, true, true);

        /// <summary>Measures a text on one line with the font and options of a style.</summary>
        public Size Measure(Style style, Graphics g, string text) => Measure(style, g, text, -1);

        /// <summary>Creates an element with a style.</summary>
        public Element(Style style)
        {
            Style = style;
        }

        /// <summary>Sets the width without ending the automatic sizing (the next layout may change it).</summary>
        public void SetWidth(int width) => Bounds = new Rectangle(Bounds.X, Bounds.Y, width, Bounds.Height);

        /// <summary>Sets the height without ending the automatic sizing.</summary>
        public void SetHeight(int height) => Bounds = new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, height);

        /// <summary>Raises <see cref="GotFocus"/> (without repainting, as <see cref="OnGotFocus"/> does).</summary>
        protected void RaiseGotFocus(EventArgs e) => GotFocus?.Invoke(this, e);

        /// <summary>Raises <see cref="LostFocus"/>.</summary>
        protected void RaiseLostFocus(EventArgs e) => LostFocus?.Invoke(this, e);

        /// <summary>Gets the point of the element's content shown at its top-left corner (none unless it scrolls).</summary>
        public virtual Point GetScrollOrigin() => Point.Empty;

        /// <summary>Gets whether the element can take the focus now: it is focusable and shown.</summary>
        public bool IsFocusable => Focusable && IsVisible;

        /// <summary>Sets the size without ending the automatic sizing.</summary>
        public void SetSize(int width, int height) => SetSize(new Size(width, height));

        /// <summary>
        /// Sizes the element to a content size, its style's margins, border and padding added: in the directions
        /// it sizes automatically, or in both when <paramref name="always"/> is set.
        /// </summary>
        protected void SizeToContent(Graphics g, bool always, Size contentSize)
        {
            Size s = Style == null ? contentSize : Style.Inflate(new Rectangle(Point.Empty, contentSize)).Size;
            SetSizeToContent(s.Width, s.Height, always);
        }

        /// <summary>
        /// Sets the outer size the content needs: in the directions the element sizes automatically, or in both
        /// when <paramref name="always"/> is set.
        /// </summary>
        protected void SetSizeToContent(int width, int height, bool always)
        {
            SetSize(always || AutoWidth ? width : Width, always || AutoHeight ? height : Height);
        }

        /// <summary>Sizes the element to the content area of its parent.</summary>
        protected void SizeToParent()
        {
            if (Parent != null)
                SetSize(Parent.ContentBounds.Size);
        }

        /// <summary>Gets the DPI of the host's monitor (the system DPI when the element has no host).</summary>
        public int GetDeviceDPI()
        {
            Control host = HostControl;
            return host == null ? C1.Win.Util.DpiHelper.SystemDpi : GetDpi(host);
        }

        /// <summary>Gets whether the window of a handle, or one of its child windows, has the focus.</summary>
        public static bool ThreadHasFocus(IntPtr handle)
        {
            Control c = Control.FromChildHandle(handle);
            return c != null && c.ContainsFocus;
        }
    }
}
