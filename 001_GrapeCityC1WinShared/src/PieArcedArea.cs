/*
 * Hit-tests a ring-shaped sector, a donut slice. DonutArea reuses ArcArea's centre, outer radius,
 * mid-angle and half-sweep, and adds an inner radius. Contains accepts a point whose squared
 * distance from the centre lies between the squared inner and outer radii and whose angle lies
 * within the half-sweep of the mid-angle. Distance returns zero for such points. For a point in
 * the angular span it returns the gap to the nearer circle, and otherwise the shorter distance to
 * the slice's two straight edges.
 */
using System;
using System.Linq;
using C1.Chart;

internal class DonutArea : ArcArea
{
    double _innerRadius;
    /// <summary>
    /// Squared inner radius, so Contains can compare squared distances without taking a square
    /// root.
    /// </summary>
    double _innerRadius2;

    #region ** ctor

    public DonutArea(_Point center, double radius, double innerRadius, double sectorAngle, double sectorMargin)
        :base(center, radius, sectorAngle, sectorMargin)
    {
        _innerRadius = innerRadius;
        _innerRadius2 = innerRadius * innerRadius;
    }

    #endregion

    #region ** IHitArea

    public override bool Contains(_Point pt)
    {
        double dx = pt.X - Origin.X;
        double dy = pt.Y - Origin.Y;

        double r2 = dx * dx + dy * dy;
        // Both bounds are inclusive, so a point exactly on either circle counts as inside. With an
        // inner radius of 0 this is the same radial test as the plain sector.
        if (r2 >= _innerRadius2 && r2 <= RadiusSquared)
        {
            double ang = Math.Atan2(dy, dx) * 180 / Math.PI;
            double diff = MathUtils.ClampAngle(MidAngle - (ang));
            if (diff > 180) diff -= 360;
            if (IsFullCircle || Math.Abs(diff) <= HalfSweep)
                return true;
        }

        return false;
    }

    //get hittest area first so that distance better fit
    public override double Distance(_Point pt)
    {
        if (Contains(pt))
            return 0;

        double dx = pt.X - Origin.X;
        double dy = pt.Y - Origin.Y;
        double r2 = dx * dx + dy * dy;

        double ang = Math.Atan2(dy, dx) * 180 / Math.PI;
        double diff = MathUtils.ClampAngle(MidAngle) - (MathUtils.ClampAngle(ang));
        if (diff > 180) diff -= 360; else if (diff < -180) diff += 360;

        if (IsFullCircle || Math.Abs(diff) <= HalfSweep)
        {
            double pointRadius = Math.Sqrt(r2);
            if (pointRadius > Radius)
            {
                // The point is beyond the outer circle, so the gap is measured outward to the arc.
                return pointRadius - Radius;
            }

            if (pointRadius < _innerRadius)
            {
                // The point is in the hole, so the gap is measured inward to the inner circle.
                return _innerRadius - pointRadius;
            }
        }

        // The straight edges of a ring slice run from the inner circle to the outer circle at the
        // start angle (mid minus half-sweep) and the end angle (mid plus half-sweep). The base
        // sector's edges begin at the centre instead.
        double frm = MidAngle * (Math.PI / 180);
        double angMargin = HalfSweep * (Math.PI / 180);
        _Point startPt = new _Point(Origin.X + Math.Cos(frm - angMargin) * _innerRadius, Origin.Y + Math.Sin(frm - angMargin) * _innerRadius);
        _Point endPt1 = new _Point(Origin.X + Math.Cos(frm - angMargin) * Radius, Origin.Y + Math.Sin(frm - angMargin) * Radius);
        _Point startPt2 = new _Point(Origin.X + Math.Cos(frm + angMargin) * _innerRadius, Origin.Y + Math.Sin(frm + angMargin) * _innerRadius);
        _Point endPt2 = new _Point(Origin.X + Math.Cos(frm + angMargin) * Radius, Origin.Y + Math.Sin(frm + angMargin) * Radius);
        double d1 = MathUtils.DistanceToSegement(pt.X, pt.Y, startPt.X, startPt.Y, endPt1.X, endPt1.Y);
        double d2 = MathUtils.DistanceToSegement(pt.X, pt.Y, startPt2.X, startPt2.Y, endPt2.X, endPt2.Y);
        return Math.Min(d1, d2);
    }

    #endregion

    public double InnerRadiusValue
    {
        get { return _innerRadius; }
    }
}
