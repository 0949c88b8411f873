using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    public partial class Element
    {
        /// <summary>Gets or sets whether the element is sized to its content both ways.</summary>
        public bool AutoSize
        {
            get => AutoWidth && AutoHeight;
            set
            {
                AutoWidth = value;
                AutoHeight = value;
            }
        }

        /// <summary>Gets the left edge of the bounds.</summary>
        public int Left => Bounds.Left;

        /// <summary>Gets the top edge of the bounds.</summary>
        public int Top => Bounds.Top;

        /// <summary>Lays out and repaints the element again, as an editor does after its state changed.</summary>
        public void RefreshEditor()
        {
            SetDirty(true, true);
            Invalidate();
        }

        /// <summary>
        /// Gets the text colour an element is drawn with now; when its styles set none, the window text colour,
        /// or transparent when <paramref name="transparentIfEmpty"/> is true.
        /// </summary>
        public static Color GetForeColor(Element e, bool transparentIfEmpty)
        {
            Color c = e.RenderStyle.ForeColor;
            return !c.IsEmpty ? c : transparentIfEmpty ? Color.Transparent : SystemColors.WindowText;
        }

        /// <summary>
        /// Gets the background colour an element shows now: that of its render style or of the nearest ancestor
        /// that has one, else the host's, else the window colour.
        /// </summary>
        public static Color GetBackColor(Element e)
        {
            for (Element p = e; p != null; p = p.Parent)
            {
                Color c = p.RenderStyle.BackColor;
                if (!c.IsEmpty && c.A != 0)
                    return c;
            }
            return e.HostControl?.BackColor ?? SystemColors.Window;
        }

        /// <summary>Gets the font an element draws its text with now.</summary>
        public static Font GetFont(Element e)
        {
            return e.RenderStyle.Font ?? e.HostControl?.Font ?? System.Windows.Forms.Control.DefaultFont;
        }
    }
}

namespace C1.Framework
{
    public partial class Style
    {
        /// <summary>Gets or sets the mouse cursor shown over the element.</summary>
        public Cursor Cursor { get; set; }
    }
}
