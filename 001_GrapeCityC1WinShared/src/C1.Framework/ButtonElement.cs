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
        public virtual string ToolTipText { get => _toolTipText; set => _toolTipText = value; }

        /// <summary>The tooltip text.</summary>
        protected string _toolTipText;

        /// <summary>Gets the button's caption as its UI Automation name.</summary>
        public override string UiaName => Caption;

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
        private Orientation? _orientation;
        private ImageElement _image;

        /// <summary>Creates a button element.</summary>
        public ButtonElement() { }

        /// <summary>Creates a button with a style and content: a string becomes a text element, an image an image element, an element stays itself.</summary>
        public ButtonElement(Style style, object[] content)
        {
            if (style != null)
                Style = style;
            if (content != null)
                foreach (object o in content)
                    if (o is Image img)
                        Image = img;
                    else if (o != null)
                        Children.Add(o as Element ?? new TextElement(o.ToString()));
        }

        /// <summary>
        /// Gets or sets whether the children are stacked in a row or in a column (at their own sizes, the stack placed by
        /// the alignments of the render style). Until it is set, each child fills the content area.
        /// </summary>
        public Orientation Orientation
        {
            get => _orientation ?? Orientation.Horizontal;
            set { _orientation = value; SetDirty(true, true); }
        }

        /// <summary>Gets or sets the image the button shows before its other children.</summary>
        public Image Image
        {
            get => _image?.Image;
            set
            {
                if (_image == null && value != null)
                    Children.Insert(0, _image = new ImageElement());
                if (_image != null)
                    _image.Image = value;
            }
        }

        protected override Size MeasureContent(Graphics g)
        {
            if (_orientation == null)
                return base.MeasureContent(g);
            bool h = _orientation == Orientation.Horizontal;
            Size s = Size.Empty;
            int n = 0;
            foreach (Element c in Children)
                if (c.Visible)
                {
                    c.Layout(g);
                    s = h ? new Size(s.Width + c.Width, Math.Max(s.Height, c.Height)) : new Size(Math.Max(s.Width, c.Width), s.Height + c.Height);
                    n++;
                }
            int gap = n > 1 ? (n - 1) * StackPanel.Spacing(Style, h) : 0;
            return h ? new Size(s.Width + gap, s.Height) : new Size(s.Width, s.Height + gap);
        }

        protected override void LayoutChildren(Graphics g)
        {
            if (_orientation == null)
            {
                base.LayoutChildren(g);
                return;
            }
            bool h = _orientation == Orientation.Horizontal;
            Style rs = RenderStyle;
            Rectangle block = BasePanel.Align(ContentBounds, MeasureContent(g), rs.HorizontalAlignment, rs.VerticalAlignment);
            int pos = h ? block.X : block.Y;
            foreach (Element c in Children)
                if (c.Visible)
                {
                    c.SetBounds(g, h ? new Rectangle(pos, block.Y, c.Width, block.Height) : new Rectangle(block.X, pos, block.Width, c.Height));
                    pos += (h ? c.Width : c.Height) + StackPanel.Spacing(Style, h);
                }
        }
    }
}
