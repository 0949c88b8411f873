/*
 * Hosts a check-button element for a ribbon toggle item and decides how it looks and how it
 * reports itself to accessibility in each place it can appear. IsToggleChecked reads and writes
 * the element's check state and keeps the icon's Pressed or Normal state in step with it.
 * ExecuteDefaultAction and the icon-size overrides go through that same property. ApplyStyleSet
 * takes the first placement that matches and picks the layout mode, image palette, styles and
 * sizes for it. UpdateStyle fills each named dynamic style from the current ribbon style, based on
 * placement and the enabled, hot, pressed and checked flags; text colours pass through the
 * control's UpdatingItemStyle event before they are applied.
 */
using System.Windows.Forms;
using C1.Framework;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
	/// <summary>
 /// Hoster of <see cref="CheckButtonElement"/>.
 /// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XRibbonToggleButton : XRibbonButton
	{
		internal XRibbonToggleButton(IRibbonItem owner)
			: base(owner)
		{
		}

		internal override void Dispose()
		{
			base.Dispose();
		}

		protected override AccessibleRole AccRole
		{
			get
			{
				// The item is reported as a menu item when `@as` is set or the item sits in the
				// application menu; in every other placement it is a check button.
				if (this.@as || IsInAppMenu)
				{
					return AccessibleRole.MenuItem;
				}
				return AccessibleRole.CheckButton;
			}
		}

		protected override AccessibleStates AccState
		{
			get
			{
				// Starts from the base states and adds Pressed only when checked. An indeterminate
				// check state adds nothing, because IsToggleChecked compares against
				// CheckState.Checked alone.
				var b = base.AccState;
				if (IsToggleChecked)
				{
					b |= AccessibleStates.Pressed;
				}
				return b;
			}
		}

		protected override string AccDefaultAction
		{
			get
			{
				// In the menu-style placements the default action names the next state: an
				// unchecked item reports "Check" and a checked one "Uncheck". Everywhere else it
				// is "Press", whatever the check state.
				if (this.@as || this.IsInAppMenu)
				{
					if (!this.IsToggleChecked)
					{
						return "Check";
					}
					else
					{
						return "Uncheck";
					}
				}
				return "Press";
			}
		}

		/// <summary>
  /// Gets the check button element hosted by this item.
  /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CheckButtonElement CheckButton { get { return (CheckButtonElement)_button; } }

		/// <summary>
		/// The getter is true only for CheckState.Checked, so Indeterminate reads as false. The
		/// setter compares against Checked instead and writes only on a change, so setting the
		/// current value leaves the icon state alone.
		/// </summary>
		internal bool IsToggleChecked
		{
			get
			{
				return CheckButton.CheckState == CheckState.Checked;
			}
			set
			{
				if (CheckButton.Checked != value)
				{
					CheckButton.Checked = value;
					// Keeps the icon's visual state matched to the check: true gives Pressed and
					// false gives Normal. The three Apply*IconSize overrides below set the same
					// mapping before sizing.
					_iconElement.State = value ? IconVisualState.Pressed : IconVisualState.Normal;
				}
			}
		}

		/// <summary>
		/// Creates a RibbonCheckElement instead of a plain button element. The CheckButton property
		/// casts _button to CheckButtonElement, which throws InvalidCastException if _button holds
		/// any other element type.
		/// </summary>
		protected override ButtonElement CreateButton()
		{
			return new RibbonCheckElement();
		}

		/// <summary>
		/// Returns true for each style name it handles and false for any other name, leaving ds
		/// unchanged in that case. Image, button and cell styles are written straight into ds. Text
		/// styles go through the UpdatingItemStyle event first.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			// One args object carries the enabled, hot and pressed flags for every text case
			// below. Each case puts a default colour in args, raises UpdatingItemStyle, then
			// copies args.ForeColor into ds, so a handler that changes ForeColor replaces the
			// default.
			var args = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem)
			{
				IsEnabled = this.IsEnabled,
				IsHot = this.IsHot,
				IsPressed = this.IsPressed
			};

			// The cast expects ds.Owner to be an XStyleSet; any other owner throws
			// InvalidCastException.
			var rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
			var cs = rs.ColorSet;
			switch (ds.Name)
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					// The caption check runs before the QAT check, so an item that is both shown
					// in the form caption and hosted in the QAT gets DropDownText.
					if (IsShownInFormCaption)
					{
						ds.ForeColor = cs[StyleColor.DropDownText];
					}
					else if (this.IsHostedInQAT)
					{
						ds.ForeColor = cs[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = cs[StyleColor.Text];
					}
					return true;
				case "MenuButtonImage":
				case "MenuButtonImageFlip":
					if (IsInBackstageView)
					{
						// Backstage images follow the priority disabled, then pressed, then hot,
						// then normal. Outside the backstage view the state does not matter and
						// DropDownText is used.
						if (!this.IsEnabled)
						{
							ds.ForeColor = cs[StyleColor.AppMenuItemDisabledText];
						}
						else if (this.IsPressed)
						{
							ds.ForeColor = cs[StyleColor.AppMenuItemPressedText];
						}
						else if (this.IsHot)
						{
							ds.ForeColor = cs[StyleColor.AppMenuItemHotText];
						}
						else
						{
							ds.ForeColor = cs[StyleColor.AppMenuItemText];
						}
					}
					else
					{
						ds.ForeColor = cs[StyleColor.DropDownText];
					}
					return true;
				case "AppSubButtonImage":
				case "AppSubButtonImageFlip":
					ds.ForeColor = cs[StyleColor.MenuBoldText];
					return true;
				case "ConfigButtonImage":
				case "ConfigButtonImageFlip":
					if (IsHostedInQAT)
					{
						ds.ForeColor = cs[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = cs[StyleColor.ToolBarText];
					}
					return true;
				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (IsShownInFormCaption)
					{
						ds.ForeColor = cs[StyleColor.DropDownText];
					}
					else if (IsHostedInQAT)
					{
						ds.ForeColor = cs[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = cs[StyleColor.FormItemText];
					}
					return true;

				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = cs[StyleColor.StatusBarText];
					return true;
				case "LargeButton":
				case "SmallButton":
				case "VerticalButton":
				case "MediumButton":
					// QAT items that are not drawn in the form caption use the form button
					// brushes. All other placements use the ribbon brushes in the else branch.
					if (this.IsHostedInQAT && !IsShownInFormCaption)
					{
						// A checked button first gets the element border and the toggled colours.
						// Pressed or hot then replaces parts of them, and pressed is tested first,
						// so it wins over hot.
						if (this.IsToggleChecked)
						{
							ds.Border = ScaleToDeviceDPI(rs.ConstSet[StyleConst.ElementBorder]);
							ds.BorderBrush = cs.GetBrush(StyleColor.ToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
							if (IsPressed)
							{
								ds.BorderBrush = cs.GetBrush(StyleColor.PressedToggledBorder);
								ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
							}
							else if (this.IsHot)
							{
								// A checked, hot QAT button gets a one-unit border in
								// FormInactiveGlyph colour. An MDI child form uses the pressed
								// brush instead of the hot one.
								ds.Border = RibbonItem.LogicalToDeviceUnits(1);
								ds.BorderBrush = cs.GetBrush(StyleColor.FormInactiveGlyph);
								ds.BackBrushProvider = rs.BrushSet.CreateProvider(IsInMdiChildForm ? StyleBrush.FormPressedButton : StyleBrush.FormHotButton);
							}
						}
						else
						{
							// An unchecked button changes only its back brush, and only when
							// pressed or hot. An idle unchecked button leaves ds as the caller
							// passed it.
							if (this.IsPressed)
							{
								ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
							}
							else if (this.IsHot)
							{
								ds.BackBrushProvider = rs.BrushSet.CreateProvider(IsInMdiChildForm ? StyleBrush.FormPressedButton : StyleBrush.FormHotButton);
							}
						}
					}
					else
					{
						if (this.IsToggleChecked)
						{
							ds.Border = ScaleToDeviceDPI(rs.ConstSet[StyleConst.ElementBorder]);
							ds.BorderBrush = cs.GetBrush(StyleColor.ToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Toggled);
							if (this.IsPressed)
							{
								ds.BorderBrush = cs.GetBrush(StyleColor.PressedToggledBorder);
								ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
							}
							else if (this.IsHot)
							{
								// Example: checked and hot but not pressed gives a border that
								// drops from ElementBorder to ScaleToDeviceDPI(1), with
								// HotToggledBorder colour and the Hot brush. Checked, pressed and
								// hot takes the pressed branch and keeps the ElementBorder width.
								ds.Border = ScaleToDeviceDPI(1);
								ds.BorderBrush = cs.GetBrush(StyleColor.HotToggledBorder);
								ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
							}
						}
						else
						{
							if (IsPressed)
							{
								ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
							}
							else if (IsHot)
							{
								ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
							}
						}
					}
					return true;
				case "ToolBarButton":
					// Toolbar buttons follow the same checked, pressed, hot pattern as ribbon
					// buttons, with the toolbar colour and brush variants.
					if (this.IsToggleChecked)
					{
						ds.Border = ds.Border = ScaleToDeviceDPI(rs.ConstSet[StyleConst.ElementBorder]);
						ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarToggled);
						if (IsPressed)
						{
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarPressedToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
						}
						else if (this.IsHot)
						{
							ds.Border = ScaleToDeviceDPI(1);
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarHotToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
						}
					}
					else
					{
						if (IsPressed)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
						}
					}
					return true;
				case "ConfigToolBarButton":
					// A config-toolbar button gets its border and border colour in every state.
					// When unchecked and idle its back is TabBackground2; when checked and hot its
					// border narrows to one unit.
					ds.Border = ScaleToDeviceDPI(rs.ConstSet[StyleConst.ElementBorder]);
					ds.BorderBrush = cs.GetBrush(StyleColor.ConfigToolBarElementBorder);
					if (IsToggleChecked)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarToggled);
						if (IsPressed)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
						}
						else if (this.IsHot)
						{
							ds.Border = ScaleToDeviceDPI(1);
							ds.BorderBrush = cs.GetBrush(StyleColor.ConfigToolBarHotToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
						}
					}
					else
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.TabBackground2);
						if (IsPressed)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
						}
					}
					return true;
				case "ListItemButton":
					// Only drop-down list items are styled; for others the case still returns true
					// with ds unchanged. Pressed draws no border, and hot adds a one-unit border
					// only when the item is also checked.
					if (GetFlags(ElementFlags.IsDropDownList))
					{
						if (IsPressed)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.DropDownPressedItem);
						}
						else if (this.IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
							if (IsToggleChecked)
							{
								ds.Border = RibbonItem.LogicalToDeviceUnits(1);
								ds.BorderBrush = cs.GetBrush(StyleColor.HotToggledBorder);
							}
						}
					}
					return true;
				case "MenuItem":
					if (IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
					}
					return true;
				case "MenuToggleImageCell":
					// The image cell is decorated while the item is checked or being pressed.
					// Otherwise it is returned unchanged.
					if (IsToggleChecked || this.IsPressed)
					{
						var someCheckBoxIsEnabled = true;
						if (!HasCustomIcon)// want to see a check-mark "V" rather than an image
						{
							ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.MenuCheckMark, cs[StyleColor.MenuCheckMark], flipRtl: false);
							// Example: with no custom icon on a RibbonToggleButton that has no
							// toggle group and an empty groupName, only the check-mark glyph is
							// drawn, with no box. With a toggle group, with a group name, or with
							// a custom icon, the box border and fill are also drawn.
							if (!(RibbonItem is RibbonToggleButton btn) || (btn.GetToggleGroup() == null && btn.SharedButton.groupName.Length == 0))
							{
								someCheckBoxIsEnabled = false;
							}
						}
						if (someCheckBoxIsEnabled)
						{
							ds.Border = RibbonItem.LogicalToDeviceUnits(1);
							ds.BorderBrush = cs.GetBrush(StyleColor.MenuCheckBoxBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.MenuCheckBox);
						}
					}
					return true;
				case "StatusButton":
					// Pressed and checked share the status-bar pressed brush, so a checked status
					// button looks pressed even when idle.
					if (this.IsPressed || this.IsToggleChecked)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.StatusBarPressedItem);
					}
					else if (this.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.StatusBarHotItem);
					}
					return true;

				case "BoldText":
					// Drop-down bold text switches only on enabled and hot; pressed and checked do
					// not change its colour.
					if (!IsEnabled)
					{
						args.ForeColor = cs[StyleColor.DropDownDisabledText];
					}
					else if (IsHot)
					{
						args.ForeColor = cs[StyleColor.DropDownHotText];
					}
					else
					{
						args.ForeColor = cs[StyleColor.MenuBoldText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
					ds.ForeColor = args.ForeColor;
					return true;
				case "DescriptionElement":
				case "MenuText":
				case "LabelText":
					if (!IsEnabled)
					{
						args.ForeColor = cs[StyleColor.DropDownDisabledText];
					}
					else if (IsHot)
					{
						args.ForeColor = cs[StyleColor.DropDownHotText];
					}
					else
					{
						args.ForeColor = cs[StyleColor.DropDownText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
					ds.ForeColor = args.ForeColor;
					return true;
				case "CenteredText":
				case "NormalText":
					// Priority is disabled, pressed, hot, checked, normal. Example: an enabled
					// item that is both hot and checked gets HotText, because hot is tested before
					// checked.
					if (!IsEnabled)
					{
						args.ForeColor = cs[StyleColor.DisabledText];
					}
					else if (IsPressed)
					{
						args.ForeColor = cs[StyleColor.PressedText];
					}
					else if (IsHot)
					{
						args.ForeColor = cs[StyleColor.HotText];
					}
					else if (IsToggleChecked)
					{
						args.ForeColor = cs[StyleColor.ToggledText];
					}
					else
					{
						args.ForeColor = cs[StyleColor.Text];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
					ds.ForeColor = args.ForeColor;
					return true;
				case "ConfigText":
					// QAT hosting is tested first and looks only at enabled, so pressed, hot and
					// checked do not change config text inside the QAT.
					if (IsHostedInQAT)
					{
						args.ForeColor = cs[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormDisabledGlyph];
					}
					else if (!IsEnabled)
					{
						args.ForeColor = cs[StyleColor.ToolBarDisabledText];
					}
					else if (IsPressed)
					{
						args.ForeColor = cs[StyleColor.ToolBarPressedText];
					}
					else if (IsHot)
					{
						args.ForeColor = cs[StyleColor.ToolBarHotText];
					}
					else if (IsToggleChecked)
					{
						args.ForeColor = cs[StyleColor.ToolBarToggledText];
					}
					else
					{
						args.ForeColor = cs[StyleColor.ToolBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
					ds.ForeColor = args.ForeColor;
					return true;
				case "QatText":
					// Caption items use the drop-down colours and QAT items use the form colours,
					// looking only at enabled. Everything else follows the normal text priority,
					// ending in FormItemText.
					if (IsShownInFormCaption)
					{
						if (!IsEnabled)
						{
							args.ForeColor = cs[StyleColor.DropDownDisabledText];
						}
						else if (IsPressed)
						{
							args.ForeColor = cs[StyleColor.DropDownPressedText];
						}
						else if (IsHot)
						{
							args.ForeColor = cs[StyleColor.DropDownHotText];
						}
						else if (IsToggleChecked)
						{
							args.ForeColor = cs[StyleColor.ToggledText];
						}
						else
						{
							args.ForeColor = cs[StyleColor.DropDownText];
						}
					}
					else if (IsHostedInQAT)
					{
						if (!IsEnabled)
						{
							args.ForeColor = cs[StyleColor.FormDisabledGlyph];
						}
						else
						{
							args.ForeColor = cs[StyleColor.FormActiveTitleText];
						}
					}
					else if (!IsEnabled)
					{
						args.ForeColor = cs[StyleColor.DisabledText];
					}
					else if (IsPressed)
					{
						args.ForeColor = cs[StyleColor.PressedText];
					}
					else if (IsHot)
					{
						args.ForeColor = cs[StyleColor.HotText];
					}
					else if (IsToggleChecked)
					{
						args.ForeColor = cs[StyleColor.ToggledText];
					}
					else
					{
						args.ForeColor = cs[StyleColor.FormItemText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
					ds.ForeColor = args.ForeColor;
					return true;
				case "OuterTextWithHotKey":
				case "OuterText":
					// As with the status button, a checked item shares the pressed text colour.
					if (IsHostedInQAT)
					{
						args.ForeColor = cs[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormDisabledGlyph];
					}
					else if (!IsEnabled)
					{
						args.ForeColor = cs[StyleColor.StatusBarDisabledText];
					}
					else if (IsPressed || IsToggleChecked)
					{
						args.ForeColor = cs[StyleColor.StatusBarPressedText];
					}
					else if (IsHot)
					{
						args.ForeColor = cs[StyleColor.StatusBarHotText];
					}
					else
					{
						args.ForeColor = cs[StyleColor.StatusBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
					ds.ForeColor = args.ForeColor;
					return true;
				// Names not listed here are not handled by this type and are reported with false.
				default:
					return false;
			}
		}

		/// <summary>
		/// The placements are tested in order and only the first match is applied. Each branch
		/// switches the layout mode if needed, refreshes images with a palette, and assigns styles
		/// and sizes to the inner elements.
		/// </summary>
		internal override void ApplyStyleSet(XStyleSet s)
		{
			var rs = s.CurrentRibbonStyle;
			// Every pass first clears the element's pressed flag and resets the style and auto
			// width. The placement branches then override these.
			_button.IsPressed = false;
			Style = s[XCommonStyles.SpreadContents];
			AutoWidth = true;

			// A hidden item outside the status bar is collapsed to zero width, after any menu
			// layout is switched back to the default mode. It never reaches the placement branches
			// below.
			if (IsHidden && !IsInStatusBar)
			{
				if (IsMenuItemLayout)
				{
					base.SetupDefaultMode();
				}
				Width = 0;
			}
			else if (IsInMoreMenu)
			{
				// Switches to menu-item layout only if it is not already active, so repeated
				// restyles do not rebuild the layout.
				if (!IsMenuItemLayout)
				{
					base.SetupMenuItemMode();
				}

				UpdateImages(rs, StyleImagePalette.DropDown);

				Button.Style = s[XMenuStyles.MenuItem];// layout mode(left) for image and label and shortcut
				_dockPanel.Style = s[XCommonStyles.SpreadContents];// layout mode(left) for image and label and shortcut
				_rightPanel.Style = s[XCommonStyles.SpreadContents];// layout mode(left) for image and label and shortcut
				Height = RibbonItem.LogicalToDeviceUnits(s.CurrentRibbonStyle.ConstSet[StyleConst.MoreMenuItemHeight]);
				// The item height is the device-unit MoreMenuItemHeight plus the style's vertical
				// padding and margins; for example, 30 + 2 + 2 gives 34.
				Height += (Style.Padding.Height + Style.Margins.Height);

				_imageCell.Style = s[XMenuStyles.MenuToggleImageCell];
				var size = RibbonItem.LogicalToDeviceUnits(16);
				// A 16-unit square is inflated by the image cell's style, so the cell grows with
				// the style's padding and margins.
				_imageCell.Size = _imageCell.Style.Inflate(size, size);

				_iconElement.Style = s[FlipImageSetting ? XMenuStyles.LargeMenuImage : XMenuStyles.MenuImage];

				ApplySmallIconSize();

				_textCell.Style = s[XMenuStyles.MenuLabelCell];// layout mode(left) for text
				_textElement.Style = s[XMenuStyles.LabelText];// style for text
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInGroup = true });
				// Text height is the style set's TextRowHeight inflated by the label style. The
				// font event is raised before this, so it runs before the height is computed.
				_textElement.Height = _textElement.Style.InflateHeight(s.TextRowHeight);

				_shortcutCell.Style = s[XMenuStyles.MenuShortcutCell];// layout mode(left) for text
				_shortcutElement.Style = s[XMenuStyles.MenuText];// style for text
				_shortcutElement.Height = _shortcutElement.Style.InflateHeight(s.TextRowHeight);

				_arrowCell.Style = s[XMenuStyles.SubmenuArrowCell];// layout mode(left) for image

				_arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
			}
			else if (IsInGroup)// Ribbon!
			{
				// Group items return to the default layout, and their size comes from
				// ApplyGroupSizing using UsedSizing, not from a fixed height here.
				if (IsMenuItemLayout)
				{
					base.SetupDefaultMode();
				}

				UpdateImages(rs, StyleImagePalette.RibbonItem);

				_text2Element.Style = s[XCommonStyles.CenteredText];// style for text(for large item) in "OuterDock"
				_text2Element.Height = _text2Element.Style.InflateHeight(s.TextRowHeight);
				ApplyGroupSizing(UsedSizing, s);
			}
			else if (IsInQuickAccessToolBar)
			{
				// This QAT branch splits on IsInCaptionToolBar: caption toolbars use toolbar
				// button and config text styles, and the others use the QAT styles.
				if (IsMenuItemLayout)
				{
					base.SetupDefaultMode();
				}

				UpdateImages(rs, StyleImagePalette.FormItem);

				Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);

				if (IsInCaptionToolBar)
				{
					Button.Style = s[XElementStyles.ToolBarButton];

					_textElement.Style = s[XCommonStyles.ConfigText];
					_iconElement.Style = s[FlipImageSetting ? XCommonStyles.LargeIcon : XCommonStyles.NormalIcon];
				}
				else
				{
					Button.Style = s[XElementStyles.SmallButton];

					_textElement.Style = s[XQatStyles.QatText];
					_iconElement.Style = s[FlipImageSetting ? XQatStyles.LargeIcon : XQatStyles.NormalIcon];
				}

				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = true });
				_textElement.Height = _textElement.Style.InflateHeight(s.TextRowHeight);

				ApplySmallIconSize();
			}
			else if (IsInToolBar && !IsInConfigToolBar && IsHidden)
			{
				// A hidden toolbar item outside the config toolbar takes a medium button that
				// fills the content-area height, with medium icons instead of small ones.
				if (IsMenuItemLayout)
				{
					base.SetupDefaultMode();
				}

				UpdateImages(rs, StyleImagePalette.RibbonItem);

				_textElement.Style = s[XCommonStyles.NormalText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = true });

				Button.Style = s[XElementStyles.MediumButton];
				Height = s.ContentAreaHeight;

				_iconElement.Style = s[FlipImageSetting ? XCommonStyles.LargeIcon : XCommonStyles.NormalIcon];

				_textElement.Height = _textElement.Style.InflateHeight(s.TextRowHeight);

				ApplyMediumIconSize();
			}
			else if (IsInToolBar)
			{

				// A config toolbar uses the form palette and config text, and a plain toolbar uses
				// the ribbon palette and normal text. Both take the small item height.
				if (IsMenuItemLayout)
				{
					base.SetupDefaultMode();
				}

				if (IsInConfigToolBar)
				{
					UpdateImages(rs, StyleImagePalette.FormItem);

					_textElement.Style = s[XCommonStyles.ConfigText];
					Button.Style = s[XElementStyles.ConfigToolBarButton];
				}
				else
				{
					UpdateImages(rs, StyleImagePalette.RibbonItem);

					_textElement.Style = s[XCommonStyles.NormalText];
					Button.Style = s[XElementStyles.SmallButton];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = true });

				Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.SmallItemHeight]);

				_iconElement.Style = s[FlipImageSetting ? XCommonStyles.LargeIcon : XCommonStyles.NormalIcon];
				_textElement.Height = _textElement.Style.InflateHeight(s.TextRowHeight);

				ApplySmallIconSize();
			}
			else if (this.IsInAppMenu)
			{
				// Application-menu items use a 32-unit square for both the image cell and the
				// icon, and set the icon's horizontal and vertical flags.
				if (!IsAppMenuItemLayout)
				{
					base.SetupAppMenuItemMode();
				}

				UpdateImages(rs, StyleImagePalette.DropDown);
				_iconElement.SetFlags(ElementFlags.Horizontal, true);
				_iconElement.SetFlags(ElementFlags.Vertical, true);

				Button.Style = s[XMenuStyles.MenuItem];// layout mode(left)

				_dockPanel.Style = s[XCommonStyles.SpreadContents];// style for layout mode
				_imageCell.Style = s[XMenuStyles.MenuToggleImageCell];// style for layout mode(center) of image
				var size = RibbonItem.LogicalToDeviceUnits(32);
				_imageCell.Size = _imageCell.Style.Inflate(size, size);

				_iconElement.Style = s[FlipImageSetting ? XMenuStyles.LargeMenuImage : XMenuStyles.MenuImage];
				_iconElement.Size = _iconElement.Style.Inflate(size, size);

				_textCell.Style = s[XMenuStyles.MenuLabelCell];// style for layout mode of TEXT
				_textElement.Style = s[XMenuStyles.LabelText];// style for TEXT
				_textElement.Height = _textElement.Style.InflateHeight(s.TextRowHeight);

				_arrowCell.Style = s[XMenuStyles.SubmenuArrowCell];// style for layout mode of Arrow
				_arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
			}
			else if (this.InApplicationMenuMoreSubItems)
			{
				// The application-menu sub-item layout adds a bold title and a description under
				// it.
				if (!IsAppSubMenuItemLayout)
				{
					base.SetupAppSubMenuItemMode();
				}

				UpdateImages(rs, StyleImagePalette.DropDown);
				_iconElement.SetFlags(ElementFlags.Horizontal, true);
				_iconElement.SetFlags(ElementFlags.Vertical, true);

				// The description text elements are rebuilt only when DescriptionText differs from
				// the cached value, so unchanged text is not cleared and re-added on every
				// restyle.
				if (DescriptionText != _lastDescription)
				{
					_descriptionElement.Children.Clear();
					_descriptionElement.AddText(this.DescriptionText);
					_lastDescription = DescriptionText;
				}
				// With no description the title fills the dock panel; with one it docks to the
				// top, which leaves room for the description below.
				_dockPanel.SetDock(_textCell, string.IsNullOrEmpty(this.DescriptionText) ? DockStyle.Fill : DockStyle.Top);

				Button.Style = s[XMenuStyles.MenuItem];// layout mode(left)

				var group = RibbonItem.Owner as DropDownHostItem;
				// An item counts as small only when its owner is a DropDownHostItem narrower than
				// 100 logical units. With any other owner, small is false, so the button stretches
				// whenever its parent is a ColumnPanel.
				var small = group != null && group.LargeItemDropDownWidth < RibbonItem.LogicalToDeviceUnits(100);
				if (Parent is ColumnPanel && !small)
				{
					Button.Width = Parent.Width;
				}

				_dockPanel.Style = s[XCommonStyles.SpreadContents];// style for layout mode
				_imagePanel.Style = s[XMenuStyles.LargeImagePanel];
				_imageCell.Style = s[XMenuStyles.MenuToggleImageCell];// style for layout mode(center) of image
				var size = RibbonItem.LogicalToDeviceUnits(32);
				_imageCell.Size = _imageCell.Style.Inflate(size, size);

				_iconElement.Style = s[FlipImageSetting ? XMenuStyles.LargeMenuImage : XMenuStyles.MenuImage];
				_iconElement.Size = _iconElement.Style.Inflate(size, size);

				_textCell.Style = s[XMenuStyles.LargeLabelCell];// style for layout mode of TEXT
				_textElement.Style = s[XMenuStyles.BoldText];// style for TEXT
				// The title height uses MenuBoldRowHeight instead of TextRowHeight, to match the
				// bold title style.
				_textElement.Height = _textElement.Style.InflateHeight(s.MenuBoldRowHeight);

				_descriptionCell.Style = s[XMenuStyles.DescriptionCell];// style for layout mode of TEXT
				_descriptionElement.Style = s[XMenuStyles.DescriptionElement];// style for TEXT

				_arrowCell.Style = s[XMenuStyles.SubmenuArrowCell];// style for layout mode of Arrow
				_arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));

				ApplyLargeIconSize();
			}
			else if (this.@as)
			{
				// This branch matches the More-menu layout, except that it sets no explicit height
				// and raises the font event with IsHostedInMenu.
				if (!IsMenuItemLayout)
				{
					base.SetupMenuItemMode();
				}

				UpdateImages(rs, StyleImagePalette.DropDown);

				Button.Style = s[XMenuStyles.MenuItem];// layout mode(left) for image and label and shortcut
				_dockPanel.Style = s[XCommonStyles.SpreadContents];// layout mode(left) for image and label and shortcut
				_rightPanel.Style = s[XCommonStyles.SpreadContents];// layout mode(left) for image and label and shortcut

				_imageCell.Style = s[XMenuStyles.MenuToggleImageCell];// style for layout mode(center) of image
				var size = RibbonItem.LogicalToDeviceUnits(16);
				_imageCell.Size = _imageCell.Style.Inflate(size, size);

				_iconElement.Style = s[FlipImageSetting ? XMenuStyles.LargeMenuImage : XMenuStyles.MenuImage];

				ApplySmallIconSize();

				_textCell.Style = s[XMenuStyles.MenuLabelCell];// layout mode(left) for text
				_textElement.Style = s[XMenuStyles.LabelText];// style for text
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInMenu = true });
				_textElement.Height = _textElement.Style.InflateHeight(s.TextRowHeight);

				_shortcutCell.Style = s[XMenuStyles.MenuShortcutCell];// layout mode(left) for text
				_shortcutElement.Style = s[XMenuStyles.MenuText];// style for text
				_shortcutElement.Height = _shortcutElement.Style.InflateHeight(s.TextRowHeight);

				_arrowCell.Style = s[XMenuStyles.SubmenuArrowCell];// layout mode(left) for image

				_arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));

			}
			else if (IsHostedInQAT)// QAT
			{
				// For an item hosted in the QAT, a custom icon hides the label, and without one
				// the label is shown in QAT text style.
				if (IsMenuItemLayout)
				{
					base.SetupDefaultMode();
				}
				UpdateImages(rs, StyleImagePalette.FormItem);

				Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);
				Button.Style = s[XElementStyles.SmallButton];
				ApplySmallIconSize();

				if (HasCustomIcon)
				{
					_iconElement.Style = s[FlipImageSetting ? XQatStyles.LargeIcon : XQatStyles.NormalIcon];
					_textElement.Visible = false;
				}
				else
				{
					_textElement.Style = s[XQatStyles.QatText];
					_textElement.Height = _textElement.Style.InflateHeight(s.TextRowHeight);
					_textElement.Visible = true;
				}

				// The tooltip is filled from the text, with mnemonics removed, when it is empty or
				// was filled this way before. Such a tooltip follows later text changes, while a
				// non-empty tooltip without the flag is left alone.
				if (IsTooltipByGroupSizing || ToolTip.Length == 0)
				{
					ToolTip = UiHelper.RemoveMnemonics(this.Text);
					IsTooltipByGroupSizing = true;
				}

			}
			else if (this.IsStatusBarItem)
			{
				// Status-bar items take the status-bar height and palette. When the owning
				// C1StatusBar is in mnemonic mode, the text uses the hot-key variant.
				if (!IsStatusBarItemLayout)
				{
					base.SetupStatusBarItemMode();
				}

				UpdateImages(rs, StyleImagePalette.StatusBar);

				Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.StatusBarHeight]);
				Button.Style = s[XStatusBarStyles.StatusButton];

				_iconElement.Style = s[FlipImageSetting ? XCommonStyles.LargeIcon : XCommonStyles.NormalIcon];

				_textCell.Style = s[XCommonStyles.SpreadContents];
				var statusBar = RibbonItem.RibbonControl as C1StatusBar;
				if (statusBar != null && statusBar.MnemonicMode)
				{
					_textElement.Style = s[XCommonStyles.OuterTextWithHotKey];
				}
				else
				{
					_textElement.Style = s[XCommonStyles.OuterText];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement));
				_textElement.Height = _textElement.Style.InflateHeight(s.TextRowHeight);

				ApplySmallIconSize();
			}
			else if (IsInRibbonMenu)
			{
				// Ribbon-menu items go back to the default layout and use the list-item button
				// style with menu label text.
				if (IsMenuItemLayout)
				{
					base.SetupDefaultMode();
				}

				UpdateImages(rs, StyleImagePalette.DropDown);

				Button.Style = s[XAppMenuStyles.ListItemButton];
				_iconElement.Style = s[FlipImageSetting ? XMenuStyles.LargeMenuImage : XMenuStyles.MenuImage];

				_textElement.Style = s[XMenuStyles.LabelText];
				_textElement.Height = _textElement.Style.InflateHeight(s.TextRowHeight);

				ApplySmallIconSize();
			}
		}

		internal override void ExecuteDefaultAction()
		{
			PrepareAction();
			// For a RibbonToggleButton, Pressed is flipped unless it is already pressed and
			// CanDepress is false, in which case it stays pressed. Any other item flips the local
			// check directly. ClickItem runs in every case.
			var item = RibbonItem as RibbonToggleButton;
			if (item == null)
			{
				IsToggleChecked = !IsToggleChecked;
			}
			else if (!item.Pressed || item.CanDepress)
			{
				item.Pressed = !item.Pressed;
			}
			ClickItem();
		}

		internal virtual void OnCheckedChanged()
		{
			// Only repaints; the styles read IsToggleChecked when they are next updated.
			Invalidate();
		}

		internal override void UpdateImages(RibbonStyle rs, StyleImagePalette palette = StyleImagePalette.RibbonItem)
		{
			RibbonRadioButtonItem thisItem = null;

			// check the shared properties
			if (RibbonItem is RibbonItem catchItem)
			{
				// Pressed icons come from the shared item, and only when it is a
				// RibbonRadioButtonItem with a non-empty PressedIconSet. They are set before the
				// base refreshes the other images.
				thisItem = catchItem.SharedItem as RibbonRadioButtonItem;
			}

			if (thisItem != null && thisItem.PressedIconSet.Count > 0)
			{
				_iconElement.SetIconSet(IconVisualState.Pressed, thisItem.PressedIconSet);
			}

			base.UpdateImages(rs, palette);
		}

		internal override void ApplySmallIconSize()
		{
			// Sets the icon state from the check before the base sizing call, so a checked item is
			// sized and drawn with its Pressed icon state.
			_iconElement.State = IsToggleChecked ? IconVisualState.Pressed : IconVisualState.Normal;
			base.ApplySmallIconSize();
		}

		internal override void ApplyMediumIconSize()
		{
			_iconElement.State = IsToggleChecked ? IconVisualState.Pressed : IconVisualState.Normal;
			base.ApplyMediumIconSize();
		}

		internal override void ApplyLargeIconSize()
		{
			_iconElement.State = IsToggleChecked ? IconVisualState.Pressed : IconVisualState.Normal;
			base.ApplyLargeIconSize();
		}
	}

}
