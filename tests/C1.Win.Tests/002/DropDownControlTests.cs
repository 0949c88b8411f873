using System;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Input.Base.Editors;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests.Input
{
    [Collection("Licensing")]
    public class DropDownControlTests
    {
        // Presses a key in the control's text editor as the keyboard does (WM_KEYDOWN).
        static void Press(Control box, Keys key)
        {
            var editor = (InputTextEditor)box.Controls[0];
            Message m = Message.Create(editor.Handle, 0x0100, (IntPtr)(int)key, IntPtr.Zero);
            editor.RaiseWndProc(ref m);
        }

        [Fact]
        public void NumericEditSpinsItsValueWithinItsBounds()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var box = new C1NumericEdit { Minimum = 0, Maximum = 2, Value = 1m };
                form.Controls.Add(box);
                form.Show();
                box.Focus();
                Press(box, Keys.Up);
                Press(box, Keys.Up);
                Assert.Equal(2m, box.Value);
                Press(box, Keys.Down);
                Press(box, Keys.Down);
                Press(box, Keys.Down);
                Assert.Equal(0m, box.Value);
            }
        }
    }
}
