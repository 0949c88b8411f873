using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Input;

namespace InputExample
{
    // The Input controls on one form. Each control of C1.Win.Input joins it when its class is in the build.
    class MainForm : Form
    {
        private readonly C1RangeSlider _rangeSlider;
        private readonly Label _rangeLabel;

        public MainForm()
        {
            Text = "C1.Win.Input example";
            ClientSize = new Size(360, 120);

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
            _rangeSlider.ValueChanged += (s, e) => ShowRange();
            Controls.Add(_rangeSlider);
            Controls.Add(_rangeLabel);
            ShowRange();
        }

        private void ShowRange()
        {
            _rangeLabel.Text = string.Format("Range slider: {0:0.#} to {1:0.#}", _rangeSlider.LowerValue, _rangeSlider.UpperValue);
        }
    }
}
