using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Holds the colors, brushes, sizes, flags, fonts and glyphs that C1Ribbon and C1StatusBar draw with.
    /// A new style holds the built-in light theme; a C1 theme or the caller may change any value,
    /// and each change raises <see cref="StyleChanged"/> (once, after <see cref="EndUpdate"/>, while updating).
    /// </summary>
    public class RibbonStyle : IDisposable
    {
        readonly StyleColorSet _colorSet;
        readonly StyleBrushSet _brushSet;
        readonly StyleConstSet _constSet;
        readonly StyleFlagSet _flagSet;
        readonly StyleFontSet _fontSet;
        readonly StyleGlyphSet _glyphSet;
        int _updateCount;
        bool _changed;
        bool _applyMonochromeIconForDarkTheme = true;

        // the built-in tables loaded where no C1 theme is applied
        internal RibbonTheme _defaultLightStyle = RibbonTheme.Light;
        internal RibbonTheme _defaultDarkStyle = RibbonTheme.Dark;

        public RibbonStyle()
        {
            _colorSet = new StyleColorSet(this);
            _brushSet = new StyleBrushSet(this);
            _constSet = new StyleConstSet(this);
            _flagSet = new StyleFlagSet(this);
            _fontSet = new StyleFontSet(this);
            _glyphSet = new StyleGlyphSet(this);
            Load(_defaultLightStyle);
        }

        public event EventHandler StyleChanged;

        public StyleColorSet ColorSet { get { return _colorSet; } }
        public StyleBrushSet BrushSet { get { return _brushSet; } }
        public StyleConstSet ConstSet { get { return _constSet; } }
        public StyleFlagSet FlagSet { get { return _flagSet; } }
        public StyleFontSet FontSet { get { return _fontSet; } }
        public StyleGlyphSet GlyphSet { get { return _glyphSet; } }

        /// <summary>
        /// Gets whether the style is dark: its tab background is dark.
        /// </summary>
        public bool IsDarkTheme
        {
            // Dark means the HSL brightness of the tab background, (max+min)/2 of its RGB in 0..1,
            // is below 0.5. For example, RGB(64,32,32) gives (0.25+0.125)/2 ≈ 0.19, so the style
            // is dark.
            get { return _colorSet[StyleColor.TabBackground].GetBrightness() < 0.5f; }
        }

        /// <summary>
        /// Gets or sets whether monochrome icons are recolored in a dark theme.
        /// </summary>
        public bool ApplyMonochromeIconForDarkTheme
        {
            get { return _applyMonochromeIconForDarkTheme; }
            set
            {
                if (_applyMonochromeIconForDarkTheme != value)
                {
                    _applyMonochromeIconForDarkTheme = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Returns the color of the one-color images of the items shown in the specified place.
        /// </summary>
        public Color GetImageColor(StyleImagePalette palette)
        {
            switch (palette)
            {
                case StyleImagePalette.FormItem: return _colorSet[StyleColor.FormItemImageRecolor];
                case StyleImagePalette.StatusBar: return _colorSet[StyleColor.StatusBarImageRecolor];
                case StyleImagePalette.GalleryItem: return _colorSet[StyleColor.GalleryItemImageRecolor];
                case StyleImagePalette.DropDown: return _colorSet[StyleColor.DropDownImageRecolor];
                default: return _colorSet[StyleColor.RibbonItemImageRecolor];
            }
        }

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            // An EndUpdate without a matching BeginUpdate is ignored, because the count is checked
            // before it is decremented. Only the outermost EndUpdate raises the event, and only if
            // something changed.
            if (_updateCount > 0 && --_updateCount == 0 && _changed)
            {
                _changed = false;
                StyleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        // Called by the sets on each change.
        internal void NotifyChanged()
        {
            // While an update is open the change is only recorded, so that a batch raises
            // StyleChanged once.
            if (_updateCount > 0)
                _changed = true;
            else
                StyleChanged?.Invoke(this, EventArgs.Empty);
        }

        // Reloads the built-in table (light or dark) in place of all values; the tables become the defaults.
        internal void Refresh(RibbonTheme lightStyle, RibbonTheme darkStyle, bool dark)
        {
            // The defaults are stored before loading, so later reloads use the new tables.
            _defaultLightStyle = lightStyle;
            _defaultDarkStyle = darkStyle;
            Load(dark ? darkStyle : lightStyle);
        }

        internal void SetDefaultDarkLightCurrentValuesOutsideTheme(RibbonTheme lightStyle, RibbonTheme darkStyle)
        {
            // This always loads the light table.
            Refresh(lightStyle, darkStyle, false);
        }

        // Scales the fonts and glyphs from one dpi to another; the constants stay logical (callers scale them).
        internal void RescaleValues(int oldDpi, int newDpi, ISupportDpi source)
        {
            // The whole rescale raises at most one StyleChanged.
            BeginUpdate();
            foreach (StyleFont font in Enum.GetValues(typeof(StyleFont)))
                _fontSet[font].Rescale(oldDpi, newDpi);
            foreach (StyleGlyph glyph in Enum.GetValues(typeof(StyleGlyph)))
                if (_glyphSet[glyph] != null)
                    _glyphSet.ScaleForDpi(glyph, null, newDpi, source);
            // This marks the style as changed even if nothing was rescaled, so EndUpdate always
            // raises the event here.
            NotifyChanged();
            EndUpdate();
        }

        void Load(RibbonTheme theme)
        {
            // The whole load is batched, so listeners get one StyleChanged at the end rather than
            // one per value.
            BeginUpdate();
            // Everything is reset first, so no value from the previous theme survives the load.
            Reset();
            foreach (StyleColor key in Enum.GetValues(typeof(StyleColor)))
                _colorSet[key] = theme.GetColor(key);
            foreach (StyleBrush key in Enum.GetValues(typeof(StyleBrush)))
                _brushSet.SetColor(key, theme.GetColor(key));
            foreach (StyleConst key in Enum.GetValues(typeof(StyleConst)))
                _constSet[key] = RibbonTheme.GetConst(key);
            _flagSet[StyleFlag.TooltipBorder] = true;
            _flagSet[StyleFlag.TooltipShadow] = true;
            _fontSet[StyleFont.MenuBold].Bold = true;
            _fontSet[StyleFont.MenuHeader].Bold = true;
            // the glyph art is not in the repository: blank placeholders (white is transparent in a glyph); the window
            // buttons have none, so that they draw the vector glyphs of StyleGlyphSet.CreateIcon
            foreach (StyleGlyph glyph in Enum.GetValues(typeof(StyleGlyph)))
            {
                if (glyph == StyleGlyph.None || glyph == StyleGlyph.CloseButton || glyph == StyleGlyph.RestoreButton
                    || glyph == StyleGlyph.MinimizeButton || glyph == StyleGlyph.MaximizeButton || glyph == StyleGlyph.HelpButton)
                    continue;
                // The bitmap is handed to the glyph set and not disposed here.
                Bitmap bmp = new Bitmap(8, 8);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    if (glyph == StyleGlyph.CheckMark || glyph == StyleGlyph.MenuCheckMark) // a plain check mark
                        g.DrawLines(Pens.Black, new[] { new Point(1, 3), new Point(3, 5), new Point(6, 0) });
                }
                _glyphSet.Update(glyph, bmp, true);
            }
            NotifyChanged();
            EndUpdate();
        }

        void Reset()
        {
            _colorSet.ResetAll();
            _brushSet.ResetAll();
            _constSet.Reset();
            _flagSet.Reset();
            _fontSet.Reset();
            _glyphSet.ResetAll();
        }

        public void Dispose()
        {
            // Dispose only resets the sets. StyleChanged handlers and the update count are left as
            // they are.
            Reset();
        }
    }
}
