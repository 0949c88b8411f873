using System.Drawing;
using C1.Framework;

/// <exclude/>
internal class SizingGripPanel : RowPanel
{
	internal SizingGripPanel()
	{
	}

	// the grip of a window's corner: dots in a triangle, 3 on the bottom row and the right column
	protected override Size MeasureContent(Graphics g)
	{
		// 12 units holds three dot steps of 4.
		return new Size(ScaleToDeviceDPI(12), ScaleToDeviceDPI(12));
	}

	public override void RenderContent(Graphics g, Rectangle clipRect)
	{
		base.RenderContent(g, clipRect);
		Rectangle r = ContentBounds;
		// Dots are 2 units on a 4-unit pitch. For example, at 100% the bottom-right dot covers
		// Right-4 to Right-2, and the top row has one dot against three on the bottom row.
		int dot = ScaleToDeviceDPI(2), step = ScaleToDeviceDPI(4);
		using (Brush brush = new SolidBrush(GetForeColor(this, false)))
			for (int row = 0; row < 3; row++)
				for (int col = 2 - row; col < 3; col++)
					g.FillRectangle(brush, r.Right - (3 - col) * step, r.Bottom - (3 - row) * step, dot, dot);
	}
}
