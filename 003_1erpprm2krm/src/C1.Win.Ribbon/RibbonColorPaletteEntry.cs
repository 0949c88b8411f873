using System.Drawing;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a color entry in a <see cref="RibbonColorPalette"/>.
	/// </summary>
	public class RibbonColorPaletteEntry
	{
		#region		Constructor

        /// <summary>
        /// Initializes a new instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
        /// <param name="palette">
        /// The <see cref="RibbonColorPalette"/> that owns this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </param>
        /// <param name="color">
        /// The <see cref="Color"/> of the new instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </param>
		internal RibbonColorPaletteEntry(RibbonColorPalette palette, Color color)
		{
			// The owner is readonly, so an entry stays tied to the palette it was created for.
			this._palette = palette;
			this._color = color;
			// IsNamedColor is true only for colors made from a known or named color, so Color.Red
			// gives "Red" while Color.FromArgb(255, 0, 0) gives an empty name, even though the
			// ARGB values match.
			if(color.IsNamedColor)
			{
				this._colorName = color.Name;
			}
			else
			{
				// Empty is used rather than Color.Name, which for an unnamed color is a hex ARGB
				// string. This also keeps ColorName from being null on this path.
				this._colorName = string.Empty;
			}
			// Starts empty so Description is never null after this constructor.
			this._description = string.Empty;
		}

        /// <summary>
        /// Initializes a new instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
        /// <param name="palette">
        /// The <see cref="RibbonColorPalette"/> that owns this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </param>
        /// <param name="color">
        /// The <see cref="Color"/> of the new instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </param>
        /// <param name="colorName">
        /// The name of the color for the new instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </param>
		internal RibbonColorPaletteEntry(RibbonColorPalette palette, Color color, string colorName) : this(palette, color, colorName, string.Empty)
		{}

        /// <summary>
        /// Initializes a new instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
        /// <param name="palette">
        /// The <see cref="RibbonColorPalette"/> that owns this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </param>
        /// <param name="color">
        /// The <see cref="Color"/> of the new instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </param>
        /// <param name="colorName">
        /// The name of the color for the new instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </param>
        /// <param name="description">
        /// The color description for the new instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </param>
		internal RibbonColorPaletteEntry(RibbonColorPalette palette, Color color, string colorName, string description)
		{
			this._palette = palette;
			this._color = color;
			// The name is stored as given and is never checked against the color, so it can differ
			// from color.Name or be null.
			this._colorName = colorName;
			this._description = description;
		}
		#endregion	Constructor

		#region	Members

        /// <summary>
        /// The <see cref="RibbonColorPalette"/> that owns this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
		readonly RibbonColorPalette _palette;

        /// <summary>
        /// The <see cref="Color"/> of this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
		private Color _color;

        /// <summary>
        /// The name of the color for this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
		private string _colorName;

        /// <summary>
        /// The description of the color for this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
		private string _description;
		#endregion	Members

		#region	Properties (public)

        /// <summary>
        /// Gets the <see cref="RibbonColorPalette"/> that owns this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
        /// <value>The <see cref="RibbonColorPalette"/> associated with this instance of a <see cref="RibbonColorPaletteEntry"/> class.</value>
		public RibbonColorPalette Palette
		{
			get{return this._palette;}
		}

        /// <summary>
        /// Gets the <see cref="Color"/> of this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
        /// <value>The color associated with this instance of a <see cref="RibbonColorPaletteEntry"/> class.</value>
		public Color Color
		{
			get{return this._color;}
		}

        /// <summary>
        /// Gets the name of the color of this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
        /// <value>The color name associated with this instance of a <see cref="RibbonColorPaletteEntry"/> class.</value>
		public string ColorName
		{
			get{return this._colorName;}
		}

        /// <summary>
        /// Gets or Sets the description of the color of this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
        /// <value>The description of the color associated with this instance of a <see cref="RibbonColorPaletteEntry"/> class.</value>
		public string Description
		{
			get{return this._description;}
            // Description is the only member with a public setter. Color and ColorName change only
            // through SetColor.
            set { this._description = value; }
		}
		#endregion	Properties (public)

		#region Methods

        /// <summary>
        /// Sets the <see cref="Color"/> for this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// This method also updates the <see cref="ColorName"/> with the new color value.
        /// </summary>
        /// <param name="color">The <see cref="Color"/> to set.</param>
		public void SetColor(Color color)
		{
			this._color = color;
			// This follows the same naming rule as the two-argument constructor. A custom name set
			// earlier is always replaced, either by the known name or by an empty string.
			if(color.IsNamedColor)
			{
				this._colorName = color.Name;
			}
			else
			{
				this._colorName = string.Empty;
			}
		}

        /// <summary>
        /// Sets the <see cref="Color"/> and <see cref="ColorName"/> for this instance of a <see cref="RibbonColorPaletteEntry"/> class.
        /// </summary>
        /// <param name="color">The <see cref="Color"/> to set.</param>
        /// <param name="colorName">The name of the color to set.</param>
		public void SetColor(Color color, string colorName)
		{
			// Nothing checks that the name matches the color, so the caller must keep the two
			// consistent.
			this._color = color;
			this._colorName = colorName;
		}
		#endregion
	}
}
