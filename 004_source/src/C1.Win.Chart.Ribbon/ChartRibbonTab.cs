using C1.Win.Ribbon;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace C1.Win.Chart.Ribbon
{
	/// <summary>
	/// Defines a tab contains charts tools ribbon groups <see cref="ChartRibbonGroup"/>.
	/// </summary>
	public class ChartRibbonTab : RibbonTab
	{
		#region fields
		/// <summary>
		/// Set only by the chart constructor or the internal Chart property; it stays null when the
		/// parameterless constructor is used.
		/// </summary>
		private FlexChart _chart;
		#endregion

		#region Public Constructors

		/// <summary>
		/// Create a ChartRibbonTab.
		/// </summary>
		public ChartRibbonTab() : base()
		{
			
		}

		/// <summary>
		/// Create a ChartRibbonTab.
		/// </summary>
		public ChartRibbonTab(FlexChart chart, string text = "Chart") : this()
		{
			_chart = chart;
			Text = text;
		}

		#endregion Public Constructors

		#region Properties

		/// <summary>
		/// Specify a FlexChart to apply on <see cref="RibbonTab"/>.
		/// </summary>
		internal FlexChart Chart
		{
			get => _chart;
			set => _chart = value;
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the chart reference so a disposed tab no longer keeps the chart reachable.
			_chart = null;
			base.Dispose(disposing);
		}
		#endregion Properties
	}
}
