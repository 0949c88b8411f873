/*
 * Hit-tests a circular pie sector. The constructor turns the start angle and sweep from radians
 * into degrees and stores the mid-angle and half-sweep. Angle tests then only measure how far a
 * point deviates from the slice's centre line. A sweep of a full turn or more sets IsFullCircle,
 * which skips that angle test. Subclasses such as DonutArea read these protected fields, and
 * Distance calls Contains first so any contained point scores zero.
 */
using System;
using System.Linq;
using C1.Chart;

internal class ArcArea : IHitArea
{
    #region ** fields

    protected _Point Origin;
    protected double MidAngle;
    protected double HalfSweep;
    protected double Radius;
    protected double RadiusSquared;
    protected bool IsFullCircle;

    #endregion

    #region ** ctor

    public ArcArea(_Point center, double radius, double sectorAngle, double sectorMargin)
    {
        Origin = center;
        Radius = radius;
        if (sectorMargin >= 2 * Math.PI)
        {
            IsFullCircle = true;
        }
        // sectorAngle is the start edge, so adding HalfSweep gives the bisector. For example, a
        // start of 0 with a sweep of π/2 gives HalfSweep 45 and a bisector at 45 degrees.
        HalfSweep = 0.5 * sectorMargin * 180 / Math.PI;  //convert to degree for ease of calculation
        MidAngle = MathUtils.ClampAngle((sectorAngle * 180 / Math.PI) + HalfSweep);
        RadiusSquared = radius * radius;
    }

    #region ** IHitArea

    public virtual bool Contains(_Point pt)
    {
        double dx = pt.X - Origin.X;
        double dy = pt.Y - Origin.Y;

        double r2 = dx * dx + dy * dy;
        if (r2 <= RadiusSquared)
        {
            double ang = Math.Atan2(dy, dx) * 180 / Math.PI;
            double diff = MathUtils.ClampAngle(MidAngle) - (MathUtils.ClampAngle(ang));
            // Shifting the difference by one turn lets angles on either side of the 0/360 seam
            // compare correctly. A raw difference of 340 becomes -20, which falls inside a
            // 30-degree half-sweep.
            if (diff > 180) diff -= 360; else if (diff < -180) diff += 360;
            if (IsFullCircle || Math.Abs(diff) <= HalfSweep)
                return true;
        }

        return false;
    }

    public virtual double Distance(_Point pt)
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
            // The point is outside the radius but within the angular span, so the nearest boundary
            // is the arc. The gap is the point's distance from the centre minus the radius.
            return Math.Sqrt(r2) - Radius;
        }

        // Otherwise the nearest boundary is one of the two straight edges, each a segment from the
        // centre to the arc, and the smaller distance wins.
        double frm = MidAngle * (Math.PI / 180);
        double angMargin = HalfSweep * (Math.PI / 180);
        _Point startPt = Origin;
        _Point endPt1 = new _Point(Origin.X + Math.Cos(frm - angMargin) * Radius, Origin.Y + Math.Sin(frm - angMargin) * Radius);
        _Point endPt2 = new _Point(Origin.X + Math.Cos(frm + angMargin) * Radius, Origin.Y + Math.Sin(frm + angMargin) * Radius);
        double d1 = MathUtils.DistanceToSegement(pt.X, pt.Y, startPt.X, startPt.Y, endPt1.X, endPt1.Y);
        double d2 = MathUtils.DistanceToSegement(pt.X, pt.Y, startPt.X, startPt.Y, endPt2.X, endPt2.Y);
        return Math.Min(d1, d2);
    }

    #endregion

    #region ** object model

    public _Point Center
    {
        get { return Origin; }
    }
    public double ArcRadius
    {
        get { return Radius; }
    }

    public double Direction
    {
        get { return MidAngle; }
    }

    public double HalfSpan
    {
        get { return HalfSweep; }
    }

    /// <summary>
    /// Get or sets extra user information associated with the point.
    /// </summary>
    public object Tag { get; set; }

    #endregion
    #endregion
}
