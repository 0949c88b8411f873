/*
 * Hit area shaped by a w by h bounding box at p0. A central column of width blockW runs the full
 * height. On each side, a triangular wing fills the top band of height h − blockH. The _isPos flag
 * chooses which diagonal of each side cell bounds the wing. Contains tests the column and then the
 * wing slope. Distance returns 0 for a hit and otherwise measures to the box, the column, or
 * sample points along the wing's diagonal.
 */
using System;
using System.Linq;
using C1.Chart;

internal class TrapezoidArea: IHitArea
{
    private _Point _p0;
    private double _w;
    private double _h;
    private bool _isPos;

    private double _marginW;
    private double _marginH;
    private double _blockW;
    private double _blockH;
    private _Point _center;

    public TrapezoidArea(_Point p0, double w, double h, double blockW, double blockH, bool isPos = false)
    {
        _p0 = p0;
        _w = w;
        _h = h;
        _blockW = blockW;
        _blockH = blockH;
        // marginW is the width of each side cell and marginH is the height of the top band. With w
        // 100, h 60, blockW 40 and blockH 40, they are 30 and 20.
        _marginW = (w - blockW) / 2;
        _marginH = h - blockH;
        _center = new _Point(_p0.X + w / 2, _p0.Y + h / 2);
        _isPos = isPos;
    }
     #region IHitArea Members

    public object Tag { get; set; }

    public bool Contains(_Point pt)
    {
        var p0 = _p0;
        var marginW = _marginW;
        var marginH = _marginH;
        if(pt.X >= p0.X && pt.X <= p0.X + _w && pt.Y >= p0.Y 
            && pt.Y <= p0.Y + _h)
        {
            //insteat of using Rect.Conntains
            if(pt.X >= p0.X + marginW && pt.X <= p0.X + _w - marginW)
                return true;

            // Below the top band, the side cells are empty.
            if(pt.Y >  p0.Y + marginH)
                return false;
            
            if(pt.X < _center.X)
            {
                double k = (pt.Y - p0.Y);
                // The ratio of the point's height to its distance from the outer edge is compared
                // with the band's slope marginH/marginW. Using the sizes above, the point (15,5)
                // gives 5/15 = 0.33, which is below 0.67, so it is a hit. _isPos measures the
                // height from the band's bottom instead.
                if(_isPos)
                    return ((-k + marginH)/(pt.X - p0.X)) < (marginH/marginW);
                return (k/(pt.X - p0.X)) < (marginH/marginW);
            }
            else if(pt.X > _center.X)
            {
                double k = (pt.Y - p0.Y);
                if(_isPos)
                    return ((-k + marginH)/((p0.X + _w) - pt.X)) < (marginH/marginW);
                return (k/((p0.X + _w) - pt.X)) < (marginH/marginW);
            }
        }
        return false;
    }

    public double Distance(_Point pt)
    {
        if(this.Contains(pt))
            return 0;
        var p0 = _p0;
        var w = _w;
        var h = _h;
        var marginW = _marginW;
        var marginH = _marginH;
        double d = double.NaN;
        
        // Above or below the box, the distance is to the nearest box corner or the vertical gap.
        if(pt.Y < p0.Y)
        {
            if(pt.X < p0.X)
            {
              d = Math.Sqrt(Math.Pow(p0.X - pt.X, 2) + Math.Pow(p0.Y - pt.Y, 2));
            }
            else if(pt.X >  p0.X + w)
            {
                d = Math.Sqrt(Math.Pow(pt.X - (p0.X + w), 2) + Math.Pow(p0.Y - pt.Y, 2));
            }
            else
                d = p0.Y - pt.Y;
           
        }
        else if(pt.Y > p0.Y + h)
        {
            if(pt.X < p0.X)
                d = Math.Sqrt(Math.Pow(p0.X - pt.X, 2) + Math.Pow(pt.Y - (p0.Y + h), 2));
            else if(pt.X > p0.X + w)
                d = Math.Sqrt(Math.Pow(pt.X - (p0.X + w), 2) + Math.Pow(pt.Y - (p0.Y + h), 2));
            else
                d = pt.Y - (p0.Y + h);
        }
        else
        {
            // Beside the column below the top band, the distance is the horizontal gap to the
            // column. The point (10,40) gives 30 − 10 = 20.
            if(pt.Y > (p0.Y + marginH))
            {
                if(pt.X < p0.X + marginW)
                    d = p0.X + marginW - pt.X;
                else if(pt.X > p0.X + w - marginW)
                    d = pt.X - p0.X - w + marginW;
            }
            else    // pt is not inside Rect((_p0.X + marginW,_p0.Y + marginH, w - 2*marginW, marginH)
            {
                // Inside the band but outside the wing, the result is the smallest distance to
                // three points on the diagonal: the outer top corner, its midpoint, and the inner
                // end at (marginW, marginH).
                if(pt.X < p0.X + marginW)
                {
          d = Math.Min(Math.Min(Math.Sqrt(Math.Pow(p0.X - pt.X, 2) + Math.Pow(pt.Y - p0.Y, 2)), 
                        Math.Sqrt(Math.Pow(pt.X - marginW/2 - p0.X, 2) + Math.Pow(pt.Y - marginH/2 - p0.Y, 2))),
                      Math.Sqrt(Math.Pow(pt.X - marginW - p0.X, 2) + Math.Pow(pt.Y - marginH - p0.Y, 2)));
                }
                else
                {
              d = Math.Min(Math.Min(Math.Sqrt(Math.Pow(pt.X - w - p0.X, 2) + Math.Pow(pt.Y - p0.Y, 2)), 
                           Math.Sqrt(Math.Pow(pt.X - w + marginW/2 - p0.X, 2) + Math.Pow(pt.Y - marginH/2 - p0.Y, 2))),
                          Math.Sqrt(Math.Pow(pt.X - w + marginW - p0.X, 2) + Math.Pow(pt.Y - marginH - p0.Y, 2)));
                }
            }
            return d;
        }
        return d;
    }
    /// <summary>
    /// Center of the bounding box, not of the trapezoid's filled shape.
    /// </summary>
    public _Point CenterPoint
    {
        get { return _center; }
    }
    #endregion
}
