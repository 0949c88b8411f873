/*
 * Exercises C1TextBox and C1MaskedTextBox on a shown form by sending keystroke and paste messages
 * straight to the inner InputTextEditor, then checking Value, Text and bound data. Each test holds
 * a trial license state for its duration. It builds its box with OnForm next to a plain TextBox
 * that can take the focus. TypeAndLeave then moves the focus away, so parsing, validation and the
 * switch from edit format to display format run before the asserts. The Licensing collection makes
 * the tests in that collection run one at a time.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Input.Base.Editors;
using C1.Win.Input.Validation;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests.Input
{
    [Collection("Licensing")]
    public class TextBoxControlTests
    {
        // Types keys into the control's text editor as the keyboard does (WM_CHAR), then leaves it for another control (if any).
        static void TypeAndLeave(Control box, Control next, string keys)
        {
            // Focusing first makes the editor the active control, so the later focus change counts
            // as leaving it.
            box.Focus();
            // The editor is taken as the box's first child control; the cast throws if that child
            // is anything else.
            var editor = (InputTextEditor)box.Controls[0];
            foreach (char c in keys)
            {
                // Each character becomes the WParam of a WM_CHAR with a zero LParam. It goes
                // through RaiseWndProc, so it is handled at once instead of being queued.
                Message m = Message.Create(editor.Handle, 0x0102, (IntPtr)c, IntPtr.Zero);
                editor.RaiseWndProc(ref m);
            }
            // When next is null the box keeps the focus; the masked tests use this because
            // ExitOnLastChar moves the focus itself, or the text is checked while still editing.
            next?.Focus();
            // Pumps any queued messages so that focus-change handling has run before the caller
            // asserts.
            Application.DoEvents();
        }

        public class Order
        {
            /// <summary>
            /// Starts at 3 so the binding test can see the source value shown before anything is
            /// typed.
            /// </summary>
            public int Quantity { get; set; } = 3;
        }

        static T OnForm<T>(Form form, T box) where T : Control
        {
            // The box is added first, so it is form.Controls[0] and the TextBox below it is
            // form.Controls[1], the control that tests hand to TypeAndLeave as the place to move
            // the focus.
            form.Controls.Add(box);
            form.Controls.Add(new TextBox { Top = 40 });
            // Showing the form creates the handles that Focus and the sent messages need.
            form.Show();
            return box;
        }

        [Fact]
        public void TypedNumberBecomesTheValueAndIsShownFormatted()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                // The invariant culture fixes the separators. The typed "1234.5" parses to the
                // decimal 1234.5, and StandardNumber shows it with a group separator and two
                // decimals.
                var box = OnForm(form, new C1TextBox { DataType = typeof(decimal), FormatType = FormatType.StandardNumber, CultureInfo = CultureInfo.InvariantCulture });
                TypeAndLeave(box, form.Controls[1], "1234.5");
                Assert.Equal(1234.5m, box.Value);
                Assert.Equal("1,234.50", box.Text);
            }
        }

        [Fact]
        public void BoundValueIsShownAndTheTypedValueWrittenBack()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var order = new Order();
                var box = OnForm(form, new C1TextBox { DataType = typeof(int) });
                // The binding reads Quantity (3) into Value as soon as it is added. The "42" typed
                // later is parsed on leaving and pushed back into order.
                box.DataBindings.Add("Value", order, "Quantity");
                Assert.Equal("3", box.Text);
                TypeAndLeave(box, form.Controls[1], "42");
                Assert.Equal(42, order.Quantity);
            }
        }

        [Fact]
        public void DateIsEditedInTheEditFormatAndShownInTheDisplayFormat()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var box = OnForm(form, new C1TextBox { DataType = typeof(DateTime), CultureInfo = CultureInfo.InvariantCulture });
                // The display format applies while the box is unfocused and the edit format while
                // it has the focus. ParseInfo uses the same day-first pattern, so the typed text
                // parses back into the value.
                box.DisplayFormat.FormatType = FormatType.LongDate;
                box.EditFormat.FormatType = FormatType.CustomFormat;
                box.EditFormat.CustomFormat = "dd.MM.yyyy";
                box.ParseInfo.FormatType = FormatType.CustomFormat;
                box.ParseInfo.CustomFormat = "dd.MM.yyyy";
                TypeAndLeave(box, form.Controls[1], "05.03.2024");
                Assert.Equal(new DateTime(2024, 3, 5), box.Value);
                Assert.Equal("Tuesday, 05 March 2024", box.Text);
                // Refocusing switches the text from the long display form back to the edit
                // pattern.
                box.Focus();
                Assert.Equal("05.03.2024", box.Text);
            }
        }

        [Fact]
        public void RefusedTextRaisesTheValidationErrorAndAppliesTheErrorAction()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var box = OnForm(form, new C1TextBox { DataType = typeof(int) });
                // The message box is turned off so that it cannot block the test; SetValueOnError
                // replaces the refused input with -1.
                box.ErrorInfo.ShowErrorMessage = false;
                box.ErrorInfo.ErrorAction = ErrorAction.SetValueOnError;
                box.ErrorInfo.ValueOnError = -1;
                var reasons = new System.Collections.Generic.List<ErrorReason>();
                box.ValidationError += (s, e) => reasons.Add(e.Reason);
                // The 'a' makes "12a" unparsable as an int, so exactly one ValidationError with
                // ParsingError is expected.
                TypeAndLeave(box, form.Controls[1], "12a");
                Assert.Equal(ErrorReason.ParsingError, Assert.Single(reasons));
                Assert.Equal(-1, box.Value);

                // Adds a 0 to 100 range to post-validation. With ThrowException, setting "500"
                // while focused must throw instead of substituting a value.
                box.PostValidation.Intervals.Add(new ValueInterval(0, 100, true));
                box.ErrorInfo.ErrorAction = ErrorAction.ThrowException;
                box.Focus();
                Assert.Throws<ValidationException>(() => box.Text = "500");
            }
        }

        [Fact]
        public void RefusedTextTakesTheValueOnErrorWhole()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var box = OnForm(form, new C1TextBox { DataType = typeof(DateTime), CultureInfo = new CultureInfo("en-US") });
                box.ErrorInfo.ShowErrorMessage = false;
                box.ErrorInfo.ErrorAction = ErrorAction.SetValueOnError;
                box.ErrorInfo.ValueOnError = new DateTime(2024, 3, 5, 14, 30, 15);
                // "x" is not an en-US date, so the error action applies.
                TypeAndLeave(box, form.Controls[1], "x");
                // The time of day is checked too, so the whole ValueOnError must be taken, not
                // just its date part.
                Assert.Equal(new DateTime(2024, 3, 5, 14, 30, 15), box.Value);
            }
        }

        [Fact]
        public void MaskedTextBoxTakesOnlyWhatItsMaskAllows()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                // Each 0 is a required digit place. The parentheses, space and hyphen are
                // literals, and empty places show as underscores.
                var box = OnForm(form, new C1MaskedTextBox { EditMask = "(000) 000-0000", ExitOnLastChar = true });
                Assert.Equal("(___) ___-____", box.Text);
                // 'x' and 'a' are refused because the places take only digits. The remaining ten
                // digits fill all ten places, and next is null because ExitOnLastChar is expected
                // to move the focus.
                TypeAndLeave(box, null, "555x12a34567");
                Assert.Equal("(555) 123-4567", box.Text);
                Assert.True(form.Controls[1].Focused);          // the last place filled moves the focus on
                // Value holds only the typed digits, without the mask literals.
                Assert.Equal("5551234567", box.Value);
            }
        }

        [Fact]
        public void MaskedTextBoxBackspaceEmptiesJustTheSelectedPlaces()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var box = OnForm(form, new C1MaskedTextBox { EditMask = "(000) 000-0000" });
                TypeAndLeave(box, null, "5551234567");
                box.Select(5, 4);                               // " 123", from the literal space on
                // Backspace is sent as a WM_CHAR of '\b'. It clears only the editable places in
                // the selection, so the literal space stays.
                var m = Message.Create(box.Controls[0].Handle, 0x0102, (IntPtr)'\b', IntPtr.Zero);
                ((InputTextEditor)box.Controls[0]).RaiseWndProc(ref m);
                Assert.Equal("(555) ___-4567", box.Text);
            }
        }

        [Fact]
        public void PastedTextIsConvertedToTheCharCategoriesOfTheEditor()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var box = OnForm(form, new C1TextBox());
                var editor = (InputTextEditor)box.Controls[0];
                // Letter admits only letters, so the '1' is dropped; UpperCase with AutoConvert
                // turns "abc" into "ABC" instead of refusing the lowercase.
                editor.CharCategories = CharCategories.Letter | CharCategories.UpperCase | CharCategories.AutoConvert;
                box.Focus();
                Clipboard.SetText("ab1c");
                Message m = Message.Create(editor.Handle, 0x0302, IntPtr.Zero, IntPtr.Zero); // WM_PASTE
                editor.RaiseWndProc(ref m);
                Assert.Equal("ABC", box.Text);
            }
        }
    }
}
