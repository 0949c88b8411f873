using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Provides a base type for <see cref="FlexChart"/> items.
	/// </summary>
	public class ChartMenuItemBase : ToolStripMenuItem, Common.IChartChanged
	{
		#region fields
		private Font labelFont;
		private ToolStripDropDownMenu menu;
		#endregion

		#region public constructors
		/// <summary>
		/// Creates an instance of the <see cref="ChartMenuItemBase"/> for the <see cref="FlexChart"/>. 
		/// </summary>
		/// <param name="chart">Specifies the <see cref="FlexChart"/> to use.</param>
		/// <param name="text">Specifies the <see cref="ToolStripMenu"/> text.</param>
		public ChartMenuItemBase(FlexChart chart, string text) : base(text)
		{
			this.chart = chart;
			ImageScaling = ToolStripItemImageScaling.None;
			Init();			
		}
		#endregion

		#region protected

		/// <summary>
		/// Provides access to the parent <see cref="FlexChart"/>.
		/// </summary>
		protected FlexChart chart;

		/// <summary>
		/// Called when the owner has changed.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains information about the event data.</param>
		protected override void OnOwnerChanged(EventArgs e)
		{
			base.OnOwnerChanged(e);

			this.menu = Owner as ToolStripDropDownMenu;
			if (this.menu != null)
			{
				menu.Opening += Menu_Opening;
			}
			else if (Owner != null)
			{
				// on a strip inside the chart: the drop-down is built once the strip is in the chart
				Owner.ParentChanged += (s, a) => OnChartChanged();
				OnChartChanged();
			}
		}

		private void Menu_Opening(object sender, CancelEventArgs e)
		{
			OnChartChanged();

			if (menu != null)
			{
				menu.Opening -= Menu_Opening;
			}  
		}

		/// <summary>
		/// Returns parent <see cref="FlexChart"/> <see cref="FlexChart"/>.
		/// </summary>
		public FlexChart Chart
		{
			get
			{
				if (chart != null) return chart;
				FlexChart c = Owner?.Parent as FlexChart;
				if (c == null)
					c = OwnerItem?.Owner?.Parent as FlexChart;

				return c;
			}
		}

		/// <summary>
		/// Creates menu items from the enum.
		/// </summary>
		/// <typeparam name="T">Specifies enum type.</typeparam>
		/// <param name="val">Specifies the current value.</param>
		/// <param name="action">Specifies the action on change value.</param>
		/// <param name="items">An array of custom items.</param>
		/// <param name="names">Custom names for the items</param>
		/// <returns>A list of menu items.</returns>
		protected List<ToolStripMenuItem> MenuItemFromEnum<T>(T val, Action<T> action, T[] items = null, string[] names = null) where T : Enum
		{
			Array data;
			if(items == null)
			{
				data = Enum.GetValues(typeof(T));
			}
			else
			{
				data = items;
			}

			List<ToolStripMenuItem> menuItems = new List<ToolStripMenuItem>();
			foreach (T item in data)
			{
				int idx = Convert.ToInt32(item);
				ToolStripMenuItem mi = new ToolStripMenuItem(names!= null && idx < names.Length ? names[idx] : item.ToString(), GetImage(item.ToString()), (s, e) =>
				{
					foreach (var m in menuItems)
					{
						m.Checked = m == s as ToolStripMenuItem;
					}
					action?.Invoke(item);
				});
				mi.Tag = item;
				mi.Checked = item.Equals(val);
				var mii = mi;
				DropDownItems.Add(mii);
				menuItems.Add(mii);				
			}
			return menuItems;
		}

		/// <summary>
		/// Gets an image with the specified name.
		/// </summary>
		/// <param name="name">Specifies image name.</param>
		/// <returns>The image.</returns>
		protected virtual Image GetImage(string name)
		{
			return ChartHelpers.LoadImageResource(name);
		}

		/// <summary>
		/// Creates a checkable menu item.
		/// </summary>
		/// <param name="name">Specifies the menu name.</param>
		/// <param name="val">Specifies the current value.</param>
		/// <param name="action">Specifies the action on change value.</param>
		/// <returns>A menu item.</returns>
		protected ToolStripMenuItem CreateMenuItem(string name, bool val, Action<bool> action)
		{
			return new ToolStripMenuItem(name, null, (s, e) =>
			{
				action((s as ToolStripMenuItem).Checked);
			})
			{
				Checked = val,
				CheckOnClick = true,
			};
		}

		/// <summary>
		/// Gets the label font.
		/// </summary>
		protected virtual Font LabelFont
		{
			get
			{
				if (labelFont == null && Font != null)
					labelFont = new Font(Font, FontStyle.Bold);

				return labelFont;
			}
		}

		/// <summary>
		/// Invoked whenever chart was changed.
		/// </summary>
		internal virtual void OnChartChanged()
		{
			if (IsDirty())
				Init();
		}

		/// <summary>
		/// Initializes a menu.
		/// </summary>
		protected virtual void Init()
		{
		}

		/// <summary>
		/// Determines whenever menu items should be updated on Opening event. 
		/// The isDirty is true when chart was assigned or menu items were not initialized.
		/// </summary>
		/// <returns></returns>
		protected virtual bool IsDirty()
		{
			return DropDownItems.Count == 0;
		}

		protected NumericUpDown AddNumericProperty(
			string label,
			double value,
			Action<double> onChanged,
			double min, double max,
			int decimals = 0)
		{
			DropDownItems.Add(new ToolStripLabel(label));

			NumericUpDown nud = new NumericUpDown()
			{
				Minimum = (decimal)min,
				Maximum = (decimal)max,
				Value = (decimal)value,
				DecimalPlaces = decimals,
			};
			nud.ValueChanged += (s, e) => onChanged((double)nud.Value);
			ToolStripControlHost tsh = new ToolStripControlHost(nud, label);

			DropDownItems.Add(tsh);

			return nud;
		}
		#endregion

		#region IChartChanged

		void Common.IChartChanged.OnChartChanged()
		{
			OnChartChanged();
		}
		#endregion
	}
}
