using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Platform = Win32Structs;
using System.Windows.Forms;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	///  Provides tools to create a C1.Framework.Drawing.Gdi.Font
	/// </summary>
	public sealed class FontBuilder
	{
		/// <summary>
		/// Using input font to create a C1.Framework.Drawing.Gdi.FontBuilder object.
		/// </summary>
		/// <param name="font">A C1.Framework.Drawing.Gdi.Font must not be null.</param>
		public FontBuilder(Font font)
		{
			// Reads the LOGFONT behind the handle that font owns. The handle is only borrowed
			// here, so it is not deleted, unlike the one made in the System.Drawing.Font
			// constructor.
			Platform.LOGFONT lf = new Platform.LOGFONT();
			// The marshalled size of LOGFONT is passed so GetObject fills every field, up to and
			// including the face name. The return value is not checked, so a failed call leaves lf
			// as newly constructed.
			NativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(Platform.LOGFONT)), ref lf);
			this.Height = lf.lfHeight;
			this.Width = lf.lfWidth;
			this.Escapement = lf.lfEscapement;
			this.Orientation = lf.lfOrientation;
			this.Weight = lf.lfWeight;
			// Only a byte of exactly 1 becomes true; any other non-zero value reads as false.
			this.Italic = lf.lfItalic == 1;
			this.Underline = lf.lfUnderline == 1;
			this.StrikeOut = lf.lfStrikeOut == 1;
			this.CharSet = lf.lfCharSet;
			this.OutPrecision = (FontOutPrecision)lf.lfOutPrecision;
			this.ClipPrecision = (FontClipPrecision)lf.lfClipPrecision;
			this.Quality = (FontQuality)lf.lfQuality;
			// The low nibble of lfPitchAndFamily is the pitch and the high nibble is the family.
			// For example, 0x31 gives Pitch 0x01 and Family 0x30, and Create joins them again with
			// OR.
			this.Pitch = (FontPitch)(lf.lfPitchAndFamily & 0x0F);
			this.Family = (FontFamily)(lf.lfPitchAndFamily & 0xF0);
			this.FaceName = lf.lfFaceName;
		}
		/// <summary>
		/// Using input System.Drawing.Font to create a C1.Framework.Drawing.Gdi.FontBuilder object.
		/// </summary>
		/// <param name="gdiplusFont">A System.Drawing.Font which must not be null.</param>
		public FontBuilder(System.Drawing.Font gdiplusFont)
		{
			if (gdiplusFont == null)
			{
				throw new ArgumentNullException();
			}
			// ToHfont makes a new GDI font handle that belongs to the caller.
			IntPtr hfont = (gdiplusFont != null) ? gdiplusFont.ToHfont() : Control.DefaultFont.ToHfont();
			Platform.LOGFONT lf = new Platform.LOGFONT();
			NativeMethods.GetObject(hfont, Marshal.SizeOf(typeof(Platform.LOGFONT)), ref lf);
			// The handle is deleted only after GetObject has copied the LOGFONT out of it.
			// Skipping this leaks one GDI handle per call.
			NativeMethods.DeleteObject(hfont);
			this.Height = lf.lfHeight;
			this.Width = lf.lfWidth;
			this.Escapement = lf.lfEscapement;
			this.Orientation = lf.lfOrientation;
			this.Weight = lf.lfWeight;
			this.Italic = lf.lfItalic == 1;
			this.Underline = lf.lfUnderline == 1;
			this.StrikeOut = lf.lfStrikeOut == 1;
			this.CharSet = lf.lfCharSet;
			this.OutPrecision = (FontOutPrecision)lf.lfOutPrecision;
			this.ClipPrecision = (FontClipPrecision)lf.lfClipPrecision;
			this.Quality = (FontQuality)lf.lfQuality;
			this.Pitch = (FontPitch)(lf.lfPitchAndFamily & 0x0F);
			this.Family = (FontFamily)(lf.lfPitchAndFamily & 0xF0);
			this.FaceName = lf.lfFaceName;
		}

		#region ctors

		/// <summary>
		/// Construct a FontBuilder
		/// </summary>
		/// <param name="faceName">Pass a string which is the typeface name</param>
		/// <param name="family">The C1.Framework.Drawing.Gdi.FontFamily enumeration value</param>
		/// <param name="height">Pass an integer value which is the height of font</param>
		/// <param name="escapement">The escapement value</param>
		/// <param name="width">The integer value of font width</param>
		/// <param name="weight">The weight value. This value is major used to present a bold font</param>
		/// <param name="italic">Pass a boolean value to set the typeface with or without italic appearance</param>
		/// <param name="underline">Pass a boolean value to set the typeface with or without underlying them</param>
		/// <param name="strikeOut">Pass a boolean value to set the typeface with or without strike out between characters</param>
		/// <param name="orientation">Specifies the orientation. The orientation is how the character is rotated.</param>
		/// <param name="charSet">
		///   Specifies the character set of the typeface. The following values are predefined:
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
		/// </param>
		/// <param name="outPrecision">The C1.Framework.Drawing.Gdi.FontOutPrecision enumeration value</param>
		/// <param name="clipPrecision">The C1.Framework.Drawing.Gdi.FontClipPrecision enumeration value</param>
		/// <param name="quality">The C1.Framework.Drawing.Gdi.FontQuality enumeration value</param>
		/// <param name="pitch">The C1.Framework.Drawing.Gdi.FontPitch enumeration value</param>
		public FontBuilder(string faceName, FontFamily family, int height, int escapement, int width, int weight,
			bool italic, bool underline, bool strikeOut, int orientation, byte charSet, FontOutPrecision outPrecision,
			FontClipPrecision clipPrecision, FontQuality quality, FontPitch pitch)
		{
			// Every LOGFONT field is taken as given. Clone and FromLogFont rely on this overload
			// to copy all fifteen values.
			this.Height = height;
			this.Width = width;
			this.Escapement = escapement;
			this.Orientation = orientation;
			this.Weight = weight;
			this.Italic = italic;
			this.Underline = underline;
			this.StrikeOut = strikeOut;
			this.CharSet = charSet;
			this.OutPrecision = outPrecision;
			this.ClipPrecision = clipPrecision;
			this.Quality = quality;
			this.Pitch = pitch;
			this.Family = family;
			this.FaceName = faceName;
		}

		/// <summary>
		/// The simples constructor, Only the FaceName and Height must be set.
		/// All other parameters will be set as default.
		/// </summary>
		/// <param name="faceName">Pass a string which is the typeface name</param>
		/// <param name="height">Pass an integer value which is the height of font</param>
		public FontBuilder(string faceName, int height) :
			this(faceName, FontFamily.DontCare, height)
		{
		}

		/// <summary>
		/// Using specified faceName, family and height to create a C1.Framework.Drawing.Gdi.FontBuilder object 
		/// </summary>
		/// <param name="faceName">Pass a string which is the typeface name</param>
		/// <param name="family">The C1.Framework.Drawing.Gdi.FontFamily enumeration value</param>
		/// <param name="height">Pass an integer value which is the height of font</param>
		public FontBuilder(string faceName, FontFamily family, int height)
		{
			// Width, Weight, Escapement, Orientation, the precisions, Quality and Pitch stay at
			// zero, and CharSet stays at its field default of 1.
			this.FaceName = faceName;
			this.Family = family;
			this.Height = height;
		}

		/// <summary>
		/// Using specified faceName, family, height and fontStyle to create a C1.Framework.Drawing.Gdi.FontBuilder object
		/// </summary>
		/// <param name="faceName">Pass a string which is the typeface name</param>
		/// <param name="family">The C1.Framework.Drawing.Gdi.FontFamily enumeration value</param>
		/// <param name="height">Pass an integer value which is the height of font</param>
		/// <param name="fontStyle">The System.Drawing.FontStyle enumeration</param>
		public FontBuilder(string faceName, FontFamily family, int height, FontStyle fontStyle) :
			this(faceName, family, height, 0, fontStyle, 0, FontPitch.Default)
		{
		}

		/// <summary>
		/// Using specified faceName, family, height, escapement and fontStyle to create a C1.Framework.Drawing.Gdi.FontBuilder object
		/// </summary>
		/// <param name="faceName">Pass a string which is the typeface name</param>
		/// <param name="family">The C1.Framework.Drawing.Gdi.FontFamily enumeration value</param>
		/// <param name="height">Pass an integer value which is the height of font</param>
		/// <param name="escapement">The escapement value</param>
		/// <param name="fontStyle">The System.Drawing.FontStyle enumeration</param>
		public FontBuilder(string faceName, FontFamily family, int height, int escapement, FontStyle fontStyle) :
			this(faceName, family, height, escapement, fontStyle, 0, FontPitch.Default)
		{
		}

		/// <summary>
		/// Using specified faceName, family, height, fontStyle and orientation to create a C1.Framework.Drawing.Gdi.FontBuilder object
		/// </summary>
		/// <param name="faceName">Pass a string which is the typeface name</param>
		/// <param name="family">The C1.Framework.Drawing.Gdi.FontFamily enumeration value</param>
		/// <param name="height">Pass an integer value which is the height of font</param>
		/// <param name="fontStyle">The System.Drawing.FontStyle enumeration</param>
		/// <param name="orientation">The character orientation</param>
		public FontBuilder(string faceName, FontFamily family, int height, FontStyle fontStyle, int orientation) :
			this(faceName, family, height, 0, fontStyle, orientation, FontPitch.Default)
		{
		}

		/// <summary>
		/// Using specified faceName, family, height, escapement, fontStyle and orientation to create a C1.Framework.Drawing.Gdi.FontBuilder object
		/// </summary>
		/// <param name="faceName">Pass a string which is the typeface name</param>
		/// <param name="family">The C1.Framework.Drawing.Gdi.FontFamily enumeration value</param>
		/// <param name="height">Pass an integer value which is the height of font</param>
		/// <param name="escapement">The escapement value</param>
		/// <param name="fontStyle">The System.Drawing.FontStyle enumeration</param>
		/// <param name="orientation">The character orientation</param>
		public FontBuilder(string faceName, FontFamily family, int height, int escapement, FontStyle fontStyle, int orientation) :
			this(faceName, family, height, escapement, fontStyle, orientation, FontPitch.Default)
		{
		}

		/// <summary>
		/// Using specified faceName, family, height, escapement, fontStyle, orientation and pitch to create a C1.Framework.Drawing.Gdi.FontBuilder object
		/// </summary>
		/// <param name="faceName">Pass a string which is the typeface name</param>
		/// <param name="family">The C1.Framework.Drawing.Gdi.FontFamily enumeration value</param>
		/// <param name="height">Pass an integer value which is the height of font</param>
		/// <param name="escapement">The escapement value</param>
		/// <param name="fontStyle">The System.Drawing.FontStyle enumeration</param>
		/// <param name="orientation">The character orientation</param>
		/// <param name="pitch">The C1.Framework.Drawing.Gdi.FontPitch enumeration value</param>
		public FontBuilder(string faceName, FontFamily family, int height, int escapement, FontStyle fontStyle, int orientation, FontPitch pitch)
		{
			// Width, CharSet, the precisions and Quality are left at their field defaults.
			this.Height = height;
			this.FaceName = faceName;
			// The FontStyle bits map as Bold 1, Italic 2, Underline 4 and Strikeout 8. Bold sets
			// Weight to 700, and without it Weight stays 0, so Bold | Italic (3) gives Weight 700
			// with Italic true.
			if (((int)fontStyle & 1) == 1)
			{
				this.Weight = 700;
			}
			if (((int)fontStyle & 2) == 2)
			{
				this.Italic = true;
			}
			if (((int)fontStyle & 8) == 8)
			{
				this.StrikeOut = true;
			}
			if (((int)fontStyle & 4) == 4)
			{
				this.Underline = true;
			}

			this.Escapement = escapement;
			this.Orientation = orientation;
			this.Pitch = pitch;
			this.Family = family;
		}

		#endregion

		#region Properties

		private int _iHeight;
		private int _iWidth;
		private int _iEscapement;
		private int _iOrientation;
		private int _iWeight;
		private bool _hasItalic;
		private bool _hasUnderline;
		private bool _hasStrikeOut;
		/// <summary>
		/// This is the only field with a non-zero default. Constructors that never assign CharSet
		/// keep 1, while the LOGFONT-based and full constructors overwrite it.
		/// </summary>
		private byte _uCharSet = 1;
		private FontOutPrecision _uOutPrecision;
		private FontClipPrecision _uClipPrecision;
		private FontQuality _uQuality;
		private FontPitch _uPitch;
		private FontFamily _uFamily;
		private string _strFontName = string.Empty;

		/// <summary>
		/// Gets or sets the height of the font.
		/// </summary>
		public int Height
		{
			get
			{
				return _iHeight;
			}
			set
			{
				_iHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the font.
		/// </summary>
		public int Width
		{
			get
			{
				return _iWidth;
			}
			set
			{
				_iWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the escapement of the font.
		/// </summary>
		public int Escapement
		{
			get
			{
				return this._iEscapement;
			}
			set
			{
				this._iEscapement = value;
			}
		}

		/// <summary>
		/// Gets or sets the orientation angle of the font.
		/// </summary>
		public int Orientation
		{
			get
			{
				return this._iOrientation;
			}
			set
			{
				this._iOrientation = value;
			}
		}

		/// <summary>
		/// Gets or sets the weight of the font. This value is to determine whether it is a bold typeface.
		/// </summary>
		public int Weight
		{
			get
			{
				return this._iWeight;
			}
			set
			{
				this._iWeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the italic status of the font.
		/// </summary>
		public bool Italic
		{
			get
			{
				return this._hasItalic;
			}
			set
			{
				this._hasItalic = value;
			}
		}

		/// <summary>
		/// Gets or sets the underline status of the font.
		/// </summary>
		public bool Underline
		{
			get
			{
				return this._hasUnderline;
			}
			set
			{
				this._hasUnderline = value;
			}
		}

		/// <summary>
		/// Gets or sets the strike out status of the font.
		/// </summary>
		public bool StrikeOut
		{
			get
			{
				return this._hasStrikeOut;
			}
			set
			{
				this._hasStrikeOut = value;
			}
		}

		/// <summary>
		///  Gets or sets the character set of the font. The following values are predefined:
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
				return this._uCharSet;
			}
			set
			{
				this._uCharSet = value;
			}
		}

		/// <summary>
		///  Gets or sets the C1.Framework.Drawing.Gdi.FontOutPrecision value of the font.
		/// </summary>
		public FontOutPrecision OutPrecision
		{
			get
			{
				return this._uOutPrecision;
			}
			set
			{
				this._uOutPrecision = value;
			}
		}

		/// <summary>
		///  Gets or sets the C1.Framework.Drawing.Gdi.FontClipPrecision value of the font.
		/// </summary>
		public FontClipPrecision ClipPrecision
		{
			get
			{
				return this._uClipPrecision;
			}
			set
			{
				this._uClipPrecision = value;
			}
		}

		/// <summary>
		/// Gets or sets the C1.Framework.Drawing.Gdi.Quality value of the font.
		/// </summary>
		public FontQuality Quality
		{
			get
			{
				return this._uQuality;
			}
			set
			{
				this._uQuality = value;
			}
		}

		/// <summary>
		/// Gets or sets the C1.Framework.Drawing.Gdi.Pitch value of the font.
		/// </summary>
		public FontPitch Pitch
		{
			get
			{
				return this._uPitch;
			}
			set
			{
				this._uPitch = value;
			}
		}

		/// <summary>
		/// Gets or sets the C1.Framework.Drawing.Gdi.Family value of the font.
		/// </summary>
		public FontFamily Family
		{
			get
			{
				return this._uFamily;
			}
			set
			{
				this._uFamily = value;
			}
		}

		/// <summary>
		/// Gets or sets the face name value of the font.
		/// </summary>
		public string FaceName
		{
			get
			{
				return this._strFontName;
			}
			set
			{
				this._strFontName = value;
			}
		}
		#endregion

		/// <summary>
		///  Deeply clone a exactly same instance of a C1.Framework.Drawing.Gdi.FontBuilder 
		/// </summary>
		/// <returns> The cloned copy of the FontBuilder. </returns>
		public FontBuilder Clone()
		{
			// Every field goes through the full constructor. A field added to the class must be
			// added both there and here, or clones drop it. The face name string is shared, since
			// strings cannot change.
			return new FontBuilder(this._strFontName, this._uFamily, this._iHeight, this._iEscapement, this._iWidth, this._iWeight, this._hasItalic,
				this._hasUnderline, this._hasStrikeOut, this._iOrientation, this._uCharSet, this._uOutPrecision, this._uClipPrecision, this._uQuality, this._uPitch);
		}

		#region convert functions

		/// <summary>
		///  Get a C1.Framework.Drawing.Gdi.Font instance created from the FontBuilder
		/// </summary>
		/// <returns>Result of conversion</returns>
		public Font Create()
		{
			// Each enum is narrowed to a byte and each flag to 0 or 1. An enum value above 255
			// keeps only its low 8 bits.
			Platform.LOGFONT lFont = new Platform.LOGFONT();
			lFont.lfHeight = this._iHeight;
			lFont.lfWidth = this._iWidth;
			lFont.lfEscapement = this._iEscapement;
			lFont.lfOrientation = this._iOrientation;
			lFont.lfWeight = this._iWeight;
			lFont.lfItalic = (byte)(this._hasItalic ? 1 : 0);
			lFont.lfUnderline = (byte)(this._hasUnderline ? 1 : 0);
			lFont.lfStrikeOut = (byte)(this._hasStrikeOut ? 1 : 0);
			lFont.lfCharSet = this._uCharSet;
			lFont.lfOutPrecision = (byte)this._uOutPrecision;
			lFont.lfClipPrecision = (byte)this._uClipPrecision;
			lFont.lfQuality = (byte)this._uQuality;
			// Pitch must fit in the low 4 bits and Family in the high 4 bits, or the OR mixes
			// them. For example, pitch 0x02 with family 0x20 gives 0x22.
			lFont.lfPitchAndFamily = (byte)((byte)this._uPitch | (byte)this._uFamily);
			lFont.lfFaceName = this._strFontName;
			return new Font(lFont);
		}

		/// <summary>
		/// Get a new System.Drawing.Font instance created from the FontBuilder.
		/// <para>Remarkable: this method is not recommonded to use.
		/// <para>Instead, you can create a Gdi.Font first, then call Font.ToGdiplusFont()</para>
		/// </summary>
		/// <returns>Result of conversion</returns>
		[Obsolete("This is method is not suggested to used\nInstead, you can create a Gdi.Font first, then call Font.ToGdiplusFont()")]
		public System.Drawing.Font CreateGdiplusFont()
		{
			Platform.LOGFONT lFont = new Platform.LOGFONT();
			lFont.lfHeight = this._iHeight;
			lFont.lfWidth = this._iWidth;
			lFont.lfEscapement = this._iEscapement;
			lFont.lfOrientation = this._iOrientation;
			lFont.lfWeight = this._iWeight;
			lFont.lfItalic = (byte)(this._hasItalic ? 1 : 0);
			lFont.lfUnderline = (byte)(this._hasUnderline ? 1 : 0);
			lFont.lfStrikeOut = (byte)(this._hasStrikeOut ? 1 : 0);
			lFont.lfCharSet = this._uCharSet;
			lFont.lfOutPrecision = (byte)this._uOutPrecision;
			lFont.lfClipPrecision = (byte)this._uClipPrecision;
			lFont.lfQuality = (byte)this._uQuality;
			lFont.lfPitchAndFamily = (byte)((byte)this._uPitch | (byte)this._uFamily);
			lFont.lfFaceName = this._strFontName;
			// The handle from CreateFontIndirect goes straight to FromHfont without a zero check.
			IntPtr hfont = NativeMethods.CreateFontIndirect(ref lFont);
			System.Drawing.Font gdiFont = System.Drawing.Font.FromHfont(hfont);
			// The handle is deleted as soon as FromHfont returns, so the returned font must not
			// depend on hfont staying valid.
			NativeMethods.DeleteObject(hfont);
			return gdiFont;
		}
		#endregion

		#region 	static helpers

		/// <summary>
		/// Create a new C1.Framework.Drawing.Gdi.Font object created from an existing font and the zoom fator.
		/// </summary>
		/// <param name="font">The original C1.Framework.Drawing.Gdi.Font object</param>
		/// <param name="zoomFactor">The zoom factor</param>
		/// <returns> A new C1.Framework.Drawing.Gdi.Font object </returns>
		public static Font Zoom(Font font, float zoomFactor)
		{
			// The product is truncated toward zero before it is passed on: size 9 at zoom 1.5
			// gives 13.5, then 13.
			return new Font(font, (int)(font.Size * zoomFactor));
		}

		/// <summary>
		/// Return an existing font if it is already a Bold otherwise create a new bold font with the existing font.
		/// </summary>
		/// <param name="font">The original C1.Framework.Drawing.Gdi.Font object</param>
		/// <returns> A new C1.Framework.Drawing.Gdi.Font object </returns>
		public static Font Bold(Font font)
		{
			// When font is already bold the result is font.Clone(), not font itself, so callers
			// handle the result the same way in both branches.
			if (font.Bold)
			{
				return (Font)font.Clone();
			}
			return new Font(font, FontStyle.Bold);
		}
		#endregion

		#region internal helpers

		/// <summary>
		/// Splits lfPitchAndFamily the same way as the constructors, low nibble to Pitch and high
		/// nibble to Family, so ToLogFont rebuilds the same byte.
		/// </summary>
		internal static FontBuilder FromLogFont(Platform.LOGFONT lFont)
		{
			return new FontBuilder(lFont.lfFaceName, (FontFamily)(lFont.lfPitchAndFamily & 0xF0),
				lFont.lfHeight, lFont.lfEscapement, lFont.lfWidth, lFont.lfWeight, lFont.lfItalic == 1,
				lFont.lfUnderline == 1, lFont.lfStrikeOut == 1, lFont.lfOrientation, lFont.lfCharSet,
				(FontOutPrecision)lFont.lfOutPrecision, (FontClipPrecision)lFont.lfClipPrecision,
				(FontQuality)lFont.lfQuality, (FontPitch)(lFont.lfPitchAndFamily & 0x0F));
		}

		/// <summary>
		/// Fills the LOGFONT field for field like Create, but makes no GDI handle, so nothing here
		/// needs releasing.
		/// </summary>
		internal static Platform.LOGFONT ToLogFont(FontBuilder lFontBuilder)
		{
			Platform.LOGFONT lFont = new Platform.LOGFONT();
			lFont.lfFaceName = lFontBuilder._strFontName;
			lFont.lfHeight = lFontBuilder._iHeight;
			lFont.lfWidth = lFontBuilder._iWidth;
			lFont.lfEscapement = lFontBuilder._iEscapement;
			lFont.lfOrientation = lFontBuilder._iOrientation;
			lFont.lfWeight = lFontBuilder._iWeight;
			lFont.lfItalic = (byte)(lFontBuilder._hasItalic ? 1 : 0);
			lFont.lfUnderline = (byte)(lFontBuilder._hasUnderline ? 1 : 0);
			lFont.lfStrikeOut = (byte)(lFontBuilder._hasStrikeOut ? 1 : 0);
			lFont.lfCharSet = lFontBuilder._uCharSet;
			lFont.lfOutPrecision = (byte)lFontBuilder._uOutPrecision;
			lFont.lfClipPrecision = (byte)lFontBuilder._uClipPrecision;
			lFont.lfQuality = (byte)lFontBuilder._uQuality;
			lFont.lfPitchAndFamily = (byte)((byte)lFontBuilder._uPitch | (byte)lFontBuilder._uFamily);
			lFont.lfFaceName = lFontBuilder._strFontName;
			return lFont;
		}

		#endregion
	}
}
