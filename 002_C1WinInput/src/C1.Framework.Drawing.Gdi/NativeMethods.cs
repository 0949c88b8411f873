/*
 * Declares the platform-invoke signatures used for GDI fonts, device contexts and regions, for
 * user32 DCs, windows and messages, and for IME contexts, composition and candidate windows, along
 * with the sequential-layout structures they marshal. The class only declares these calls. Callers
 * own the handles they get back and release them with the matching call: DeleteObject, ReleaseDC,
 * ImmReleaseContext or ImmDestroyContext. The structures mirror the Win32 layouts field for field,
 * so their field order and types set the byte layout the native side reads.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// The gdi32, user32 and imm32 entry points of the GDI classes and the IME.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// ERROR (0) is the failure return of region calls such as CombineRgn and GetRgnBox. The
		/// RGN_ values are CombineRgn modes: intersection, union, exclusive or, difference, and a
		/// copy of the first source.
		/// </summary>
		internal const int ERROR = 0;
		internal const int RGN_AND = 1;
		internal const int RGN_OR = 2;
		internal const int RGN_XOR = 3;
		internal const int RGN_DIFF = 4;
		internal const int RGN_COPY = 5;

		#region gdi32
		/// <summary>
		/// Frees a GDI object such as a font or region; an object still selected into a DC should
		/// be selected out first.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// Fills a LOGFONT from a font handle. cbBuffer is the marshalled size of that structure,
		/// and the call returns the number of bytes written, or 0 on failure.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "GetObjectW")]
		internal static extern int GetObject(IntPtr hgdiobj, int cbBuffer, ref Win32Structs.LOGFONT lpvObject);

		/// <summary>
		/// Returns a new HFONT, which the caller deletes with DeleteObject.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "CreateFontIndirectW")]
		internal static extern IntPtr CreateFontIndirect(ref Win32Structs.LOGFONT lplf);

		[DllImport("gdi32.dll")]
		internal static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		/// <summary>
		/// The W entry point together with the struct's Unicode CharSet makes each char field two
		/// bytes, matching TEXTMETRICW for the font selected into hdc.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "GetTextMetricsW")]
		internal static extern bool GetTextMetrics(IntPtr hdc, ref TextMetric lptm);

		/// <summary>
		/// With IntPtr.Zero the new memory DC is compatible with the screen, as Graphics.Default
		/// uses it.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		/// <summary>
		/// The returned previous object should be selected back before the DC or the new object is
		/// released.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		/// <summary>
		/// The right and bottom edges are excluded from the region.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

		/// <summary>
		/// widthEllipse and heightEllipse give the size of the ellipse that rounds each corner.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse);

		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateEllipticRgnIndirect(ref NativeRect lprc);

		/// <summary>
		/// cPoints is the number of entries of lppt to use, and fnPolyFillMode is a PolyFillMode
		/// value (1 or 2).
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreatePolygonRgn(NativePoint[] lppt, int cPoints, int fnPolyFillMode);

		/// <summary>
		/// lpRgnData points to RGNDATA bytes (header plus rectangles), nCount is their size in
		/// bytes, and a zero lpXform applies no transform.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern IntPtr ExtCreateRegion(IntPtr lpXform, int nCount, IntPtr lpRgnData);

		/// <summary>
		/// With dwCount 0 the call returns the buffer size it needs, so a caller can size the byte
		/// array, as RegionData holds it, and then call again.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern int GetRegionData(IntPtr hRgn, int dwCount, byte[] lpRgnData);

		[DllImport("gdi32.dll")]
		internal static extern int GetRgnBox(IntPtr hrgn, ref NativeRect lprc);

		/// <summary>
		/// hrgnDest must be an existing region; it is overwritten with the result of the RGN_ mode.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern int CombineRgn(IntPtr hrgnDest, IntPtr hrgnSrc1, IntPtr hrgnSrc2, int fnCombineMode);

		[DllImport("gdi32.dll")]
		internal static extern bool PtInRegion(IntPtr hrgn, int x, int y);

		[DllImport("gdi32.dll")]
		internal static extern bool RectInRegion(IntPtr hrgn, ref NativeRect lprc);

		/// <summary>
		/// Moves the region in place rather than creating a new one.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern int OffsetRgn(IntPtr hrgn, int nXOffset, int nYOffset);

		[DllImport("gdi32.dll")]
		internal static extern bool EqualRgn(IntPtr hSrcRgn1, IntPtr hSrcRgn2);
		#endregion

		#region user32
		[DllImport("user32.dll")]
		internal static extern IntPtr GetDC(IntPtr hWnd);

		/// <summary>
		/// Each DC from GetDC is released with the same hWnd.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetActiveWindow();

		/// <summary>
		/// The layout handle comes back as an int; an idThread of 0 means the calling thread.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern int GetKeyboardLayout(int idThread);

		[DllImport("user32.dll", EntryPoint = "SendMessageW")]
		internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		#endregion

		#region imm32
		[DllImport("imm32.dll")]
		internal static extern IntPtr ImmGetContext(IntPtr hWnd);

		[DllImport("imm32.dll")]
		internal static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

		[DllImport("imm32.dll")]
		internal static extern IntPtr ImmCreateContext();

		[DllImport("imm32.dll")]
		internal static extern bool ImmDestroyContext(IntPtr hIMC);

		/// <summary>
		/// Returns the context that was associated before, which a caller can keep in order to
		/// restore it.
		/// </summary>
		[DllImport("imm32.dll")]
		internal static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr hIMC);

		[DllImport("imm32.dll")]
		internal static extern IntPtr ImmGetDefaultIMEWnd(IntPtr hWnd);

		[DllImport("imm32.dll")]
		internal static extern bool ImmSimulateHotKey(IntPtr hWnd, int dwHotKeyID);

		[DllImport("imm32.dll")]
		internal static extern int ImmGetProperty(IntPtr hKL, int fdwIndex);

		/// <summary>
		/// The ANSI entry point, so lpSrc is marshalled as ANSI bytes.
		/// </summary>
		[DllImport("imm32.dll", EntryPoint = "ImmGetConversionListA", CharSet = CharSet.Ansi)]
		internal static extern int ImmGetConversionList(int hKL, IntPtr hIMC, string lpSrc, IntPtr lpDst, int dwBufLen, int uFlag);

		[DllImport("imm32.dll")]
		internal static extern bool ImmGetOpenStatus(IntPtr hIMC);

		[DllImport("imm32.dll")]
		internal static extern bool ImmSetOpenStatus(IntPtr hIMC, bool fOpen);

		[DllImport("imm32.dll")]
		internal static extern bool ImmGetConversionStatus(IntPtr hIMC, ref int lpfdwConversion, ref int lpfdwSentence);

		[DllImport("imm32.dll")]
		internal static extern bool ImmSetConversionStatus(IntPtr hIMC, int fdwConversion, int fdwSentence);

		[DllImport("imm32.dll")]
		internal static extern bool ImmGetStatusWindowPos(IntPtr hIMC, ref NativePoint lpptPos);

		[DllImport("imm32.dll")]
		internal static extern bool ImmSetStatusWindowPos(IntPtr hIMC, ref NativePoint lpptPos);

		/// <summary>
		/// Reads a composition string into <paramref name="lpBuf"/>, whose characters the marshaller passes in place.
		/// </summary>
		[DllImport("imm32.dll", EntryPoint = "ImmGetCompositionStringW", CharSet = CharSet.Unicode)]
		internal static extern int ImmGetCompositionString(IntPtr hIMC, int dwIndex, string lpBuf, int dwBufLen);

		/// <summary>
		/// Passing zero for lpBuf and dwBufLen returns the needed size in bytes, which is two per
		/// character for this W entry point.
		/// </summary>
		[DllImport("imm32.dll", EntryPoint = "ImmGetCompositionStringW")]
		internal static extern int ImmGetCompositionString(IntPtr hIMC, int dwIndex, IntPtr lpBuf, int dwBufLen);

		/// <summary>
		/// dwCompLen and dwReadLen are byte counts, not character counts.
		/// </summary>
		[DllImport("imm32.dll", EntryPoint = "ImmSetCompositionStringW", CharSet = CharSet.Unicode)]
		internal static extern bool ImmSetCompositionString(IntPtr hIMC, int dwIndex, string lpComp, int dwCompLen, string lpRead, int dwReadLen);

		[DllImport("imm32.dll", EntryPoint = "ImmSetCompositionStringW")]
		internal static extern bool ImmSetCompositionString(IntPtr hIMC, int dwIndex, IntPtr lpComp, int dwCompLen, IntPtr lpRead, int dwReadLen);

		[DllImport("imm32.dll")]
		internal static extern bool ImmNotifyIME(IntPtr hIMC, int dwAction, int dwIndex, int dwValue);

		[DllImport("imm32.dll")]
		internal static extern bool ImmGetCompositionWindow(IntPtr hIMC, ref COMPOSITIONFORM lpCompForm);

		[DllImport("imm32.dll")]
		internal static extern bool ImmSetCompositionWindow(IntPtr hIMC, ref COMPOSITIONFORM lpCompForm);

		[DllImport("imm32.dll", EntryPoint = "ImmGetCompositionFontW")]
		internal static extern bool ImmGetCompositionFont(IntPtr hIMC, ref Win32Structs.LOGFONT lplf);

		[DllImport("imm32.dll", EntryPoint = "ImmSetCompositionFontW")]
		internal static extern bool ImmSetCompositionFont(IntPtr hIMC, ref Win32Structs.LOGFONT lplf);

		[DllImport("imm32.dll")]
		internal static extern bool ImmGetCandidateWindow(IntPtr hIMC, int dwIndex, ref CANDIDATEFORM lpCandidate);

		[DllImport("imm32.dll")]
		internal static extern bool ImmSetCandidateWindow(IntPtr hIMC, ref CANDIDATEFORM lpCandidate);

		/// <summary>
		/// These are ANSI entry points. The count is written through lpdwListCount, and the return
		/// value is the buffer size the lists need.
		/// </summary>
		[DllImport("imm32.dll", EntryPoint = "ImmGetCandidateListCountA")]
		internal static extern int ImmGetCandidateListCount(IntPtr hIMC, IntPtr lpdwListCount);

		[DllImport("imm32.dll", EntryPoint = "ImmGetCandidateListA")]
		internal static extern int ImmGetCandidateList(IntPtr hIMC, int deIndex, IntPtr lpCandList, int dwBufLen);
		#endregion
	}

	/// <summary>
	/// The Win32 RECT structure.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativeRect
	{
		/// <summary>
		/// right and bottom lie one past the last pixel, as Rectangle.Right and Bottom do.
		/// </summary>
		public int left;
		public int top;
		public int right;
		public int bottom;

		public NativeRect(Rectangle rectangle)
		{
			left = rectangle.Left;
			top = rectangle.Top;
			right = rectangle.Right;
			bottom = rectangle.Bottom;
		}

		public int Width
		{
			// For example, left 10 and right 30 give a width of 20.
			get { return right - left; }
		}

		public int Height
		{
			get { return bottom - top; }
		}
	}

	/// <summary>
	/// The Win32 POINT structure.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativePoint
	{
		public int x;
		public int y;

		public NativePoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// The Win32 RGNDATAHEADER structure, followed in a region's data by nCount rectangles.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativeRegionHeader
	{
		/// <summary>
		/// Four ints plus a NativeRect make this header 32 bytes. The nCount rectangles of 16 bytes
		/// each follow it directly.
		/// </summary>
		public int dwSize;
		public int iType;
		public int nCount;
		public int nRgnSize;
		public NativeRect rcBound;
	}

	/// <summary>
	/// The Win32 TEXTMETRICW structure.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct TextMetric
	{
		/// <summary>
		/// The ints come first, then the two-byte chars, then the single bytes, in TEXTMETRICW
		/// order; FontMetric carries the same values one for one.
		/// </summary>
		public int tmHeight;
		public int tmAscent;
		public int tmDescent;
		public int tmInternalLeading;
		public int tmExternalLeading;
		public int tmAveCharWidth;
		public int tmMaxCharWidth;
		public int tmWeight;
		public int tmOverhang;
		public int tmDigitizedAspectX;
		public int tmDigitizedAspectY;
		public char tmFirstChar;
		public char tmLastChar;
		public char tmDefaultChar;
		public char tmBreakChar;
		public byte tmItalic;
		public byte tmUnderlined;
		public byte tmStruckOut;
		public byte tmPitchAndFamily;
		public byte tmCharSet;
	}

	/// <summary>
	/// The Win32 COMPOSITIONFORM structure: where the IME composition window goes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct COMPOSITIONFORM
	{
		/// <summary>
		/// dwStyle decides which of ptCurrentPos and rcArea the IME uses.
		/// </summary>
		public int dwStyle;
		public NativePoint ptCurrentPos;
		public NativeRect rcArea;
	}

	/// <summary>
	/// The Win32 CANDIDATEFORM structure: where an IME candidate window goes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct CANDIDATEFORM
	{
		/// <summary>
		/// dwIndex picks which candidate window these settings describe.
		/// </summary>
		public int dwIndex;
		public int dwStyle;
		public NativePoint ptCurrentPos;
		public NativeRect rcArea;
	}

	/// <summary>
	/// The Win32 RECONVERTSTRING header, followed by the string to reconvert.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RECONVERTSTRING
	{
		/// <summary>
		/// The offsets count bytes from the start of this structure, and dwSize covers the string
		/// that follows it.
		/// </summary>
		public int dwSize;
		public int dwVersion;
		public int dwStrLen;
		public int dwStrOffset;
		public int dwCompStrLen;
		public int dwCompStrOffset;
		public int dwTargetStrLen;
		public int dwTargetStrOffset;
	}
}
