/*
 * Keeps the per-style values of a ribbon theme in arrays indexed by enum value: brushes, colors,
 * integer constants, flags, font adjustments and glyph images. Each set is sized from its enum's
 * name count in a static constructor, skips the enum's first entry (index 0) when writing and
 * parsing, and calls the owning RibbonStyle's NotifyChanged after any real change. Brush and color
 * sets build GDI+ brushes lazily, cache them and dispose them when the value they came from is
 * replaced or reset. StyleFontDelta derives a font from a base font by applying only the members
 * that were explicitly set, caching the results. StyleGlyphSet keeps glyph images plus recolored
 * copies built by turning pixel brightness into alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using C1.Framework;

namespace C1.Win.Ribbon
{
	public class StyleBrushSet
	{
		/// <summary>
		/// Enum names in declaration order; the array position equals the enum value, assuming the
		/// enum values run 0, 1, 2 and so on.
		/// </summary>
		private static string[] _brushNames;

		private static int _brushCount;

		private RibbonStyle _style;

		/// <summary>
		/// Three storage layers share each index: a plain color, a BrushSource, and a ready-made
		/// Brush. Setting one layer clears the others, so at most one describes the current value.
		/// </summary>
		private Color[] _brushColors;

		private BrushSource[] _brushes;

		/// <summary>
		/// Brushes in this cache belong to the set: they are disposed whenever they are replaced or
		/// reset.
		/// </summary>
		private Brush[] _brushesCache;

		static StyleBrushSet()
		{
			StyleBrushSet._brushNames = Enum.GetNames(typeof(StyleBrush));
			StyleBrushSet._brushCount = StyleBrushSet._brushNames.Length;
		}

		/// <summary>
		/// Case-insensitive lookup of an enum name; the loop starts at 1, so the first entry never
		/// parses and a failure yields 0.
		/// </summary>
		private static bool TryParse(string s, out int result)
		{
			if (!string.IsNullOrEmpty(s))
			{
				for (int brush = 1; brush < StyleBrushSet._brushCount; brush++)
				{
					if (s.Equals(StyleBrushSet._brushNames[brush], StringComparison.OrdinalIgnoreCase))
					{
						result = brush;
						return true;
					}
				}
			}
			result = 0;
			return false;
		}

		internal StyleBrushSet(RibbonStyle style)
		{
			this._style = style;
			this._brushColors = new Color[StyleBrushSet._brushCount];
			this._brushes = new BrushSource[StyleBrushSet._brushCount];
			this._brushesCache = new Brush[StyleBrushSet._brushCount];
		}

		internal IBrushProvider CreateProvider(StyleBrush brush)
		{
			return new StyleBrushSet.BrushProvider(this, brush);
		}

		internal IBrushProvider CreateClippedProvider(StyleBrush brush, Rectangle solidBoundsIfNeeded)
		{
			return new StyleBrushSet.BrushProvider(this, brush, solidBoundsIfNeeded);
		}

		/// <summary>
		/// A new color drops any BrushSource and disposes the cached brush; the next GetBrush
		/// rebuilds a SolidBrush from the color. Writes to index 0 are ignored.
		/// </summary>
		public void SetColor(StyleBrush styleBrush, Color color)
		{
			int index = (int)styleBrush;
			if (this._brushColors[index] != color && index > 0)
			{
				this._brushColors[index] = color;
				this._brushes[index] = null;
				Brush brush = this._brushesCache[index];
				if (brush != null)
				{
					this._brushesCache[index] = null;
					brush.Dispose();
				}
				this._style.NotifyChanged();
			}
			return;
		}

		public Color GetColor(StyleBrush styleBrush)
		{
			return this._brushColors[(int)styleBrush];
		}

		/// <summary>
		/// The given brush goes straight into the cache and is owned from then on; the previous
		/// cached brush is disposed. For a SolidBrush its color is also recorded so GetBrushColor
		/// can report it, otherwise the color layer is set to Empty.
		/// </summary>
		public void SetBrush(StyleBrush styleBrush, Brush brush)
		{
			int index = (int)styleBrush;
			Brush oldBrush = this._brushesCache[index];
			if (oldBrush != brush && index > 0)
			{
				SolidBrush solidBrush = brush as SolidBrush;
				this._brushColors[index] = (solidBrush != null ? solidBrush.Color : Color.Empty);
				this._brushes[index] = null;
				this._brushesCache[index] = brush;
				if (oldBrush != null)
				{
					oldBrush.Dispose();
				}
				this._style.NotifyChanged();
			}
			return;
		}

		/// <summary>
		/// Replacing the source clears the color and disposes the cached brush so GetBrush will
		/// consult the new source. Nothing happens when BrushSource.SameBrush reports the two as
		/// equal.
		/// </summary>
		internal void SetBrushSource(StyleBrush styleBrush, BrushSource brushSource)
		{
			int index = (int)styleBrush;
			if (!BrushSource.SameBrush(this._brushes[index], brushSource))
			{
				this._brushColors[index] = Color.Empty;
				Brush brush = this._brushesCache[index];
				if (brush != null)
				{
					this._brushesCache[index] = null;
					brush.Dispose();
				}
				this._brushes[index] = brushSource;
				this._style.NotifyChanged();
			}
			return;
		}

		internal Color GetColor(int index)
		{
			return this._brushColors[index];
		}

		internal BrushSource GetBrushSource(int index)
		{
			return this._brushes[index];
		}

		internal Brush GetCachedBrush(int index)
		{
			return this._brushesCache[index];
		}

		/// <summary>
		/// Stores without disposing the old entry; called by BrushProvider only after
		/// GetCachedBrush returned null.
		/// </summary>
		internal void SetCachedBrush(int index, Brush value)
		{
			this._brushesCache[index] = value;
			return;
		}

		/// <summary>
		/// Clears every layer from index 1 up and disposes cached brushes, without calling
		/// NotifyChanged.
		/// </summary>
		internal void ResetAll()
		{
			for (int brush = 1; brush < StyleBrushSet._brushCount; brush++)
			{
				this._brushColors[brush] = Color.Empty;
				this._brushes[brush] = null;
				Brush item = this._brushesCache[brush];
				if (item != null)
				{
					this._brushesCache[brush] = null;
					item.Dispose();
				}
			}
		}

		/// <summary>
		/// Resolves one brush index of the set at paint time, so changes made to the set after the
		/// provider was created are seen on the next call.
		/// </summary>
		private class BrushProvider : IBrushProvider
		{
			private StyleBrushSet _brushSet;

			/// <summary>
			/// Fixed rectangle used instead of the paint bounds for bounds-dependent sources; only
			/// applied when its width is positive, so the default empty rectangle leaves the
			/// caller's bounds in use.
			/// </summary>
			private Rectangle _solidBorder;

			private int _brush;

			/// <summary>
			/// True only for bounds-dependent sources, because GetBrush creates a new uncached
			/// brush for them each time and the caller must dispose it; cached brushes stay with
			/// the set.
			/// </summary>
			public bool DisposeBrushAfterUse
			{
				get
				{
					BrushSource provider = this._brushSet.GetBrushSource(this._brush);
					return provider != null && provider.DependsOnBounds();
				}
			}

			internal BrushProvider(StyleBrushSet brushSet, StyleBrush brush)
			{
				this._brushSet = brushSet;
				this._brush = (int)brush;
			}

			internal BrushProvider(StyleBrushSet brushSet, StyleBrush brush, Rectangle solidBorder)
			{
				this._brushSet = brushSet;
				this._brush = (int)brush;
				this._solidBorder = solidBorder;
			}

			/// <summary>
			/// Precedence is cached brush, then plain color, then BrushSource; null when the index
			/// has none of them. Solid colors and bounds-independent sources are built once and
			/// cached.
			/// </summary>
			public Brush GetBrush(Rectangle bounds)
			{
				Brush brush = this._brushSet.GetCachedBrush(this._brush);
				if (brush != null)
				{
					return brush;
				}
				Color color = this._brushSet.GetColor(this._brush);
				if (!color.IsEmpty)
				{
					brush = new SolidBrush(color);
					this._brushSet.SetCachedBrush(this._brush, brush);
					return brush;
				}
				BrushSource provider = this._brushSet.GetBrushSource(this._brush);
				if (provider != null)
				{
					if (!provider.DependsOnBounds())
					{
						brush = provider.CreateBrush(Rectangle.Empty);
						this._brushSet.SetCachedBrush(this._brush, brush);
						return brush;
					}
					if (this._solidBorder.Width > 0)
					{
						bounds = this._solidBorder;
					}
					// Grows the rectangle by one pixel on every side, e.g. (0, 0, 100, 20) becomes
					// (-1, -1, 102, 22), so the brush covers the edge pixels of the filled area.
					bounds.Inflate(1, 1);
					return provider.CreateBrush(bounds);
				}
				return null;
			}

			/// <summary>
			/// Gives the plain color if set, otherwise the fill color of a ColorBrush source,
			/// otherwise Color.Empty; other source kinds have no single color.
			/// </summary>
			public Color GetBrushColor()
			{
				Color color = this._brushSet.GetColor(this._brush);
				if (!color.IsEmpty)
				{
					return color;
				}
				ColorBrush provider = this._brushSet.GetBrushSource(this._brush) as ColorBrush;
				if (provider != null)
				{
					return provider.FillColor;
				}
				return Color.Empty;
			}
		}
	}
}
namespace C1.Win.Ribbon
{
	/// <summary>
	/// Same layout as StyleBrushSet but with only a color per index and a lazily made SolidBrush
	/// cached beside it.
	/// </summary>
	public class StyleColorSet
	{
		private static string[] _colorNames;

		private static int _colorCount;

		private RibbonStyle _style;

		private Color[] _colors;

		/// <summary>
		/// SolidBrushes built from _colors; owned by the set and disposed when their color changes
		/// or on reset.
		/// </summary>
		private Brush[] _brushes;

		static StyleColorSet()
		{
			StyleColorSet._colorNames = Enum.GetNames(typeof(StyleColor));
			StyleColorSet._colorCount = StyleColorSet._colorNames.Length;
		}

		private static bool TryParse(string s, out int result)
		{
			if (!string.IsNullOrEmpty(s))
			{
				for (int color = 1; color < StyleColorSet._colorCount; color++)
				{
					if (s.Equals(StyleColorSet._colorNames[color], StringComparison.OrdinalIgnoreCase))
					{
						result = color;
						return true;
					}
				}
			}
			result = 0;
			return false;
		}

		internal StyleColorSet(RibbonStyle style)
		{
			this._style = style;
			this._colors = new Color[StyleColorSet._colorCount];
			this._brushes = new Brush[StyleColorSet._colorCount];
		}

		public Color this[StyleColor styleColor]
		{
			get
			{
				return this._colors[(int)styleColor];
			}
			// Writes to index 0 and unchanged values are ignored; a change disposes the cached
			// brush so GetBrush recreates it with the new color.
			set
			{
				int index = (int)styleColor;
				if (this._colors[index] != value && index > 0)
				{
					this._colors[index] = value;
					Brush brush = this._brushes[index];
					if (brush != null)
					{
						this._brushes[index] = null;
						brush.Dispose();
					}
					this._style.NotifyChanged();
				}
			}
		}

		/// <summary>
		/// Returns null while the color is Color.Empty; otherwise creates and caches a SolidBrush
		/// on first request and returns the same instance afterwards.
		/// </summary>
		public Brush GetBrush(StyleColor styleColor)
		{
			int index = (int)styleColor;
			Brush brush = this._brushes[index];
			if (brush == null)
			{
				Color color = this._colors[index];
				if (!color.IsEmpty)
				{
					brush = new SolidBrush(color);
					this._brushes[index] = brush;
				}
			}
			return brush;
		}

		internal IBrushProvider CreateProvider(StyleColor color)
		{
			return new StyleColorSet.ColorProvider(this, color);
		}

		/// <summary>
		/// Empties colors and disposes brushes from index 1 up, without raising NotifyChanged.
		/// </summary>
		internal void ResetAll()
		{
			for (int color = 1; color < StyleColorSet._colorCount; color++)
			{
				this._colors[color] = Color.Empty;
				Brush brush = this._brushes[color];
				if (brush != null)
				{
					this._brushes[color] = null;
					brush.Dispose();
				}
			}
		}

		/// <summary>
		/// Adapter exposing one color index as an IBrushProvider; the paint bounds play no part.
		/// </summary>
		private class ColorProvider : IBrushProvider
		{
			private StyleColorSet _colorSet;

			private StyleColor _color;

			/// <summary>
			/// The brush comes from the set's cache, so callers must not dispose it.
			/// </summary>
			public bool DisposeBrushAfterUse
			{
				get
				{
					return false;
				}
			}

			internal ColorProvider(StyleColorSet colorSet, StyleColor color)
			{
				this._colorSet = colorSet;
				this._color = color;
			}

			public Brush GetBrush(Rectangle bounds)
			{
				return this._colorSet.GetBrush(this._color);
			}

			public Color GetBrushColor()
			{
				return this._colorSet[this._color];
			}
		}
	}
}
namespace C1.Win.Ribbon
{
	/// <summary>
	/// Integer values per StyleConst entry, all starting at 0.
	/// </summary>
	public class StyleConstSet
	{
		private static string[] _constNames;

		private static int _constCount;

		private RibbonStyle _style;

		private int[] _constValues;

		static StyleConstSet()
		{
			StyleConstSet._constNames = Enum.GetNames(typeof(StyleConst));
			StyleConstSet._constCount = StyleConstSet._constNames.Length;
		}

		private static bool TryParse(string s, out int result)
		{
			if (!string.IsNullOrEmpty(s))
			{
				for (int _const = 1; _const < StyleConstSet._constCount; _const++)
				{
					if (s.Equals(StyleConstSet._constNames[_const], StringComparison.OrdinalIgnoreCase))
					{
						result = _const;
						return true;
					}
				}
			}
			result = 0;
			return false;
		}

		internal StyleConstSet(RibbonStyle style)
		{
			this._style = style;
			this._constValues = new int[StyleConstSet._constCount];
		}

		public int this[StyleConst styleConst]
		{
			get
			{
				return this._constValues[(int)styleConst];
			}
			// Negative values are stored as 0, so for example -5 becomes 0; writes to index 0 and
			// unchanged values raise no notification.
			set
			{
				int index = (int)styleConst;
				if (value < 0)
				{
					value = 0;
				}
				if (this._constValues[index] != value && index > 0)
				{
					this._constValues[index] = value;
					this._style.NotifyChanged();
				}
			}
		}

		/// <summary>
		/// Zeroes the whole array, index 0 included, without notifying the style.
		/// </summary>
		internal void Reset()
		{
			Array.Clear(this._constValues, 0, StyleConstSet._constCount);
		}
	}
}
namespace C1.Win.Ribbon
{
	/// <summary>
	/// Boolean per StyleFlag entry held in a BitArray, all false at first.
	/// </summary>
	public class StyleFlagSet
	{
		private static string[] _flagNames;

		private static int _flagCount;

		private RibbonStyle _style;

		private BitArray _flags;

		static StyleFlagSet()
		{
			StyleFlagSet._flagNames = Enum.GetNames(typeof(StyleFlag));
			StyleFlagSet._flagCount = StyleFlagSet._flagNames.Length;
		}

		private static bool TryParse(string s, out int result)
		{
			if (!string.IsNullOrEmpty(s))
			{
				for (int styleFlag = 1; styleFlag < StyleFlagSet._flagCount; styleFlag++)
				{
					if (s.Equals(StyleFlagSet._flagNames[styleFlag], StringComparison.OrdinalIgnoreCase))
					{
						result = styleFlag;
						return true;
					}
				}
			}
			result = 0;
			return false;
		}

		internal StyleFlagSet(RibbonStyle style)
		{
			this._style = style;
			this._flags = new BitArray(StyleFlagSet._flagCount, false);
		}

		public bool this[StyleFlag styleFlag]
		{
			get
			{
				return this._flags[(int)styleFlag];
			}
			// Only a change to an index above 0 is stored and notified.
			set
			{
				int index = (int)styleFlag;
				if (this._flags[index] != value && index > 0)
				{
					this._flags[index] = value;
					this._style.NotifyChanged();
				}
			}
		}

		/// <summary>
		/// Clears every bit silently.
		/// </summary>
		internal void Reset()
		{
			this._flags.SetAll(false);
		}
	}
}
namespace C1.Win.Ribbon
{
	/// <summary>
	/// One StyleFontDelta per StyleFont entry, index 0 included, all bound to the same style; the
	/// indexer hands out the delta object so callers change it in place.
	/// </summary>
	public class StyleFontSet
	{
		private static string[] _fontNames;

		private static int _fontCount;

		private StyleFontDelta[] _fonts;

		static StyleFontSet()
		{
			StyleFontSet._fontNames = Enum.GetNames(typeof(StyleFont));
			StyleFontSet._fontCount = StyleFontSet._fontNames.Length;
		}

		private static bool TryParse(string s, out int result)
		{
			if (!string.IsNullOrEmpty(s))
			{
				for (int font = 1; font < StyleFontSet._fontCount; font++)
				{
					if (s.Equals(StyleFontSet._fontNames[font], StringComparison.OrdinalIgnoreCase))
					{
						result = font;
						return true;
					}
				}
			}
			result = 0;
			return false;
		}

		internal StyleFontSet(RibbonStyle style)
		{
			this._fonts = new StyleFontDelta[StyleFontSet._fontCount];
			for (int i = 0; i < StyleFontSet._fontCount; i++)
			{
				this._fonts[i] = new StyleFontDelta(style);
			}
		}

		public StyleFontDelta this[StyleFont styleFont]
		{
			get
			{
				return this._fonts[(int)styleFont];
			}
		}

		/// <summary>
		/// Delegates to each delta; a delta notifies the style only if it had something set.
		/// </summary>
		internal void Reset()
		{
			for (int i = 0; i < StyleFontSet._fontCount; i++)
			{
				this._fonts[i].Reset();
			}
		}
	}
}
namespace C1.Win.Ribbon
{
	/// <summary>
	/// Describes changes to a base font; only members whose flag is recorded in _specifiedMembers
	/// take part in GetFont, so a default field value means nothing until it is set.
	/// </summary>
	public class StyleFontDelta
	{
		/// <summary>
		/// Installed font families read once at type load; families installed later are not found
		/// by FindOwnedFamily.
		/// </summary>
		private static FontFamily[] _families;

		private RibbonStyle _style;

		/// <summary>
		/// Results for base fonts after the first, created on the second distinct base font;
		/// _switchedBaseFont and _switchedFont hold the first pair without a dictionary.
		/// </summary>
		private Dictionary<Font, Font> _fontSwitch;

		private Font _switchedBaseFont;

		private Font _switchedFont;

		private string _familyName = string.Empty;

		private FontStyle _fontStyle;

		private float _size = 9f;

		private float _minSize = float.NaN;

		private float _maxSize = float.NaN;

		private float _sizeFactor = 1f;

		private float _sizeDelta;

		private StyleFontDelta.FontDeltaFlags _specifiedMembers;

		private Font _specificFont;

		static StyleFontDelta()
		{
			InstalledFontCollection installedFontCollection = new InstalledFontCollection();
			StyleFontDelta._families = installedFontCollection.Families;
			installedFontCollection.Dispose();
		}

		/// <summary>
		/// Matches by the family name from GetName(0), case-insensitively; an empty name or no
		/// match returns null.
		/// </summary>
		private static FontFamily FindOwnedFamily(string name)
		{
			if (name.Length > 0)
			{
				for (int i = 0; i < StyleFontDelta._families.Length; i++)
				{
					if (name.Equals(StyleFontDelta._families[i].GetName(0), StringComparison.OrdinalIgnoreCase))
					{
						return StyleFontDelta._families[i];
					}
				}
			}
			return null;
		}

		internal StyleFontDelta(RibbonStyle style)
		{
			this._style = style;
		}

		/// <summary>
		/// True when no member has been set, in which case GetFont returns its base font unchanged.
		/// </summary>
		internal bool IsEmpty()
		{
			return this._specifiedMembers == StyleFontDelta.FontDeltaFlags.None;
		}

		public Font SpecificFont
		{
			get
			{
				return this._specificFont;
			}
			// Setting null clears the SpecificFont flag; any change drops cached fonts and
			// notifies the style.
			set
			{
				Font font = this._specificFont;
				if (font == null && value != null || font != null && !font.Equals(value))
				{
					this._specificFont = value;
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.SpecificFont2, value != null);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public string FamilyName
		{
			get
			{
				return this._familyName;
			}
			// The member counts as specified only if the name matches an installed family, so an
			// unknown name leaves the base font's family in use. A change in letter case alone is
			// treated as no change.
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				if (!this._familyName.Equals(value, StringComparison.OrdinalIgnoreCase))
				{
					this._familyName = value;
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.FamilyName2, StyleFontDelta.FindOwnedFamily(value) != null);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public bool Bold
		{
			get
			{
				return (this._fontStyle & FontStyle.Bold) == FontStyle.Bold;
			}
			// The first assignment always marks Bold as specified, even if the bit already had
			// that value; after that only real changes drop the cache. Italic, Strikeout and
			// Underline below follow the same pattern.
			set
			{
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.Bold2) || this.Bold != value)
				{
					if (!value)
					{
						this._fontStyle &= ~FontStyle.Bold;
					}
					else
					{
						this._fontStyle |= FontStyle.Bold;
					}
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.Bold2, true);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public bool Italic
		{
			get
			{
				return (this._fontStyle & FontStyle.Italic) == FontStyle.Italic;
			}
			set
			{
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.Italic2) || this.Italic != value)
				{
					if (!value)
					{
						this._fontStyle &= ~FontStyle.Italic;
					}
					else
					{
						this._fontStyle |= FontStyle.Italic;
					}
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.Italic2, true);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public bool Strikeout
		{
			get
			{
				return (this._fontStyle & FontStyle.Strikeout) == FontStyle.Strikeout;
			}
			set
			{
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.Strikeout2) || this.Strikeout != value)
				{
					if (!value)
					{
						this._fontStyle &= ~FontStyle.Strikeout;
					}
					else
					{
						this._fontStyle |= FontStyle.Strikeout;
					}
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.Strikeout2, true);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public bool Underline
		{
			get
			{
				return (this._fontStyle & FontStyle.Underline) == FontStyle.Underline;
			}
			set
			{
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.Underline2) || this.Underline != value)
				{
					if (!value)
					{
						this._fontStyle &= ~FontStyle.Underline;
					}
					else
					{
						this._fontStyle |= FontStyle.Underline;
					}
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.Underline2, true);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public float Size
		{
			get
			{
				return this._size;
			}
			// Values outside 0.1 to 1000 points, NaN and infinity are silently ignored. A
			// specified Size replaces the base size outright, so SizeFactor, SizeDelta, MinSize
			// and MaxSize are then not applied.
			set
			{
				if (value < 0.1f || value > 1000f || float.IsInfinity(value) || float.IsNaN(value))
				{
					return;
				}
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.Size2) || this._size != value)
				{
					this._size = value;
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.Size2, true);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public float MinSize
		{
			get
			{
				return this._minSize;
			}
			// Same accepted range as Size; NaN, the default, cannot be assigned, so the member can
			// only be cleared through Reset.
			set
			{
				if (float.IsNaN(value) || value < 0.1f || value > 1000f || float.IsInfinity(value))
				{
					return;
				}
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.MinSize2) || this._minSize != value)
				{
					this._minSize = value;
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.MinSize2, true);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public float MaxSize
		{
			get
			{
				return this._maxSize;
			}
			set
			{
				if (float.IsNaN(value) || value < 0.1f || value > 1000f || float.IsInfinity(value))
				{
					return;
				}
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.MaxSize2) || this._maxSize != value)
				{
					this._maxSize = value;
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.MaxSize2, true);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public float SizeFactor
		{
			get
			{
				return this._sizeFactor;
			}
			// No range check here; the product is clamped in GetFont to MinSize/MaxSize or to
			// 0.1..1000.
			set
			{
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.SizeFactor2) || this._sizeFactor != value)
				{
					this._sizeFactor = value;
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.SizeFactor2, true);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		public float SizeDelta
		{
			get
			{
				return this._sizeDelta;
			}
			set
			{
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.SizeDelta2) || this._sizeDelta != value)
				{
					this._sizeDelta = value;
					this.SpecifyMember(StyleFontDelta.FontDeltaFlags.SizeDelta2, true);
					this.RemoveCachedFont();
				}
				return;
			}
		}

		/// <summary>
		/// Multiplies every specified absolute size by deviceDpi / logicalDpi; at 96 and 144 the
		/// factor is 1.5, so Size 9 becomes 13.5. SizeFactor is left as is. Fields are written
		/// directly, skipping the setters' range checks, and only the SpecificFont assignment goes
		/// through its setter and notifies.
		/// </summary>
		internal void Rescale(int logicalDpi, int deviceDpi)
		{
			// Cached fonts were made at the old sizes, so they are discarded first.
			this.ClearFontSwitcher();
			StyleFontDelta.ScaleContext scaleContext = new StyleFontDelta.ScaleContext()
			{
				scaleFactorFont = deviceDpi / (float)logicalDpi
			};
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.SpecificFont2))
			{
				this.SpecificFont = new Font(this.SpecificFont.FontFamily, StyleFontDelta.CoordinateConvert(this.SpecificFont.Size, ref scaleContext), this.SpecificFont.Style, this.SpecificFont.Unit, this.SpecificFont.GdiCharSet, this.SpecificFont.GdiVerticalFont);
			}
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.Size2))
			{
				this._size = StyleFontDelta.CoordinateConvert(this._size, ref scaleContext);
			}
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.MaxSize2))
			{
				this._maxSize = StyleFontDelta.CoordinateConvert(this._maxSize, ref scaleContext);
			}
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.MinSize2))
			{
				this._minSize = StyleFontDelta.CoordinateConvert(this._minSize, ref scaleContext);
			}
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.SizeDelta2))
			{
				this._sizeDelta = StyleFontDelta.CoordinateConvert(this._sizeDelta, ref scaleContext);
			}
		}

		/// <summary>
		/// Returns SpecificFont when set, even for a null base; otherwise a null base or an empty
		/// delta returns the base font. Other results are cached per base font until a member
		/// changes.
		/// </summary>
		public Font GetFont(Font baseFont)
		{
			if (this._specificFont != null)
			{
				return this._specificFont;
			}
			if (baseFont == null || this._specifiedMembers == StyleFontDelta.FontDeltaFlags.None)
			{
				return baseFont;
			}
			// The cache is keyed by Font.Equals, so an equal base font from another instance
			// reuses the result.
			if (baseFont.Equals(this._switchedBaseFont))
			{
				return this._switchedFont;
			}
			Font font = null;
			// The dictionary is consulted only after the first slot is taken; when it has just
			// been created it is empty, so lookup is skipped.
			if (this._switchedBaseFont != null)
			{
				if (this._fontSwitch == null)
				{
					this._fontSwitch = new Dictionary<Font, Font>();
				}
				else if (this._fontSwitch.TryGetValue(baseFont, out font))
				{
					return font;
				}
			}
			// FamilyName2 is only set when FindOwnedFamily matched, so the lookup here finds a
			// family.
			FontFamily fontFamily = (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.FamilyName2) ? baseFont.FontFamily : StyleFontDelta.FindOwnedFamily(this._familyName));
			float size;
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.Size2))
			{
				size = this._size;
			}
			else
			{
				// Example: base 10 pt with SizeFactor 1.2 and SizeDelta 1 gives 13 pt, then
				// clamped to MinSize/MaxSize if set, else to 0.1..1000. Without a factor or delta
				// the base size in points passes through.
				size = baseFont.SizeInPoints;
				if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.SizeFactor2))
				{
					size *= this._sizeFactor;
				}
				if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.SizeDelta2))
				{
					size += this._sizeDelta;
				}
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.MinSize2))
				{
					if (size < 0.1f)
					{
						size = 0.1f;
					}
				}
				else if (size < this._minSize)
				{
					size = this._minSize;
				}
				if (!this.IsSpecified(StyleFontDelta.FontDeltaFlags.MaxSize2))
				{
					if (size > 1000f)
					{
						size = 1000f;
					}
				}
				else if (size > this._maxSize)
				{
					size = this._maxSize;
				}
			}
			// Each specified style bit replaces the matching bit of the base style; unspecified
			// bits are inherited from the base font.
			FontStyle style = baseFont.Style;
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.Bold2))
			{
				style = style & ~FontStyle.Bold | this._fontStyle & FontStyle.Bold;
			}
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.Italic2))
			{
				style = style & ~FontStyle.Italic | this._fontStyle & FontStyle.Italic;
			}
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.Strikeout2))
			{
				style = style & ~FontStyle.Strikeout | this._fontStyle & FontStyle.Strikeout;
			}
			if (this.IsSpecified(StyleFontDelta.FontDeltaFlags.Underline2))
			{
				style = style & ~FontStyle.Underline | this._fontStyle & FontStyle.Underline;
			}
			// Some families lack certain styles; FindFontStyle picks an available one rather than
			// letting the Font constructor fail.
			if (!fontFamily.IsStyleAvailable(style))
			{
				style = StyleFontDelta.FindFontStyle(fontFamily, style);
			}
			// Always created in points with GDI character set 1, whatever the base font's unit.
			font = new Font(fontFamily, size, style, GraphicsUnit.Point, 1, false);
			if (this._switchedBaseFont != null)
			{
				this._fontSwitch.Add(baseFont, font);
			}
			else
			{
				this._switchedBaseFont = baseFont;
				this._switchedFont = font;
			}
			return font;
		}

		/// <summary>
		/// Returns every member to its default and empties the cache; nothing happens, not even a
		/// notification, when no member was specified.
		/// </summary>
		public void Reset()
		{
			if (this._specifiedMembers != StyleFontDelta.FontDeltaFlags.None)
			{
				this.ClearFontSwitcher();
				this._fontSwitch = null;
				this._specifiedMembers = StyleFontDelta.FontDeltaFlags.None;
				this._specificFont = null;
				this._familyName = string.Empty;
				this._fontStyle = FontStyle.Regular;
				this._size = 9f;
				this._minSize = float.NaN;
				this._maxSize = float.NaN;
				this._sizeFactor = 1f;
				this._sizeDelta = 0f;
				this._style.NotifyChanged();
			}
			return;
		}

		private void SpecifyMember(StyleFontDelta.FontDeltaFlags member, bool value)
		{
			if (!value)
			{
				this._specifiedMembers = this._specifiedMembers & ~member;
			}
			else
			{
				this._specifiedMembers = this._specifiedMembers | member;
			}
			return;
		}

		private bool IsSpecified(StyleFontDelta.FontDeltaFlags member)
		{
			return (this._specifiedMembers & member) == member;
		}

		/// <summary>
		/// Keeps the dictionary object and empties it, so later GetFont calls reuse it.
		/// </summary>
		private void ClearFontSwitcher()
		{
			if (this._fontSwitch != null)
			{
				this._fontSwitch.Clear();
			}
			this._switchedBaseFont = null;
			this._switchedFont = null;
		}

		/// <summary>
		/// Called by every setter after a change: drops the cached fonts and notifies the style.
		/// </summary>
		private void RemoveCachedFont()
		{
			this.ClearFontSwitcher();
			this._style.NotifyChanged();
		}

		/// <summary>
		/// Keeps Underline and Strikeout and tries Bold/Italic variants in order: none, Italic,
		/// Bold, Bold+Italic. If none is available it drops the decorations and tries Regular,
		/// Italic, Bold, then returns Bold+Italic without checking it.
		/// </summary>
		private static FontStyle FindFontStyle(FontFamily family, FontStyle style)
		{
			style &= ~(FontStyle.Bold | FontStyle.Italic);
			if (!family.IsStyleAvailable(style))
			{
				style = style | FontStyle.Italic;
				if (!family.IsStyleAvailable(style))
				{
					style = style & ~FontStyle.Italic | FontStyle.Bold;
					if (!family.IsStyleAvailable(style))
					{
						style = style | FontStyle.Italic;
						if (!family.IsStyleAvailable(style))
						{
							style = FontStyle.Regular;
							if (!family.IsStyleAvailable(style))
							{
								style = FontStyle.Italic;
								if (!family.IsStyleAvailable(style))
								{
									style = FontStyle.Bold;
									if (!family.IsStyleAvailable(style))
									{
										style = style | FontStyle.Italic;
									}
								}
							}
						}
					}
				}
			}
			return style;
		}

		/// <summary>
		/// Plain multiplication by the DPI ratio held in the context.
		/// </summary>
		private static float CoordinateConvert(float value, ref StyleFontDelta.ScaleContext state)
		{
			return value * state.scaleFactorFont;
		}

		[StructLayout(LayoutKind.Auto)]
		private struct ScaleContext
		{
			public float scaleFactorFont;
		}

		/// <summary>
		/// One bit per settable member; _specifiedMembers combines them, e.g. Size2 | Bold2 = 132.
		/// </summary>
		[Flags]
		private enum FontDeltaFlags
		{
			None = 0,
			SpecificFont2 = 1,
			FamilyName2 = 2,
			Size2 = 4,
			SizeFactor2 = 8,
			SizeDelta2 = 16,
			MaxSize2 = 32,
			MinSize2 = 64,
			Bold2 = 128,
			Italic2 = 256,
			Strikeout2 = 512,
			Underline2 = 1024
		}
	}
}
namespace C1.Win.Ribbon
{
	/// <summary>
	/// Glyph images per StyleGlyph entry, with the source image kept for DPI rescaling and
	/// recolored variants cached by glyph, color and mirroring.
	/// </summary>
	public class StyleGlyphSet
	{
		private static string[] _glyphNames;

		private static int _glyphCount;

		private RibbonStyle _style;

		private Image[] _glyphs;

		/// <summary>
		/// True where the set must dispose the current glyph when it is replaced or reset.
		/// </summary>
		private BitArray _owned;

		/// <summary>
		/// Per-glyph pixel buffers from UnpackGlyph, reused for every color; _mirror records
		/// whether each was built flipped and _sizes its dimensions.
		/// </summary>
		private int[][] _unpacked;

		private BitArray _mirror;

		private Size[] _sizes;

		/// <summary>
		/// Images obtained through ImageCopier.Copy when a glyph is set; ScaleForDpi rebuilds the
		/// displayed glyph from these. The set always disposes them.
		/// </summary>
		private Image[] _sourceGlyphs;

		/// <summary>
		/// Recolored images keyed as in GetColored; any glyph change clears the whole cache, not
		/// only entries of that glyph.
		/// </summary>
		private Dictionary<int, Image> _colored = new Dictionary<int, Image>();

		static StyleGlyphSet()
		{
			StyleGlyphSet._glyphNames = Enum.GetNames(typeof(StyleGlyph));
			StyleGlyphSet._glyphCount = StyleGlyphSet._glyphNames.Length;
		}

		private static bool TryParse(string s, out int result)
		{
			if (!string.IsNullOrEmpty(s))
			{
				for (int styleGlyph = 1; styleGlyph < StyleGlyphSet._glyphCount; styleGlyph++)
				{
					if (s.Equals(StyleGlyphSet._glyphNames[styleGlyph], StringComparison.OrdinalIgnoreCase))
					{
						result = styleGlyph;
						return true;
					}
				}
			}
			result = 0;
			return false;
		}

		internal StyleGlyphSet(RibbonStyle style)
		{
			this._style = style;
			this._glyphs = new Image[StyleGlyphSet._glyphCount];
			this._sourceGlyphs = new Image[StyleGlyphSet._glyphCount];
			this._owned = new BitArray(StyleGlyphSet._glyphCount, false);
			this._unpacked = new int[StyleGlyphSet._glyphCount][];
			this._mirror = new BitArray(StyleGlyphSet._glyphCount, false);
			this._sizes = new Size[StyleGlyphSet._glyphCount];
		}

		public Image this[StyleGlyph styleGlyph]
		{
			get
			{
				return this._glyphs[(int)styleGlyph];
			}
		}

		/// <summary>
		/// Ignores index 0. The owned flag is recorded even when the same image is passed again. On
		/// a real change the stored source is replaced, colored and unpacked caches are dropped,
		/// and the old image is disposed only if the set owned it.
		/// </summary>
		public void Update(StyleGlyph styleGlyph, Image img, bool owns)
		{
			int index = (int)styleGlyph;
			if (index > 0)
			{
				Image image = this._glyphs[index];
				bool wasOwned = this._owned[index];
				this._owned[index] = owns && img != null;
				if (image != img)
				{
					this._glyphs[index] = img;
					Image oldSourceGlyph = this._sourceGlyphs[index];
					if (oldSourceGlyph != null)
					{
						oldSourceGlyph.Dispose();
					}
					this._sourceGlyphs[index] = ImageCopier.Copy(img);
					if (this._colored.Count > 0)
					{
						this.RemoveCachedGlyphs();
					}
					this._unpacked[index] = null;
					if (wasOwned)
					{
						image.Dispose();
					}
					this._style.NotifyChanged();
				}
			}
			return;
		}

		/// <summary>
		/// Starts from a fresh copy of the stored source glyph and scales it through the
		/// ISupportDpi source only when the target dpi exceeds the image's horizontal resolution;
		/// the copy is cast to Bitmap for that call. The previous owned flag carries over to the
		/// new image.
		/// </summary>
		internal void ScaleForDpi(StyleGlyph styleGlyph, Image img, int dpi, ISupportDpi source)
		{
			int index = (int)styleGlyph;
			if (index > 0)
			{
				Image image = ImageCopier.Copy(this._sourceGlyphs[index]);
				if (dpi > image.HorizontalResolution)
				{
					Bitmap bitmap = (Bitmap)image;
					source.ScaleBitmapLogicalToDevice(ref bitmap);
					image = bitmap;
				}
				Image oldGlyph = this._glyphs[index];
				bool wasOwned = this._owned[index];
				this._owned[index] = this._owned[index] && image != null;
				if (oldGlyph != image)
				{
					this._glyphs[index] = image;
					if (this._colored.Count > 0)
					{
						this.RemoveCachedGlyphs();
					}
					this._unpacked[index] = null;
					if (wasOwned)
					{
						oldGlyph.Dispose();
					}
					this._style.NotifyChanged();
				}
			}
			return;
		}

		/// <summary>
		/// Returns a new icon on each call; the caption buttons are 10x10, the help button draws
		/// from a 26x26 view box with smoothing, and other glyphs get a default icon.
		/// </summary>
		public C1PathIcon CreateIcon(StyleGlyph styleGlyph)
		{
			switch (styleGlyph)
			{
				case StyleGlyph.CloseButton:
				{
					C1PathIcon c1PathIcon = new C1PathIcon()
					{
						Data = C1IconTemplate.CloseButton,
						AllowSmoothing = false,
						Size = new Size(10, 10)
					};
					return c1PathIcon;
				}
				case StyleGlyph.RestoreButton:
				{
					C1PathIcon c1PathIcon = new C1PathIcon()
					{
						Data = C1IconTemplate.RestoreButton,
						Size = new Size(10, 10),
						AllowSmoothing = false
					};
					return c1PathIcon;
				}
				case StyleGlyph.MinimizeButton:
				{
					C1PathIcon c1PathIcon = new C1PathIcon()
					{
						Data = C1IconTemplate.MinimizeButton,
						Size = new Size(10, 10),
						AllowSmoothing = false
					};
					return c1PathIcon;
				}
				case StyleGlyph.MaximizeButton:
				{
					C1PathIcon c1PathIcon = new C1PathIcon()
					{
						Data = C1IconTemplate.MaximizeButton,
						Size = new Size(10, 10),
						AllowSmoothing = false
					};
					return c1PathIcon;
				}
				case StyleGlyph.HelpButton:
				{
					C1PathIcon c1PathIcon = new C1PathIcon()
					{
						Data = C1IconTemplate.HelpButton,
						AllowSmoothing = true,
						Size = new Size(10, 10),
						ViewBox = new Rectangle(0, 0, 26, 26)
					};
					return c1PathIcon;
				}
				default:
				{
					return new C1PathIcon();
				}
			}
		}

		/// <summary>
		/// Builds a glyph tinted with foreColor, ignoring its alpha; returns null and caches
		/// nothing when the glyph image is null. Results stay owned by the set's cache.
		/// </summary>
		public Image GetColored(StyleGlyph styleGlyph, Color foreColor, bool flipRtl = false)
		{
			Image image;
			int[] unpacked;
			int index = (int)styleGlyph;
			int rgb = foreColor.ToArgb() & 16777215;
			// The glyph index sits above the 24-bit RGB: index 3 with red 0xFF0000 gives key
			// 0x03FF0000. A mirrored request uses the negated key so both orientations can be
			// cached.
			int cacheKey = index << 24 | rgb;
			if (flipRtl)
			{
				cacheKey = -cacheKey;
			}
			if (!this._colored.TryGetValue(cacheKey, out image))
			{
				image = this._glyphs[index];
				if (image != null)
				{
					unpacked = this._unpacked[index];
					// The unpacked buffer holds one orientation at a time; a request for the other
					// one unpacks again and replaces it.
					if (unpacked == null || this._mirror[index] != flipRtl)
					{
						int width = image.Width;
						int height = image.Height;
						this._sizes[index] = new Size(width, height);
						unpacked = StyleGlyphSet.UnpackGlyph(image, width, height, flipRtl);
						this._unpacked[index] = unpacked;
						this._mirror[index] = flipRtl;
					}
					image = StyleGlyphSet.RepackGlyph(unpacked, rgb, this._sizes[index]);
					this._colored.Add(cacheKey, image);
				}
			}
			return image;
		}

		/// <summary>
		/// Reports the size captured at unpacking when available, else the current image size, else
		/// Size.Empty.
		/// </summary>
		public Size GetSize(StyleGlyph styleGlyph)
		{
			int index = (int)styleGlyph;
			if (this._unpacked[index] != null)
			{
				return this._sizes[index];
			}
			Image item = this._glyphs[index];
			if (item != null)
			{
				return new Size(item.Width, item.Height);
			}
			return Size.Empty;
		}

		/// <summary>
		/// Drops the colored cache, disposes owned glyphs and all source copies from index 1 up,
		/// and clears every ownership bit; no notification is raised.
		/// </summary>
		internal void ResetAll()
		{
			if (this._colored.Count > 0)
			{
				this.RemoveCachedGlyphs();
			}
			int index = 1;
			int glyphCount = StyleGlyphSet._glyphCount;
			while (index < glyphCount)
			{
				this._unpacked[index] = null;
				Image item = this._glyphs[index];
				this._glyphs[index] = null;
				if (this._owned[index])
				{
					item.Dispose();
				}
				Image image = this._sourceGlyphs[index];
				if (image != null)
				{
					image.Dispose();
				}
				this._sourceGlyphs[index] = null;
				index += 1;
			}
			this._owned.SetAll(false);
		}

		private void RemoveCachedGlyphs()
		{
			foreach (KeyValuePair<int, Image> keyValuePair in this._colored)
			{
				if (keyValuePair.Value != null)
				{
					keyValuePair.Value.Dispose();
				}
			}
			this._colored.Clear();
		}

		/// <summary>
		/// Draws the image onto a 32bpp ARGB bitmap of the given size, optionally mirrored
		/// horizontally, then copies its pixels out; with 4 bytes per pixel the stride equals
		/// width*4, so one flat copy works.
		/// </summary>
		private static int[] UnpackGlyph(Image image, int width, int height, bool flipRtl)
		{
			int index = width * height;
			int[] nums = new int[index];
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			using (Graphics graphic = Graphics.FromImage(bitmap))
			{
				graphic.DrawImage(image, 0, 0, width, height);
			}
			if (flipRtl)
			{
				bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
			}
			BitmapData bitmapDatum = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			System.Runtime.InteropServices.Marshal.Copy(bitmapDatum.Scan0, nums, 0, index);
			bitmap.UnlockBits(bitmapDatum);
			bitmap.Dispose();
			for (int i = 0; i < index; i++)
			{
				// Inverting and shifting left by 8 moves the inverted red channel into the top
				// byte. A pixel with red 0x40 gives 0xBF there; white gives 0 and black gives
				// 0xFF. The source alpha does not reach the result.
				nums[i] = ~nums[i] << 8;
			}
			return nums;
		}

		/// <summary>
		/// Writes into the shared unpacked buffer in place; since only the top byte is kept and the
		/// low 24 bits are replaced with rgb, the buffer stays valid for the next color. Each
		/// pixel's top byte becomes its alpha, so dark source pixels come out opaque in the
		/// requested color.
		/// </summary>
		private static Image RepackGlyph(int[] pix, int rgb, Size size)
		{
			int width = size.Width * size.Height;
			for (int i = 0; i < width; i++)
			{
				pix[i] = pix[i] & unchecked((int)0xff000000) | rgb;
			}
			Bitmap bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
			BitmapData bitmapDatum = bitmap.LockBits(new Rectangle(0, 0, size.Width, size.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			System.Runtime.InteropServices.Marshal.Copy(pix, 0, bitmapDatum.Scan0, width);
			bitmap.UnlockBits(bitmapDatum);
			return bitmap;
		}
	}
}
