/*
 * Produces SVG chart output by filling in the drawing state and hooks of ChartRenderEngineBase.
 * Brushes and colours are reduced to ARGB integers, colours become hex strings with a separate
 * opacity, and fonts become size, unit, family and style values. Text is measured with the
 * Graphics of a 1×1 bitmap using the current font. Image pattern fills add pattern elements under
 * a defs element in the canvas, plus rectangles that refer to them by id. Dispose releases the
 * measuring Graphics and bitmap.
 */
using System.Drawing;
using C1.Chart;
using System.Xml.Linq;
using System;

internal class SvgRenderEngine : ChartRenderEngineBase, IDisposable, IImageLayoutRenderer, IRenderEngine
{
    Font _font;
    /// <summary>
    /// SetFont divides point sizes by this value: a 9 pt font gives 9 / 0.75 = 12.
    /// </summary>
    const float FootPointToPixel = 0.75f;
    Graphics _g;
    Bitmap _bmp;
    /// <summary>
    /// Counter for unique pattern ids, advanced once per image fill.
    /// </summary>
    int _patternIndex;

    /// <summary>
    /// Initializes a new instance of the <see cref="SvgRenderEngine"/> class.
    /// </summary>
    /// <param name="width">The width of canvas in pixel</param>
    /// <param name="height">The height of canvas in pixel</param>
    public SvgRenderEngine(double width, double height)
        : base(width, height)
    {
        _font = new Font(FontFamily.GenericSansSerif, 10);
        // The 1×1 bitmap exists only to supply a Graphics for measuring text.
        _bmp = new Bitmap(1, 1);
        _g = Graphics.FromImage(_bmp);
    }

    #region implement/override rendering methods

    /// <summary>
    /// Null or empty text measures as an empty size without calling GDI+.
    /// </summary>
    public override _Size MeasureString(string txt)
    {
        if (string.IsNullOrEmpty(txt))
        {
            return new _Size();
        }
        var size = _g.MeasureString(txt, _font);
        return new _Size(size.Width, size.Height);
    }

    public override _Size MeasureString(string txt, _Size sz)
    {
        if (string.IsNullOrEmpty(txt))
        {
            return new _Size();
        }
        var szF = _g.MeasureString(txt, _font, new SizeF((float)sz.Width, (float)sz.Height));
        return new _Size(szF.Width, szF.Height);
    }

    /// <summary>
    /// null maps to 0, which ColorToHex turns into none. Any other type that is neither int nor
    /// SolidBrush leaves the stroke unchanged.
    /// </summary>
    public override void SetStroke(object stroke)
    {
        if (stroke is int)
        {
            SetStroke((int)stroke);
        }
        else if (stroke is SolidBrush)
        {
            SetStroke(((SolidBrush)stroke).Color.ToArgb());
        }
        else if (stroke == null) // brush is null
        {
            SetStroke(0);
        }
    }

    /// <summary>
    /// Unlike SetStroke, every value that is not an int or SolidBrush, null included, clears the
    /// fill to 0.
    /// </summary>
    public override void SetFill(object fill)
    {
        if (fill is int)
        {
            SetFill((int)fill);
        }
        else if (fill is SolidBrush)
        {
            SetFill(((SolidBrush)fill).Color.ToArgb());
        }
        else
        {
            SetFill(0);
        }
    }

    /// <summary>
    /// Non-Font values are ignored.
    /// </summary>
    public override void SetFont(object font)
    {
        Font f = font as Font;
        if (f != null)
        {
            _font = f;
            _fontSize = _font.Size;
            _fontSizeInPt = _font.Unit == GraphicsUnit.Point ? _fontSize / FootPointToPixel : _fontSize;
            _fontUnit = _font.Unit == GraphicsUnit.Point ? "pt" : "px";
            _fontFamily = _font.FontFamily.Name;
            _italic = f.Italic;
            _bold = f.Bold;
        }
    }

    /// <summary>
    /// Non-Bitmap images give null, which FillWithImagePattern treats as nothing to draw.
    /// </summary>
    protected override byte[] ImageToBytes(object image)
    {
        byte[] bytes = null;
        Bitmap bmp = image as Bitmap;
        if (bmp != null)
        {
            ImageConverter converter = new ImageConverter();
            bytes = (byte[])converter.ConvertTo(bmp, typeof(byte[]));
        }
        return bytes;
    }

    public void FillWithImagePattern(object image, double x, double y, double w, double h)
    {
        byte[] bytes = ImageToBytes(image);
        if (bytes != null)
        {
            // defs is created on first use and put first in the canvas, ahead of the elements that
            // refer to it.
            if (_defs == null)
            {
                _defs = new XElement(_ns + "defs");
                _cvs.AddFirst(_defs);
            }

            Image img = image as Image;

            XElement eImage = new XElement(_ns + "image");
            eImage.SetAttributeValue("x", 0);
            eImage.SetAttributeValue("y", 0);
            eImage.SetAttributeValue("width", img.Width);
            eImage.SetAttributeValue("height", img.Height);
            var base64StringImage = Convert.ToBase64String(bytes);
            eImage.SetAttributeValue("href", string.Format("data:image/png;base64,{0}", base64StringImage));

            // Pattern element
            XElement ePattern = new XElement(_ns + "pattern");
            ePattern.SetAttributeValue("width", img.Width);
            ePattern.SetAttributeValue("height", img.Height);
            // userSpaceOnUse makes each tile the image's pixel size, with tiles anchored at the
            // user-space origin rather than at the rectangle.
            ePattern.SetAttributeValue("patternUnits", "userSpaceOnUse");
            // The first fill gets id pattern0, the next pattern1, and so on.
            var ptId = string.Format("pattern{0}", _patternIndex++);
            ePattern.SetAttributeValue("id", ptId);
            ePattern.Add(eImage);
            _defs.Add(ePattern);

            // Rectangle element
            XElement eRect = new XElement(_ns + "rect");
            eRect.SetAttributeValue("fill", string.Format("url(#{0})", ptId));
            eRect.SetAttributeValue("x", Str(x));
            eRect.SetAttributeValue("y", Str(y));
            eRect.SetAttributeValue("width", Str(w));
            eRect.SetAttributeValue("height", Str(h));
            _cvs.Add(eRect);
        }
    }

    /// <summary>
    /// Returns only RGB; alpha goes through ColorOpacity. Example: ARGB 0x80FF0000 gives #FF0000
    /// with opacity 128/255, about 0.5. Exactly 0 gives none.
    /// </summary>
    protected override string ColorToHex(int stroke)
    {
        if (stroke != 0)
        {
            Color color = Color.FromArgb(stroke);
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }
        return "none";
    }

    /// <summary>
    /// Zero already maps to none in ColorToHex, so full opacity 1 is returned for it.
    /// </summary>
    protected override double ColorOpacity(int stroke)
    {
        if (stroke != 0)
        {
            Color color = Color.FromArgb(stroke);
            return color.A / 255.0;
        }
        return 1;
    }
    #endregion

    /// <summary>
    /// Releases the measuring Graphics and bitmap. Fields are nulled so a second call does nothing.
    /// </summary>
    public void Dispose()
    {
        if (_g != null)
        {
            _g.Dispose();
            _g = null;
        }
        if (_bmp != null)
        {
            _bmp.Dispose();
            _bmp = null;
        }

    }
}
