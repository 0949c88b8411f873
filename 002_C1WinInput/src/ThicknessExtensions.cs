/*
 * Copies the four side widths of a Thickness into a WinForms Padding.
 */
using C1.Framework;
using System.Windows.Forms;

internal static class ThicknessExtensions
{
	public static Padding ToPadding(this Thickness thickness)
	{
		return new Padding
		{
			Left = thickness.Left,
			Top = thickness.Top,
			Right = thickness.Right,
			Bottom = thickness.Bottom
		};
	}
}
