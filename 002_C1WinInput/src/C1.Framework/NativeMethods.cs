using System;
using System.Runtime.InteropServices;

namespace C1.Framework
{
	/// <summary>
	/// The kernel32 entry points that describe a Win32 error.
	/// </summary>
	internal static class NativeMethods
	{
		internal const int WM_GETOBJECT = 0x003D;
		internal static readonly IntPtr UiaRootObjectId = new IntPtr(-25);

		[DllImport("kernel32.dll")]
		internal static extern int FormatMessageA(int dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId, ref IntPtr lpBuffer, int nSize, IntPtr arguments);

		[DllImport("kernel32.dll")]
		internal static extern IntPtr LocalFree(IntPtr hMem);
	}
}
