/*
 * Shows one icon chosen from per-visual-state icon sets and sized to this element. SetIconSet
 * registers the sets; UpdateSize, the State setter and Layout pick an icon for the current state
 * and size, falling back to the Normal set, and pass it to SetupImage. SetupImage either refreshes
 * the existing child IconElement or builds a new one. Preset bitmap icons are fetched again from
 * PresetImageManager at the requested width, matching whether the ribbon is in a monochrome theme,
 * and are kept in a per-state cache. The child element is not in Children, so layout, rendering
 * and right-to-left changes are passed to it by hand.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents an element for displaying a C1.Framework.IconSet.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    public class IconElementWithStates : Element
    {
        /// <summary>
        /// Current visual state. The setter only moves it to states that have a registered set.
        /// </summary>
        private IconVisualState _state = IconVisualState.Normal;

        /// <summary>
        /// Icon from which _element was built. SetupImage compares against it to decide whether to
        /// reuse the element or rebuild it.
        /// </summary>
        private C1Icon _icon;
        /// <summary>
        /// Child element built from _icon. It has this element as its parent but is not part of
        /// Children.
        /// </summary>
        private IconElement _element;
        /// <summary>
        /// True only while the Normal set is registered and non-empty. SetIconSet recomputes it and
        /// FinalizeUI resets it.
        /// </summary>
        private bool _iconSetLoaded;
        /// <summary>
        /// Monochrome-theme flag from the last SetupImage call, so a theme change can be detected
        /// even when the icon has not changed.
        /// </summary>
        private bool _wasMonochromeTheme;
        private readonly IRibbonItem _ribbonItem = null;
        /// <summary>
        /// One icon set per state. A state without an entry cannot be selected through State.
        /// </summary>
        private Dictionary<IconVisualState, IconSet> _iconStates = new Dictionary<IconVisualState, IconSet>();
        /// <summary>
        /// Resized preset icons keyed by "{state}_{monochrome}", for example "Normal_False". Each
        /// list keeps at most one icon per size, whatever its Key.
        /// </summary>
        private Dictionary<string, List<C1BitmapIcon>> _cachedImages = new Dictionary<string, List<C1BitmapIcon>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="IconElementWithStates"/> class.
        /// </summary>
        /// <param name="ribbonItem">The owner of this element.</param>
        public IconElementWithStates(IRibbonItem ribbonItem)
            : base(new Style())
        {
            _ribbonItem = ribbonItem;
        }

		/// <summary>
		/// Sets the child UI element state to nothing.
		/// </summary>
		protected override void FinalizeUI()
        {
            // Drops the registered sets only. _element, _icon and the image cache are left as they
            // are.
            _iconSetLoaded = false;
            _iconStates.Clear();

            base.FinalizeUI();
        }

        /// <summary>
        /// Gets or sets the type of image to use.
        /// </summary>
        public IconVisualState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Switching to a state with no set is ignored. For example, assigning another
                // state while only Normal is registered leaves State at Normal and triggers no
                // relayout.
                if (_state != value && _iconStates.ContainsKey(value))
                {
                    _state = value;
                    UpdateIconAndLayout();
                }

            }
        }
		/// <summary>
		/// Gets or sets how to show the image in the monochrome theme.
		/// </summary>
		public ShowAsMonochrome ShowAsMonochrome
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the image is allowed to be scaled.
		/// </summary>
		public bool AllowImageScaling
        {
            get; set;
        }

        /// <summary>
        /// Gets a value indicating whether the icon is set (true means the icon is set, false means default image is needed).
        /// </summary>
        public bool IsDefaultImage
        {
            get
            {
                return !_iconSetLoaded;
            }
        }

        /// <summary>
        /// Gets maximum icon size from C1.Framework.IconSet for specified state.
        /// </summary>
        /// <param name="state">State for which the icon is searching for.</param>
        public Size GetMaxSize(IconVisualState state)
        {
            // Returns the tallest icon's size, so a set of 16x16 and 32x32 icons gives 32x32. The
            // result is Size.Empty when the state has no set or the set has no icons.
            if (_iconStates.ContainsKey(state) && _iconStates[state].Count > 0)
            {
                var icon = _iconStates[state].OrderByDescending(x => x.Size.Height).FirstOrDefault();
                if (icon == null)
                    return Size.Empty;
                return icon.Size;
            }
            return Size.Empty;
        }
        /// <summary>
        /// Gets the next available smaller size less in height and width than the actual size
        /// and the highest size less than height specified by parameter actualSize from C1.Framework.IconSet for specified state after maximum size.
        /// </summary>
        /// <param name="state">State for which the icon is searching for.</param>
        /// <param name="actualSize">Actual requested size.</param>
        public Size GetSmallerSize(IconVisualState state, Size actualSize)
        {
            // Picks the tallest icon that fits in both dimensions, or the shortest icon if none
            // fits. For icons 16x16, 32x32 and 48x48, a request of 40x40 gives 32x32 and a request
            // of 10x10 gives 16x16.
            if (_iconStates.ContainsKey(state) && _iconStates[state].Count > 0)
            {
                var icon = _iconStates[state]
                    .Where(x => x.Size.Height <= actualSize.Height && x.Size.Width <= actualSize.Width)
                    .OrderByDescending(x => x.Size.Height).FirstOrDefault();
                
                if (icon != null)
                    return icon.Size;
                icon = _iconStates[state].OrderBy(x=>x.Size.Height).FirstOrDefault();
                if (icon != null)
                    return icon.Size;
            }
            return Size.Empty;
        }

		/// <summary>
		/// Determines whether high-resolution image corresponding to specified state exists in this UI element.
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		public bool HasLargeImage(IconVisualState state)
        {
            if (_iconStates.ContainsKey(state))
            {
                // The large size is converted to device units so the height test below compares it
                // with scaled icons.
                var actualSize = _ribbonItem.LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
                var icon = GetNextAvailableIcon(state, actualSize);
                if (icon != null)
                {
                    var iHeight = icon.Size.Height;
                    var bitmapIcon = icon as C1BitmapIcon;
                    if (bitmapIcon != null)
                    {
                        if (bitmapIcon.ImageList?.ToString() == "Preset_LargeImages" && actualSize.Height > iHeight && iHeight == RibbonConst.Ribbon_LargeImageSize.Width)
                           //preset large image may specify the height equal to the width (required by other code in lots of place), so set it to the exact size requested
                           iHeight = actualSize.Height;
                    }
                    // The image counts as large only if the chosen icon is at least as tall as the
                    // scaled large size. A 32-high icon fails against a scaled height of 48 unless
                    // the preset rule above raised it.
                    return iHeight >= actualSize.Height;
                }
            }
            return false;
        }

		/// <summary>
		/// Determines whether small image corresponding to specified state exists in this UI element.
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		public bool HasSmallImage(IconVisualState state)
        {
            if (_iconStates.ContainsKey(state))
            {
                var largeSize = _ribbonItem.LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
                // Any icon shorter than the scaled large height counts, and so does any free-scale
                // icon.
                return _iconStates[state].FirstOrDefault(x => x.Size.Height < largeSize.Height || x.IsFreeScale) != null;
            }
            return false;
        }

        /// <summary>
        /// Replaces or adds the set for a state. It does not refresh the displayed icon; UpdateSize
        /// or Layout does that.
        /// </summary>
        internal void SetIconSet(IconVisualState state, IconSet iconSet)
        {
            if (_iconStates.ContainsKey(state))
            {
                _iconStates[state] = iconSet;
            }
            else
            {
                _iconStates.Add(state, iconSet);
            }
            
            // Loaded means the Normal set exists and has icons. Sets registered only for other
            // states leave IsDefaultImage true.
            _iconSetLoaded = _iconStates.ContainsKey(IconVisualState.Normal) ? (_iconStates[IconVisualState.Normal].Count > 0) : false;
        }

        internal void UpdateSize(Size value)
        {
            // The size is stored first because UpdateIconAndLayout later reuses it when State
            // changes.
            base.Size = value;
            if (_iconStates.Count == 0)
            {
                // With no sets registered, SetupImage receives a null icon and builds no new
                // element.
                SetupImage(value, null);
                return;
            }

            C1Icon icon = GetNextAvailableIcon(_state, value);
            SetupImage(value, icon);
        }

        #region Private helpers
        private bool isMonochromeTheme
        {
            get
            {
                //use the style data
                var ribbonStyle = _ribbonItem.RibbonControl?.RibbonStyle;
                // An owner implementing IReadyCheck decides the flag through IsReady, and the
                // style's dark-theme flag is then not consulted.
                var readyCheck = _ribbonItem as IReadyCheck;
                if (readyCheck != null)
                    return readyCheck.IsReady();
                return ribbonStyle != null ? ribbonStyle.IsDarkTheme : false;
            }
        }

        private bool ApplyMonochromeIconForDarkTheme(C1BitmapIcon icon)
        {
            // Icons from preset image lists, whose names start with "Preset", are excluded. They
            // already receive the monochrome flag when fetched from PresetImageManager.
            var presetIcon = (icon.ImageList as string);
            if(presetIcon != null && presetIcon.StartsWith("Preset"))
            {
                return false;
            }
            bool doApply = this.isMonochromeTheme;
            var ribbonStyle = _ribbonItem.RibbonControl?.RibbonStyle;
            if(ribbonStyle != null)
            {
                // The style's setting can only turn the rule off, never on.
                doApply = ribbonStyle.ApplyMonochromeIconForDarkTheme && doApply;
            }
            // The rule also needs an actual source bitmap.
            return icon.Source != null && doApply;
        }

        private C1Icon GetNextAvailableIcon(IconVisualState state, Size size)
        {
            // When this state's set has nothing for the size, it falls back to the Normal set, but
            // only while the current State is not Normal. The Normal entry must then exist.
            C1Icon icon = _iconStates[state].GetNextAvailableIcon(size);
            if (icon == null && _state != IconVisualState.Normal)
                icon = _iconStates[IconVisualState.Normal].GetNextAvailableIcon(size);
            return icon;
        }

        private void UpdateIconAndLayout()
        {
            // No icon is chosen before UpdateSize or Layout has supplied a size.
            if (Size.IsEmpty)
                return;
            if (_iconStates.Count == 0)
            {
                SetupImage(Size, null);
                return;
            }

            C1Icon icon = GetNextAvailableIcon(_state, Size);
            SetupImage(Size, icon);
        }

        private void SetupImage(Size size, C1Icon icon)
        {
            try
            {
                // May replace icon with a cached or freshly resized preset copy. Because of this,
                // the identity test below can succeed when the same size is requested again.
                GetIcon(size, ref icon);
                if (_icon == icon)
                {
                    //THIS IS A SHORT-CIRCUIT - THE SIZE IS SAME AS THE ICON WHICH WAS USED TO BUILD THE CURRENT ELEMENT
                    if (_element != null)
                    {
                        // Preset bitmaps are fetched again only when the size or the monochrome
                        // theme changed since the element was built. For a composite icon, each
                        // bitmap child is refreshed.
                        if (size != _element.Size || _wasMonochromeTheme != isMonochromeTheme)
                        {
                            var bitmapIcon = _icon as C1BitmapIcon;
                            UpdateBitmapIconFromPreset(size, bitmapIcon);
                            var cBitmapIcon = _icon as C1CompositeIcon;
                            if (cBitmapIcon != null)
                            {
                                foreach (var childBitmapIcon in cBitmapIcon.Icons.OfType<C1BitmapIcon>())
                                {
                                    UpdateBitmapIconFromPreset(size, childBitmapIcon);
                                }
                            }
                            _element.Size = size;
                            SetDirty(true);
                        }
                    }

                    if (_element != null)
                    {
                        var ibitmapIconElement = _element as BitmapIconElement;
                        if (ibitmapIconElement != null)
                        {
                            var ibitmapIcon = _icon as C1BitmapIcon;
                            if (ibitmapIcon != null)
                            {
                                // Reapplies the same monochrome and stretch rules as
                                // SetupBitmapIconElement, so property changes reach a reused
                                // element. Here the monochrome flag is only ever set to true.
                                if ((ShowAsMonochrome == ShowAsMonochrome.True && ibitmapIcon.ShowAsMonochrome != ShowAsMonochrome.False) ||
                                    (ShowAsMonochrome == ShowAsMonochrome.Partial && ibitmapIcon.ShowAsMonochrome == ShowAsMonochrome.Partial && ApplyMonochromeIconForDarkTheme(ibitmapIcon)))
                                     
                                {
                                    ibitmapIconElement.ShowAsMonochrome = true;
                                }
                                if (!AllowImageScaling)
                                {
                                    ibitmapIconElement.Stretch =Stretch.None;
                                }
                            }
                        }
                        _element.Style.ImageAllowFlip = this.Style.ImageAllowFlip;
                    }

                    return;
                }

                //SWITCH TO ANOTHER ICON
                _icon = icon;

                if (_icon != null)
                {
                    // The new element gets this element as parent, but LayoutChildren positions
                    // it, not the framework.
                    var element = IconElement.CreateElement(_icon);
                    element.SetParent(this);
                    element.Style.HorizontalAlignment = Alignment.Near;
                    element.Style.VerticalAlignment = Alignment.Near;
                    element.Size = size;

                    element.Style.ImageAllowFlip = this.Style.ImageAllowFlip;
                    var ibitmapIcon = _icon as C1BitmapIcon;
                    if (ibitmapIcon != null)
                    {
                        SetupBitmapIconElement(size, element, ibitmapIcon);
                    }

                    var cBitmapIcon = _icon as C1CompositeIcon;
                    if (cBitmapIcon != null)
                    {
                        // Child i of the created element is taken to match icon i of the composite
                        // icon, so CreateElement must keep that order.
                        for (var i = 0; i < cBitmapIcon.Icons.Count; i++)
                        {
                            var childBitmapIcon = cBitmapIcon.Icons[i] as C1BitmapIcon;
                            if (childBitmapIcon != null)
                            {
                                SetupBitmapIconElement(size, (IconElement)element.Children[i], childBitmapIcon);
                            }
                        }
                    }

                    _element = element;
                }

                SetDirty(true);
            }
            finally
            {
                // The flag is recorded in finally, so it is current even if building the element
                // throws.
                _wasMonochromeTheme = isMonochromeTheme;
            }
        }

        private void GetIcon(Size size, ref C1Icon icon)
        {
            var currSize = size;
            var currIcon = icon;

            var iBitmapIcon = currIcon as C1BitmapIcon;
            // Only bitmap icons are resized; any other icon passes through unchanged.
            if (iBitmapIcon == null)
            {
                return;
            }

            // Nothing needs to change when the icon already has the requested size and its source,
            // if any, matches it. For example, a 32x32 icon with a 32x32 bitmap satisfies a 32x32
            // request.
            if (currSize == icon.Size && (iBitmapIcon.Source == null || currSize == iBitmapIcon.Source.Size))
            {
                return;
            }

            if (iBitmapIcon.ImageList != null && !string.IsNullOrEmpty(iBitmapIcon.Key))
            {
                // Keys combine state and theme, so monochrome and colored bitmaps of the same icon
                // never mix. An example key is "Normal_True".
                var keyCurrState = $"{_state}_{isMonochromeTheme}";
                var keyNormalState = $"{IconVisualState.Normal}_{isMonochromeTheme}";
                if (_cachedImages.ContainsKey(keyCurrState) && _cachedImages[keyCurrState].Any(x => x.Key == iBitmapIcon.Key && x.Size == currSize))
                {
                    icon = _cachedImages[keyCurrState].First(x => x.Key == iBitmapIcon.Key && x.Size == currSize);
                    return;
                }
                // A copy cached under the Normal state is reused for other states too.
                if (_cachedImages.ContainsKey(keyNormalState) && _cachedImages[keyNormalState].Any(x => x.Key == iBitmapIcon.Key && x.Size == currSize))
                {
                    icon = _cachedImages[keyNormalState].First(x => x.Key == iBitmapIcon.Key && x.Size == currSize);
                    return;
                }
                var imageListString = iBitmapIcon.ImageList.ToString();
                Image image = null;
                if (imageListString == "Preset_LargeImages" ||
                    imageListString == "Preset_MediumImages" ||
                    imageListString == "Preset_SmallImages")
                {
                    // Only the three preset lists can be fetched again at a new width. Other image
                    // lists, or a null image, leave the icon unchanged.
                    image = PresetImageManager.GetImage(currSize.Width, iBitmapIcon.Key, iBitmapIcon.ImageIndex, isMonochromeTheme);
                }
                if (image != null)
                {
                    // The copy keeps every descriptive property but takes the requested size and
                    // the new bitmap.
                    var newIcon = new C1BitmapIcon
                    {
						Color = iBitmapIcon.Color,
						Key = iBitmapIcon.Key,
						Padding = iBitmapIcon.Padding,
						Size = currSize,

                        ImageIndex = iBitmapIcon.ImageIndex,
						ImageList = iBitmapIcon.ImageList,
						ShowAsMonochrome = iBitmapIcon.ShowAsMonochrome,
						Stretch = iBitmapIcon.Stretch,
                        Source =image
					};
                    if (!_cachedImages.ContainsKey(keyCurrState))
                    {
                        _cachedImages.Add(keyCurrState, new List<C1BitmapIcon>());
                    }
                    // Any cached icon of this size is disposed and removed before the new one is
                    // added, even if its Key differs. This keeps one entry per size under each
                    // key.
                    foreach (var cachedIcon in _cachedImages[keyCurrState].Where(x => x.Size == currSize).ToList())
                    {
                        cachedIcon.Source?.Dispose();
                    }
                    _cachedImages[keyCurrState].RemoveAll(x => x.Size == currSize);
                    _cachedImages[keyCurrState].Add(newIcon);
                    icon = newIcon;
                }
            }
            return;
        }

        private void SetupBitmapIconElement(Size size, IconElement element, C1BitmapIcon icon)
        {
            var bitmapIconElement = element as BitmapIconElement;

            // A source is filled in only when the icon has none. Default names take ImageUtil
            // images, and presets are fetched at the element width in the current theme; other
            // names leave Source untouched.
            if (icon.Source == null && icon.ImageList != null)
            {
                switch (icon.ImageList.ToString())
                {
                    case "DefaultImage":
                        bitmapIconElement.Source = ImageUtil.DefaultImage;
                        break;
                    case "DefaultLargeImage":
                        bitmapIconElement.Source = ImageUtil.DefaultLargeImage;
                        break;
                    case "Preset_LargeImages":
                    case "Preset_MediumImages":
                    case "Preset_SmallImages":
                        bitmapIconElement.Source = PresetImageManager.GetImage(size.Width, icon.Key, icon.ImageIndex, isMonochromeTheme);
                        break;
                }
            }
            // In True mode the icon is shown monochrome unless the icon opts out with False. In
            // Partial mode the icon must also be Partial and ApplyMonochromeIconForDarkTheme must
            // agree.
            if ((ShowAsMonochrome == ShowAsMonochrome.True && icon.ShowAsMonochrome != ShowAsMonochrome.False) ||
                (ShowAsMonochrome == ShowAsMonochrome.Partial && icon.ShowAsMonochrome == ShowAsMonochrome.Partial && ApplyMonochromeIconForDarkTheme(icon)))
            {
                bitmapIconElement.ShowAsMonochrome = true;
            }

            // Without scaling, the bitmap is drawn at its own size.
            if (!AllowImageScaling)
            {
                bitmapIconElement.Stretch = Stretch.None;
            }
        }

        private void UpdateBitmapIconFromPreset(Size size, C1BitmapIcon icon)
        {
            if (icon != null && icon.ImageList != null)
            {
                Image image = null;
                var imageListString = icon.ImageList.ToString();
                if (imageListString == "Preset_LargeImages" ||
                    imageListString == "Preset_MediumImages" ||
                    imageListString == "Preset_SmallImages")
                {
                    // The width is first reduced by this element's style through Style.Deflate,
                    // unlike GetIcon, which uses the full width.
                    image = PresetImageManager.GetImage(Style.Deflate(size).Width, icon.Key, icon.ImageIndex, isMonochromeTheme);
                }
                if (image != null)
                {
                    if (icon.Source != null)
                    {
                        // The replaced bitmap is disposed, so it must not be shared with anything
                        // else still drawing it.
                        icon.Source.Dispose();
                    }
                    icon.Source = image;
                }
            }
        }
        #endregion

        internal Image RenderToImage()
        {
            if (_icon != null)
            {
                // Snapshot of the current icon at its own size in 32-bit ARGB. The caller receives
                // the bitmap and is responsible for disposing it; the result is null when no icon
                // has been chosen.
                Bitmap img = new Bitmap(_icon.Size.Width, _icon.Size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(img))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    RenderContent(g, new Rectangle(Point.Empty, _icon.Size));
                    return img;
                }
            }
            return null;
        }


        #region Overrides
        /// <summary>
        /// Handles when the value of the RightToLeft property has changed.
        /// </summary>
        protected override void OnRightToLeftChanged()
        {
            base.OnRightToLeftChanged();
            // Passed on by hand because _element is not in Children.
            if (_element != null)
                _element.RightToLeft = this.RightToLeft;
        }

        /// <summary>
        /// Renders contents of this element.
        /// </summary>
        /// <param name="g">Graphics paint device.</param>
        /// <param name="r">Rectangle bounds for this element.</param>
        public override void RenderContent(Graphics g, Rectangle r)
        {
            if (_element != null)
            {
                // The element and its direct children all draw into the same rectangle r, so
                // composite layers overlap rather than sit side by side.
                _element.RenderContent(g, r);
                if (_element.HasChildren)
                {
                    foreach (Element child in _element.Children)
                    {
                        child.RenderContent(g, r);
                    }
                }
            }
        }

        // The icon's element is not a child: it is placed here, where the framework places the children.
        protected override void LayoutChildren(Graphics g)
        {
            base.LayoutChildren(g);
            // The element keeps its own size and is only moved to the content origin.
            if (_element != null)
                _element.SetBounds(g, new Rectangle(ContentBounds.Location, _element.Size));
        }

        /// <summary>
        /// Sizes and positions child UI elements.
        /// </summary>
        /// <param name="g">Current target display graphics.</param>
        public override void Layout(Graphics g)
        {
            // Builds the element lazily when sets were registered before any size was known.
            if (_element == null && _iconSetLoaded)
            {
                if (!ContentBounds.IsEmpty)
                    UpdateSize(ContentBounds.Size);
            }

            if (_element != null)
            {
                // The child element needs its own Layout call because it is not part of Children.
                _element.Layout(g);
            }

            base.Layout(g);
        }
        #endregion
    }
}
