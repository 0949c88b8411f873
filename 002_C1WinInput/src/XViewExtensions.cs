/*
 * Grows a size or height by the system border thickness on both sides when an XView uses a single
 * fixed border.
 */
using C1.Framework;
using System.Drawing;
using System.Windows.Forms;

internal static class XViewExtensions
{
	/// <summary>
	/// With a 1-pixel system border, 100×20 becomes 102×22; other border styles return the size
	/// unchanged.
	/// </summary>
	internal static Size GetSizeWithBorder(this XView client, Size size)
	{
		if (client.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle)
		{
			return new Size(size.Width + SystemInformation.BorderSize.Width * 2, client.GetHeightWithBorder(size.Height));
		}
		return size;
	}

	internal static int GetHeightWithBorder(this XView client, int height)
	{
		if (client.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle)
		{
			return height + SystemInformation.BorderSize.Height * 2;
		}
		return height;
	}
}
