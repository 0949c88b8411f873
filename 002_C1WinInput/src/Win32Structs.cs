using System.Runtime.InteropServices;

/// <summary>
/// Win32 structures shared by the GDI font classes and the IME.
/// </summary>
internal static class Win32Structs
{
	/// <summary>
	/// The Win32 LOGFONTW structure.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct LOGFONT
	{
		/// <summary>
		/// The field order and sizes must match the native structure exactly, because it is
		/// marshaled by layout.
		/// </summary>
		public int lfHeight;
		public int lfWidth;
		public int lfEscapement;
		public int lfOrientation;
		public int lfWeight;
		public byte lfItalic;
		public byte lfUnderline;
		public byte lfStrikeOut;
		public byte lfCharSet;
		public byte lfOutPrecision;
		public byte lfClipPrecision;
		public byte lfQuality;
		public byte lfPitchAndFamily;
		/// <summary>
		/// The face name has a fixed size of 32 UTF-16 characters, including the terminator, so
		/// longer names are cut.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string lfFaceName;
	}
}
