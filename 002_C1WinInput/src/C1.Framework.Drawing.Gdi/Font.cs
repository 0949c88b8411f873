using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Defines a Font used by GDI.
	/// </summary>
	public sealed class Font : GdiObject
	{
		#region Font Fields

		/// <summary>
		/// Created on first read of ControlDefault and then shared by every caller.
		/// </summary>
		private static Font _controlDefaultFont = null;
		/// <summary>
		/// -1 means not read yet. The value is read once and cached, so later changes to the screen
		/// DPI are not seen.
		/// </summary>
		private static int savedDPI = -1;
		private FontStyle _style;
		private string _fontName;
		private byte _info;
		private int _height;
		private FontMetric? _fontMetric;
		GraphicsUnit _unit = GraphicsUnit.Point;

		#endregion

		#region Font Properties

		/// <summary>
		/// Gets the default <see cref="T:System.Windows.Forms.Control" /> font, which is used when the font property is not set.
		/// </summary>
		/// <returns>The default font used with a <see cref="T:System.Windows.Forms.Control" />.</returns>
		public static Font ControlDefault
		{
			get
			{
				if (_controlDefaultFont == null)
				{
					_controlDefaultFont = FromGdiplusFont(Control.DefaultFont);
				}
				return Font._controlDefaultFont;
			}
		}

		private static int DPI
		{
			get
			{
				if (savedDPI == -1)
				{
					IntPtr hdc = NativeMethods.GetDC(IntPtr.Zero);
					savedDPI = NativeMethods.GetDeviceCaps(hdc, 88);
					NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
				}
				return savedDPI;
			}
		}

		#endregion

		#region Font ctors

		/// <summary>
		/// Creates a Font object that is a copy of the specified Font object and then applies the specified properties to the copy.
		/// </summary>
		/// <param name="font">The Font object to copy.</param>
		/// <param name="style">The new FontStyle enumeration for the copy of font.</param>
		public Font(Font font, FontStyle style)
		{
			Win32Structs.LOGFONT logFontW = new Win32Structs.LOGFONT();
			NativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(Win32Structs.LOGFONT)), ref logFontW);

			// Bits follow System.Drawing.FontStyle: Bold 1, Italic 2, Underline 4, Strikeout 8.
			// Weight 700 is bold and 400 is normal, so a bold source is always reset to 400 when
			// Bold is cleared.
			if (((int)style & 1) != 0)
				logFontW.lfWeight = 700;
			else
				logFontW.lfWeight = 400;
			if (((int)style & 2) != 0)
				logFontW.lfItalic = 1;
			else
				logFontW.lfItalic = 0;
			if (((int)style & 8) != 0)
				logFontW.lfStrikeOut = 1;
			else
				logFontW.lfStrikeOut = 0;
			if (((int)style & 4) != 0)
				logFontW.lfUnderline = 1;
			else
				logFontW.lfUnderline = 0;

			IntPtr hfont = NativeMethods.CreateFontIndirect(ref logFontW);

			if (hfont == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}

			this.Handle = hfont;

			setAttrFromPlatform(logFontW);
		}

		/// <summary>
		/// Creates a Font object that is a copy of the specified Font object and then applies the specified properties size specified.
		/// </summary>
		/// <param name="font">The Font object to copy.</param>
		/// <param name="size">The size of font.</param>
		public Font(Font font, float size)
		{
			Win32Structs.LOGFONT logFontW = new Win32Structs.LOGFONT();
			NativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(Win32Structs.LOGFONT)), ref logFontW);

			// Pixel Height = MulDiv(PointSize, GetDeviceCaps(hDC, LOGPIXELSY), 72) 
			logFontW.lfHeight = -(((int)(size * Font.DPI)) / 72);

			IntPtr hfont = NativeMethods.CreateFontIndirect(ref logFontW);

			if (hfont == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}

			this.Handle = hfont;

			setAttrFromPlatform(logFontW);
		}

		/// <summary>
		/// Creates a Font object from the specified existing font and font name.
		/// </summary>
		/// <param name="fontName">A string that specifies the name of the font.</param>
		/// <param name="size">The size of font.</param>
		public Font(string fontName, float size) :
			this(fontName, size, FontStyle.Regular, 0)
		{
		}

		/// <summary>
		/// Creates a Font object from the specified existing font, font name and char set.
		/// </summary>
		/// <param name="fontName">A string that specifies the name of the font.</param>
		/// <param name="size">The size of font.</param>
		/// <param name="style">The new FontStyle enumeration for the copy of font.</param>
		/// <param name="charSet">The char set.</param>
		public Font(string fontName, float size, FontStyle style, byte charSet)
		{
			System.Drawing.Font gdiFont = new System.Drawing.Font(fontName, size, style, GraphicsUnit.Point, charSet);
			// The temporary HFONT only supplies a LOGFONT; this object owns a separate handle made
			// from it, and the temporary one is deleted below.
			IntPtr hfont = (gdiFont != null) ? gdiFont.ToHfont() : Control.DefaultFont.ToHfont();

			Win32Structs.LOGFONT logFontW = new Win32Structs.LOGFONT();
			NativeMethods.GetObject(hfont, Marshal.SizeOf(typeof(Win32Structs.LOGFONT)), ref logFontW);

			IntPtr pFont = NativeMethods.CreateFontIndirect(ref logFontW);

			if (pFont == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}

			this.Handle = pFont;
			setAttrFromPlatform(logFontW);
			NativeMethods.DeleteObject(hfont);
			gdiFont.Dispose();
		}

		internal Font(Win32Structs.LOGFONT lf)
		{
			IntPtr hfont = NativeMethods.CreateFontIndirect(ref lf);
			if (hfont == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}
			this.Handle = hfont;

			setAttrFromPlatform(lf);
		}

		#endregion

		#region Font Instance properties

		/// <summary>
		/// Gets the name of the font face for this font.
		/// </summary>
		public string Name
		{
			get
			{
				return this._fontName;
			}
		}

		/// <summary>
		/// Gets the style of the font.
		/// </summary>
		public FontStyle Style
		{
			get
			{
				return _style;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the font is bold and the style is <see cref="FontStyle.Bold"/>.
		/// </summary>
		public bool Bold
		{
			get
			{
				return ((int)(this.Style) & 1) != 0;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the font is italic and the style is <see cref="FontStyle.Italic"/>.
		/// </summary>
		public bool Italic
		{
			get
			{
				return ((int)(this.Style) & 2) != 0;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the font is underline and the style is <see cref="FontStyle.Underline"/>.
		/// </summary>
		public bool Underline
		{
			get
			{
				return ((int)(this.Style) & 4) != 0;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the font has a horizontal line through it.
		/// </summary>
		public bool Strikeout
		{
			get
			{
				return ((int)(this.Style) & 8) != 0;
			}
		}

		/// <summary>
		/// Gets byte value specifying the character set. The following values are predefined:
		///     ANSI_CHARSET
		///     DEFAULT_CHARSET
		///     SYMBOL_CHARSET
		///     SHIFTJIS_CHARSET
		///     HANGEUL_CHARSET
		///     GB2312_CHARSET
		///     CHINESEBIG5_CHARSET
		///     JOHAB_CHARSET
		///     HEBREW_CHARSET
		///     ARABIC_CHARSET
		///     GREEK_CHARSET
		///     TURKISH_CHARSET
		///     THAI_CHARSET
		///     EASTEUROPE_CHARSET
		///     RUSSIAN_CHARSET
		///     MAC_CHARSET
		///     BALTIC_CHARSET
		/// </summary>
		public byte CharSet
		{
			get
			{
				return this._info;
			}
		}

		/// <summary>
		/// Gets height of the font in pixel.
		/// If returns value greater than zero, the height value is opposite to the character height value.
		/// If returns value less than zero, the height value is actual character height.
		/// </summary>
		public int Height
		{
			get
			{
				return _height;
			}
		}

		/// <summary>
		/// Gets size of the font
		/// </summary>
		public float Size
		{
			get
			{
				// Converts the pixel height back to points using the cached DPI; a height of -16
				// at 96 DPI gives 16 * 72 / 96 = 12.
				return (Math.Abs(_height) * 72) / (float)(Font.DPI);
			}
		}

		/// <summary>
		/// Gets a FontMetric which contains some measurement about the font
		/// </summary>
		public FontMetric Metric
		{
			get
			{
				// Computed once and cached, since the handle is not changed after construction.
				if (!_fontMetric.HasValue)
				{
					TextMetric metric = new TextMetric();
					// The font is selected into the shared default device context only for the
					// query, and the previous object is selected back so that context is not left
					// holding this handle.
					IntPtr oldObj = Graphics.Default.DeviceContext.SelectObject(this.Handle);
					NativeMethods.GetTextMetrics(Graphics.Default.DeviceContext.Handle, ref metric);
					Graphics.Default.DeviceContext.SelectObject(oldObj);

					FontMetric ret = new FontMetric();
					ret.Height = metric.tmHeight;
					ret.Ascent = metric.tmAscent;
					ret.Descent = metric.tmDescent;
					ret.InternalLeading = metric.tmInternalLeading;
					ret.ExternalLeading = metric.tmExternalLeading;
					ret.AveCharWidth = metric.tmAveCharWidth;
					ret.MaxCharWidth = metric.tmMaxCharWidth;
					ret.Weight = metric.tmWeight;
					ret.Overhang = metric.tmOverhang;
					ret.DigitizedAspectX = metric.tmDigitizedAspectX;
					ret.DigitizedAspectY = metric.tmDigitizedAspectY;
					ret.FirstChar = metric.tmFirstChar;
					ret.LastChar = metric.tmLastChar;
					ret.DefaultChar = metric.tmDefaultChar;
					ret.BreakChar = metric.tmBreakChar;
					ret.Italic = metric.tmItalic;
					ret.Underlined = metric.tmUnderlined;
					ret.StruckOut = metric.tmStruckOut;
					ret.PitchAndFamily = metric.tmPitchAndFamily;
					ret.CharSet = metric.tmCharSet;
					_fontMetric = ret;
				}

				return _fontMetric.Value;
			}
		}

		#endregion

		#region Font Clone function

		/// <summary>
		/// Create an exact duplicate of Font object
		/// </summary>
		/// <returns>A copy of this Font object</returns>
		public override object Clone()
		{
			// The LOGFONT is read from this handle and a new handle is created from it, so the
			// clone owns its own GDI object.
			Win32Structs.LOGFONT lf = new Win32Structs.LOGFONT();
			NativeMethods.GetObject(Handle, Marshal.SizeOf(typeof(Win32Structs.LOGFONT)), ref lf);
			return new Font(lf);
		}

		#endregion


		#region private functions

		private void setAttrFromPlatform(IntPtr hfont)
		{
			if (hfont == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}

			this.Handle = hfont;

			Win32Structs.LOGFONT lf = new Win32Structs.LOGFONT();
			NativeMethods.GetObject(Handle, Marshal.SizeOf(typeof(Win32Structs.LOGFONT)), ref lf);

			_style = FontStyle.Regular;
			if (lf.lfItalic != 0)
				_style |= FontStyle.Italic;
			if (lf.lfUnderline != 0)
				_style |= FontStyle.Underline;
			if (lf.lfStrikeOut != 0)
				_style |= FontStyle.Strikeout;
			// Only weight exactly 700 counts as bold; other heavy weights such as 600 or 800 leave
			// Bold unset.
			if (lf.lfWeight == 700)
				_style |= FontStyle.Bold;
			_fontName = lf.lfFaceName;
			_info = lf.lfCharSet;
			_height = lf.lfHeight;
		}

		private void setAttrFromPlatform(Win32Structs.LOGFONT lf)
		{
			_style = FontStyle.Regular;
			if (lf.lfItalic != 0)
				_style |= FontStyle.Italic;
			if (lf.lfUnderline != 0)
				_style |= FontStyle.Underline;
			if (lf.lfStrikeOut != 0)
				_style |= FontStyle.Strikeout;
			if (lf.lfWeight == 700)
				_style |= FontStyle.Bold;
			_fontName = lf.lfFaceName;
			_info = lf.lfCharSet;
			_height = lf.lfHeight;
		}

		private IntPtr createFromLogFont(IntPtr font, ref Win32Structs.LOGFONT lf)
		{
			NativeMethods.GetObject(font, Marshal.SizeOf(typeof(Win32Structs.LOGFONT)), ref lf);
			return NativeMethods.CreateFontIndirect(ref lf);
		}
		#endregion

		#region Convert functions


		/// <summary>
		/// Returns a C1.Framework.Drawing.Gdi.Font generated from a specified System.Drawing.Font.
		/// </summary>
		/// <param name="gdiplusFont">The <see cref="T:System.Drawing.Font"/> to be converted.</param>
		/// <returns>A conversion result.</returns>
		public static Font FromGdiplusFont(System.Drawing.Font gdiplusFont)
		{
			// A null font falls back to Control.DefaultFont for both the handle and the unit.
			IntPtr hfont = (gdiplusFont != null) ? gdiplusFont.ToHfont() : Control.DefaultFont.ToHfont();
			Win32Structs.LOGFONT lf = new Win32Structs.LOGFONT();
			NativeMethods.GetObject(hfont, Marshal.SizeOf(typeof(Win32Structs.LOGFONT)), ref lf);
			try
			{
				// The unit is kept so ToGdiplusFont can express the size in the same unit the
				// source font used.
				return new Font(lf)
				{
					_unit = ((gdiplusFont != null) ? gdiplusFont.Unit : Control.DefaultFont.Unit)
				};
			}
			finally
			{
				// Runs even if construction throws, so the temporary HFONT is always released; the
				// returned Font holds its own handle.
				NativeMethods.DeleteObject(hfont);
			}
		}

		/// <summary>
		/// Get a new System.Drawing.Font instance created from C1.Framework.Drawing.Gdi.Font.
		/// </summary>
		/// <param name="font">The <see cref="T:C1.Framework.Drawing.Gdi.Font"/> to be converted.</param>
		/// <returns> A conversion result. </returns>
		public static System.Drawing.Font ToGdiplusFont(Font font)
		{
			// Pixel Height = MulDiv(PointSize, GetDeviceCaps(hDC, LOGPIXELSY), 72) 
			float size = (Math.Abs(font.Height) / (float)(Font.DPI));
			// The size so far is in inches and is multiplied by the units per inch of the stored
			// unit; for Point, 16 px at 96 DPI gives 16 / 96 * 72 = 12. GraphicsUnit.Inch has no
			// case because the value is already in inches.
			switch (font._unit)
			{
				case GraphicsUnit.Display:
					size *= 75;
					break;

				case GraphicsUnit.Document:
					size *= 300f;
					break;

				case GraphicsUnit.Point:
					size *= 72f;
					break;

				case GraphicsUnit.Millimeter:
					size *= 25.548388F;
					break;

				case GraphicsUnit.Pixel:
					size *= 99f;
					break;

				case GraphicsUnit.World:
					size *= 99f;
					break;
			}

			return new System.Drawing.Font(font.Name, size, font.Style, font._unit, font.CharSet);
		}

		#endregion
	}
}
