using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.Input;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests
{
    // The Input buttons as a user uses them on a form; they need a licence (the licensing stand-in's state).
    [Collection("Licensing")]
    public class InputButtonControlTests
    {
        internal static void Raise(Control c, string name, EventArgs e)
        {
            typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        internal static void ClickAt(Control c, Point p)
        {
            Raise(c, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            Raise(c, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            Raise(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        // Paints the control into a bitmap and returns the number of pixels of the given colour.
        internal static int CountPixels(Control c, Func<Color, bool> match)
        {
            using (var bmp = new Bitmap(c.Width, c.Height))
            {
                using (var g = Graphics.FromImage(bmp))
                    Raise(c, "OnPaint", new PaintEventArgs(g, c.ClientRectangle));
                int n = 0;
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        if (match(bmp.GetPixel(x, y)))
                            n++;
                return n;
            }
        }

        [Fact]
        public void ButtonShowsItsTextAndRaisesClickOnMouseAndKeyboard()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var button = new C1Button { Text = "OK", Size = new Size(80, 30) };
                form.Controls.Add(button);
                form.Show();
                int clicks = 0;
                button.Click += (s, e) => clicks++;

                Assert.True(CountPixels(button, p => p.R < 80 && p.G < 80 && p.B < 80) > 10);
                ClickAt(button, new Point(40, 15));
                Assert.Equal(1, clicks);
                Raise(button, "OnKeyDown", new KeyEventArgs(Keys.Space));
                Raise(button, "OnKeyUp", new KeyEventArgs(Keys.Space));
                Assert.Equal(2, clicks);
                button.Enabled = false;
                button.PerformClick();
                Assert.Equal(2, clicks);
            }
        }
    }
}
