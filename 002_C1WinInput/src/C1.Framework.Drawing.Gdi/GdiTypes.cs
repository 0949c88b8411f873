using System;
using C1.Framework.Drawing.Gdi.DeviceContexts;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// A GDI drawing surface: its device context.
	/// </summary>
	public sealed class Graphics
	{
		private static Graphics _default;
		private readonly DeviceContext _deviceContext;

		private Graphics(DeviceContext deviceContext)
		{
			_deviceContext = deviceContext;
		}

		/// <summary>
		/// Gets a surface on a memory device context compatible with the screen, used to measure fonts.
		/// </summary>
		public static Graphics Default
		{
			get { return _default ?? (_default = new Graphics(new DeviceContext(NativeMethods.CreateCompatibleDC(IntPtr.Zero)))); }
		}

		/// <summary>
		/// Gets the device context of the surface.
		/// </summary>
		public DeviceContext DeviceContext
		{
			get { return _deviceContext; }
		}
	}

	/// <summary>
	/// The bytes of a GDI region (RGNDATA): a header followed by the region's rectangles.
	/// </summary>
	public sealed class RegionData
	{
		internal readonly byte[] _data;

		internal RegionData(byte[] data)
		{
			_data = data;
		}
	}

	/// <summary>
	/// The measurements of a GDI font, as GetTextMetrics gives them.
	/// </summary>
	public struct FontMetric
	{
		public int Height { get; set; }
		public int Ascent { get; set; }
		public int Descent { get; set; }
		public int InternalLeading { get; set; }
		public int ExternalLeading { get; set; }
		public int AveCharWidth { get; set; }
		public int MaxCharWidth { get; set; }
		public int Weight { get; set; }
		public int Overhang { get; set; }
		public int DigitizedAspectX { get; set; }
		public int DigitizedAspectY { get; set; }
		public char FirstChar { get; set; }
		public char LastChar { get; set; }
		public char DefaultChar { get; set; }
		public char BreakChar { get; set; }
		public byte Italic { get; set; }
		public byte Underlined { get; set; }
		public byte StruckOut { get; set; }
		public byte PitchAndFamily { get; set; }
		public byte CharSet { get; set; }
	}

	/// <summary>The font family bits of LOGFONT.lfPitchAndFamily.</summary>
	public enum FontFamily
	{
		DontCare = 0x00,
		Roman = 0x10,
		Swiss = 0x20,
		Modern = 0x30,
		Script = 0x40,
		Decorative = 0x50,
	}

	/// <summary>The pitch bits of LOGFONT.lfPitchAndFamily.</summary>
	public enum FontPitch
	{
		Default = 0,
		Fixed = 1,
		Variable = 2,
	}

	/// <summary>LOGFONT.lfQuality.</summary>
	public enum FontQuality
	{
		Default = 0,
		Draft = 1,
		Proof = 2,
		NonAntialiased = 3,
		Antialiased = 4,
		ClearType = 5,
		ClearTypeNatural = 6,
	}

	/// <summary>LOGFONT.lfOutPrecision.</summary>
	public enum FontOutPrecision
	{
		Default = 0,
		String = 1,
		Character = 2,
		Stroke = 3,
		TrueType = 4,
		Device = 5,
		Raster = 6,
		TrueTypeOnly = 7,
		Outline = 8,
		ScreenOutline = 9,
		PostScriptOnly = 10,
	}

	/// <summary>LOGFONT.lfClipPrecision.</summary>
	public enum FontClipPrecision
	{
		Default = 0,
		Character = 1,
		Stroke = 2,
		LeftHandAngles = 0x10,
		Embedded = 0x80,
	}

	/// <summary>How CreatePolygonRgn fills a self-intersecting polygon.</summary>
	public enum PolyFillMode
	{
		Alternate = 1,
		Winding = 2,
	}

	/// <summary>The alignment of text in its layout rectangle.</summary>
	public enum StringAlignment
	{
		Near,
		Center,
		Far,
	}

	/// <summary>Layout options of text.</summary>
	[Flags]
	public enum StringFormatFlags
	{
		Nothing = 0,
		DirectionRightToLeft = 0x1,
		DirectionVertical = 0x2,
		NoWrap = 0x1000,
		LineLimit = 0x2000,
		NoClip = 0x4000,
	}

	/// <summary>How a mnemonic prefix (&amp;) is drawn.</summary>
	public enum HotkeyPrefix
	{
		None,
		Show,
		Hide,
	}

	/// <summary>How text that does not fit is trimmed.</summary>
	public enum StringTrimming
	{
		None,
		Character,
		Word,
		EllipsisCharacter,
		EllipsisWord,
		EllipsisPath,
	}

	/// <summary>The unit of tab stops.</summary>
	public enum TabUnit
	{
		Pixel,
		Character,
	}
}

namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
	/// <summary>
	/// A GDI device context handle.
	/// </summary>
	public sealed class DeviceContext
	{
		internal DeviceContext(IntPtr handle)
		{
			Handle = handle;
		}

		/// <summary>
		/// Gets the HDC.
		/// </summary>
		public IntPtr Handle { get; }

		/// <summary>
		/// Selects a GDI object into the device context.
		/// </summary>
		/// <returns>The object it replaces.</returns>
		public IntPtr SelectObject(IntPtr gdiObject)
		{
			return NativeMethods.SelectObject(Handle, gdiObject);
		}
	}
}
