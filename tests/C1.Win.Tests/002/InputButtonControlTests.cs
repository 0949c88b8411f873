/*
 * Drives C1Button, C1CheckBox, C1RadioButton and C1Label on a shown form through their protected
 * mouse, key and paint handlers, then checks the events, values and painted pixels that result.
 * Raise reaches the handlers by reflection, ClickAt sends a move, a press and a release at one
 * point, and CountPixels paints the control into a bitmap and counts the matching colours. Each
 * test holds a trial-activated LicenseState for its whole body, and the Licensing collection runs
 * these tests one at a time with the other classes in that collection.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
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
        /// <summary>
        /// Finds the non-public instance method of Control with that name whose single parameter is
        /// exactly the runtime type of e, so a MouseEventArgs picks the right overload; a name with
        /// no such method ends in a NullReferenceException.
        /// </summary>
        internal static void Raise(Control c, string name, EventArgs e)
        {
            typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        internal static void ClickAt(Control c, Point p)
        {
            // The pointer moves to the point first, as in a real click, before the press and
            // release at the same place.
            Raise(c, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            Raise(c, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            Raise(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        // Paints the control into a bitmap and returns the number of pixels of the given colour.
        internal static int CountPixels(Control c, Func<Color, bool> match)
        {
            using (var bmp = new Bitmap(c.Width, c.Height))
            {
                // The Graphics is disposed before the pixels are read, while the bitmap stays
                // alive until the count is returned.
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

                // Dark pixels stand for the drawn caption; more than 10 of them shows that the
                // text was painted.
                Assert.True(CountPixels(button, p => p.R < 80 && p.G < 80 && p.B < 80) > 10);
                ClickAt(button, new Point(40, 15));
                Assert.Equal(1, clicks);
                // A Space key down followed by key up counts as one click, bringing the total to
                // 2.
                Raise(button, "OnKeyDown", new KeyEventArgs(Keys.Space));
                Raise(button, "OnKeyUp", new KeyEventArgs(Keys.Space));
                Assert.Equal(2, clicks);
                // The UI Automation element reports the caption as its Name, and invoking it
                // through the Invoke pattern counts as the third click.
                var uia = button.UiaElement;
                Assert.Equal("OK", uia.GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id));
                ((IInvokeProvider)uia).Invoke();
                Assert.Equal(3, clicks);
                button.Enabled = false;
                // A disabled button raises no Click, even from PerformClick.
                button.PerformClick();
                Assert.Equal(3, clicks);

                button.Styles.Disabled.BackColor = Color.Red;
                // The Disabled style's red back colour is used while Enabled is false.
                Assert.True(CountPixels(button, p => p.R > 200 && p.G < 50 && p.B < 50) > 100);
                button.Enabled = true;
                button.ButtonType = ButtonType.Accent;
                // (0, 120, 215) is the fill expected for ButtonType.Accent, and the changed styles
                // no longer count as default.
                Assert.True(CountPixels(button, p => p.R == 0 && p.G == 120 && p.B == 215) > 100);
                Assert.False(button.Styles.IsDefault);

                button.AutoSize = true;
                button.Text = "A much longer caption than fits";
                // With AutoSize on, the width grows to fit the longer caption.
                Assert.True(button.Width > 120, button.Size.ToString());
            }
        }

        [Fact]
        public void CheckBoxCyclesItsStatesAndTranslatesThemToItsValue()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var box = new C1CheckBox { Text = "Agree", Size = new Size(100, 24), ThreeState = true };
                form.Controls.Add(box);
                form.Show();
                int changes = 0;
                box.CheckedChanged += (s, e) => changes++;

                ClickAt(box, new Point(8, 12));
                Assert.Equal(CheckState.Checked, box.CheckState);
                Assert.Equal(true, box.Value);
                ClickAt(box, new Point(8, 12));
                Assert.Equal(CheckState.Indeterminate, box.CheckState);
                ClickAt(box, new Point(8, 12));
                Assert.Equal(CheckState.Unchecked, box.CheckState);
                // Only two of the three clicks raise CheckedChanged; the step from Checked to
                // Indeterminate is not counted, which fits Checked staying true in both states.
                Assert.Equal(2, changes);

                // With string data, "Y" and "N" stand for checked and unchecked, and any other
                // value gives Indeterminate.
                box.TranslateValues.Checked = "Y";
                box.TranslateValues.Unchecked = "N";
                box.DataType = typeof(string);
                box.Value = "Y";
                Assert.True(box.Checked);
                box.Value = "?";
                Assert.Equal(CheckState.Indeterminate, box.CheckState);
            }
        }

        [Fact]
        public void RadioButtonsOfOneParentKeepOneChecked()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var a = new C1RadioButton { Text = "A", Bounds = new Rectangle(0, 0, 80, 24) };
                var b = new C1RadioButton { Text = "B", Bounds = new Rectangle(0, 30, 80, 24) };
                form.Controls.Add(a);
                form.Controls.Add(b);
                form.Show();

                ClickAt(a, new Point(8, 12));
                Assert.True(a.Checked);
                ClickAt(b, new Point(8, 12));
                Assert.True(b.Checked);
                // Checking b unchecks a, because both share the form as their parent.
                Assert.False(a.Checked);
                Assert.True(CountPixels(b, p => p.R < 80 && p.G < 80 && p.B < 80) > 5);
            }
        }

        [Fact]
        public void LabelShowsItsFormattedValue()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var label = new C1Label { Size = new Size(120, 24), FormatType = FormatType.FixedPoint, DataType = typeof(decimal) };
                label.CultureInfo = System.Globalization.CultureInfo.InvariantCulture;
                form.Controls.Add(label);
                form.Show();

                label.Value = 1234.5m;
                // FixedPoint with the invariant culture gives two decimals and no group separator.
                Assert.Equal("1234.50", label.Text);
                label.NullText = "(none)";
                label.Value = null;
                Assert.Equal("(none)", label.Text);
                Assert.True(CountPixels(label, p => p.R < 80 && p.G < 80 && p.B < 80) > 10);

                var plain = new C1Label(); // a text label by default
                plain.Value = "Hello";
                Assert.Equal("Hello", plain.Text);
            }
        }

        [Fact]
        public void CheckBoxValueTakesTheIntegerDataTypeItIsGiven()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            {
                var box = new C1CheckBox { Value = true };
                box.DataType = typeof(long);
                // Each time DataType changes, the stored true becomes 1 of the new integer type.
                Assert.Equal(1L, box.Value);
                box.DataType = typeof(short);
                Assert.Equal((short)1, box.Value);
            }
        }
    }
}
