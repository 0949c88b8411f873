/*
 * Builds a demo form holding one of each C1.Win.Input control at fixed positions, and wires a few
 * of them to labels: the range slider's values are echoed under it, the button counts its clicks,
 * the split button reports its click, and a list box shown by a drop-down control picks a colour.
 * All controls are created in the constructor, and ShowRange is the only other method.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Input;

namespace InputExample
{
    // The Input controls on one form. Each control of C1.Win.Input joins it when its class is in the build.
    class MainForm : Form
    {
        /// <summary>
        /// These are fields because ShowRange and the click handler use them after the constructor
        /// returns.
        /// </summary>
        private readonly C1RangeSlider _rangeSlider;
        private readonly Label _rangeLabel;
        private readonly C1Label _clicksLabel;
        private int _clicks;

        public MainForm()
        {
            Text = "C1.Win.Input example";
            ClientSize = new Size(360, 336);

            _rangeSlider = new C1RangeSlider
            {
                Location = new Point(12, 12),
                Size = new Size(336, 24),
                Minimum = 0,
                Maximum = 100,
                LowerValue = 25,
                UpperValue = 75,
                LargeChange = 10,
            };
            _rangeLabel = new Label { Location = new Point(12, 44), AutoSize = true };
            // The handler is attached only after the initializer has set the starting values, so
            // the explicit ShowRange call below is what fills the label at first.
            _rangeSlider.ValueChanged += (s, e) => ShowRange();
            Controls.Add(_rangeSlider);
            Controls.Add(_rangeLabel);
            ShowRange();

            var button = new C1Button { Text = "Click me", Location = new Point(12, 72), Size = new Size(100, 28) };
            _clicksLabel = new C1Label { Location = new Point(124, 78), Size = new Size(224, 20), Value = "No clicks yet" };
            // The count is incremented before formatting, so the first click shows "Clicked 1
            // time(s)".
            button.Click += (s, e) => _clicksLabel.Value = string.Format("Clicked {0} time(s)", ++_clicks);
            var checkBox = new C1CheckBox { Text = "Check box", Location = new Point(12, 112), Size = new Size(120, 24) };
            var radio1 = new C1RadioButton { Text = "Option 1", Location = new Point(12, 144), Size = new Size(100, 24), Checked = true };
            var radio2 = new C1RadioButton { Text = "Option 2", Location = new Point(124, 144), Size = new Size(100, 24) };
            // Holds a decimal shown in standard number format, starting at 1234.5.
            var number = new C1TextBox { Location = new Point(12, 180), Size = new Size(160, 24), DataType = typeof(decimal), FormatType = FormatType.StandardNumber, Value = 1234.5m };
            var phone = new C1MaskedTextBox { Location = new Point(188, 180), Size = new Size(160, 24), EditMask = "(000) 000-0000" };
            // Limited to the range 0 to 10, starting at 5.
            var spin = new C1NumericEdit { Location = new Point(12, 216), Size = new Size(160, 24), Minimum = 0, Maximum = 10, Value = 5 };
            var split = new C1SplitButton { Text = "Save", Location = new Point(188, 214), Size = new Size(100, 28) };
            split.Items.Add(new SplitButtonItem { Text = "Save as..." });
            split.Items.Add(new SplitButtonItem { Text = "Save all" });
            // This overwrites the click-count text, and the next click on the plain button puts
            // the count back.
            split.Click += (s, e) => _clicksLabel.Value = "Save clicked";
            Controls.AddRange(new Control[] { button, _clicksLabel, checkBox, radio1, radio2, number, phone, spin, split });

            var fruit = new C1ComboBox { Location = new Point(12, 252), Size = new Size(160, 24), AutoCompleteMode = AutoCompleteMode.SuggestAppend };
            fruit.ItemsDataSource = new[] { "Apple", "Banana", "Cherry", "Grape", "Orange" };
            var colors = new ListBox { Size = new Size(160, 80) };
            colors.Items.AddRange(new object[] { "Red", "Green", "Blue" });
            // The list box is this control's drop-down content and is never added to the form
            // itself.
            var color = new C1DropDownControl { Location = new Point(188, 252), Size = new Size(160, 24), Control = colors };
            // Clicking an entry copies it to the drop-down's Value and closes the drop-down.
            colors.Click += (s, e) => { color.Value = colors.SelectedItem; color.DroppedDown = false; };
            Controls.AddRange(new Control[] { fruit, color });
        }

        private void ShowRange()
        {
            // The format 0.# shows at most one decimal: 25 shows as "25" and 37.46 as "37.5".
            _rangeLabel.Text = string.Format("Range slider: {0:0.#} to {1:0.#}", _rangeSlider.LowerValue, _rangeSlider.UpperValue);
        }
    }
}
