using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Manages a window icon location and appearance.
	/// </summary>
	internal class FormIconBase
	{
		C1RibbonForm form;

		/// <summary>
		/// Create a new instance of FormIconBase class.
		/// </summary>
		/// <param name="f">Parent form.</param>
		public FormIconBase(C1RibbonForm f)
		{
			this.form = f;
		}

		// Members
		nint handle;
		Rectangle iconBounds;
		int iconOffsetX;
		int iconOffsetY;
		bool isVisible;

		#region Properties
		/// <summary>
		/// Gets or sets handle icon.
		/// </summary>
		internal nint Handle
		{
			get { return handle; }
			set { handle = value; }
		}

		/// <summary>
		/// Gets the icon boundaries.
		/// </summary>
		public Rectangle IconBounds
		{
			get { return iconBounds; }
			protected set { iconBounds = value; }
		}

		/// <summary>
		/// Gets X coordinate of icon.
		/// </summary>
		public int IconOffsetX
		{
			get { return iconOffsetX; }
			protected set { iconOffsetX = value; }
		}

		/// <summary>
		/// Gets Y coordinate of icon.
		/// </summary>
		public int IconOffsetY
		{
			get { return iconOffsetY; }
			protected set { iconOffsetY = value; }
		}

		/// <summary>
		/// Gets a value indicating whether icon is displayed.
		/// </summary>
		public bool IsVisible
		{
			get { return isVisible; }
			protected set { isVisible = value; }
		}

		/// <summary>
		/// Gets a parent form.
		/// </summary>
		protected C1RibbonForm Form
		{
			get { return this.form; }
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// Determines icon location and appearance.
		/// </summary>
		/// <param name="formRect">Ribbon form rectangle.</param>
		/// <returns>True if icon appearance was changed.</returns>
		internal virtual bool UpdateIconBounds(Rectangle formRect)
		{
			// Visibility is reset first so any failed condition below leaves the icon hidden. The
			// return value reports only a change in visibility, not a move of the bounds.
			bool oldIsDisplayed = this.IsVisible;
			this.IsVisible = false;

			var cbs = this.form.FormBorderStyle;
			// Dialog and tool-window border styles never show the icon. When hidden, IconBounds
			// and the offsets keep their previous values.
			if (this.form.ShowControlBox && this.form.ShowIcon && this.form.HasTitleBar && cbs != FormBorderStyle.FixedDialog && cbs != FormBorderStyle.FixedToolWindow && cbs != FormBorderStyle.SizableToolWindow)
			{
				this.IsVisible = true;

				int formOffset = this.form.GetBorderWidth();

				int x, y;

				StyleConstSet constSet = this.form.RibbonStyle.ConstSet;

				x = this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormIconOffsetX]) + formOffset;
				y = this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormIconOffsetY]) + formOffset;

				int titleFormHeight = this.Form.LogicalToDeviceUnits(constSet[StyleConst.FormTitleHeight]);

				// size of form icon
				int size = this.Form.LogicalToDeviceUnits(26);

				if (!this.form.IsRightToLeftLayout)
				{
					// Bounds run from the border to the icon's right edge. With border 4, offset 8
					// and size 26, x is 12 and the width is 12 + 26 - 4 = 34.
					this.IconBounds = new Rectangle(
						formRect.X + formOffset,
							formRect.Y + formOffset,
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
						formRect.Y + formOffset,
						x + size - formOffset,
						titleFormHeight
					);
					// Mirrored so the icon's right edge sits x pixels from the form's right edge.
					// IconOffsetX is form-relative, while IconBounds adds formRect.X.
					this.IconOffsetX = formRect.Width - x - size;
					this.IconOffsetY = y;
				}
			}
			return this.IsVisible != oldIsDisplayed;
		}

		/// <summary>
		/// Draws icon.
		/// </summary>
		/// <param name="g">Graphic object</param>
		internal virtual void DrawIcon(Graphics g)
		{
			if (this.IsVisible)
			{
				if (this.form.FormIconImage != null)
				{
					// Must match the 26 used in UpdateIconBounds so the image fills the computed
					// area.
					int size = this.Form.LogicalToDeviceUnits(26);
					g.DrawImage(this.form.FormIconImage, this.IconOffsetX, this.IconOffsetY, size, size);
				}
			}
		}
		#endregion Methods

	}
}
