/*
 * The ribbon's application button, which opens a backstage pane as its drop-down. Initialize
 * places an icon, a text wrapper and an image in the inherited button panel, all hidden at first.
 * ApplyStyleSet then sets the button height from the ribbon style constants, measures the text
 * width, and applies icon colors and size. CreatePane stores the BackstageDropDown it builds in
 * Pane, and Pane, TitleBar and PaneMargin all read that stored pane. Opening the drop-down also
 * resets the selected tab of an owning C1BackstageView, and UpdateStyle picks colors from the
 * disabled, dropped-down, hot and normal states, checked in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon;

using Enum = System.Enum;

/// <summary>
/// Application button of the ribbon that opens the backstage drop-down.
/// </summary>
internal class AppButtonDropDown : XRibbonDropDownBase
{
    /// <summary>
    /// Icon element, shown only when a custom icon is set; UpdateIconSize and UpdateLargeIconSize
    /// give it a square size of 16 or 32 logical units.
    /// </summary>
    IconElementWithStates _img;
    AccessibleWrapperElement _text;
    ImageElement _mru;
    /// <summary>
    /// Backing field of Pane, assigned by CreatePane; ApplyStyleSet checks it for null before
    /// styling the pane's system buttons.
    /// </summary>
    BackstageDropDown _appMenuInfo;

    #region Constructor

    /// <summary>
    /// Constructs a new instance of the AppButtonDropDown class.
    /// </summary>
    internal AppButtonDropDown(IRibbonItem owner)
        : base(owner)
    {
    }
    #endregion

    #region Initialization
    /// <summary>
    /// Initializes the Element.  This method will be called only once
    /// when the element is first loaded.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        // All three children start hidden: the icon until a custom icon is applied, and the text
        // and trailing image until UpdateCaptionLayout or the Text setter shows them.
        _img = new IconElementWithStates(RibbonItem);
        _buttonPanel.Children.Add(_img);
        _img.Visible = false;
        _text = new AccessibleWrapperElement(null);
        _buttonPanel.Children.Add(_text);
        _text.Visible = false;

        _mru = new ImageElement();
        _buttonPanel.Children.Add(_mru);

        _mru.Visible = false;

        // The inherited button panel joins this element's children only after its three children
        // are in place.
        Children.Add(_buttonPanel);
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Disposes the Element.  
    /// </summary>
    internal override void Dispose()
    {
        base.Dispose();
    }
    #endregion

    #region Overridden
    public override bool IsDraggable
    {
        get { return false; }
    }
    public override bool SupportsImageProperty()
    {
        return true;
    }

    internal override bool IsSelectable()
    {
        return true;
    }
    #endregion

    #region Clients' Methods

    internal override Point GetDropDownLocation(Size sizeBmp, Rectangle bounds)
    {
        // The popup is centered horizontally on the button. For example, bounds X=10 and Width=100
        // with a 40-wide bitmap give x = (100-40)/2 + 10 = 40.
        int x = ((bounds.Width - sizeBmp.Width) / 2) + bounds.X;
        int y;
        RibbonLayoutPanel layout = RootElement;
        // In simplified view the popup starts two thirds of the way down, less one logical unit
        // converted to device units; otherwise it starts three quarters down plus one pixel. With
        // Y=0 and Height=60 that is 40 minus the converted unit, or 46.
        if (layout != null && layout.IsSimplifiedView)
            y = (bounds.Height * 2 / 3) + bounds.Y - RibbonItem.LogicalToDeviceUnits(1);
        else
            y = (bounds.Height * 3 / 4) + bounds.Y + 1;

        return new Point(x, y);
    }

    internal override void CollectItems(List<IPopupLocator> list)
    {
        // Visible regular items are collected before visible extra items, so the locator list
        // keeps that order.
        RibbonUtil.CollectVisibleItems(list, Pane.GetItemList(ItemListType.Items));
        RibbonUtil.CollectVisibleItems(list, Pane.GetItemList(ItemListType.ExtraItems));
    }

    /// <summary>
    /// Accessible Interface
    /// </summary>
    protected override AccessibleRole AccRole { get { return AccessibleRole.ButtonDropDownGrid; } }

    /// <summary>
    /// Accessible Interface
    /// </summary>
    protected override string AccName { get { return Text.Length > 0 ? UiHelper.RemoveMnemonics(Text) : "Application Button"; } }

    /// <summary>
    /// Accessible Interface
    /// </summary>
    protected override string AccDefaultAction { get { return "Press"; } }
    /// <summary>
    /// Null until CreatePane runs.
    /// </summary>
    internal BackstageDropDown Pane
    {
        get { return _appMenuInfo; }
        private set { _appMenuInfo = value; }
    }
    // The title bar (caption and window buttons) the backstage shows over the form, and the item of the button.
    internal CaptionButtonsElement TitleBar => Pane?.SystemButtons;
    internal RibbonItem RibbonOwner => (RibbonItem)RibbonItem;

    ///<summary>Shows the caption parts of the button.</summary>
    internal void UpdateCaptionLayout()
    {
        // The text shows only when it is non-empty, while the trailing image is forced visible
        // here; ApplyStyleSet hides that image again.
        _text.Visible = (_text.Text.Length > 0);
        _mru.Visible = true;
        UpdateIconSize();
    }

    /// <summary>
    /// A non-default image in the icon element means a custom icon was assigned.
    /// </summary>
    internal bool HasCustomIcon { get { return !_img.IsDefaultImage; } }

    ///<summary>Shows the image only when a custom icon is set.</summary>
    protected void UpdateIconVisibility()
    {
        _img.Visible = HasCustomIcon;
    }

    ///<summary>Gets and sets the text for the application button.</summary>
    internal string Text
    {
        get { return _text.Text; }
        set
        {
            // Null becomes an empty string, so the Length checks below and in UpdateCaptionLayout
            // always have a string to read.
            if (value == null)
                value = string.Empty;
            // Only a real change updates the text visibility and remeasures the width.
            if (Text != value)
            {
                _text.Text = value;
                _text.Visible = value.Length > 0;

                UpdateTextWidth();
            }
        }
    }
    internal int PaneMargin { get { return Pane.PaneWidth; } set { Pane.PaneWidth = value; } }

    internal void CheckDoubleClick()
    {
        // DateTime ticks are 100 ns, so 10000 ticks make one millisecond, the unit of
        // DoubleClickTime. With 500 ms the window is 5,000,000 ticks, and a call within that span
        // after DropDownTick raises OnDropDown again.
        if ((DateTime.UtcNow.Ticks - DropDownTick) < 10000L * (System.Windows.Forms.SystemInformation.DoubleClickTime))
            OnDropDown();
    }

    internal override Image GetIconImage()
    {
        return _img.RenderToImage();
    }
    internal override string GetTextValue()
    {
        return Text;
    }
    internal override XRibbonDropDownPane CreatePane()
    {
        // The pane is stored so that Pane, TitleBar and PaneMargin can reach it later.
        Pane = new BackstageDropDown(this);
        return Pane;
    }
    internal override DropDownForm CreateAccessible()
    {
        return new BackstagePopup(this);
    }
    internal override void OnDropDown()
    {
        base.OnDropDown();
        // Runs after the base has opened the drop-down.
        NotifyBackstage();
    }

    protected override bool UpdateStyle(DynamicStyle style, Element owner)
    {
        // Returns true for the three style names handled here, and false for any other name.
        RibbonStyle ribStyle = ((XStyleSet)style.Owner).CurrentRibbonStyle;
        StyleColorSet colSet = ribStyle.ColorSet;
        switch (style.Name)
        {
            case "AppButton":
                // Precedence is disabled, then dropped down, then hot, then normal. Only the hot
                // state also sets a border, with only its last edge set to TabLineHeight in device
                // units.
                if (!IsEnabled)
                    style.BackBrushProvider = ribStyle.BrushSet.CreateProvider(StyleBrush.AppButtonDisabled);
                else if (IsDroppedDown)
                    style.BackBrushProvider = ribStyle.BrushSet.CreateProvider(StyleBrush.AppButtonPressed);
                else if (IsHot)
                {
                    style.BackBrushProvider = ribStyle.BrushSet.CreateProvider(StyleBrush.AppButtonHot);
                    style.Border = RibbonItem.LogicalToDeviceUnits(0, 0, 0, ribStyle.ConstSet[StyleConst.TabLineHeight]);
                    style.BorderBrush = colSet.GetBrush(StyleColor.TabCaptionHotBorder);
                }
                else
                    style.BackBrushProvider = ribStyle.BrushSet.CreateProvider(StyleBrush.AppButton);
                break;

            case "AppButtonText":
                if (!IsEnabled)
                    style.ForeColor = colSet[StyleColor.AppButtonDisabledText];
                else if (IsDroppedDown)
                    style.ForeColor = colSet[StyleColor.AppButtonPressedText];
                else if (IsHot)
                    style.ForeColor = colSet[StyleColor.AppButtonHotText];
                else
                    style.ForeColor = colSet[StyleColor.AppButtonText];
                break;
            case "AppButtonImage":
                // The image color is the plain button text color in every state.
                style.ForeColor = colSet[StyleColor.AppButtonText];
                break;

            default:
                return false;
        }
        return true;
    }

    internal override void UpdateIconSize()
    {
        // 16 logical units are converted to device units for the icon's square size, and
        // visibility is then refreshed.
        int size = RibbonItem.LogicalToDeviceUnits(16);
        _img.UpdateSize(new Size(size, size));
        UpdateIconVisibility();
    }

    /// <summary>
    /// Does nothing here.
    /// </summary>
    internal virtual void ResetLayout()
    {
    }

    internal virtual void UpdateLargeIconSize()
    {
        int size = RibbonItem.LogicalToDeviceUnits(32);
        _img.UpdateSize(new Size(size, size));
        UpdateIconVisibility();
    }

    ///<summary>Configures images used in the application button.</summary>
    protected void ApplyIconStyle(RibbonStyle style, StyleImagePalette palette = StyleImagePalette.RibbonItem)
    {
        // The icon color is reset to transparent first. A style color replaces it only when that
        // color's alpha is non-zero, so a null style or a fully transparent palette color leaves
        // it transparent.
        Color color = Color.Transparent;
        _img.Style.ForeColor = color;
        if (style != null)
            color = style.GetImageColor(palette);
        if (color.A != 0)
            _img.Style.ForeColor = color;
        _img.ShowAsMonochrome = C1.Framework.ShowAsMonochrome.Partial;

        IconSet iconSet = GetIcons();
        // When GetIcons returns null, the icon set already assigned stays and visibility is not
        // re-evaluated.
        if (iconSet != null)
        {
            _img.SetIconSet(IconVisualState.Normal, iconSet);
            UpdateIconVisibility();
        }

        _img.AllowImageScaling = AllowImageScaling;
    }
    void UpdateTextWidth()
    {
        // Without a ribbon control no style set can be reached, so the text width stays unchanged.
        if (RibbonItem.RibbonControl != null)
        {
            XStyleSet set = ((C1Ribbon)RibbonItem.RibbonControl).Root.RibbonStyleSet;
            Style textStyle = set[XAppMenuStyles.AppButtonText];
            Size size = System.Windows.Forms.TextRenderer.MeasureText(Text, textStyle.Font);
            Style textStyleHot = set[XAppMenuStyles.AppButtonHotText];
            Size sizeHot = System.Windows.Forms.TextRenderer.MeasureText(Text, textStyleHot.Font);
            // The text is measured with both the normal and the hot font, and the wider result
            // wins, so one width covers both states. For example, 60 versus 64 keeps 64 and the
            // hot style, which then inflates it.
            if (sizeHot.Width > size.Width)
            {
                textStyle = textStyleHot;
                size = sizeHot;
            }
            size = textStyle.Inflate(size);
            _text.Width = size.Width;
        }

    }
    internal override void ApplyStyleSet(XStyleSet styles)
    {
        RibbonStyle ribStyle = styles.CurrentRibbonStyle;
        ApplyIconStyle(ribStyle, StyleImagePalette.RibbonItem);
        C1Ribbon ribbon = (C1Ribbon)this.RibbonItem.RibbonControl;
        // When the tab header row is hidden, the no-tabs row height constant is used instead.
        this.Height = RibbonItem.LogicalToDeviceUnits(ribStyle.ConstSet[ribbon.HideTabHeaderRow ? StyleConst.TabHeaderRowHeightNoTabs : StyleConst.TabHeaderRowHeight]);
        base.Style = styles[XCommonStyles.SpreadContents];

        _img.Style = styles[XAppMenuStyles.AppButtonImage];
        _text.Height = -1;
        _text.Style = styles[XAppMenuStyles.AppButtonText];

        UpdateTextWidth();
        // The trailing image is hidden again each time a style set is applied.
        _mru.Visible = false;

        _buttonPanel.Style = styles[XAppMenuStyles.AppButton];
        _buttonPanel.Height = -1;
        _buttonPanel.Width = -1;

        // The popup's background and title-bar buttons are restyled only while the drop-down is
        // open, and the background is made opaque.
        if (IsDroppedDown)
        {
            base.PopupForm.BackColor = UiHelper.EnsureOpaque(ribStyle.ColorSet[StyleColor.DropDownBackground]);
            if (_appMenuInfo != null && _appMenuInfo.SystemButtons != null)
                _appMenuInfo.SystemButtons.ApplyStyle(styles);
        }
        // Runs last, so the icon ends at the small size with its visibility recomputed.
        UpdateIconSize();
    }

    /// <summary>
    /// Handle <see cref="IsHot"/> state change.
    /// Force C1Ribbon to check those states to handle other depedent elements hovering changes. 
    /// </summary>
    /// <param name="oldFlags">Old flags combination.</param>
    protected override void OnStateChanged(ElementFlags oldFlags)
    {
        base.OnStateChanged(oldFlags);

        if (RibbonItem != null)
        {
            ElementFlags flag = ElementFlags.IsHot;
            // Compares the current hot flag with the hot bit in the old flags. The whole ribbon is
            // updated only when hover actually changed.
            if (GetFlags(flag) != ((flag & oldFlags) == flag))
            {
                IRibbonControl control = RibbonItem.RibbonControl;
                if (control != null)
                    control.Update(true, true);
            }
        }
    }

    internal virtual void NotifyBackstage()
    {
        // The reset applies only when the owning item is a C1BackstageView.
        C1BackstageView view = RibbonItem as C1BackstageView;
        if (view != null)
            view.ResetSelectedTab();
    }
    internal void HideDropDown()
    {
        // Closing is skipped when the drop-down is not open.
        if (IsDroppedDown)
            CloseDropDown();
    }
    #endregion
}
