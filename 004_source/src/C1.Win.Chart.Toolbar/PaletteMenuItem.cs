using C1.Chart;
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that provides settings for a <see cref="FlexChart.Palette"/>.
	/// </summary>
	public class PaletteMenuItem : ChartMenuItemBase
	{
		Palette _palette;

		/// <summary>
		/// Creates an instance of the <see cref="PaletteMenuItem"/> class.
		/// </summary>
		public PaletteMenuItem() : base(null, "Palette")
		{
		}

		/// <summary>
		/// Creates an instance of the <see cref="PaletteMenuItem"/> class for a <see cref="FlexChart"/>.
		/// </summary>
		/// <param name="chart">A <see cref="FlexChart"/> to use.</param>
		/// <param name="text">Specifies the menu title.</param>
		public PaletteMenuItem(FlexChart chart = null, string text = "Palette") : base(chart, text)
		{
		}

		protected override void Init()
		{
			DropDownItems.Clear();
			if (Chart == null)
				return;

			DropDownItems.Add(new ToolStripLabel("Palette") { Font = LabelFont });
			_palette = Chart != null ? Chart.Palette : Palette.Standard;
			// Only the first 16 Palette values, in declaration order, are offered, and the icon
			// follows the pick.
			MenuItemFromEnum(_palette, t =>
			{
				_palette = t;
				if (Chart != null)
					Chart.Palette = t;

				Image = GetImage(t.ToString());
			}, Enum.GetValues(typeof(Palette)).Cast<Palette>().Take(16).ToArray());

			// Swatches keep their own size; labels and other non-menu items are skipped by the
			// cast.
			foreach (var item in DropDownItems)
			{
				var mi = (item as ToolStripMenuItem);
				if (mi != null)
				{
					mi.ImageScaling = ToolStripItemImageScaling.None;
				}
			}
			Image = GetImage(_palette.ToString());
		}

		protected override bool IsDirty()
		{
			return base.IsDirty() || Chart?.Palette != _palette;
		}

		/// <summary>
		/// Images are theme swatches named after the palette, so icons preview its colours.
		/// </summary>
		protected override Image GetImage(string name)
		{
			return ChartHelpers.GetThemeSwatch(name);
		}
	}
}
