/*
 * Places and paints the active MDI child's icon, 18 logical pixels square, in the strip below the
 * main title bar. UpdateIconBounds sets IsVisible, IconBounds and IconOffsetX/Y. DrawIcon reads
 * them, so the update must run first.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Manages a window icon location and appearance.
	/// </summary>
	internal class MdiFormIcon: FormIconBase
	{
		/// <summary>
		/// Create a new instance of MdiFormIcon class.
		/// </summary>
		/// <param name="f">Parent form.</param>
		public MdiFormIcon(C1RibbonForm f): base(f)
		{
		}

		/// <summary>
		/// Determines icon location and appearance.
		/// </summary>
		/// <param name="formRect">Ribbon form rectangle.</param>
		/// <returns>True if icon appearance was changed.</returns>
		internal override bool UpdateIconBounds(Rectangle formRect)
		{
			bool oldIsDisplayed = this.IsVisible;
			this.IsVisible = false;

			var cbs = this.Form.FormBorderStyle;
			// The icon is shown only when the control box, the icon and the title bar are shown
			// and the border is not FixedDialog or a tool-window style. Otherwise the bounds and
			// offsets keep their previous values.
			if (this.Form.ShowControlBox && this.Form.ShowIcon && this.Form.HasTitleBar && cbs != FormBorderStyle.FixedDialog && cbs != FormBorderStyle.FixedToolWindow && cbs != FormBorderStyle.SizableToolWindow)
			{
				this.IsVisible = true;

				int formOffset = this.Form.GetBorderWidth();

				int x, y;

				StyleConstSet constSet = this.Form.RibbonStyle.ConstSet;

				x = this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormIconOffsetX]) + formOffset;
				// The offset includes the main title height so the icon sits in the MDI strip, not
				// in the form's own title bar.
				y = this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormIconOffsetY]) + formOffset + this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormTitleHeight]);

				int titleFormHeight = this.Form.LogicalToDeviceUnits(constSet[StyleConst.MdiFormTitleHeight]);

				int size = this.Form.LogicalToDeviceUnits(18);

				if (!this.Form.IsRightToLeftLayout)
				{
					// The width runs from the border to the icon's far edge. With border 4 and
					// icon offset 6 at 96 DPI, x is 10 and the width is 10 + 18 - 4 = 24.
					this.IconBounds = new Rectangle(
						formRect.X + formOffset,
							formRect.Y + formOffset + this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormTitleHeight]),
							x + size - formOffset,
							titleFormHeight
						);
					this.IconOffsetX = x;
					this.IconOffsetY = y;
				}
				else
				{
					this.IconBounds = new Rectangle(
						formRect.X + formRect.Width - x - size,
						formRect.Y + formOffset + this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormTitleHeight]),
						x + size - formOffset,
						titleFormHeight
					);
					// Mirrored from the right edge: in an 800-wide form with x 10 the icon starts
					// at 800 - 10 - 18 = 772.
					this.IconOffsetX = formRect.Width - x - size;
					this.IconOffsetY = y;
				}
			}
			// Reports only a change in visibility; moving bounds alone returns false.
			return this.IsVisible != oldIsDisplayed;
		}

		/// <summary>
		/// Draws icon.
		/// </summary>
		/// <param name="g">Graphic object</param>
		internal override void DrawIcon(Graphics g)
		{
			if (this.IsVisible)
			{
				// Nothing is drawn when the form supplies no MDI child image.
				if (this.Form.MdiChildIconImage != null)
				{
					int size = this.Form.LogicalToDeviceUnits(18);
					g.DrawImage(this.Form.MdiChildIconImage, this.IconOffsetX, this.IconOffsetY, size, size);
				}
			}
		}
	}
}
