using System;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// A paragraph of text runs: <see cref="AddText"/> adds the words of a text as children, and the paragraph
    /// places them left to right, wrapping to a new line at its width (one line when its width is automatic).
    /// The description under the large items of the ribbon's application menu is one.
    /// </summary>
    public class ParagraphElement : Element
    {
        /// <summary>Adds the words of a text at the end of the paragraph.</summary>
        public void AddText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            string[] words = text.Split(' ');
            for (int i = 0; i < words.Length; i++)
                if (words[i].Length > 0)
                    Children.Add(new TextElement(i < words.Length - 1 ? words[i] + " " : words[i]));
        }

        protected override Size MeasureContent(Graphics g) => Flow(g, false);

        protected override void LayoutChildren(Graphics g) => Flow(g, true);

        // Lays the runs out in lines no wider than the content area (unless the width is automatic).
        private Size Flow(Graphics g, bool place)
        {
            Rectangle area = ContentBounds;
            int limit = AutoWidth ? int.MaxValue : area.Width;
            int x = 0, y = 0, line = 0, widest = 0;
            foreach (Element run in Children)
            {
                if (!run.Visible)
                    continue;
                run.Layout(g);
                if (x > 0 && x + run.Width > limit)
                {
                    y += line;
                    x = line = 0;
                }
                if (place)
                    run.SetBounds(g, new Rectangle(area.X + x, area.Y + y, run.Width, run.Height));
                x += run.Width;
                line = Math.Max(line, run.Height);
                widest = Math.Max(widest, x);
            }
            return new Size(widest, y + line);
        }
    }
}
