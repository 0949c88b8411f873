/*
 * Lays out and paints the minimize, restore and close buttons of the active MDI child, which sit
 * in a strip below the main form's title bar. UpdateBounds computes position, visibility and
 * enabled state; the base UpdateState then derives State from those flags and the form's hot and
 * pressed button, and returns false while the button is hidden. Draw reads State, OffsetX/OffsetY
 * and Bounds size, so UpdateBounds must run first. Draw paints a state brush, then the glyph,
 * either as a colored image or through a cached path icon renderer.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Manages button items available for MDI child forms.
	/// </summary>
	internal class MdiChildButton: FormButtonBase
	{
		/// <summary>
		/// Create new instance of MdiChildButton class.
		/// </summary>
		/// <param name="f">Parent form</param>
		/// <param name="t">Button type</param>
		public MdiChildButton(C1RibbonForm f, FormButtonStyle t): base(f, t)
		{
		}

		/// <summary>
		/// Redefines coordinates.
		/// </summary>
		/// <param name="formRect">Form area.</param>
		internal override bool UpdateBounds(Rectangle formRect)
		{
			int leftOffset, topOffset;
			leftOffset = topOffset = this.Form.GetBorderWidth();

			int width, height;

			StyleConstSet constSet = this.Form.RibbonStyle.ConstSet;

			if (this.Form.CurrentWindowState != FormWindowState.Maximized)
			{
				topOffset += this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormButtonOffsetY]);
			}

			// Adds the main title height so the buttons drop into the MDI strip. At 96 DPI with
			// border 4, button offset 2 and title height 30, topOffset is 36, or 34 when
			// maximized.
			topOffset += this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormTitleHeight]);
			width = this.Form.LogicalToDeviceUnits(constSet[StyleConst.MdiChildButtonWidth]);
			height = this.Form.LogicalToDeviceUnits(constSet[StyleConst.MdiFormTitleHeight]);

			int xCoord, yCoord = formRect.Y + topOffset;

			if (!this.Form.IsRightToLeftLayout)
			{
				// Buttons are right-aligned in the order minimize, restore, close. With X 0, width
				// 800, border 4 and button width 30, close lands at 766, restore at 736 and
				// minimize at 706.
				xCoord = formRect.X + formRect.Width - leftOffset;
				switch (this.Style)
				{
					case FormButtonStyle.MinimizeChild:
						xCoord -= width * 3;
						break;

					case FormButtonStyle.RestoreChild:
						xCoord -= width * 2;
						break;

					case FormButtonStyle.CloseChild:
						xCoord -= width;
						break;
				}
			}
			else
			{
				// Right-to-left mirrors the order, so close sits at the left border, restore one
				// width further in and minimize two widths in.
				xCoord = formRect.X + leftOffset;
				switch (this.Style)
				{
					case FormButtonStyle.MinimizeChild:
						xCoord += width * 2;
						break;

					case FormButtonStyle.RestoreChild:
						xCoord += width;
						break;

					case FormButtonStyle.CloseChild:
						break;
				}
			}

			// These offsets are relative to the form origin. Draw positions the button from them,
			// not from Bounds.X/Y.
			this.OffsetX = xCoord - formRect.X;
			this.OffsetY = yCoord - formRect.Y;

			this.Bounds = new Rectangle(xCoord, yCoord, width, height);

			// remember values for erase rectangle
			bool oldDisplayed = this.IsVisible;
			bool oldEnabled = this.IsActive;

			// Both flags are cleared before being recomputed, so the return value compares the new
			// flags with the old ones.
			this.IsVisible = false;
			this.IsActive = false;

			switch (this.Style)
			{
				case FormButtonStyle.MinimizeChild:
					this.IsVisible = true;
					// Needs a non-null ActiveMdiChild. Its MinimizeBox only decides whether the
					// button is enabled; the button is shown either way.
					if (this.Form.ActiveMdiChild.MinimizeBox)
					{
						this.IsActive = true;
					}
					break;

				case FormButtonStyle.RestoreChild:
					this.IsVisible = true;
					this.IsActive = true;
					break;

				case FormButtonStyle.CloseChild:
					this.IsVisible = true;
					this.IsActive = true;
					break;
			}

			// Hiding the parent's control box hides all three child buttons, whatever their
			// enabled state.
			if (!this.Form.ShowControlBox)
			{
				this.IsVisible = false;
			}

			// Returns true when visibility or the enabled flag flipped, so the caller knows the
			// button area needs repainting.
			return this.IsVisible != oldDisplayed || this.IsActive != oldEnabled;
		}

		/// <summary>
		/// Draws button.
		/// </summary>
		/// <param name="g">Graphic object</param>
		/// <param name="xOffset">X offset (MDI)</param>
		/// <param name="yOffset">Y offset (MDI)</param>
		internal override void Draw(Graphics g, int xOffset, int yOffset)
		{
			if (!this.IsVisible)
			{
				return;
			}

			// identify glyph
			StyleGlyph glyph = StyleGlyph.None;
			if (this.Style == FormButtonStyle.CloseChild)
			{
				glyph = StyleGlyph.CloseButton;
			}

			if (this.Style == FormButtonStyle.RestoreChild)
			{
				glyph = StyleGlyph.RestoreButton;
			}
			else if (this.Style == FormButtonStyle.MinimizeChild)
			{
				glyph = StyleGlyph.MinimizeButton;
			}

			// determine color
			Color glyphColor = Color.Empty;
			IBrushProvider glyphBrush = null;
			RibbonStyle style = this.Form.RibbonStyle;
			// In the Inactive case IsActive still decides between the enabled and disabled glyph
			// color. An unfocused form can therefore grey an enabled button differently from a
			// disabled one.
			switch (this.State)
			{
				case FormButtonState.Normal:
					glyphColor = style.ColorSet[StyleColor.FormActiveGlyph];
					break;

				case FormButtonState.Hot:
					if (this.Style == FormButtonStyle.CloseChild)
					{
						glyphColor = style.ColorSet[this.Form.IsFormFocused ? StyleColor.FormActiveCloseButton : StyleColor.FormMarkedCloseButton];
						glyphBrush = style.BrushSet.CreateProvider(this.Form.IsFormFocused ? StyleBrush.FormActiveCloseButton : StyleBrush.FormMarkedCloseButton);
					}
					else
					{
						glyphColor = style.ColorSet[this.Form.IsFormFocused ? StyleColor.FormActiveButton : StyleColor.FormMarkedButton];
						glyphBrush = style.BrushSet.CreateProvider(this.Form.IsFormFocused ? StyleBrush.FormActiveButton : StyleBrush.FormMarkedButton);
					}
					break;

				case FormButtonState.Inactive:
					glyphColor = style.ColorSet[this.IsActive ? StyleColor.FormEnabledGlyph : StyleColor.FormDisabledGlyph];
					break;

				case FormButtonState.Pressed:
					if (this.Style == FormButtonStyle.CloseChild)
					{
						glyphColor = style.ColorSet[StyleColor.FormPressedCloseButton];
						glyphBrush = style.BrushSet.CreateProvider(StyleBrush.FormPressedCloseButton);
					}
					else
					{
						glyphColor = style.ColorSet[StyleColor.FormPressedGlyph];
						glyphBrush = style.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
					}
					break;
			}

			// calculate offsets
			if (this.Form.IsRightToLeftLayout)
			{
				// Under right-to-left layout the MDI shift is negated. For OffsetX 706 and xOffset
				// 10, r.X is 696 normally and 716 when mirrored.
				xOffset = -xOffset;
			}

			Rectangle r = new Rectangle(this.OffsetX - xOffset, this.OffsetY - yOffset, this.Bounds.Width, this.Bounds.Height);

			// draw brush
			if (glyphBrush != null)
			{
				Brush brush = glyphBrush.GetBrush(r);
				if (brush != null)
				{
					g.FillRectangle(brush, r);
					// The brush is disposed only when the provider says so, since it may hand out
					// a brush it still owns.
					if (glyphBrush.DisposeBrushAfterUse)
					{
						brush.Dispose();
					}
				}
			}

			// draw icon
			Image img = style.GlyphSet.GetColored(glyph, glyphColor, this.Form.IsRightToLeftLayout);
			// A prebuilt colored image is preferred and centered. A 10x10 glyph in a 30x20
			// rectangle is drawn 10 right and 5 down from r's corner.
			if (img != null)
			{
				System.Drawing.Size size = style.GlyphSet.GetSize(glyph);
				g.DrawImage(img, (r.Width - size.Width) / 2 + r.X, (r.Height - size.Height) / 2 + r.Y,
					size.Width, size.Height);
				return;
			}

			// The icon and renderer are rebuilt only when the glyph changes, and the old renderer
			// is disposed first. Color, DPI and direction are refreshed on every draw.
			if (this.Glyph != glyph)
			{
				this.Glyph = glyph;
				this.Icon = style.GlyphSet.CreateIcon(glyph);
				this.Renderer?.Dispose();
				this.Renderer = new C1.Framework.PathIconRenderer(this.Icon, 96);
			}

			this.Renderer.Color = glyphColor;
			this.Renderer.DeviceDpi = this.Form.DeviceDpi;
			this.Renderer.RightToLeft = this.Form.RightToLeftLayout && this.Form.RightToLeft == RightToLeft.Yes;

			var size2 = this.Form.LogicalToDeviceUnits(this.Icon.Size);

			if (this.Renderer != null)
			{
				img = this.Renderer.GetImage();
				if (img != null)
				{
					g.DrawImage(img, (r.Width - size2.Width) / 2 + r.X, (r.Height - size2.Height) / 2 + r.Y,
						size2.Width, size2.Height);
					return;
				}
			}
		}
	}
}
