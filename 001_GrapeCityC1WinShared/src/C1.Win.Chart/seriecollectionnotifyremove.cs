namespace C1.Win.Chart
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    /// <summary> Represents a collection of Series objects.
    /// </summary>
    [System.ComponentModel.ListBindable(false)]
    public class SeriesCollection : ObservableCollection<Series>
    {
        private IList<C1.Chart.ISeries> _seriesList;

        /// <summary>
        /// Removes all elements from the <see cref="C1.Win.Chart.SeriesCollection"/>.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (Series item in this)
            {
                item.Dispose();
            }
            base.ClearItems();
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="C1.Win.Chart.SeriesCollection"/>.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            this[index].Dispose();
            base.RemoveItem(index);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            _seriesList = null;
            base.OnCollectionChanged(e);
        }

        public IList<C1.Chart.ISeries> List
        {
            get
            {
                if (_seriesList == null)
                {
                    _seriesList = new List<C1.Chart.ISeries>(this);
                }
                return _seriesList;
            }
        }
    }
}
