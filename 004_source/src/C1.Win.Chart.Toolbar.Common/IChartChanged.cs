/*
 * Defines a single callback, OnChartChanged, that is hidden from designers and from editor
 * completion.
 */
using System.ComponentModel;

namespace C1.Win.Chart.Toolbar.Common
{
    [DesignTimeVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IChartChanged
    {
        void OnChartChanged();
    }
}
