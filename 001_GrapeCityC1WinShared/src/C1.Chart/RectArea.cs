/*
 * Axis-aligned rectangle hit area. Contains includes the edges. Distance measures to the nearest
 * edge or corner and returns 0 inside. A NaN coordinate switches the measurement to the other axis
 * only, so a point with only Y set is compared by vertical gap alone.
 */
using System;
using System.ComponentModel;

namespace C1.Chart
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RectArea: IHitArea
    {
        #region ** fields

        private _Rect _rect;

        #endregion

        #region ** ctor

        public RectArea(_Rect rect)
        {
            _rect = rect;
        }

        #endregion

        #region  ** object model

        public _Rect Rect
        {
            get { return _rect; }
        }

        /// <summary>
        /// Get or sets extra user information associated with the point.
        /// </summary>
        public object Tag { get; set; }

        #endregion

        #region  ** public methods

        public bool Contains(_Point pt)
        {
            _Rect r = _rect;
            return (pt.X >= r.Left && pt.X <= r.Right && pt.Y >= r.Top && pt.Y <= r.Bottom);
        }

        /// <summary>
        /// The option limits the measurement to the horizontal gap, the vertical gap, or the
        /// straight-line distance.
        /// </summary>
        private double PointDistance(_Point pt1, _Point pt2, MeasureOption option)
        {
            double dx = pt2.X - pt1.X;
            double dy = pt2.Y - pt1.Y;

            if (option == MeasureOption.X)
                return Math.Abs(dx);
            else if (option == MeasureOption.Y)
                return Math.Abs(dy);

            return Math.Sqrt(dx * dx + dy * dy);
        }

        public double Distance(_Point pt)
        {
            // Comparisons with NaN are false, so a NaN X always falls into the middle branch
            // below. A NaN Y reaches the side branches, which return the horizontal gap.
            MeasureOption option = MeasureOption.XY;
            if (double.IsNaN(pt.X))
                option = MeasureOption.Y;
            else if (double.IsNaN(pt.Y))
                option = MeasureOption.X;

            _Rect r = _rect;
            // For a rectangle from (0,0) to (10,10) and the point (-3,-4), the nearest corner is
            // (0,0) and the distance is 5.
            if (pt.X < r.Left) {
                if (pt.Y < r.Top)
                    return PointDistance(pt, new _Point(r.Left, r.Top), option);
                if (pt.Y > r.Bottom)
                    return PointDistance(pt, new _Point(r.Left, r.Bottom), option);
                // The point is left of the rectangle but within its vertical span, so only the
                // horizontal gap counts; in Y-only mode that gap is ignored.
                if (option == MeasureOption.Y)
                    return 0;
                return r.Left - pt.X;
            } else if (pt.X > r.Right) {
                if (pt.Y < r.Top)
                    return PointDistance(pt, new _Point(r.Right, r.Top), option);
                if (pt.Y > r.Bottom)
                    return PointDistance(pt, new _Point(r.Right, r.Bottom), option);
                if (option == MeasureOption.Y)
                    return 0;
                return pt.X - r.Right;
            } else {
                // In X-only mode, a point within the horizontal span is treated as a hit.
                if (option == MeasureOption.X)
                    return 0;
                if (pt.Y < r.Top)
                    return r.Top - pt.Y;
                if (pt.Y > r.Bottom)
                    return pt.Y - r.Bottom;
                return 0;
            }
        }

        #endregion
    }
}
