namespace C1.Win.Chart
{
	/// <summary>
	/// Provides data for the <see cref="C1.Win.Chart.C1Chart.RenderDataLabel"/> event.
	/// </summary>
	public class RenderDataLabelEventArgs : RenderSymbolEventArgs
	{
		/// <summary>
		/// Gets or sets data label text.
		/// </summary>
		[C1.Win.Chart.Localization.C1Description("RenderDataLabelEventArgs.Text", "Data label text. It can be changed in event handler.")]
		public string Text { get; set; }
		
		/// <summary>
		/// The explicit cast to Series throws InvalidCastException when any other ISeries
		/// implementation is passed in.
		/// </summary>
		internal RenderDataLabelEventArgs(C1.Chart.IRenderEngine engine, string text, C1.Chart.ISeries series, int index, System.Drawing.PointF pt)
            : base(engine, (Series)series, index, pt)
		{
			Text = text;
		}
	}
}
