// A small HTML layout subset, no full HTML engine: text, <b>/<strong>, <i>/<em>, <u>, <br>, <div>/<p> as lines,
// <font color> and <span style="color:..">, <img src> (looked up in ImageDictionary) and <table><tr><td> (a row of cells).
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;

namespace C1.Framework.Html
{
    /// <summary>
    /// An element that shows a piece of HTML: its words, images and table cells become child elements, laid out left
    /// to right in lines that wrap at the element's width (one line when the width is automatic).
    /// </summary>
    public class HtmlElement : Element
    {
        /// <summary>
        /// Group 1 is the slash of a closing tag, group 2 the name and group 3 the attribute text.
        /// A self-closing "&lt;br/&gt;" counts as an opening tag.
        /// </summary>
        private static readonly Regex s_tag = new Regex(@"<(/?)(\w+)([^>]*)>");
        /// <summary>
        /// The value is in group 2 (double quotes), group 3 (single quotes) or group 4 (unquoted).
        /// </summary>
        private static readonly Regex s_attr = new Regex(@"([\w-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))");
        private string _html = string.Empty;

        /// <summary>Creates an element with a style, laid out right to left when <paramref name="rightToLeft"/> is set.</summary>
        public HtmlElement(Style style, bool rightToLeft) : base(style)
        {
            if (rightToLeft)
                RightToLeft = true;
        }

        /// <summary>Gets or sets the images that &lt;img src="key"&gt; shows, by key.</summary>
        public IDictionary ImageDictionary { get; set; }

        /// <summary>Gets or sets the HTML shown; setting it builds the child elements again.</summary>
        public string Html
        {
            get => _html;
            set
            {
                _html = value ?? string.Empty;
                // Children are cleared before parsing so runs of the old HTML do not stay.
                Children.Clear();
                Parse();
            }
        }

        // A line break (<br>, and the end of a <div> or <p>).
        private sealed class Break : Element { }

        // Turns the HTML into runs of one word each (styled runs carry their font and colour), images, breaks and rows.
        private void Parse()
        {
            var formats = new Stack<(FontStyle Style, Color Color)>();
            // The bottom entry is never popped (see the closing-tag check), so Peek always has a
            // format.
            formats.Push((FontStyle.Regular, Color.Empty));
            var containers = new Stack<Element>();
            containers.Push(this);
            // This holds whether the text so far ended in white space, so a word after a tag still
            // gets its leading space. Example: "a <b>b</b>" gives "a" and " b".
            bool space = false;
            int pos = 0;
            for (Match m = s_tag.Match(_html); ; m = m.NextMatch())
            {
                // Text before each tag, and after the last one, goes to the innermost container
                // with the current format. Entities are decoded only after the tags are split off,
                // so "&lt;b&gt;" stays text.
                int end = m.Success ? m.Index : _html.Length;
                space = AddText(containers.Peek(), WebUtility.HtmlDecode(_html.Substring(pos, end - pos)), formats.Peek(), space);
                if (!m.Success)
                    break;
                pos = m.Index + m.Length;
                string tag = m.Groups[2].Value.ToLowerInvariant(), color = null, src = null;
                foreach (Match a in s_attr.Matches(m.Groups[3].Value))
                {
                    string name = a.Groups[1].Value.ToLowerInvariant();
                    string v = a.Groups[2].Success ? a.Groups[2].Value : a.Groups[3].Success ? a.Groups[3].Value : a.Groups[4].Value;
                    if (name == "color")
                        color = v;
                    else if (name == "src")
                        src = v;
                    else if (name == "style" && Regex.Match(v, @"(?:^|;)\s*color\s*:\s*([^;]+)", RegexOptions.IgnoreCase) is Match c && c.Success)
                        color = c.Groups[1].Value.Trim();
                }
                Element top = containers.Peek();
                // For a closing tag, td or th leaves a cell only when the innermost container sits
                // in a row, and tr leaves a row only when the row is innermost. The root container
                // is never popped. The other format tags pop the innermost format, whichever tag
                // opened it, and unknown closing tags are ignored.
                if (m.Groups[1].Length > 0)
                {
                    if (containers.Count > 1 && ((tag == "td" || tag == "th") && top.Parent is StackPanel || tag == "tr" && top is StackPanel))
                        containers.Pop();
                    else if (tag == "div" || tag == "p")
                        EndLine(top);
                    else if (formats.Count > 1 && (tag == "b" || tag == "strong" || tag == "i" || tag == "em" || tag == "u" || tag == "font" || tag == "span"))
                        formats.Pop();
                    continue;
                }
                var f = formats.Peek();
                switch (tag)
                {
                    case "b": case "strong": formats.Push((f.Style | FontStyle.Bold, f.Color)); break;
                    case "i": case "em": formats.Push((f.Style | FontStyle.Italic, f.Color)); break;
                    case "u": formats.Push((f.Style | FontStyle.Underline, f.Color)); break;
                    // A font or span with no colour still pushes a format, so its closing tag has
                    // one to pop.
                    case "font": case "span": formats.Push((f.Style, color != null ? ParseColor(color, f.Color) : f.Color)); break;
                    case "br": top.Children.Add(new Break()); break;
                    case "div": case "p": EndLine(top); break;
                    case "img":
                        // This needs a src and an Image under that key; otherwise nothing is
                        // added.
                        if (src != null && ImageDictionary?[src] is Image img)
                            top.Children.Add(new ImageElement(img));
                        break;
                    case "tr":
                        var row = new StackPanel(new Style(), true);
                        top.Children.Add(row);
                        containers.Push(row);
                        break;
                    case "td": case "th":
                        // Each cell is an HtmlElement of its own, so its words are laid out by its
                        // own Flow. A cell is never right to left.
                        var cell = new HtmlElement(new Style { Padding = new Thickness(2, 0) }, false);
                        top.Children.Add(cell);
                        containers.Push(cell);
                        break;
                }
            }
        }

        // Reads an HTML colour; a colour that is not recognised keeps the colour around it.
        private static Color ParseColor(string color, Color fallback)
        {
            try { return ColorTranslator.FromHtml(color); }
            catch (System.Exception) { return fallback; }
        }

        private static void EndLine(Element e)
        {
            if (!AtLineStart(e))
                e.Children.Add(new Break());
        }

        /// <summary>
        /// A row always stands on a line of its own, so whatever follows it starts a line too.
        /// </summary>
        private static bool AtLineStart(Element e) => !e.HasChildren || e.Children.Last is Break || e.Children.Last is StackPanel;

        // Adds the words of a text (white space collapsed); returns whether the text ended with a space.
        private static bool AddText(Element to, string text, (FontStyle Style, Color Color) format, bool space)
        {
            // Returning false means no pending space is carried into the next cell.
            if (to is StackPanel)
                return false; // white space between the cells of a row
            foreach (Match w in Regex.Matches(text, @"(\s*)(\S+)"))
            {
                // A word gets a leading space only where white space came before it and it does
                // not start a line.
                string word = (space || w.Groups[1].Length > 0) && !AtLineStart(to) ? " " + w.Groups[2].Value : w.Groups[2].Value;
                var run = new TextElement(word);
                // Styled runs take the container's current font with the added style, and
                // MeasureContent rebuilds them when that font changes.
                if (format.Style != FontStyle.Regular || !format.Color.IsEmpty)
                    run.Style = new Style { Font = new Font(GetFont(to), format.Style), ForeColor = format.Color, WordWrap = false };
                to.Children.Add(run);
                space = false;
            }
            // Empty text keeps the flag passed in, so "a <b></b>b" still gives " b".
            return text.Length > 0 ? char.IsWhiteSpace(text[text.Length - 1]) : space;
        }

        protected override Size MeasureContent(Graphics g)
        {
            // styled runs take the family and size of the font the element is drawn with now
            Font font = GetFont(this);
            foreach (Element c in Children)
                if (c is TextElement && c.Style?.Font is Font f && (f.FontFamily.Name != font.FontFamily.Name || f.Size != font.Size))
                {
                    c.Style.Font = new Font(font, f.Style);
                    // Each styled run owns its font, so the replaced one is disposed.
                    f.Dispose();
                }
            return Flow(g, false);
        }

        protected override void LayoutChildren(Graphics g) => Flow(g, true);

        // Lays the children out in lines no wider than the content area; a row of cells stands on a line of its own.
        private Size Flow(Graphics g, bool place)
        {
            Rectangle area = ContentBounds;
            // With an automatic width nothing wraps, so the content stays on one line apart from
            // breaks and rows.
            int limit = AutoWidth ? int.MaxValue : area.Width;
            int x = 0, y = 0, line = 0, widest = 0;
            var items = new List<Element>();
            foreach (Element c in Children)
            {
                if (!c.Visible)
                    continue;
                bool row = c is StackPanel;
                // Breaks have no size and are never laid out.
                if (!(c is Break))
                    c.Layout(g);
                // The open line is placed before a row, a break, or a child that would pass the
                // limit. The first child of a line is never moved, so one wider than the limit
                // stands alone.
                if (items.Count > 0 && (row || c is Break || x + c.Width > limit))
                {
                    PlaceLine(g, items, area, y, line, place);
                    y += line;
                    x = line = 0;
                }
                if (c is Break)
                {
                    y += line;
                    x = line = 0;
                    continue;
                }
                items.Add(c);
                x += c.Width;
                line = System.Math.Max(line, c.Height);
                // x is the width of the open line, so widest ends as the width of the widest line.
                widest = System.Math.Max(widest, x);
                if (row)
                {
                    PlaceLine(g, items, area, y, line, place);
                    y += line;
                    x = line = 0;
                }
            }
            // This places the last line; with no items left it only clears the list.
            PlaceLine(g, items, area, y, line, place);
            return new Size(widest, y + line);
        }

        // Places the items of a line, each as high as the line (the style's alignment centres the content in it).
        private void PlaceLine(Graphics g, List<Element> items, Rectangle area, int y, int height, bool place)
        {
            int x = 0;
            foreach (Element c in items)
            {
                // Right to left, x counts from the right edge of the content area.
                if (place)
                    c.SetBounds(g, new Rectangle(RightToLeft ? area.Right - x - c.Width : area.X + x, area.Y + y, c.Width, height));
                x += c.Width;
            }
            items.Clear();
        }
    }
}
