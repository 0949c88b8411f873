using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    public partial class Element
    {
        /// <summary>Gets the name UI Automation gives the element (none by default).</summary>
        public virtual string UiaName => null;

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
        public static Size Measure(Style style, Graphics g, string text) => Measure(style, g, text, -1);
    }
}
