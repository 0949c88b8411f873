/*
 * Circular hit area stored as a center and radius in floats. Contains tests whether a point lies
 * inside or on the circle. Distance gives how far a point is from the circle's edge, or zero when
 * the point is inside. A NaN coordinate counts as level with the center on that axis, so a point
 * with only X or only Y set is measured along one axis.
 */
using System;
using System.ComponentModel;

namespace C1.Chart
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CircleArea : IHitArea
    {
        #region ** fields

        private float _cx;
        private float _cy;
        private float _rad;

        #endregion

        #region ** ctor

        public CircleArea(_Point center, double radius)
        {
            _cx = (float)center.X;
            _cy = (float)center.Y;
            _rad = (float)radius;
        }

        #endregion

        #region ** object model

        /// <summary>
        /// Extra user information associated with the point.
        /// </summary>
        public object Tag { get; set; }

        private _Point Center
        {
            get { return new _Point(_cx, _cy); }
        }

        #endregion

        #region ** IHitArea
        public bool Contains(_Point pt)
        {
            double dx = _cx - pt.X;
            double dy = _cy - pt.Y;
            return dx * dx + dy * dy <= _rad * _rad;
        }

        public double Distance(_Point pt)
        {
            // A NaN coordinate contributes no offset, so (NaN, y) measures only the vertical gap.
            double dx = double.IsNaN(pt.X) ? 0 : _cx - pt.X;
            double dy = double.IsNaN(pt.Y) ? 0 : _cy - pt.Y;
            double d = dx * dx + dy * dy;

            // Squared values are compared to avoid a square root for points inside. With center
            // (10,10), radius 5 and point (20,10), d is 100, which exceeds 25, so the result is 10
            // - 5 = 5.
            if (d <= _rad * _rad)
                return 0;

            return Math.Sqrt(d) - _rad;
        }


        #endregion
    }
}
