/*
 * Draws chart primitives onto a GDI+ Graphics and clips polylines and segments to a rectangle.
 * GdiRenderEngine holds drawing state that the Set* methods change and every Draw* call reads: a
 * pen, a reusable solid fill brush, an active fill and stroke brush, a font, a dash pattern and an
 * optional clip rectangle. That state must therefore be set before the shapes that use it. Attach
 * must run first, since it supplies the Graphics and creates the default pen, brush and font that
 * the setters and drawers use. When a clip rectangle is set, DrawLines passes its points through
 * LineClipper, which uses outcode (Cohen–Sutherland) clipping to split the polyline into the runs
 * that lie inside.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using C1.Chart;

internal class GdiRenderEngine : IRenderEngine2, IRenderEngine, IDisposable, IImageLayoutRenderer, IRenderSurface2
{
    public Graphics Graphics
    {
        get { return _graphics; }
    }

    /// <summary>
    /// Replaces the pen with a new one of the given ARGB colour. It carries over the old width (1
    /// when there was no pen) and the current dash pattern, so a colour change does not reset
    /// thickness or dashes.
    /// </summary>
    public void SetStrokeColor(int stroke)
    {
        float len = 1f;
        if (_strPen != null)
        {
            len = _strPen.Width;
            _strPen.Dispose();
        }
        _strPen = new Pen(Color.FromArgb(stroke));
        // MiterClipped keeps polyline corners sharp but cuts them off where the miter would grow
        // past the pen's miter limit.
        _strPen.LineJoin = LineJoin.MiterClipped;
        if (_strPattern!= null && _strPattern.Length > 0)
        {
            _strPen.DashStyle = DashStyle.Custom;
            _strPen.DashPattern = _strPattern;
        }
        _strPen.Width = len;
    }

    /// <summary>
    /// Needs an existing pen, created by Attach or SetStrokeColor. The width survives later colour
    /// changes because SetStrokeColor copies it.
    /// </summary>
    public void SetStrokeThickness(double thickness)
    {
        _strPen.Width = (float)thickness;
    }

    /// <summary>
    /// Converts the pattern to floats and stores it so later pens reuse it. A null pattern means
    /// solid. An empty array also gives a solid pen but makes IsVisible false, which suppresses
    /// stroked output in the drawing methods that check it.
    /// </summary>
    public void SetStrokePattern(double[] pattern)
    {
        if (pattern != null)
        {
            var count = pattern.Length;
            _strPattern = new float[count];
            for(int i=0; i<count; i++)
            {
                _strPattern[i] = (float)pattern[i];
            }
        }
        else
        {
            _strPattern = null;
        }
        // Before Attach there may be no pen yet; the stored pattern is then applied when
        // SetStrokeColor builds one.
        if (_strPen != null)
        {
            if (_strPattern != null && _strPattern.Length > 0)
            {
                _strPen.DashStyle = DashStyle.Custom;
                _strPen.DashPattern = _strPattern;
            }
            else
            {
                _strPen.DashStyle = DashStyle.Solid;
            }
        }
    }

    /// <summary>
    /// Recolours the shared solid brush in place and makes it the active fill, replacing any other
    /// brush set by SetFill. Attach must have created the brush.
    /// </summary>
    public void SetFillColor(int fill)
    {
        _fillBrush.Color = Color.FromArgb(fill);
        _fill = _fillBrush;
    }

    public object SetOpacity(object clr, double opacity)
    {
        return RenderUtils.SetOpacity(clr, opacity);
    }

    /// <summary>
    /// Only a Font is accepted; anything else leaves the current font. A font made by Attach is
    /// disposed before being replaced. A font passed in here is marked as not owned, so Dispose
    /// leaves it alone.
    /// </summary>
    public void SetFont(object font)
    {
        Font f = font as Font;
        if (f != null)
        {
            if (_font != null && _disposeFont)
            {
                _font.Dispose();
            }
            _font = f;
            _disposeFont = false;
        }
    }

    /// <summary>
    /// An int is taken as an ARGB colour and leaves _stroke as it was. A SolidBrush is kept in
    /// _stroke, which text drawing uses when there is no fill, and its colour rebuilds the pen. Any
    /// other value, null included, clears _stroke and makes the pen transparent, which DrawPolygon
    /// checks to skip its outline.
    /// </summary>
    public void SetStroke(object stroke)
    {
        if (stroke is int)
        {
            SetStrokeColor((int)stroke);
        }
        else
        {
            _stroke = stroke as SolidBrush;
            if (_stroke != null)
            {
                SetStrokeColor(((SolidBrush)_stroke).Color.ToArgb());
            }
            else
            {
                _strPen.Color = Color.Transparent;
            }
        }
    }

    /// <summary>
    /// An int recolours the shared solid brush. Any other value becomes the active fill if it is a
    /// Brush. Null or a non-brush leaves no fill, so fills are skipped and text uses the stroke
    /// brush.
    /// </summary>
    public void SetFill(object fill)
    {
        if (fill is int)
        {
            SetFillColor((int)fill);
        }
        else
        {
            _fill = fill as Brush;
        }
    }

    /// <summary>
    /// Binds the engine to a Graphics for later calls. Pen, fill brush and font are created only
    /// the first time and kept across later Attach calls, so colours, widths and fonts carry over
    /// to the new surface. _fill stays null until SetFill or SetFillColor runs, so nothing is
    /// filled before that.
    /// </summary>
    public void Attach(Graphics g)
    {
        _graphics = g;
        if (_strPen == null)
        {
            _strPen = new Pen(Color.Black);
        }
        if (_fillBrush == null)
        {
            _fillBrush = new SolidBrush(Color.Gray);
        }

        if (_font == null)
        {
            _font = new Font(FontFamily.GenericSansSerif, 10);
            _disposeFont = true;
        }
    }

    /// <summary>
    /// Not passed through LineClipper; only the Graphics clip set by SetClipRect limits it.
    /// </summary>
    public void DrawLine(double x1, double y1, double x2, double y2)
    {
        if (!IsVisible)
        {
            return;
        }
        _graphics.DrawLine(_strPen, (float)x1, (float)y1, (float)x2, (float)y2);
    }

    /// <summary>
    /// Needs at least two points, and ys must be at least as long as xs. With a clip rectangle,
    /// LineClipper splits the line into the runs inside it. Each run is drawn separately, so pieces
    /// outside are dropped rather than joined across the gap.
    /// </summary>
    public void DrawLines(double[] xs, double[] ys)
    {
        int count = xs.Length;
        if (count < 2)
        {
            return;
        }

        if (!IsVisible)
        {
            return;
        }

        if (_clipRect != null)
        {
            List<PointF[]> arPnts = LineClipper.ClipPolyline(xs, ys, _clipRect.Value);
            foreach (PointF[] pnts in arPnts)
            {
                _graphics.DrawLines(_strPen, pnts);
            }
        }
        else
        {
            PointF[] pnts;
            pnts = new PointF[count];
            for (int i = 0; i < count; i++)
            {
                float x = (float)xs[i];
                float y = (float)ys[i];
                pnts[i] = new PointF(x, y);
            }
            _graphics.DrawLines(_strPen, pnts);
        }
    }

    /// <summary>
    /// Draws the polyline in chunks of at most 2000 segments.
    /// </summary>
    public void DrawLineChunks(IList<double> xs, IList<double> ys)
    {
        int count = xs.Count;
        if (count < 2)
        {
            return;
        }
        
        // Example with 4500 points: the chunks cover indices 0–2000, 2000–4000 and 4000–4499. Each
        // chunk starts on the previous chunk's last point so the line stays continuous.
        if (count > 2000)
        {
            PointF[] pnts = new PointF[2001];
            for (int st = 0; st < count - 1;)
            {
                int end = st + 2000;
                if (end >= count)
                {
                    end = count - 1;
                    // Only the last chunk gets a shorter array, end - st + 1 points (500 in the
                    // example); earlier chunks reuse the 2001-point array.
                    pnts = new PointF[end - st + 1];
                }
                for (int i = 0; i < pnts.Length; i++)
                {
                    pnts[i] = new PointF((float)xs[st + i], (float)ys[st + i]);
                }
                _graphics.DrawLines(_strPen, pnts);
                st = end;
            }
        }
        else
        {
            PointF[] pnts = new PointF[count];
            for (int i = 0; i < count; i++)
            {
                pnts[i] = new PointF((float)xs[i], (float)ys[i]);
            }
            _graphics.DrawLines(_strPen, pnts);
        }
    }

    /// <summary>
    /// Fills first and strokes after, so the outline lies on top of the fill. Any exception while
    /// building or drawing the polygon is caught and ignored, leaving nothing or only the fill
    /// drawn.
    /// </summary>
    public void DrawPolygon(double[] xs, double[] ys)
    {
        try
        {
            var count = xs.Length;
            // Fewer than two points draws nothing.
            if (count < 2)
            {
                return;
            }

            PointF[] pnts = new PointF[count];
            for (int i = 0; i < count; i++)
            {
                pnts[i] = new PointF((float)xs[i], (float)ys[i]);
            }

            if (_fill != null)
            {
                _graphics.FillPolygon(_fill, pnts);
            }
            // SetStroke with a non-brush value makes the pen transparent, and this test uses that
            // to skip the outline.
            if (_strPen.Color != Color.Transparent && IsVisible)
            {
                _graphics.DrawPolygon(_strPen, pnts);
            }
        }
        catch { }
    }

    public void DrawImage(object image, double x, double y, double w, double h)
    {
        Image img = image as Image;
        if (img != null)
        {
            _graphics.DrawImage(img, (int)x, (int)y, (int)w, (int)h);
        }
    }

    /// <summary>
    /// A zero ARGB value in the shared brush or in the pen counts as no fill or no outline.
    /// </summary>
    public void DrawRect(double x, double y, double w, double h)
    {
        int nFill = _fillBrush.Color.ToArgb();
        int nStroke = _strPen.Color.ToArgb();

        if (_clipRect != null)
        {
            _Rect rc = _clipRect.Value;

            if (rc.Contains(x, y) && rc.Contains(x + w, y + w))
            {
                // We are inside the clip rect, no need to intersect.
            }
            else
            {
                // On this path the fill is limited to the intersection with the clip rectangle. An
                // empty intersection draws nothing, not even the outline.
                var rect = new _Rect(x, y, w, h);
                var rcInt = _Rect.Intersect(_clipRect.Value, rect);
                if (rcInt != _Rect.Empty)
                {
                    if (nFill != 0 && _fill != null)
                    {
                        _graphics.FillRectangle(_fill, (float)rcInt.Left, (float)rcInt.Top, (float)rcInt.Width, (float)rcInt.Height);
                    }
                    if (nStroke != 0 && IsVisible)
                    {
                        try
                        {
                            // The outline is the full rectangle drawn as a polygon; the Graphics
                            // clip set in SetClipRect trims what falls outside. Errors from
                            // DrawPolygon are swallowed.
                            _graphics.DrawPolygon(_strPen, new PointF[] { 
                                new PointF((float)x, (float)y), 
                                new PointF((float)(x + w), (float)y), 
                                new PointF((float)(x + w), (float)(y + h)),
                                new PointF((float)x, (float)(y + h)) 
                            });
                        }
                        catch { }
                    }
                }
                // Returning here keeps the unclipped fill and outline below from drawing a second
                // time.
                return;
            }
        }

        if (nFill != 0 && _fill != null)
        {
            _graphics.FillRectangle(_fill, (float)x, (float)y, (float)w, (float)h);
        }
        if (nStroke != 0 && IsVisible)
        {
            _graphics.DrawRectangle(_strPen, (float)x, (float)y, (float)w, (float)h);
        }
    }

    /// <summary>
    /// Converts centre and radii to the bounding box GDI+ needs. Example: cx 50, cy 40, rx 10, ry 5
    /// gives left 40, top 35, width 20, height 10.
    /// </summary>
    public void DrawEllipse(double cx, double cy, double rx, double ry)
    {
        var left = (float)(cx - rx);
        var top = (float)(cy - ry);
        var w = (float)(2.0 * rx);
        var h = (float)(2.0 * ry);
        if (_fillBrush.Color.ToArgb() != 0 && _fill != null)
        {
            _graphics.FillEllipse(_fill, left, top, w, h);
        }
        if (_strPen.Color.ToArgb() != 0 && IsVisible)
        {
            _graphics.DrawEllipse(_strPen, left, top, w, h);
        }
    }

    /// <summary>
    /// Outlines each rectangle with the current pen and never fills them.
    /// </summary>
    public void DrawRectangles(_Rect[] rcs)
    {
        var count = rcs.Length;
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            var rc = rcs[i];
            rects[i] = new RectangleF((float)rc.Left, (float)rc.Top, (float)rc.Width, (float)rc.Height);
        }
        _graphics.DrawRectangles(_strPen, rects);
    }

    /// <summary>
    /// Measures with the current font on the attached Graphics, so Attach must have run.
    /// </summary>
    public _Size MeasureString(string txt)
    {
        var sz = _graphics.MeasureString(txt, _font);
        return new _Size(sz.Width, sz.Height);
    }

    /// <summary>
    /// The size bounds the layout box, so text wider than sz.Width wraps and the returned height
    /// grows.
    /// </summary>
    public _Size MeasureString(string txt, _Size sz)
    {
        var sz2 = _graphics.MeasureString(txt, _font, new SizeF((float)sz.Width, (float)sz.Height));
        return new _Size(sz2.Width, sz2.Height);
    }

    /// <summary>
    /// Text is painted with the active fill, or with the stroke brush when there is no fill. With
    /// neither, nothing is drawn.
    /// </summary>
    public void DrawString(string txt, _Point pt)
    {
        var fill = _fill ?? _stroke;
        if (fill != null)
        {
            _graphics.DrawString(txt, _font, fill, new PointF((float)pt.X, (float)pt.Y));
        }
    }

    /// <summary>
    /// GDI+ wraps the text inside the given rectangle.
    /// </summary>
    public void DrawString(string txt, _Rect rect, TextWrapping wrap = TextWrapping.None)
    {
        var fill = _fill ?? _stroke;
        if (fill != null)
        {
            _graphics.DrawString(txt, _font, fill, new RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height));
        }
    }

    /// <summary>
    /// angle is in degrees. It is negated before RotateAt, so with y growing downward the text
    /// turns counterclockwise on screen. The text is shifted up by its measured height so its
    /// bottom edge sits at pt.Y. The previous transform is restored afterwards so later drawing is
    /// not rotated.
    /// </summary>
    public void DrawStringRotated(string txt, _Point pt, _Point pivot, double angle)
    {
        var fill = _fill ?? _stroke;
        if (fill != null)
        {
            var transform = _graphics.Transform;
            using (Matrix m = transform.Clone())
            {
                var size = _graphics.MeasureString(txt, _font);
                m.RotateAt(-(float)angle, new PointF((float)pivot.X, (float)pivot.Y));
                _graphics.Transform = m;
                _graphics.DrawString(txt, _font, fill, new PointF((float)pt.X, (float)pt.Y - size.Height));
                _graphics.Transform = transform;
            }
        }
    }

    /// <summary>
    /// The rectangle is kept for the software clipping in DrawLines and DrawRect and is also
    /// applied as the Graphics clip. Null clears both.
    /// </summary>
    public void SetClipRect(_Rect? rc)
    {
        _clipRect = rc;
        if (rc.HasValue)
        {
            _Rect r = rc.Value;
            _graphics.SetClip(new RectangleF((float)r.Left, (float)r.Top, (float)r.Width, (float)r.Height));
        }
        else
        {
            _graphics.ResetClip();
        }
    }

    /// <summary>
    /// Angles arrive in radians: sa is the start and ea the extent, both converted to degrees for
    /// GDI+. So sweep holds the start angle and span the extent. Example: sa = π/2 and ea = π give
    /// a pie starting at 90° and spanning 180°. Radii below 1 draw nothing.
    /// </summary>
    public void DrawPieSegment(double cx, double cy, double r, double sa, double ea)
    {
        if (r < 1) return;

        var sweep = sa * 180 / Math.PI;
        var span = ea * 180 / Math.PI;

        var w = (float)(r * 2);
        if (_fillBrush.Color.ToArgb() != 0 && _fill != null)
        {
            _graphics.FillPie(_fill, (float)(cx - r), (float)(cy - r), w, w, (float)sweep, (float)span);
        }

        if (_strPen.Color.ToArgb() != 0 && IsVisible)
        {
            // Only an extent of exactly 2π counts as a full circle.
            bool fullCircle = ea == Math.PI * 2;
            LineJoin oldLineJoin = _strPen.LineJoin;
            // Round joins shape the corners at the centre and at the arc ends. The previous join
            // is put back afterwards so other shapes keep theirs.
            _strPen.LineJoin = LineJoin.Round;

            if (fullCircle)
            {
                // DrawPie method draws a line from the last point to the center point. That's why the draw circle using DrawEllipse method.
                _graphics.DrawEllipse(_strPen, (float)(cx - r), (float)(cy - r), w, w);
            }
            else
            {
                _graphics.DrawPie(_strPen, (float)(cx - r), (float)(cy - r), w, w, (float)sweep, (float)span);
            }
            _strPen.LineJoin = oldLineJoin;
        }
    }

    /// <summary>
    /// Builds a closed ring sector. p1 and p2 lie on the inner ring at the start and end angles, p3
    /// and p4 on the outer ring at the end and start. The path runs from p4 to p1, forward along
    /// the inner arc, from p2 to p3, then back along the outer arc with a negative sweep. Example:
    /// centre (0,0), ir 10, or 20, sa 0, ea π/2 gives p1 (10,0), p2 about (0,10), p3 about (0,20),
    /// p4 (20,0). w and h are the inner and outer diameters. Inner radii below 1 draw nothing.
    /// </summary>
    public void DrawDonutSegment(double cx, double cy, double ir, double or, double sa, double ea)
    {
        if (ir < 1) return;

        var sweep = (float)(sa * 180 / Math.PI);
        var span = (float)(ea * 180 / Math.PI);
        var w = (float)(ir * 2);
        var h = (float)(or * 2);

        PointF p1 = new PointF((float)cx, (float)cy);
        p1.X += (float)(ir * Math.Cos(sa));
        p1.Y += (float)(ir * Math.Sin(sa));

        var a2 = sa + ea;

        PointF p2 = new PointF((float)cx, (float)cy);
        p2.X += (float)(ir * Math.Cos(a2));
        p2.Y += (float)(ir * Math.Sin(a2));

        PointF p3 = new PointF((float)cx, (float)cy);
        p3.X += (float)(or * Math.Cos(a2));
        p3.Y += (float)(or * Math.Sin(a2));

        PointF p4 = new PointF((float)cx, (float)cy);
        p4.X += (float)(or * Math.Cos(sa));
        p4.Y += (float)(or * Math.Sin(sa));

        GraphicsPath gp = new GraphicsPath();
        gp.StartFigure();
        gp.AddLine(p4, p1);
        gp.AddArc((float)(cx - ir), (float)(cy - ir), w, w, sweep, span);
        gp.AddLine(p2, p3);
        gp.AddArc((float)(cx - or), (float)(cy - or), h, h, sweep + span, -span);
        gp.CloseFigure();

        if (_fillBrush.Color.ToArgb() != 0 && _fill != null)
        {
            _graphics.FillPath(_fill, gp);
        }

        if (_strPen.Color.ToArgb() != 0 && IsVisible)
        {
            _graphics.DrawPath(_strPen, gp);
        }
    }

    /// <summary>
    /// Releases the pen, the shared brush, and the font only if Attach created it. Fields are
    /// nulled so a second Dispose does nothing and a later Attach rebuilds the defaults. The
    /// attached Graphics is not disposed.
    /// </summary>
    public void Dispose()
    {
        if (_strPen != null)
        {
            _strPen.Dispose();
            _strPen = null;
        }

        if (_fillBrush != null)
        {
            _fillBrush.Dispose();
            _fillBrush = null;
        }

        if (_font != null)
        {
            if (_disposeFont)
            {
                _font.Dispose();
            }
            _font = null;
        }
    }

    /// <summary>
    /// Only a Bitmap is used. No brush transform is set, so the texture tiles from the Graphics
    /// origin rather than from the rectangle's corner. The brush is disposed after the fill.
    /// </summary>
    public void FillWithImagePattern(object image, double x, double y, double w, double h)
    {
        Bitmap bmp = image as Bitmap;
        if (bmp != null)
        {
            using (TextureBrush brush = new TextureBrush(bmp, WrapMode.Tile))
            {
                _graphics.FillRectangle(brush, new RectangleF((float)x, (float)y, (float)w, (float)h));
            }
        }
    }

    /// <summary>
    /// Lays text out with the vertical-direction format and no width limit, so the result is the
    /// size of the text running top to bottom.
    /// </summary>
    public _Size MeasureStringWrapped(string str)
    {
        var size = _graphics.MeasureString(str, _font, int.MaxValue, _strFormat);
        return new _Size(size.Width, size.Height);
    }

    /// <summary>
    /// Uses the same vertical format as MeasureStringWrapped, so the drawn text matches the
    /// measured size.
    /// </summary>
    public void DrawStringWrapped(string str, _Point pt)
    {
        var fill = _fill ?? _stroke;
        if (fill != null)
        {
            _graphics.DrawString(str, _font, fill, new PointF((float)pt.X, (float)pt.Y), _strFormat);
        }
    }

    /// <summary>
    /// False only for an empty dash pattern; null or a non-empty pattern leaves strokes visible.
    /// </summary>
    private bool IsVisible
    {
        get
        {
            return _strPattern == null || _strPattern.Length != 0;
        }
    }

    Graphics _graphics;
    Pen _strPen;
    SolidBrush _fillBrush;
    Font _font;
    /// <summary>
    /// True only while _font is the default created by Attach, which the engine then disposes
    /// itself.
    /// </summary>
    bool _disposeFont;
    StringFormat _strFormat = new StringFormat() { FormatFlags = StringFormatFlags.DirectionVertical }; 
    /// <summary>
    /// _fill is the active fill, and null means none. _stroke is the SolidBrush last given to
    /// SetStroke and paints text when _fill is null.
    /// </summary>
    Brush _stroke, _fill;
    float[] _strPattern;
    /// <summary>
    /// Null when no clip rectangle is set. DrawLines and DrawRect clip in software only when it has
    /// a value.
    /// </summary>
    _Rect? _clipRect;
}

/// <summary>
/// Clips lines to a rectangle in y-down coordinates using outcodes: bit 1 is left, 2 right, 4 below
/// Bottom and 8 above Top.
/// </summary>
internal class LineClipper
{
    /// <summary>
    /// Clips each consecutive segment and joins the surviving pieces into one run while each piece
    /// starts where the previous one ended; any gap starts a new run. Example: a line that leaves
    /// the rectangle and comes back yields two arrays. Fewer than two points give an empty list.
    /// </summary>
    public static List<PointF[]> ClipPolyline(double[] xs, double[] ys, _Rect clipRect)
    {
        var result = new List<PointF[]>();
        List<PointF> pnts = null;
        var count = xs.Length;
        for (int i = 1; i < count; i++)
        {
            var pts = ClipSegment(clipRect, new _Point[] { new _Point(xs[i-1], ys[i-1]), new _Point(xs[i], ys[i]) });
            if (pts != null)
            {
                if (pnts == null)
                {
                    pnts = new List<PointF>();
                    pnts.Add(new PointF((float)pts[0].X, (float)pts[0].Y));
                    pnts.Add(new PointF((float)pts[1].X, (float)pts[1].Y));
                }
                else
                {
                    var ptLast = pnts.Last();
                    // Points are compared after conversion to float, so only an exact match
                    // continues the current run.
                    if (ptLast.X != (float)pts[0].X || ptLast.Y != (float)pts[0].Y)
                    {
                        result.Add(pnts.ToArray());
                        pnts = new List<PointF>();
                        pnts.Add(new PointF((float)pts[0].X, (float)pts[0].Y));
                        pnts.Add(new PointF((float)pts[1].X, (float)pts[1].Y));
                    }
                    else
                    {
                        pnts.Add(new PointF((float)pts[1].X, (float)pts[1].Y));
                    }
                }
            }
        }
        if (pnts != null && pnts.Count > 0)
        {
            result.Add(pnts.ToArray());
        }
        return result;
    }

    /// <summary>
    /// Returns the part of the segment inside the rectangle, or null if there is none. Example with
    /// a rectangle 0–10 on both axes and segment (-5,5)–(5,5): p1 gets outcode 1 and the left edge
    /// moves it to (0,5). The next pass finds both ends inside and returns (0,5),(5,5).
    /// </summary>
    public static _Point[] ClipSegment(_Rect rect, _Point[] points)
    {
        var p1 = new _Point(points[0].X, points[0].Y);
        var p2 = new _Point(points[1].X, points[1].Y);

        int outcode1, outcode2;

        double k1 = 0, k2 = 0;
        bool isLine = false;
        int i = 4; // repeat maximum 4 times

        outcode1 = ComputeOutCode(rect, p1.X, p1.Y);
        outcode2 = ComputeOutCode(rect, p2.X, p2.Y);

        var dX = p2.X - p1.X;
        var dY = p2.Y - p1.Y;

        // k1 (dy/dx) serves the left and right edges, k2 (dx/dy) the top and bottom. A vertical
        // segment leaves k1 at 0 but never needs it, because one lying left or right of the
        // rectangle has the same bit on both ends and is rejected. Horizontal segments behave the
        // same way with k2. A zero-length segment is kept only if its point is inside.
        if (dX != 0)
        {
            k1 = dY / dX;
        }
        else if (dY == 0)
        {
            if (outcode1 == 0 && outcode2 == 0)
            {
                return new _Point[] { new _Point(p1.X, p1.Y), new _Point(p2.X, p2.Y) };
            }
            else
            {
                return null;
            }
        }

        if (dY != 0)
        {
            k2 = dX / dY;
        }

        // i starts at 4 and is tested after the post-decrement, so the loop runs at most five
        // passes. Each pass moves one outside endpoint onto one edge. A segment not settled by
        // then is treated as rejected.
        while (i-- >= 0)
        {
            // A bit shared by both outcodes means both ends lie beyond the same edge, so no part
            // can be inside.
            if ((outcode1 & outcode2) > 0) // line is outside
            {
                break;
            }
            if (outcode1 == 0 && outcode2 == 0) // line is inside
            {
                isLine = true;
                break;
            }

            // Swapping makes p1 the endpoint still outside, so the edge step below always moves
            // p1. After a swap the result comes back in reverse order.
            if (outcode1 == 0)
            {
                var tmpInt = outcode1;
                outcode1 = outcode2;
                outcode2 = tmpInt;

                var tmpDouble = p1.X;
                p1.X = p2.X;
                p2.X = tmpDouble;

                tmpDouble = p1.Y;
                p1.Y = p2.Y;
                p2.Y = tmpDouble;
            }

            if ((outcode1 & 1) > 0) // left
            {
                p1.Y += k1 * (rect.Left - p1.X);
                p1.X = rect.Left;
            }
            else if ((outcode1 & 2) > 0) // right
            {
                p1.Y += k1 * (rect.Right - p1.X);
                p1.X = rect.Right;
            }
            else if ((outcode1 & 4) > 0) // bottom
            {
                p1.X += k2 * (rect.Bottom - p1.Y);
                p1.Y = rect.Bottom;
            }
            else if ((outcode1 & 8) > 0) // top
            {
                p1.X += k2 * (rect.Top - p1.Y);
                p1.Y = rect.Top;
            }

            // Recomputed because moving onto one edge can leave the point beyond another, as at a
            // corner.
            outcode1 = ComputeOutCode(rect, p1.X, p1.Y);
        }

        if (isLine)
        {
            return new _Point[] { new _Point(p1.X, p1.Y), new _Point(p2.X, p2.Y) };
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The x and y bits are set independently, so a point beyond a corner gets two bits. Example:
    /// left and above gives 1 + 8 = 9.
    /// </summary>
    static int ComputeOutCode(_Rect rect, double x, double y)
    {
        int code = 0;
        if (x < rect.Left)
        {
            code += 1;
        }
        else if (x > rect.Right)
        {
            code += 2;
        }
        if (y > rect.Bottom)
        {
            code += 4;
        }
        else if (y < rect.Top)
        {
            code += 8;
        }
        return code;
    }

    /// <summary>
    /// Same clipping as ClipSegment, applied to ref coordinates: (x, y) is the first endpoint and
    /// (p1x, p1y) the second. They are written back, possibly swapped, only when true is returned;
    /// on false they stay as passed in.
    /// </summary>
    public static bool ClipLine(_Rect rect, ref double x, ref double y, ref double p1x, ref double p1y)
    {
        int outcode1, outcode2;
        double k1 = 0, k2 = 0;
        bool isLine = false;
        int i = 4; // repeat maximum 4 times

        double left = x;
        double top = y;
        double right = p1x;
        double bottom = p1y;

        outcode1 = ComputeOutCode(rect, left, top);
        outcode2 = ComputeOutCode(rect, right, bottom);

        var dX = right - left;
        var dY = bottom - top;

        if (dX != 0)
        {
            k1 = dY / dX;
        }
        else if (dY == 0)
        {
            if (outcode1 == 0 && outcode2 == 0)
            {
                x = left;
                y = top;
                p1x = right;
                p1y = bottom;
                return true;
            }
            return false;
        }

        if (dY != 0)
        {
            k2 = dX / dY;
        }

        while (i-- >= 0)
        {
            if ((outcode1 & outcode2) > 0) // line is outside
            {
                break;
            }
            if (outcode1 == 0 && outcode2 == 0) // line is inside
            {
                isLine = true;
                break;
            }

            if (outcode1 == 0)
            {
                var tmpInt = outcode1;
                outcode1 = outcode2;
                outcode2 = tmpInt;

                var tmpDouble = left;
                left = right;
                right = tmpDouble;

                tmpDouble = top;
                top = bottom;
                bottom = tmpDouble;
            }

            if ((outcode1 & 1) > 0) // left
            {
                top += k1 * (rect.Left - left);
                left = rect.Left;
            }
            else if ((outcode1 & 2) > 0) // right
            {
                top += k1 * (rect.Right - left);
                left = rect.Right;
            }
            else if ((outcode1 & 4) > 0) // bottom
            {
                left += k2 * (rect.Bottom - top);
                top = rect.Bottom;
            }
            else if ((outcode1 & 8) > 0) // top
            {
                left += k2 * (rect.Top - top);
                top = rect.Top;
            }

            outcode1 = ComputeOutCode(rect, left, top);
        }

        if (isLine)
        {
            x = left;
            y = top;
            p1x = right;
            p1y = bottom;
            return true;
        }
        else
        {
            return false;
        }
    }
}
