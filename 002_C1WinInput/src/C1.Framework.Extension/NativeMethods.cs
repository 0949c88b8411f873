namespace C1.Framework.Extension
{
	/// <summary>
	/// Window message numbers used by the text editors.
	/// </summary>
	internal static class NativeMethods
	{
		internal const int WM_PAINT = 0x000F;
	}
}
