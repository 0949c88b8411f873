using System;
using System.Windows.Forms;

namespace C1.Win.Chart.Ribbon
{
	/// <summary>
	/// Shows the date range of the X axis of a <see cref="FlexChart"/> with start and end pickers and the range presets.
	/// </summary>
	internal class ChartRangePanel : Control
	{
		static readonly string[] _names = { "1D", "5D", "1M", "6M", "YTD", "1Y", "MAX" };
		readonly ChartRangePresets _presets = new ChartRangePresets();
		readonly DateTimePicker _start = new DateTimePicker { Format = DateTimePickerFormat.Short };
		readonly DateTimePicker _end = new DateTimePicker { Format = DateTimePickerFormat.Short };
		readonly Button[] _buttons = new Button[_names.Length];
		FlexChart _chart;
		int _layoutMode = 1;
		bool _update = true;

		public ChartRangePanel()
		{
			SuspendLayout();
			_start.ValueChanged += OnDateChanged;
			_end.ValueChanged += OnDateChanged;
			Controls.Add(_start);
			Controls.Add(_end);
			for (int i = 0; i < _names.Length; i++)
			{
				var preset = (RangePreset)i;
				_buttons[i] = new Button { Text = _names[i], FlatStyle = FlatStyle.Flat, Font = new System.Drawing.Font(Font.FontFamily, 6.5f) };
				_buttons[i].FlatAppearance.BorderSize = 0;
				_buttons[i].Click += (s, e) => _presets.ApplyPreset(_chart, preset);
				Controls.Add(_buttons[i]);
			}
			Height = 66;
			Enabled = false;
			ResumeLayout();
		}

		/// <summary>
		/// Gets or sets the layout: 1 puts the start and the end in rows of their own (the ribbon view), 2 side by side.
		/// </summary>
		public int LayoutMode
		{
			get { return _layoutMode; }
			set
			{
				_layoutMode = value;
				PerformLayout();
			}
		}

		/// <summary>
		/// Gets or sets the chart whose X axis range the panel shows and sets.
		/// </summary>
		public FlexChart Chart
		{
			get { return _chart; }
			set
			{
				if (_chart == value)
					return;
				if (_chart != null)
					_chart.Rendered -= Chart_Rendered;
				_chart = value;
				if (_chart != null)
					_chart.Rendered += Chart_Rendered;
				Enabled = _chart != null;
				UpdateDates();
			}
		}

		void Chart_Rendered(object sender, RenderEventArgs e)
		{
			UpdateDates();
		}

		void UpdateDates()
		{
			if (_chart == null || !IsDate(_chart.AxisX.ActualMin) || !IsDate(_chart.AxisX.ActualMax))
				return;
			_update = false;
			_start.Value = DateTime.FromOADate(_chart.AxisX.ActualMin);
			_end.Value = DateTime.FromOADate(_chart.AxisX.ActualMax);
			_update = true;
		}

		static bool IsDate(double d)
		{
			return d >= DateTimePicker.MinimumDateTime.ToOADate() && d <= DateTimePicker.MaximumDateTime.ToOADate();
		}

		void OnDateChanged(object sender, EventArgs e)
		{
			if (_update)
				_presets.SetDateRange(_chart, _start.Value, _end.Value);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int w = ClientSize.Width, h = _start.PreferredHeight;
			if (_layoutMode == 1)
			{
				_start.SetBounds(0, 0, w, h);
				_end.SetBounds(0, h, w, h);
			}
			else
			{
				_start.SetBounds(0, 0, w / 2, h);
				_end.SetBounds(w / 2, 0, w - w / 2, h);
			}
			int y = _end.Bottom, bw = w / _buttons.Length;
			for (int i = 0; i < _buttons.Length; i++)
				_buttons[i].SetBounds(i * bw, y, i == _buttons.Length - 1 ? w - i * bw : bw, Math.Max(16, ClientSize.Height - y));
		}
	}
}
