/*
 * Tests C1SuperTooltipBase on its own and through an XView. A Popup handler may cancel a show,
 * rewrite its text as HTML and move it. Setting Active to false hides the tip and blocks later
 * shows. A view with ShowToolTips shows the ToolTipText of the element under the pointer once
 * InitialDelay has passed, and hides it when the pointer leaves.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.SuperTooltip;
using Xunit;

namespace C1.Win.Tests
{
    // The tooltip the ribbon, the status bar and the input drop-downs show through.
    public class SuperTooltipTests
    {
        [Fact]
        public void ShowRaisesPopupThatMovesRetextsOrCancelsAndHideCloses()
        {
            using (var form = new Form())
            using (var tip = new C1SuperTooltipBase())
            {
                form.Show();
                string shown = null;
                tip.Popup += (s, e) =>
                {
                    Assert.Same(form, e.Control);
                    // Cancel is set from the incoming text, so only the "cancel" show is stopped.
                    // The handler still sets the text and location for it, but the tip stays
                    // hidden.
                    e.Cancel = e.Text == "cancel";
                    e.Text = "<b>Bold</b> &amp; " + e.Text;
                    e.Location = new Point(40, 50);
                    shown = e.Text;
                };

                tip.Show("cancel", form);
                Assert.False(tip.IsVisible);

                // Showing at a point puts the tip in TrackingMode; the hover-driven show later
                // does not.
                tip.Show("text", form, Point.Empty);
                Assert.Equal("<b>Bold</b> &amp; text", shown);
                Assert.True(tip.IsVisible);
                Assert.True(tip.TrackingMode);

                // Deactivating hides the tip, leaves tracking mode and keeps the next Show from
                // appearing.
                tip.Active = false;
                Assert.False(tip.IsVisible);
                Assert.False(tip.TrackingMode);
                tip.Show("text", form);
                Assert.False(tip.IsVisible);
            }
        }
    

        class TipView : XView
        {
            /// <summary>
            /// Exposes the protected OnMouseMove, so the test can hover without a real pointer.
            /// </summary>
            public void Hover(Point p) => OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
        }

        class TipElement : Element, IToolTipElement
        {
            /// <summary>
            /// The element's tooltip text, which the view shows when the pointer is over it.
            /// </summary>
            public string ToolTipText => "Paste";
        }

        [Fact]
        public void ViewShowsTheTooltipOfTheElementUnderTheMouseAfterTheDelay()
        {
            // the form is not shown: no real pointer event takes the simulated hover away
            using (var form = new Form())
            {
                var view = new TipView { Dock = DockStyle.Fill, ShowToolTips = true };
                var root = new Element();
                var paste = new TipElement { HitTestable = true };
                root.Children.Add(paste);
                view.Element = root;
                form.Controls.Add(view);
                view.CreateControl();
                // Bounds are set once the control exists; the hover at (10, 10) falls inside this
                // 30 by 30 box.
                paste.Bounds = new Rectangle(0, 0, 30, 30);
                C1SuperTooltipBase tip = view.EffectiveTooltip;
                // ShowAlways is set because the form is never shown. The loop below pumps messages
                // through the 50 ms InitialDelay, for up to 3 seconds.
                tip.ShowAlways = true;
                tip.InitialDelay = 50;
                string shown = null;
                tip.Popup += (s, e) => shown = e.Text;

                view.Hover(new Point(10, 10));
                var watch = Stopwatch.StartNew();
                while (!tip.IsVisible && watch.ElapsedMilliseconds < 3000)
                    Application.DoEvents();
                Assert.Equal("Paste", shown);
                Assert.True(tip.IsVisible);
                Assert.False(tip.TrackingMode);

                // A point outside every element hides the tip at once, without waiting.
                view.Hover(new Point(-5, -5));
                Assert.False(tip.IsVisible);
            }
        }
    }
}
