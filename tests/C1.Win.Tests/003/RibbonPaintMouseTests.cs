using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests
{
    // Ribbon items used through the ribbon's own mouse handling, at the pixels where their parts are drawn, and the
    // pixels they draw.
    [Collection("Licensing")]
    public class RibbonPaintMouseTests
    {
        static void Run(RibbonItem item, Action<Control> test)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form { ClientSize = new Size(640, 300), StartPosition = FormStartPosition.Manual })
            {
                var ribbon = new C1Ribbon();
                ribbon.Tabs.Add("Home").Groups.Add("Group").Items.Add(item);
                form.Controls.Add(ribbon);
                form.Show();
                form.Activate();
                Pump();
                try
                {
                    test(ribbon);
                }
                finally
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Except(before).Where(f => f != form).ToList())
                        f.Dispose();
                }
            }
        }

        static void Pump()
        {
            for (int i = 0; i < 10; i++)
                Application.DoEvents();
        }

        static Element Find(Element e, Func<Element, bool> match)
        {
            if (match(e))
                return e;
            return e.Children.Cast<Element>().Select(c => Find(c, match)).FirstOrDefault(r => r != null);
        }

        // The button state Control.MouseButtons answers while a real button is down (Mono's X11 driver keeps it).
        static readonly FieldInfo MouseState = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
            .GetField("MouseState", BindingFlags.Static | BindingFlags.NonPublic);

        static void Mouse(Control c, string name, Point p, MouseButtons down)
        {
            Cursor.Position = c.PointToScreen(p);
            MouseState.SetValue(null, down);
            c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(c, new object[] { new MouseEventArgs(name == "OnMouseMove" && down == MouseButtons.None ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        // Moves the mouse to the point, presses the left button there, drags it to 'to' (if given) and releases it.
        static void Click(Element e, Point p, Point? to = null)
        {
            Control c = e.HostControl;
            Mouse(c, "OnMouseMove", p, MouseButtons.None);
            Mouse(c, "OnMouseDown", p, MouseButtons.Left);
            if (to != null)
                Mouse(c, "OnMouseMove", to.Value, MouseButtons.Left);
            Mouse(c, "OnMouseUp", to ?? p, MouseButtons.None);
            Pump();
        }

        static void Click(Element e) => Click(e, Center(e.Bounds));

        static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

        static Bitmap Draw(Control c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        [Fact]
        public void ColorPickerDrawsItsSwatchesInTheirGridAndAClickedSwatchSetsTheColor()
        {
            var color = new RibbonColorPicker { Text = "Colour" };
            Run(color, ribbon =>
            {
                Click(Find(color.XRibbonElement, e => e is ObjectModelPanel)); // its arrow part
                Assert.True(color.DroppedDown);
                Element pane = (Element)color.XDropDown.GetType().GetProperty("DropDownPane", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(color.XDropDown);
                // the standard colors: one row of ten swatches, each drawn in its colour
                Element standard = Find(pane, e => e.GetType().Name == "ColorPalettePanel" && e.Bounds.Height < 30);
                Rectangle r = standard.Bounds;
                Point Swatch(int i) => new Point(r.X + r.Width * (2 * i + 1) / 20, r.Y + r.Height / 2);
                using (Bitmap bmp = Draw(standard.HostControl))
                    Assert.InRange(Enumerable.Range(0, 10).Select(i => bmp.GetPixel(Swatch(i).X, Swatch(i).Y)).Distinct().Count(), 8, 10);

                Click(standard, Swatch(1));
                Assert.Equal(Color.Red.ToArgb(), color.Color.ToArgb());
                Assert.False(color.DroppedDown);
            });
        }

        [Fact]
        public void TrackBarDrawsItsTrackAndThumbWhichAClickOrADragMoves()
        {
            var zoom = new RibbonTrackBar { Minimum = 0, Maximum = 100, Value = 50 };
            Run(zoom, ribbon =>
            {
                Element track = Find(zoom.XRibbonElement, e => e.GetType().Name == "TrackBarSlider2");
                Element thumb = Find(track, e => e.GetType().Name == "TrackBarThumb2");
                Rectangle r = track.Bounds;
                using (Bitmap bmp = Draw(ribbon))
                {
                    // a thin track across, the thumb on it, the ribbon's background above them
                    Color ink = bmp.GetPixel(Center(thumb.Bounds).X, Center(thumb.Bounds).Y);
                    Assert.Contains(Enumerable.Range(r.Y, r.Height), y => bmp.GetPixel(r.X + 1, y) == ink);
                    Assert.NotEqual(ink, bmp.GetPixel(r.X + 1, r.Y + 1));
                    Assert.NotEqual(ink, bmp.GetPixel(Center(thumb.Bounds).X, r.Y + 1));
                }

                Click(track, new Point(r.X + r.Width * 3 / 4, r.Y + r.Height / 2));
                Assert.InRange(zoom.Value, 70, 80);
                Click(thumb, Center(thumb.Bounds), new Point(r.X + r.Width / 4, r.Y + r.Height / 2));
                Assert.InRange(zoom.Value, 20, 30);
            });
        }

        [Fact]
        public void GalleryRowIsDrawnAgainAfterItsDropDownClosesWithEscape()
        {
            var gallery = new RibbonGallery { Text = "Styles" };
            for (int i = 0; i < 8; i++)
                gallery.Items.Add(new RibbonGalleryItem("S" + i) { GroupName = i < 4 ? "Warm" : "Cool" });
            Run(gallery, ribbon =>
            {
                Rectangle row = Find(gallery.XRibbonElement, e => e is ScrollablePanel).Bounds;
                Color[] Row()
                {
                    using (Bitmap bmp = Draw(ribbon))
                        return Enumerable.Range(row.Y, row.Height).SelectMany(y => Enumerable.Range(row.X, row.Width).Select(x => bmp.GetPixel(x, y))).ToArray();
                }
                Color[] shown = Row();
                Assert.True(shown.Distinct().Count() > 1); // the items' texts

                Click(Find(gallery.XRibbonElement, e => e is ObjectModelPanel && e.Style?.Name == "DropDownButton"));
                Assert.True(gallery.DroppedDown);
                Form popup = gallery.Items[0].XRibbonElement.HostControl.FindForm();
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup, new object[] { new KeyEventArgs(Keys.Escape) });
                Pump();
                Assert.False(gallery.DroppedDown);
                Assert.Equal(shown, Row());
            });
        }
    }
}
