using System;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// A tool strip text box that edits a double; Enter or leaving the box applies an edited value, an empty box NaN.
	/// </summary>
	internal class DoubleEditor : ToolStripTextBox
	{
		Action<double> _changed;
		string _shown = "";

		public DoubleEditor(Action<double> changed)
		{
			_changed = changed;
			KeyDown += (s, e) =>
			{
				if (e.KeyCode == Keys.Enter)
					Apply();
			};
			Leave += (s, e) => Apply();
		}

		/// <summary>
		/// Shows the value without applying it.
		/// </summary>
		public void SetValue(double value)
		{
			Text = _shown = value.ToString("G6", CultureInfo.CurrentCulture);
		}

		void Apply()
		{
			double val;
			if (Text == _shown)
				return;
			_shown = Text;
			if (string.IsNullOrWhiteSpace(Text))
				_changed(double.NaN);
			else if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out val))
				_changed(val);
		}
	}
}
