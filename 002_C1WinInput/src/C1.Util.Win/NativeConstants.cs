namespace C1.Util.Win
{
	/// <summary>
	/// Window message numbers used by the input editors.
	/// </summary>
	internal static class NativeConstants
	{
		internal const int WM_KEYDOWN = 0x0100;
		internal const int WM_CHAR = 0x0102;
	}
}
