/*
 * Tests C1RangeSlider by sending mouse and key events to its protected handlers and reading
 * LowerValue, UpperValue and the painted thumbs. Show sizes the slider, sets its values and shows
 * it on a form, and the pixel positions used follow the thumb and track geometry noted above the
 * first test. Each test holds a trial-activated LicenseState and shares the Licensing collection
 * with the button tests.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.Input;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests
{
    // C1RangeSlider on a form, moved by the mouse and the keys as a user does; it needs a licence.
    [Collection("Licensing")]
    public class RangeSliderTests
    {
        /// <summary>
        /// Uses the same reflection lookup as the button tests, so a missing handler name ends in a
        /// NullReferenceException.
        /// </summary>
        static void Raise(Control c, string name, EventArgs e)
        {
            typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        static void Mouse(Control c, string name, int x, int y)
        {
            Raise(c, name, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        static void Key(Control c, Keys key)
        {
            Raise(c, "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>
        /// Counts pixels exactly equal to opaque (0, 120, 215); ToArgb includes alpha, so a
        /// translucent version of that colour does not match.
        /// </summary>
        static int BluePixels(Control c)
        {
            using (var bmp = new Bitmap(c.Width, c.Height))
            {
                using (var g = Graphics.FromImage(bmp))
                    Raise(c, "OnPaint", new PaintEventArgs(g, c.ClientRectangle));
                int n = 0;
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).ToArgb() == Color.FromArgb(0, 120, 215).ToArgb())
                            n++;
                return n;
            }
        }

        static C1RangeSlider Show(Form form, Size size, double lower, double upper)
        {
            var slider = new C1RangeSlider { Size = size, UpperValue = upper, LowerValue = lower };
            form.Controls.Add(slider);
            form.Show();
            return slider;
        }

        // 220 x 24: thumbs of 11 pixels, a track of 198; the lower thumb's centre is at 5.5 + 1.98 * LowerValue.
        [Fact]
        public void DraggingTheLowerThumbKeepsItWithinMinimumAndBelowUpperValue()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var slider = Show(form, new Size(220, 24), 20, 60);
                // More than 11 × 24 blue pixels is more than one full-height thumb's worth of
                // drawing.
                Assert.True(BluePixels(slider) > 11 * 24, "the thumbs and the selected bar are drawn");
                int changes = 0;
                slider.LowerValueChanged += (s, e) => changes++;
                // 45 is the lower thumb's centre at 20: 5.5 + 1.98 × 20 = 45.1.
                Mouse(slider, "OnMouseDown", 45, 12);
                Mouse(slider, "OnMouseMove", 104, 12);
                // (104 − 5.5) / 1.98 ≈ 49.7, which rounds to 50 at precision 0.
                Assert.Equal(50, slider.LowerValue, 0);
                Mouse(slider, "OnMouseMove", -40, 12);
                // Past the left edge the value is clamped to Minimum, which is 0.
                Assert.Equal(0, slider.LowerValue);
                Mouse(slider, "OnMouseMove", 200, 12);
                Mouse(slider, "OnMouseUp", 200, 12);
                // (200 − 5.5) / 1.98 ≈ 98.2, but the lower thumb stops at UpperValue, 60, which
                // itself does not move.
                Assert.Equal(60, slider.LowerValue);
                Assert.Equal(60, slider.UpperValue);
                Assert.True(changes >= 3);

                slider.Maximum = 50;
                slider.Minimum = 55;
                // Setting Minimum above Maximum raises Maximum to it, and both values end at 55.
                Assert.Equal(55, slider.LowerValue);
                Assert.Equal(55, slider.UpperValue);
                Assert.Equal(55, slider.Maximum);
            }
        }

        [Fact]
        public void ArrowsAndPageKeysStepTheThumbLastPressedAndTabMovesToTheOther()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var slider = Show(form, new Size(220, 24), 20, 60);
                Mouse(slider, "OnMouseDown", 135, 12); // the upper thumb: 11 + 5.5 + 1.98 * 60
                Mouse(slider, "OnMouseUp", 135, 12);
                // Right adds 0.1 to the upper thumb, the one pressed last.
                Key(slider, Keys.Right);
                Assert.Equal(60.1, slider.UpperValue, 6);
                Key(slider, Keys.PageUp);
                // Here PageUp lowers the value by 5, from 60.1 to 55.1.
                Assert.Equal(55.1, slider.UpperValue, 6);
                Raise(slider, "OnKeyDown", new KeyEventArgs(Keys.Tab | Keys.Shift));
                // Shift+Tab moves the keys to the lower thumb, so Left takes 0.1 from 20.
                Key(slider, Keys.Left);
                Assert.Equal(19.9, slider.LowerValue, 6);
            }
        }

        // Vertical: the values grow upwards, or downwards when reversed; a press on the track brings the nearest thumb.
        [Fact]
        public void VerticalAndReversedSlidersMapThePressToTheirDirection()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var slider = Show(form, new Size(24, 220), 40, 60);
                slider.Orientation = Orientation.Vertical;
                Mouse(slider, "OnMouseDown", 12, 5);
                Mouse(slider, "OnMouseUp", 12, 5);
                // Vertical values grow upwards, so a press near the top maps to 100 and moves the
                // upper thumb, which is nearer, while the lower thumb stays at 40.
                Assert.Equal(100, slider.UpperValue);
                Assert.Equal(40, slider.LowerValue);

                slider.IsDirectionReversed = true;
                Mouse(slider, "OnMouseDown", 12, 5);
                Mouse(slider, "OnMouseMove", 12, 25); // the pressed thumb follows the mouse: 20 / 1.98 from the top
                Mouse(slider, "OnMouseUp", 12, 25);
                // Reversed, the top is the low end: the lower thumb is nearest the press, follows
                // the mouse to about 10, and the upper thumb stays at 100.
                Assert.Equal(10, slider.LowerValue, 0);
                Assert.Equal(100, slider.UpperValue);
            }
        }

        [Fact]
        public void RangeScrollBehaviorMovesTheWholeRangeUpToMaximum()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var slider = Show(form, new Size(220, 24), 20, 97);
                slider.ScrollBehavior = RangeSliderScrollBehavior.Range;
                Mouse(slider, "OnMouseDown", 218, 12);
                Mouse(slider, "OnMouseUp", 218, 12);
                // A press past the upper end moves the whole range up by 3, keeping its width of
                // 77, and stops at the Maximum of 100.
                Assert.Equal(23, slider.LowerValue);
                Assert.Equal(100, slider.UpperValue);
                Mouse(slider, "OnMouseDown", 10, 12);
                Mouse(slider, "OnMouseUp", 10, 12);
                // A press near the left end moves the range down by 5, again keeping its width of
                // 77.
                Assert.Equal(18, slider.LowerValue);
                Assert.Equal(95, slider.UpperValue);
            }
        }

        [Fact]
        public void AccessibilityShowsTheThumbsAndSetsTheirValues()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var slider = Show(form, new Size(220, 24), 20, 60);
                AccessibleObject acc = slider.AccessibilityObject;
                Assert.Equal(AccessibleRole.Slider, acc.Role);
                Assert.Equal(2, acc.GetChildCount());
                // Child 0 is the lower thumb and child 1 the upper one.
                Assert.Equal("UpperThumb", acc.GetChild(1).Name);
                acc.GetChild(1).Value = "80";
                acc.GetChild(0).Value = "90";
                Assert.Equal(80, slider.UpperValue);
                // The lower thumb, set to 90, is held at the upper value of 80.
                Assert.Equal(80, slider.LowerValue);
            }
        }
    }
}
