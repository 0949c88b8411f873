/*
 * Ribbon item that wraps a single progress bar element and passes Minimum, Maximum and Value
 * through to it. These accessors require Initialize to have created the element. The bar's width
 * and height are stored in logical units and converted to device units both when set and again on
 * a DPI change. ApplyStyle chooses the item height from the host and sets IsStatusBarItemLayout,
 * which UpdateStyle then reads to choose between status-bar and ribbon brushes.
 */
using C1.Framework;
using C1.Win.Ribbon;

internal class ProgressBarItem : XRibbonElement
{
    private ProgressBarElement progressBar;
    /// <summary>
    /// -1 means not set; DPI rescaling skips a dimension while it is still -1.
    /// </summary>
    private int barWidth = -1;
    private int barHeight = -1;

    internal ProgressBarItem(IRibbonItem maOwner)
        : base(maOwner)
    {
        this.SetAutoSize(true, false);
    }

    /// <summary>
    /// The bar is created after the base initialization and made hit-testable.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        progressBar = new ProgressBarElement();
        progressBar.HitTestable = true;
        Children.Add(progressBar);
    }

    public int Minimum
    {
        get { return progressBar.Minimum; }
        set { progressBar.Minimum = value; }
    }

    public int Maximum
    {
        get { return progressBar.Maximum; }
        set { progressBar.Maximum = value; }
    }

    public int Value
    {
        get { return progressBar.Value; }
        set { progressBar.Value = value; }
    }

    /// <summary>
    /// Keeps the logical value and applies the device value. If LogicalToDeviceUnits doubles sizes,
    /// 10 is stored and the bar becomes 20 pixels tall.
    /// </summary>
    internal int BarHeight
    {
        get { return barHeight; }
        set
        {
            progressBar.Height = RibbonItem.LogicalToDeviceUnits(value);
            barHeight = value;
        }
    }

    internal int BarWidth
    {
        get { return barWidth; }
        set
        {
            progressBar.Width = RibbonItem.LogicalToDeviceUnits(value);
            barWidth = value;
        }
    }

    /// <summary>
    /// Handles only the two progress bar styles and returns false for any other name. Only the
    /// ribbon layout sets a background on the inner box; the status bar layout changes just the
    /// border.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle style, Element element)
    {
        RibbonStyle ribbonStyle = ((XStyleSet)style.Owner).CurrentRibbonStyle;

        StyleColorSet colorSet = ribbonStyle.ColorSet;
        switch (style.Name)
        {
            case "ProgressBarInner":
                style.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(1);
                if (IsStatusBarItemLayout)
                {
                    if (this.IsEnabled == false)
                        style.BorderBrush = colorSet.GetBrush(StyleColor.StatusProgressDisabledBorder);
                    else
                        style.BorderBrush = colorSet.GetBrush(StyleColor.StatusProgressBorder);
                }

                else
                {
                    if (this.IsEnabled == false)
                    {
                        style.BorderBrush = colorSet.GetBrush(StyleColor.RibbonProgressDisabledBorder);
                        style.BackBrushProvider = colorSet.CreateProvider(StyleColor.BoxDisabledBackground);
                    }
                    else
                    {
                        style.BorderBrush = colorSet.GetBrush(StyleColor.RibbonProgressBorder);
                        style.BackBrushProvider = colorSet.CreateProvider(StyleColor.BoxBackground);
                    }
                }
                return true;
            case "ProgressBarProgress":
                if (IsStatusBarItemLayout)
                {
                    if (this.IsEnabled == false)
                        style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.StatusDisabledProgress);
                    else
                        style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.StatusProgress);
                }
                else
                {
                    if (this.IsEnabled == false)
                        style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.RibbonDisabledProgress);
                    else
                        style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.RibbonProgress);
                }
                return true;
            default: return false;
        }
    }

    internal override void ApplyStyle(XStyleSet styleSet)
    {
        RibbonStyle ribbonStyle = styleSet.CurrentRibbonStyle;
        AutoWidth = true;
        // A hidden item outside the status bar collapses to zero width, and its bar styles are
        // left unset.
        if (IsHidden && !IsInStatusBar)
        {
            this.Width = 0;
            return;
        }
        if (IsStatusBarItem)
        {
            this.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarHeight]);
            IsStatusBarItemLayout = true;
        }
        else
        {
            // Outside the status bar, the height is the QAT item height when the item is in the
            // quick access toolbar and the small item height otherwise.
            this.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[IsInQuickAccessToolBar ? StyleConst.QatItemHeight : StyleConst.SmallItemHeight]);
            IsStatusBarItemLayout = false;
        }
        if (IsInMoreMenu)
        {
            // Clones the style before centring it, so the alignment change is made on a copy
            // rather than on the object the style set returns. The height then grows by the
            // style's padding and margins.
            Style = styleSet[XCommonStyles.SpreadContents].Clone();
            Style.VerticalAlignment = Alignment.Center;
            Height += Style.Padding.Height + Style.Margins.Height;
        }
        else Style = styleSet[XElementStyles.ProgressBarOuter];
        progressBar.Style = styleSet[XElementStyles.ProgressBarInner];
        progressBar.ProgressStyle = styleSet[XElementStyles.ProgressBarProgress];
    }
    protected override void OnStateChanged(ElementFlags oldFlags)
    {
        base.OnStateChanged(oldFlags);
        // Guards against state changes that arrive before Initialize has created the bar.
        if (this.progressBar != null)
        {
            if (((this.IsHot) ^ (((int)oldFlags & 512) == 512)))
                InvalidateParent();
        }
    }

    /// <summary>
    /// Reapplies any explicitly set bar size at the new DPI from the stored logical values.
    /// </summary>
    protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
    {
        base.RescaleConstantsForDpi(oldDpi, newDpi);
        if (barHeight > -1)
        {
            this.progressBar.Height = RibbonItem.LogicalToDeviceUnits(this.barHeight);
        }

        if (barWidth > -1)
        {
            this.progressBar.Width = RibbonItem.LogicalToDeviceUnits(this.barWidth);
        }
    }

}
