using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using C1.Chart;

namespace C1.Win.Chart
{
	/// <summary>
	/// Images, lists and chart commands shared by the toolbar menus and the ribbon items.
	/// </summary>
	internal static class ChartHelpers
	{
		static readonly Dictionary<string, Image> _swatches = new Dictionary<string, Image>();
		static Image _blank;

		/// <summary>
		/// The legend positions offered to the user.
		/// </summary>
		public static Position[] Positions { get; } = { Position.Left, Position.Right, Position.Top, Position.Bottom, Position.None };

		/// <summary>
		/// Gets the named toolbar icon; the icon set is blank placeholders.
		/// </summary>
		public static Image LoadImageResource(string name)
		{
			return _blank ?? (_blank = new Bitmap(16, 16));
		}

		/// <summary>
		/// Gets a swatch of the first colours of the named palette, taken from the chart's own palette.
		/// </summary>
		public static Image GetThemeSwatch(string paletteName)
		{
			Palette palette;
			if (!Enum.TryParse(paletteName, out palette))
				return LoadImageResource(paletteName);
			Image img;
			if (!_swatches.TryGetValue(paletteName, out img))
			{
				img = new Bitmap(40, 16);
				using (var chart = new FlexChart { Palette = palette })
				using (var g = Graphics.FromImage(img))
				{
					for (int i = 0; i < 5; i++)
						using (var br = new SolidBrush(Color.FromArgb((int)((IPalette)chart).GetColor(i))))
							g.FillRectangle(br, i * 8, 2, 8, 12);
				}
				_swatches[paletteName] = img;
			}
			return img;
		}

		/// <summary>
		/// Prints the chart on one page, through the print dialog or the print preview dialog.
		/// </summary>
		public static void PrintChart(FlexChart chart, bool preview)
		{
			if (chart == null)
				return;
			using (var doc = new PrintDocument { DocumentName = string.IsNullOrEmpty(chart.Name) ? "Chart" : chart.Name })
			{
				doc.PrintPage += (s, e) =>
				{
					using (var bmp = GetBitmap(chart))
					{
						Rectangle r = e.MarginBounds;
						float k = Math.Min((float)r.Width / bmp.Width, (float)r.Height / bmp.Height);
						e.Graphics.DrawImage(bmp, r.X, r.Y, bmp.Width * k, bmp.Height * k);
					}
				};
				if (preview)
				{
					using (var dlg = new PrintPreviewDialog { Document = doc })
						dlg.ShowDialog(chart.FindForm());
				}
				else
				{
					using (var dlg = new PrintDialog { Document = doc, UseEXDialog = true })
						if (dlg.ShowDialog(chart.FindForm()) == DialogResult.OK)
							doc.Print();
				}
			}
		}

		/// <summary>
		/// Asks for a file name and saves the chart image in the format.
		/// </summary>
		public static void SaveChartImage(FlexChart chart, ImageFormat format)
		{
			if (chart == null)
				return;
			string ext = format.ToString().ToLowerInvariant();
			using (var dlg = new SaveFileDialog { DefaultExt = ext, FileName = "chart." + ext, Filter = string.Format("{0} files (*.{1})|*.{1}", format, ext) })
			{
				if (dlg.ShowDialog(chart.FindForm()) == DialogResult.OK)
					using (var fs = File.Create(dlg.FileName))
						chart.SaveImage(fs, format, chart.Width, chart.Height);
			}
		}

		/// <summary>
		/// Gets the range of the data, X along Left/Right and Y along Top/Bottom; NaN when there is none.
		/// </summary>
		internal static _Rect GetDataRange(this FlexChart chart)
		{
			double[] x = chart.GetDataRange(1), y = chart.GetDataRange(0);
			if (x == null || y == null)
				return new _Rect(double.NaN, double.NaN, double.NaN, double.NaN);
			return new _Rect(x[0], y[0], x[1] - x[0], y[1] - y[0]);
		}

		static Bitmap GetBitmap(FlexChart chart)
		{
			// the chart alone, as its OnPaint draws it (without a toolbar it hosts)
			var bmp = new Bitmap(Math.Max(1, chart.Width), Math.Max(1, chart.Height));
			using (var g = Graphics.FromImage(bmp))
			using (var engine = new GdiRenderEngine())
			{
				g.Clear(chart.BackColor);
				engine.Attach(g);
				engine.SetFont(chart.Font);
				chart.RenderChart(engine, bmp.Width, bmp.Height);
			}
			return bmp;
		}
	}
}
