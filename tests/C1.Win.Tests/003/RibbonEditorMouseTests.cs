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
    // The ribbon's editors with a drop-down, used through the ribbon's own mouse handling on a shown form; what the
    // drop-down shows is read from the screen.
    [Collection("Licensing")]
    public class RibbonEditorMouseTests
    {
        static void Run(RibbonItem item, Action test)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form { ClientSize = new Size(640, 300), StartPosition = FormStartPosition.Manual })
            {
                var ribbon = new C1Ribbon();
                ribbon.Tabs.Add("Home").Groups.Add("Edit").Items.Add(item);
                form.Controls.Add(ribbon);
                form.Show();
                Pump();
                try
                {
                    test();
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

        // Moves the mouse to the middle of the element and clicks it there, through the control that hosts it.
        static void Click(Element e)
        {
            Control c = e.HostControl;
            var p = new Point(e.Bounds.X + e.Bounds.Width / 2, e.Bounds.Y + e.Bounds.Height / 2);
            Cursor.Position = c.PointToScreen(p);
            foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                    .Invoke(c, new object[] { new MouseEventArgs(name == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0) });
            Pump();
        }

        static Element Find(Element e, Func<Element, bool> match)
        {
            if (match(e))
                return e;
            return e.Children.Cast<Element>().Select(c => Find(c, match)).FirstOrDefault(r => r != null);
        }

        // Whether the screen shows dark (text) pixels where the element is drawn.
        static bool ShownOnScreen(Element e)
        {
            Rectangle r = e.HostControl.RectangleToScreen(e.Bounds);
            using (var bmp = new Bitmap(r.Width, r.Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.CopyFromScreen(r.Location, Point.Empty, r.Size);
                for (int x = 0; x < r.Width; x++)
                    for (int y = 0; y < r.Height; y++)
                        if (bmp.GetPixel(x, y).GetBrightness() < 0.4f)
                            return true;
            }
            return false;
        }

        [Fact]
        public void ComboBoxDropDownButtonShowsTheListAndAltDownOpensItFromTheBox()
        {
            var fruit = new RibbonComboBox { Label = "Fruit" };
            foreach (string text in new[] { "Apple", "Banana", "Cherry" })
                fruit.Items.Add(new RibbonButton(text));
            Run(fruit, () =>
            {
                Click(Find(fruit.XRibbonElement, e => e is ObjectModelPanel));
                Assert.True(fruit.DroppedDown);
                Element banana = fruit.Items[1].XRibbonElement;
                Assert.True(ShownOnScreen(banana));
                Click(banana);
                Assert.Equal("Banana", fruit.Text);
                Assert.False(fruit.DroppedDown);

                // Alt+Down in the edit box opens the list
                TextBox box = ((RibbonComboBoxElement)fruit.XRibbonElement).EditBox;
                box.Focus();
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Alt | Keys.Down) });
                Pump();
                Assert.True(fruit.DroppedDown);
                Assert.True(ShownOnScreen(banana));
            });
        }

        [Fact]
        public void DatePickerDropDownButtonShowsTheCalendarThatPicksADay()
        {
            var date = new RibbonDatePicker { Value = new DateTime(2024, 3, 5) };
            Run(date, () =>
            {
                var picker = (CalendarRibbonItem)date.XRibbonElement;
                Click(Find(picker, e => e is ObjectModelPanel));
                Assert.True(picker.IsDroppedDown);
                // the day cells of the calendar's grid (rows 2 to 7)
                CalendarPanel calendar = ((AppMenuContentPane)picker.DropDownPane).ContentPanel;
                CalendarPanel.DayElement day = Enumerable.Range(14, 42).Select(i => (CalendarPanel.DayElement)calendar[i / 7, i % 7].Element.Children[0])
                    .Single(d => d.Date == new DateTime(2024, 3, 20));
                Assert.True(ShownOnScreen(day));
                Click(day);
                Assert.Equal(new DateTime(2024, 3, 20), date.Value);
                Assert.False(picker.IsDroppedDown);
            });
        }
    }
}
