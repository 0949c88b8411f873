namespace C1.Chart
{
    /// <summary>
    /// The values of one point of a financial (candlestick, HLOC) series.
    /// </summary>
    public class FinItem
    {
        public double X { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
    }

    /// <summary>
    /// A category and the values that belong to it.
    /// </summary>
    internal class CategoryGroup<TKey, TValue>
    {
        public CategoryGroup(TKey category, TValue values)
        {
            Categroy = category;
            Values = values;
        }

        public TKey Categroy { get; private set; }

        public TValue Values { get; private set; }
    }
}
