using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// An element that is clicked: released over it after a left press, or Space/Enter while it has the focus, or
    /// <see cref="PerformClick"/>. Its content is its children.
    /// </summary>
    public class ButtonElementBase : Element
    {
        /// <summary>Creates a button element.</summary>
        public ButtonElementBase()
        {
            HitTestable = true;
        }

        /// <summary>Occurs when the button is clicked.</summary>
        public event EventHandler Click;

        /// <summary>Gets or sets the text of the button (its accessible name).</summary>
        public string Text { get; set; }

        /// <summary>Gets the caption UI Automation names the button by.</summary>
        public virtual string Caption => Text;

        /// <summary>Gets or sets the tooltip text.</summary>
        public virtual string ToolTipText { get; set; }

        /// <summary>Gets or sets the name of the part of a control the button is (for UI Automation).</summary>
        public string PanelName { get; set; }

        /// <summary>Gets or sets the kind of the button (for UI Automation).</summary>
        public string ElementType { get; set; }

        /// <summary>Clicks the button when it is enabled.</summary>
        public void PerformClick()
        {
            if (IsEnabled)
                OnClick();
        }

        /// <summary>Raises <see cref="Click"/>.</summary>
        protected virtual void OnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && IsPressed && IsHot && IsEnabled)
                OnClick();
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter))
            {
                PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>A button whose style aligns its content places its children at their own size (an arrow icon stays an arrow).</summary>
        protected override void LayoutChildren(Graphics g)
        {
            Style s = RenderStyle;
            if (s.HorizontalAlignment != Alignment.Near || s.VerticalAlignment != Alignment.Near)
                AlignChildren(g);
            else
                base.LayoutChildren(g);
        }

        /// <summary>Places each visible child at its own size in the content area, following the render style's alignments.</summary>
        protected void AlignChildren(Graphics g)
        {
            if (!HasChildren)
                return;
            Style s = RenderStyle;
            foreach (Element c in Children)
                if (c.Visible)
                {
                    c.Layout(g);
                    c.SetBounds(g, BasePanel.Align(ContentBounds, c.Size, s.HorizontalAlignment, s.VerticalAlignment));
                }
        }
    }

    /// <summary>
    /// A button element (see <see cref="ButtonElementBase"/>).
    /// </summary>
    public class ButtonElement : ButtonElementBase
    {
    }
}
