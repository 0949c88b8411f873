using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Manages title bar region and title content.
	/// </summary>
	internal class FormTitleText
	{
		public FormTitleText(C1RibbonForm f)
		{
			form = f;
		}

		/// <summary>
		/// Parent form.
		/// </summary>
		readonly C1RibbonForm form;

		string title = string.Empty;
		Rectangle bounds;
		string documentName;
		bool showDocumentName;

		/// <summary>
		/// Gets bottom boundary of title bar region.
		/// </summary>
		internal int Bottom
		{
			get { return bounds.Bottom; }
		}

		/// <summary>
		/// Gets coordinates of title bar region.
		/// </summary>
		internal Rectangle Bounds
		{
			get { return bounds; }
		}

		/// <summary>
		/// Gets or sets title content.
		/// </summary>
		internal string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}

		/// <summary>
		/// Gets or sets form name.
		/// </summary>
		internal string DocumentName
		{
			get { return this.documentName; }
			set { this.documentName = value; }
		}

		/// <summary>
		/// Gets or sets whether form is MDI child.
		/// </summary>
		internal bool ShowDocumentName
		{
			get { return this.showDocumentName; }
			set { this.showDocumentName = value; }
		}

		/// <summary>
		/// Redefines title rectangle and align title.
		/// </summary>
		/// <param name="formRect">Form coordinates</param>
		internal void Layout(Rectangle formRect)
		{
			// test for form without title
			if (!form.HasTitleBar)
			{
				return;
			}

			// get offset from form border
			int formOffset = form.GetBorderWidth();

			int x, y, z, w;

			StyleConstSet constSet = form.RibbonStyle.ConstSet;

			x = this.form.LogicalToDeviceUnits(constSet[StyleConst.FormTextOffsetX]);
			y = this.form.LogicalToDeviceUnits(constSet[StyleConst.FormTitleHeight]);
			z = 0;
			w = this.form.LogicalToDeviceUnits(constSet[StyleConst.FormButtonWidth]);

			z += formOffset;

			int r1, r2;

			if (!form.IsRightToLeftLayout)
			{
				// caption align near icon
				if (form.FormMinimizeButton.IsVisible)
				{
					r1 = form.FormMinimizeButton.OffsetX;
				}
				else if (form.FormMaximizeButton.IsVisible)
				{
					r1 = form.FormMaximizeButton.OffsetX;
				}
				else if (form.FormHelpButton.IsVisible)
				{
					r1 = form.FormHelpButton.OffsetX;
				}
				else if (form.FormCloseButton.IsVisible)
				{
					r1 = form.FormCloseButton.OffsetX;
				}
				else
				{
					r1 = formRect.Width - formOffset;
				}

				r2 = x;
				if (form.FormIcon.IsVisible)
				{
					// Without an icon the caption starts at the border plus the text offset.
					// Example: border 8 and text offset 10 give 18, and with Minimize at 654 the
					// width is 636.
					r2 += form.FormIcon.IconOffsetX + this.form.LogicalToDeviceUnits(26);
				}
				else
				{
					r2 += formOffset;
				}
			}
			else
			{
				// Mirrored: the caption starts at the right side of the innermost visible button
				// (OffsetX plus button width) and ends before the icon.
				if (form.FormMinimizeButton.IsVisible)
				{
					r2 = form.FormMinimizeButton.OffsetX + w;
				}
				else if (form.FormMaximizeButton.IsVisible)
				{
					r2 = form.FormMaximizeButton.OffsetX + w;
				}
				else if (form.FormHelpButton.IsVisible)
				{
					r2 = form.FormHelpButton.OffsetX + w;
				}
				else if (form.FormCloseButton.IsVisible)
				{
					r2 = form.FormCloseButton.OffsetX + w;
				}
				else
				{
					r2 = formOffset;
				}

				if (form.FormIcon.IsVisible)
				{
					r1 = form.FormIcon.IconOffsetX - x;
				}
				else
				{
					r1 = formRect.Width - x - formOffset;
				}
			}

			// Top is the border width and height is the style's title height. Width can be zero or
			// negative when the buttons reach the icon; Draw then skips it.
			bounds = new Rectangle(r2, z, r1 - r2, y);
		}

		/// <summary>
		/// Draws string content in title.
		/// </summary>
		/// <param name="g">Graphic object</param>
		internal void Draw(Graphics g)
		{
			Rectangle r = bounds;
			// Narrow areas are skipped, and so is an empty title unless a document name is shown.
			if (r.Width <= this.form.LogicalToDeviceUnits(18) || this.title.Length == 0 && !this.showDocumentName)
			{
				return;
			}

			Font font = form.TitleFont;
			string v = this.showDocumentName ? this.documentName + " - " + this.title : this.title;
			bool enabled = form.IsFormActive;
			Color clr = form.RibbonStyle.ColorSet[enabled ? StyleColor.FormEnabledCaption : StyleColor.FormDisabledCaption];
			Color brClr = form.RibbonStyle.BrushSet.CreateProvider(form.IsFormFocused ? StyleBrush.FormEnabledTitle : StyleBrush.FormDisabledTitle).GetBrushColor();

			System.Windows.Forms.TextFormatFlags fmt = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
				TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
			if (form.IsRightToLeftLayout)
			{
				fmt |= TextFormatFlags.RightToLeft | TextFormatFlags.Right;
			}

			// A back color is passed only when the title brush yields one; otherwise the text is
			// drawn without a background.
			if (!brClr.IsEmpty)
			{
				TextRenderer.DrawText(g, v, font, r, clr, brClr, fmt);
				return;
			}
			TextRenderer.DrawText(g, v, font, r, clr, fmt);
		}
	}
}
