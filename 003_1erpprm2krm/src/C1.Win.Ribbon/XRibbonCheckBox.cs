/*
 * Ribbon check box view that reuses the toggle-button layout but draws a check box beside its
 * text. The constructor lays the box out horizontally, and OnCheckedChanged copies the toggle
 * state back to the owning RibbonCheckBox. ApplyGroupSizing hides the text when a group is
 * compacted and moves it into the tooltip. ApplyStyleSet picks element styles and heights
 * according to where the item is hosted, and UpdateStyle then fills in colors, brushes and the
 * colored check-mark glyph for each named dynamic style those elements use.
 */
using System.ComponentModel;

using C1.Framework;

namespace C1.Win.Ribbon
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XRibbonCheckBox : XRibbonToggleButton
	{
		// ** ctor
		internal XRibbonCheckBox(IRibbonItem item) : base(item)
		{
			CheckButton.CheckBoxIndex = 1;
			CheckButton.Orientation = System.Windows.Forms.Orientation.Horizontal; // the box before the text (its group sizing sets none)
		}

		// ** overrides
		internal override bool SupportsTextWrap()
		{
			return false;
		}
		internal override bool ShowsIcon
		{
			get
			{
				return true;
			}
		}
		internal override void OnCheckedChanged()
		{
			base.OnCheckedChanged();
			// The view may belong to an item that is not a RibbonCheckBox; in that case the new
			// state stays in the view and nothing is copied back.
			RibbonCheckBox checkBox = RibbonItem as RibbonCheckBox;
			if (checkBox != null)
				checkBox.Checked = CheckButton.Checked;
		}
		internal override bool ApplyGroupSizing(GroupSizing sizing, XStyleSet styleSet)
		{
			// A tooltip that an earlier compact sizing filled in is cleared first, so a later
			// sizing never keeps a stale copy of the text. A tooltip the user set is left alone,
			// because the flag is false for it.
			if (IsTooltipByGroupSizing)
			{
				ToolTip = string.Empty;
				IsTooltipByGroupSizing = false;
			}
			// The text stays visible unless all three hold: the SmallToCG bit is set, a custom
			// icon exists and the item declares no supported sizings. For example, SmallToCG with
			// no custom icon still shows the text.
			if ((sizing & GroupSizing.SmallToCG) == 0 || !HasCustomIcon || SupportedGroupSizings != 0)
			{
				_textElement.Visible = true;
			}
			else
			{
				_textElement.Visible = false;
				// The text, with mnemonic markers removed, is copied to the tooltip only when no
				// tooltip exists, and the flag records that this method owns the tooltip.
				if (ToolTip.Length == 0)
				{
					ToolTip = UiHelper.RemoveMnemonics(Text);
					IsTooltipByGroupSizing = true;
				}
			}
			// The sizing is reported as applied whichever branch ran.
			return true;
		}
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			// The args are built once, but only the text cases use them, letting UpdatingItemStyle
			// handlers replace the chosen fore color before it is stored on the style.
			UpdatingItemStyleEventArgs args = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem) { IsEnabled = IsEnabled };
			RibbonStyle ribbonStyle = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
			StyleColorSet colors = ribbonStyle.ColorSet;
			switch (ds.Name)
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					ds.ForeColor = colors[StyleColor.Text];
					return true;
				case "QatButtonImage":
				case "QatButtonImageFlip":
					// Inside the QAT host the image takes the active title-text color. Elsewhere
					// the choice depends on whether the toolbar is drawn in the form caption.
					if (IsHostedInQAT)
						ds.ForeColor = colors[StyleColor.FormActiveTitleText];
					else
						ds.ForeColor = colors[IsShownInFormCaption ? StyleColor.QatTitleBarText : StyleColor.QatText];
					return true;
				case "CheckBoxImage":
					// A one-logical-pixel border converted to device units, for example 2 device
					// pixels at 200% scaling; the pressed branch below clears it again.
					ds.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(1);
					if (!IsEnabled)
					{
						ds.BorderBrush = colors.GetBrush(StyleColor.CheckBoxDisabledBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.CheckBoxDisabled);
						// The check mark is drawn as the back image only while checked, in a color
						// matching the state; when unchecked this branch sets no image.
						if (IsToggleChecked)
							ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.CheckMark, colors[StyleColor.CheckMarkDisabled], false);
					}
					else if (IsPressed)
					{
						ds.Border = Thickness.Empty;
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.CheckBoxPressed);
						if (IsToggleChecked)
							ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.CheckMark, colors[StyleColor.CheckMarkPressed], false);
					}
					else if (IsHot)
					{
						ds.BorderBrush = colors.GetBrush(StyleColor.CheckBoxHotBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.CheckBoxHot);
						if (IsToggleChecked)
							ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.CheckMark, colors[StyleColor.CheckMarkHot], false);
					}
					else
					{
						ds.BorderBrush = colors.GetBrush(StyleColor.CheckBoxBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.CheckBox);
						if (IsToggleChecked)
							ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.CheckMark, colors[StyleColor.CheckMark], false);
					}
					return true;
				case "SmallButton":
					// Reported as handled with no changes, so the small button keeps its existing
					// style values.
					return true;
				case "NormalText":
					if (!IsEnabled)
						args.ForeColor = colors[StyleColor.DisabledText];
					else
						args.ForeColor = colors[StyleColor.Text];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
					ds.ForeColor = args.ForeColor;
					return true;
				case "ConfigText":
					args.ForeColor = colors[IsEnabled ? StyleColor.ConfigText : StyleColor.ConfigDisabledText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
					ds.ForeColor = args.ForeColor;
					return true;
				case "QatText":
					if (IsShownInFormCaption)
						args.ForeColor = colors[IsEnabled ? StyleColor.QatTitleBarText : StyleColor.QatTitleBarDisabledText];
					else if (IsHostedInQAT)
						args.ForeColor = colors[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormActiveTitleDisabledText];
					else
						args.ForeColor = colors[IsEnabled ? StyleColor.QatText : StyleColor.QatDisabledText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
					ds.ForeColor = args.ForeColor;
					return true;
				default:
					// Unknown style names are reported as not handled.
					return false;
			}
		}
		internal override void ApplyStyleSet(XStyleSet styleSet)
		{
			RibbonStyle ribbonStyle = styleSet.CurrentRibbonStyle;
			Style = styleSet[XCommonStyles.SpreadContents];
			// Any pressed look left over from before the restyle is cleared.
			_button.IsPressed = false;
			Element checkImage = CheckButton.CheckboxImageElement;
			checkImage.Style = styleSet[XElementStyles.CheckBoxImage];
			// The size constant is converted to device units and the style margins are added so
			// they do not shrink the box. For example, a size of 16 with horizontal margins
			// totalling 4 gives a width of 20 at 100% scaling.
			checkImage.Width = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.CheckBoxSize]) + checkImage.Style.Margins.Width;
			checkImage.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.CheckBoxSize]) + checkImage.Style.Margins.Height;
			AutoWidth = true;
			// Hidden items collapse to zero width and skip all remaining styling, except in a
			// status bar.
			if (IsHidden && !IsInStatusBar)
			{
				Width = 0;
				return;
			}
			// The host branches are tested in order and each one returns, so an item in the quick
			// access toolbar never reaches the group branches below.
			if (IsInQuickAccessToolBar)
			{
				UpdateImages(ribbonStyle, StyleImagePalette.FormItem);
				_iconElement.Style = styleSet[FlipImageSetting ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
				_textElement.Style = styleSet[XQatStyles.QatText];
				// The font event is raised after the text style is assigned, so handlers receive
				// the element with its final style.
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = true });
				_textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
				Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
				Button.Style = styleSet[XElementStyles.SmallButton];
				ApplySmallIconSize();
				return;
			}
			if (IsInMoreMenu)
			{
				UpdateImages(ribbonStyle, StyleImagePalette.RibbonItem);
				_textElement.Style = styleSet[XCommonStyles.NormalText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInGroup = true });
				_iconElement.Style = styleSet[FlipImageSetting ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
				Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
				_textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
				Button.Style = styleSet[XElementStyles.SmallButton];
				ApplySmallIconSize();
				return;
			}
			if (IsInGroup || IsInToolBar)
			{
				// A hidden item in a group or toolbar other than the config toolbar takes the full
				// content-area height and medium icons instead of the small-row layout.
				if (!IsInConfigToolBar && IsHidden)
				{
					UpdateImages(ribbonStyle, StyleImagePalette.RibbonItem);
					_textElement.Style = styleSet[XCommonStyles.NormalText];
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInGroup = IsInGroup, IsHostedInToolBar = IsInToolBar });
					_iconElement.Style = styleSet[FlipImageSetting ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
					Height = styleSet.ContentAreaHeight;
					_textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
					Button.Style = styleSet[XElementStyles.SmallButton];
					ApplyMediumIconSize();
					return;
				}
			}
			if (IsInGroup || IsInToolBar)
			{
				// The config toolbar uses the form-item image palette and config text style; other
				// groups and toolbars use the ribbon-item palette and normal text.
				if (IsInConfigToolBar)
				{
					UpdateImages(ribbonStyle, StyleImagePalette.FormItem);
					_textElement.Style = styleSet[XCommonStyles.ConfigText];
				}
				else
				{
					UpdateImages(ribbonStyle, StyleImagePalette.RibbonItem);
					_textElement.Style = styleSet[XCommonStyles.NormalText];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = IsInToolBar, IsHostedInGroup = IsInGroup });
				_iconElement.Style = styleSet[FlipImageSetting ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
				Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
				_textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
				Button.Style = styleSet[XElementStyles.SmallButton];
				ApplySmallIconSize();
				return;
			}
			// The icon is hidden and only QAT text is laid out. An item matching none of the
			// branches keeps only the settings made before the first branch.
			if (IsHostedInQAT)
			{
				_iconElement.Visible = false;
				_textElement.Style = styleSet[XQatStyles.QatText];
				_textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
				Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
				Button.Style = styleSet[XElementStyles.SmallButton];
				return;
			}
		}
	}
}
