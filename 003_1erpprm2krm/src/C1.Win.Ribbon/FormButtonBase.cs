using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Manages button items available for <see cref="C1RibbonForm"/> (http://en.wikipedia.org/wiki/Common_buttons#Windows).
	/// </summary>
	internal class FormButtonBase: IDisposable
	{
		//Members
		Rectangle bounds;
		private C1PathIcon icon;
		private PathIconRenderer renderer;
		private StyleGlyph iconGlyph;

		bool disposed;
		bool isVisible;
		bool isActive;

		int offsetX;
		int offsetY;

		/// <summary>
		/// Parent Form.
		/// </summary>
		readonly C1RibbonForm form;

		/// <summary>
		/// Button type.
		/// </summary>
		readonly FormButtonStyle buttonStyle;

		#region Properties
		/// <summary>
		/// Gets a value indicating whether button is visible.
		/// </summary>
		public bool IsVisible
		{
			get { return isVisible; }
			protected set { isVisible = value; }
		}

		/// <summary>
		/// Gets a value indicating whether button is enabled.
		/// </summary>
		public bool IsActive
		{
			get { return isActive; }
			protected set { isActive = value; }
		}

		/// <summary>
		/// Gets the coordinates of button.
		/// </summary>
		public Rectangle Bounds
		{
			get { return bounds; }
			protected set { bounds = value; }
		}

		/// <summary>
		/// Gets the X position of button.
		/// </summary>
		public int OffsetX
		{
			get { return offsetX; }
			protected set { offsetX = value; }
		}

		/// <summary>
		/// Gets the Y position of button.
		/// </summary>
		public int OffsetY
		{
			get { return offsetY; }
			protected set { offsetY = value; }
		}

		/// <summary>
		/// Gets the parent form.
		/// </summary>
		protected C1RibbonForm Form
		{
			get { return form; }
		}

		/// <summary>
		/// Gets the button type.
		/// </summary>
		protected FormButtonStyle Style
		{
			get { return buttonStyle; }
		}
		#endregion

		FormButtonState state;

		#region Methods

		#region Ctor
		/// <summary>
		/// Initializes a new instance of the <see cref="FormButtonBase"/> class.
		/// </summary>
		/// <param name="f">Parent Form</param>
		/// <param name="t">Button type</param>
		public FormButtonBase(C1RibbonForm f, FormButtonStyle t)
		{
			form = f;
			buttonStyle = t;
		}
		#endregion
		/// <summary>
		/// Gets or sets the current state of the button.
		/// </summary>
		protected FormButtonState State
		{
			get { return state; }
			private set { state = value; }
		}

		/// <summary>
		/// Gets or sets the renderer of the button icon.
		/// </summary>
		protected PathIconRenderer Renderer
		{
			get { return this.renderer; }
			set { this.renderer = value; }
		}

		/// <summary>
		/// Gets or sets the button icon.
		/// </summary>
		protected C1PathIcon Icon
		{
			get { return this.icon; }
			set { this.icon = value; }
		}

		/// <summary>
		/// Gets or sets the glyph of the button icon.
		/// </summary>
		protected StyleGlyph Glyph
		{
			get { return this.iconGlyph; }
			set { this.iconGlyph = value; }
		}

		/// <summary>
		/// Defines the current state of the button.
		/// </summary>
		/// <returns>True if button state changed</returns>
		internal bool UpdateState()
		{
			if (!this.IsVisible)
			{
				return false;
			}

			FormButtonState oldState = this.State;
			this.State = FormButtonState.Normal;
			if (!this.IsActive)
			{
				this.State = FormButtonState.Inactive;
			}
			else if (this.Form.PressedButton == this.Style && this.Form.HotButton == this.Style)
			{
				this.State = FormButtonState.Pressed;
			}
			else if (this.Form.PressedButton == 0 && this.Form.HotButton == this.Style)
			{
				this.State = FormButtonState.Hot;
			}
			else if (!this.Form.IsFormActive)
			{
				this.State = FormButtonState.Inactive;
			}
			return this.State != oldState;
		}

		/// <summary>
		/// Redefines coordinates.
		/// </summary>
		/// <param name="formRect">Form area.</param>
		/// <returns>true - position has been redefined, false otherwise.</returns>
		internal virtual bool UpdateBounds(Rectangle formRect)
		{
			int leftOffset, topOffset;
			leftOffset = topOffset = this.Form.GetBorderWidth();

			int width, height;

			StyleConstSet constSet = this.Form.RibbonStyle.ConstSet;

			// A maximized form gets no extra top offset for the buttons.
			if (this.Form.CurrentWindowState != FormWindowState.Maximized)
			{
				topOffset += this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormButtonOffsetY]);
			}

			width = this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormButtonWidth]);
			height = this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormButtonHeight]);

			int xCoord, yCoord = formRect.Y + topOffset;

			if (!this.Form.IsRightToLeftLayout)
			{
				// Buttons are placed from the right: Close, then Maximize, then Minimize. Help
				// shares Maximize's slot because it shows only when both boxes are off. Example: X
				// 0, width 800, border 8, button width 46 gives Close 746, Maximize 700, Minimize
				// 654.
				xCoord = formRect.X + formRect.Width - leftOffset;
				switch (this.Style)
				{
					case FormButtonStyle.Help:
						xCoord -= width * 2;
						break;

					case FormButtonStyle.Minimize:
						xCoord -= width * 3;
						break;

					case FormButtonStyle.Maximize:
						xCoord -= width * 2;
						break;

					case FormButtonStyle.Close:
						xCoord -= width;
						break;
				}
			}
			else
			{
				// Mirrored layout from the left edge. Close has no case and sits at X plus the
				// border.
				xCoord = formRect.X + leftOffset;
				switch (this.Style)
				{
					case FormButtonStyle.Help:
						xCoord += width;
						break;

					case FormButtonStyle.Minimize:
						xCoord += width * 2;
						break;

					case FormButtonStyle.Maximize:
						xCoord += width;
						break;
				}
			}

			// Offsets are relative to formRect and are used by Draw and by FormTitleText to place
			// the caption.
			this.OffsetX = xCoord - formRect.X;
			this.OffsetY = yCoord - formRect.Y;

			bounds = new Rectangle(xCoord, yCoord, width, height);

			// remember values for erase rectangle
			bool oldDisplayed = this.IsVisible;
			bool oldEnabled = this.IsActive;

			this.IsVisible = false;
			this.IsActive = false;

			switch (this.Style)
			{
				case FormButtonStyle.Help:
					if (this.Form.HelpButton && !this.Form.MinimizeBox && !this.Form.MaximizeBox)
					{
						this.IsVisible = true;
						this.IsActive = true;
					}
					break;

				// Minimize and Maximize appear as a pair. When only one box is enabled, the other
				// is shown but disabled.
				case FormButtonStyle.Minimize:
					if (this.Form.MinimizeBox)
					{
						this.IsVisible = true;
						this.IsActive = true;
					}
					else if (this.Form.MaximizeBox)
					{
						this.IsVisible = true;
						this.IsActive = false;
					}
					break;

				case FormButtonStyle.Maximize:
					if (this.Form.MaximizeBox)
					{
						this.IsVisible = true;
						this.IsActive = true;
					}
					else if (this.Form.MinimizeBox)
					{
						this.IsVisible = true;
						this.IsActive = false;
					}
					break;

				case FormButtonStyle.Close:
					this.IsVisible = true;
					this.IsActive = this.Form.IsCloseEnabled;
					break;
			}

			// Hiding the control box hides every button, including Close. IsActive keeps its
			// computed value.
			if (!this.Form.ShowControlBox)
			{
				this.IsVisible = false;
			}

			return this.IsVisible != oldDisplayed || this.IsActive != oldEnabled;
		}

		/// <summary>
		/// Draws button.
		/// </summary>
		/// <param name="g">Graphic object</param>
		/// <param name="xOffset">X offset (MDI)</param>
		/// <param name="yOffset">Y offset (MDI)</param>
		internal virtual void Draw(Graphics g, int xOffset, int yOffset)
		{
			if (!this.IsVisible)
			{
				return;
			}

			// identify glyph
			StyleGlyph glyph = StyleGlyph.None;
			if (this.Style == FormButtonStyle.Close)
			{
				glyph = StyleGlyph.CloseButton;
			}
			else if ((this.Style == FormButtonStyle.Minimize && this.Form.CurrentWindowState == FormWindowState.Minimized) || (this.Style == FormButtonStyle.Maximize && this.Form.CurrentWindowState == FormWindowState.Maximized))
			{
				glyph = StyleGlyph.RestoreButton;
			}
			else if (this.Style == FormButtonStyle.Minimize)
			{
				glyph = StyleGlyph.MinimizeButton;
			}
			else if (this.Style == FormButtonStyle.Maximize)
			{
				glyph = StyleGlyph.MaximizeButton;
			}
			else if (this.Style == FormButtonStyle.Help)
			{
				glyph = StyleGlyph.HelpButton;
			}

			// determine color
			Color glyphColor = Color.Empty;
			IBrushProvider glyphBrush = null;
			RibbonStyle style = this.Form.RibbonStyle;
			switch (this.State)
			{
				case FormButtonState.Normal:
					glyphColor = style.ColorSet[StyleColor.FormActiveGlyph];
					break;

				case FormButtonState.Hot:
					if (this.Style == FormButtonStyle.Close)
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
					// Inactive covers both disabled buttons and enabled buttons on an inactive
					// form. IsActive picks the glyph color.
					glyphColor = style.ColorSet[this.IsActive ? StyleColor.FormEnabledGlyph : StyleColor.FormDisabledGlyph];
					break;

				case FormButtonState.Pressed:
					if (this.Style == FormButtonStyle.Close)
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
				// In right-to-left layout the MDI x offset runs the other way.
				xOffset = -xOffset;
			}

			Rectangle r = new Rectangle(this.OffsetX - xOffset, this.OffsetY - yOffset, bounds.Width, bounds.Height);

			// draw brush
			if (glyphBrush != null)
			{
				Brush brush = glyphBrush.GetBrush(r);
				if (brush != null)
				{
					g.FillRectangle(brush, r);
					// Some brush providers hand out shared brushes, so disposal follows the
					// provider.
					if (glyphBrush.DisposeBrushAfterUse)
					{
						brush.Dispose();
					}
				}
			}

			// draw icon
			Image img = style.GlyphSet.GetColored(glyph, glyphColor, this.Form.IsRightToLeftLayout);
			if (img != null)
			{
				System.Drawing.Size size = style.GlyphSet.GetSize(glyph);
				g.DrawImage(img, (r.Width - size.Width) / 2 + r.X, (r.Height - size.Height) / 2 + r.Y,
					size.Width, size.Height);
				return;
			}

			// The renderer is cached per glyph and rebuilt, disposing the old one, only when the
			// glyph changes.
			if (this.iconGlyph != glyph)
			{
				this.iconGlyph = glyph;
				this.icon = style.GlyphSet.CreateIcon(glyph);
				this.renderer?.Dispose();
				this.renderer = new PathIconRenderer(this.icon, 96);
			}

			this.renderer.Color = glyphColor;
			this.renderer.DeviceDpi = this.Form.DeviceDpi;
			this.renderer.RightToLeft = this.Form.RightToLeftLayout && this.Form.RightToLeft == RightToLeft.Yes;
			var size2 = this.Form.LogicalToDeviceUnits(this.icon.Size);

			if (this.renderer != null)
			{
				img = this.renderer.GetImage();
				if (img != null)
				{
					g.DrawImage(img, (r.Width - size2.Width) / 2 + r.X, (r.Height - size2.Height) / 2 + r.Y,
						size2.Width, size2.Height);
					return;
				}
			}
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			// Use SupressFinalize in case a subclass
			// of this type implements a finalizer.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Safe to call more than once; the renderer is disposed only on the first call with
		/// disposing true.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// If you need thread safety, use a lock around these  
			// operations, as well as in your methods that use the resource. 
			if (!disposed)
			{
				if (disposing)
				{
					// Dispose managed resources
					this.renderer?.Dispose();
				}

				// Indicate that the instance has been disposed.
				disposed = true;
			}
		}

		#endregion
	}
}
