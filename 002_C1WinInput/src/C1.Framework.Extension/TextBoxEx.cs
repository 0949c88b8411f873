using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework.Extension
{
	/// <summary>
	/// Draws text over a text box as the text box itself shows it (its font, margins and alignment).
	/// </summary>
	internal static class TextBoxEx
	{
		internal static void DrawText(TextBox textBox, Graphics g, string text, Color foreColor, Color backColor)
		{
			Rectangle r = textBox.ClientRectangle;
			r.Inflate(-2, 0);
			TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding;
			if (textBox.TextAlign == HorizontalAlignment.Right)
				flags |= TextFormatFlags.Right;
			else if (textBox.TextAlign == HorizontalAlignment.Center)
				flags |= TextFormatFlags.HorizontalCenter;
			TextRenderer.DrawText(g, text, textBox.Font, r, foreColor, backColor, flags);
		}
	}
}
