using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace C1.Framework
{
    public partial class XView
    {
        private const int WM_VSCROLL = 0x115;

        /// <summary>Occurs when the element scrolled; tells whether it moved vertically or horizontally.</summary>
        public event EventHandler<ScrollBars> Scroll;

        /// <summary>Gets or sets the colour of the <see cref="BorderStyle"/> FixedSingle border (empty: the system's).</summary>
        public Color BorderColor { get; set; }

        /// <summary>Scrolls the element so that it is in view.</summary>
        public void ScrollIntoView(Element element)
        {
            if (element != null)
                ScrollIntoView(GetBounds(element));
        }

        /// <summary>Scrolls up or down by a line, or by a page when <paramref name="large"/>.</summary>
        public void ScrollVertical(bool up, bool large)
        {
            int step = large ? ScrollableRectangle.Height : Font.Height;
            ScrollPosition = new Point(ScrollPosition.X, ScrollPosition.Y + (up ? -step : step));
        }

        /// <summary>Scrolls vertically to a percentage (0 to 100) of the scroll range.</summary>
        public void PercentScrollVertical(double percent)
        {
            int range = Math.Max(0, ScrollSize.Height - ScrollableRectangle.Height);
            ScrollPosition = new Point(ScrollPosition.X, (int)Math.Round(range * percent / 100));
        }

        /// <summary>Gets the vertical (<c>WM_VSCROLL</c>) or horizontal scroll position, as a percentage of the scroll range (-1: none).</summary>
        public double GetScrollPercent(int bar)
        {
            bool v = bar == WM_VSCROLL;
            int range = v ? ScrollSize.Height - ScrollableRectangle.Height : ScrollSize.Width - ScrollableRectangle.Width;
            return range <= 0 ? -1 : (v ? ScrollPosition.Y : ScrollPosition.X) * 100.0 / range;
        }

        /// <summary>Gets the visible part of the element, vertically (<c>WM_VSCROLL</c>) or horizontally, as a percentage.</summary>
        public double GetScrollSize(int bar)
        {
            bool v = bar == WM_VSCROLL;
            int size = v ? ScrollSize.Height : ScrollSize.Width;
            int view = v ? ScrollableRectangle.Height : ScrollableRectangle.Width;
            return size <= 0 ? 100 : Math.Min(100, view * 100.0 / size);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == 0x85 && BorderStyle == BorderStyle.FixedSingle && !BorderColor.IsEmpty) // WM_NCPAINT
            {
                try
                {
                    IntPtr dc = GetWindowDC(Handle);
                    using (Graphics g = Graphics.FromHdc(dc))
                    using (Pen pen = new Pen(BorderColor))
                        g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                    ReleaseDC(Handle, dc);
                }
                catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
                {
                    // no user32 (Mono): the system border stays
                }
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
    }
}
