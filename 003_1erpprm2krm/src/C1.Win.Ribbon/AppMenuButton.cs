/*
 * Implements the ribbon's application-menu button as a drop-down element whose outer element holds
 * an icon, a text wrapper and a text boundary image, all hidden at first. ApplyStyleSet sizes the
 * button and assigns child styles, and UpdateStyle picks brushes and colors from the enabled,
 * dropped-down and hot states. CreateDropDownPane builds the AppMenuPane that CurrentPane and
 * CollectItems read. Showing the drop-down also raises the owning application menu's double-click
 * event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using C1.Framework;
namespace C1.Win.Ribbon {
	#region AppMenuButton class
	internal class AppMenuButton : XRibbonDropDownBase {
		#region Fields
		private AppMenuPane menuDropDown;
		private IconElementWithStates imageElement;
		private AccessibleWrapperElement textElement;
		private ImageElement textBoundaryElement;
		private AppMenuAppearance appearance;
		#endregion
		#region Constructor and Initialization
		internal AppMenuButton(IRibbonItem owner) : base(owner) { }
		#region Overrides of C1.Framework.Element
		/// <summary>
		/// The three children start hidden until RefreshContents, the Text setter or
		/// UpdateIconVisibility turn them on; outerElement joins Children only after its own
		/// children are added.
		/// </summary>
		protected override void Initialize() {
			base.Initialize();
			imageElement = new IconElementWithStates(RibbonItem);
			imageElement.Visible = false;
			outerElement.Children.Add(imageElement);
			textElement = new AccessibleWrapperElement(null);
			outerElement.Children.Add(textElement);
			textElement.Visible = false;
			textBoundaryElement = new ImageElement();
			outerElement.Children.Add(textBoundaryElement);
			textBoundaryElement.Visible = false;
			Children.Add(outerElement);
		}
		#endregion
		#endregion
		#region IDisposable
		internal override void Dispose() {
			base.Dispose();
		}
		#endregion
		#region Overrides

		#region Behavior
		public override bool IsDraggable { get { return false; } }
		public override bool SupportsImageProperty() { return true; }
		#endregion

		#region Layout
		internal override bool HasDropDownArrow() { return true; }
		/// <summary>
		/// Centers the popup horizontally and places it three quarters down, or two thirds down
		/// less one scaled pixel when a pane exists in simplified mode. For bounds (10, 0, 60, 40)
		/// and a popup 100 wide, x = (60 - 100) / 2 + 10 = -10 and y = 40 * 3 / 4 + 1 = 31; the
		/// simplified case gives 40 * 2 / 3 = 26 minus that pixel.
		/// </summary>
		internal override Point GetPopupLocation(Size size, Rectangle bounds) {
			int xCenter = (bounds.Width - size.Width) / 2 + bounds.X;
			int yCenter = (pane == null || !IsSimplifiedMode) ?
				(bounds.Height * 3 / 4 + bounds.Y + 1) : (bounds.Height * 2 / 3 + bounds.Y) - RibbonItem.LogicalToDeviceUnits(1);
			return new Point(xCenter, yCenter);
		}
		#endregion

		/// <summary>
		/// Reads menuDropDown directly, so CreateDropDownPane must already have run. Points are
		/// added as left-pane items, then each visible, hit-testable right-pane entry followed by
		/// its child items, then the extra items.
		/// </summary>
		internal override void CollectItems(List<IPopupLocator> points) {
			RibbonUtil.CollectVisibleItems(points, menuDropDown.GetItemList(ItemListType.Items));
			foreach (object item in menuDropDown.GetItemList(ItemListType.RightPaneItems)) {
				RibbonListEntryElement appItem = item as RibbonListEntryElement;
				if (appItem != null && appItem.Visible && appItem.HitTestable) {
					points.Add(appItem);
					appItem.CollectChildItems(points);
				}
			}
			RibbonUtil.CollectVisibleItems(points, this.menuDropDown.GetItemList(ItemListType.ExtraItems));
		}

		#region Accessibility
		protected override System.Windows.Forms.AccessibleRole AccRole { get { return System.Windows.Forms.AccessibleRole.ButtonDropDownGrid; } }
		protected override String AccName {
			// Mnemonic markers are stripped; an empty caption falls back to a fixed name.
			get { return (Text.Length > 0) ? UiHelper.RemoveMnemonics(Text) : "Application Button"; }
		}
		protected override String AccDefaultAction {
			get { return "Press"; }
		}
		#endregion
		#endregion
		#region Public properties
		/// <summary>
		/// Falls back to casting the base DropDownPane when this button has not created its own
		/// pane.
		/// </summary>
		internal AppMenuPane CurrentPane { get { return this.menuDropDown ?? (AppMenuPane)DropDownPane; } }
		#endregion
		#region Public methods
		internal void RefreshContents() {
			textBoundaryElement.Visible = true;
			textElement.Visible = textElement.Text.Length > 0;
			UpdateIconSize();
		}
		#endregion
		#region Item properties
		internal bool HasCustomImage { get { return !imageElement.IsDefaultImage; } }
		protected void UpdateIconVisibility() { imageElement.Visible = HasCustomImage; }
		internal String Text {
			get { return textElement.Text; }
			// Null is stored as empty; an unchanged value does nothing, otherwise visibility
			// follows the new length and the width is re-measured.
			set {
				if (value == null) value = string.Empty;
				if (Text != value) {
					textElement.Text = value;
					textElement.Visible = value.Length > 0;
					ApplyStyleToElement();
				}
			}
		}
		#endregion
		#region Mouse Handlder
		internal void HandleDoubleClick() {
			// DateTime ticks are 100 ns, so 10000 ticks make a millisecond; with a 500 ms
			// double-click time the window is 5,000,000 ticks after DropDownTick.
			if (DateTime.UtcNow.Ticks - DropDownTick < 10000L * SystemInformation.DoubleClickTime) ShowDropDown();
		}
		#endregion
		#region Appearance
		internal AppMenuAppearance Appearance {
			get { return appearance; }
			set {
				if (appearance != value) {
					// Any open drop-down is closed before the new appearance is stored; assigning
					// the same instance does nothing.
					IsDroppedDown = false;
					appearance = value;
				}
			}
		}
		#endregion
		#region Protected or Internal methods for an item class to understand its button
		#region GetIconImage
		internal override Image GetIconImage() {
			return imageElement.RenderToImage();
		}
		#endregion
		#region GetText
		internal override String GetText() {
			return Text;
		}
		#endregion
		#region CreateDropDownPane
		internal override XRibbonDropDownPane CreateDropDownPane() {
			menuDropDown = new AppMenuPane(this);
			return menuDropDown;
		}
		#endregion
		#region CreateContentPanel
		internal override DropDownForm CreateContentPanel() {
			return new RibbonDropDownNavigator(this);
		}
		#endregion
		#region ShowDropDown
		internal override void ShowDropDown() {
			base.ShowDropDown();
			RefreshApplicationMenu();
		}
		#endregion

		internal override void UpdateIconSize() {
			// Small icons are 16 logical units square and large ones 32; both then show the image
			// only when it is not the default.
			int size = RibbonItem.LogicalToDeviceUnits(16);
			imageElement.UpdateSize(new Size(size, size));
			UpdateIconVisibility();
		}
		internal virtual void OnIconReset() { }
		internal virtual void UpdateLargeIconSize() {
			int size = RibbonItem.LogicalToDeviceUnits(32);
			imageElement.UpdateSize(new Size(size, size));
			UpdateIconVisibility();
		}
		#endregion
		#region StyleApplier
		/// <summary>
		/// Background and text color take disabled first, then dropped down, then hot, then normal;
		/// only the hot background adds a bottom border as thick as the tab line. The font follows
		/// hot alone, so a dropped-down hot button gets the hot font. Unknown style names return
		/// false.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle style, Element element) {
			XStyleSet styleSet = (XStyleSet)style.Owner;
			RibbonStyle appearanceStyle = styleSet.CurrentRibbonStyle;
			StyleColorSet colorSet = appearanceStyle.ColorSet;
			switch (style.Name) {
				case "AppButton":
					if (!IsEnabled) {
						style.BackBrushProvider = appearanceStyle.BrushSet.CreateProvider(StyleBrush.AppButtonDisabled);
					} else {
						if (IsDroppedDown) {
							style.BackBrushProvider = appearanceStyle.BrushSet.CreateProvider(StyleBrush.AppButtonPressed);
						} else if (IsHot) {
							style.BackBrushProvider = appearanceStyle.BrushSet.CreateProvider(StyleBrush.AppButtonHot);
							style.Border = RibbonItem.LogicalToDeviceUnits(0, 0, 0, appearanceStyle.ConstSet[StyleConst.TabLineHeight]);
							style.BorderBrush = colorSet.GetBrush(StyleColor.TabCaptionHotBorder);
						} else {
							style.BackBrushProvider = appearanceStyle.BrushSet.CreateProvider(StyleBrush.AppButton);
						}
					}
					return true;
				case "AppButtonText":
					if (!IsEnabled) {
						style.ForeColor = colorSet[StyleColor.AppButtonDisabledText];
					} else if (IsDroppedDown) {
						style.ForeColor = colorSet[StyleColor.AppButtonPressedText];
					} else if (IsHot) {
						style.ForeColor = colorSet[StyleColor.AppButtonHotText];
					} else {
						style.ForeColor = colorSet[StyleColor.AppButtonText];
					}
					element.Style.Font = styleSet[IsHot ? XAppMenuStyles.AppButtonHotText : XAppMenuStyles.AppButtonText].Font;
					return true;
				case "AppButtonImage":
					style.ForeColor = colorSet[StyleColor.AppButtonText];
					return true;
			}
			return false;
		}
		protected void ApplyIconStyle(RibbonStyle appearanceStyle, StyleImagePalette foreBackPalette = StyleImagePalette.RibbonItem) {
			// The fore color stays transparent unless the palette color has a non-zero alpha.
			Color imageBack = Color.Transparent;
			imageElement.Style.ForeColor = imageBack;
			if (appearanceStyle != null) imageBack = appearanceStyle.GetImageColor(foreBackPalette);
			if (imageBack.A != 0) imageElement.Style.ForeColor = imageBack;
			imageElement.ShowAsMonochrome = ShowAsMonochrome.Partial;
			IconSet iconSet = GetIconSet();
			// Without an icon set, the icon and its visibility are left unchanged.
			if (iconSet != null) {
				imageElement.SetIconSet(IconVisualState.Normal, iconSet);
				UpdateIconVisibility();
			}
			imageElement.AllowImageScaling = AllowImageScaling;
		}
		/// <summary>
		/// Measures the caption in both the normal and hot fonts and keeps the wider, so the width
		/// already fits the hot font that UpdateStyle may switch to. Nothing is measured without a
		/// ribbon control.
		/// </summary>
		private void ApplyStyleToElement() {
			C1Ribbon ribbon = (C1Ribbon)RibbonItem.RibbonControl;
			if (ribbon == null) return;
			XStyleSet styleSet = ribbon.Root.RibbonStyleSet;
			Style textStyle = styleSet[XAppMenuStyles.AppButtonText];
			Size size = System.Windows.Forms.TextRenderer.MeasureText(Text, textStyle.Font);
			Style textHotStyle = styleSet[XAppMenuStyles.AppButtonHotText];
			Size sizeHot = System.Windows.Forms.TextRenderer.MeasureText(Text, textHotStyle.Font);
			if (sizeHot.Width > size.Width) {
				textStyle = textHotStyle;
				size = sizeHot;
			}
			size = textStyle.Inflate(size);
			textElement.Width = size.Width;
		}
		internal override void ApplyStyleSet(XStyleSet styleSet) {
			RibbonStyle appearanceStyle = styleSet.CurrentRibbonStyle;
			ApplyIconStyle(appearanceStyle);
			C1Ribbon ribbon = (C1Ribbon)RibbonItem.RibbonControl;
			// Uses the application-menu height when the tab header row is hidden, the tab height
			// otherwise.
			Height = RibbonItem.LogicalToDeviceUnits(appearanceStyle.ConstSet[ribbon.HideTabHeaderRow ? StyleConst.AppMenuHeight : StyleConst.TabHeight]);
			this.Style = styleSet[XCommonStyles.SpreadContents];
			imageElement.Style = styleSet[XAppMenuStyles.AppButtonImage];

			textElement.Height = -1;
			// Cloning gives the text element its own style, so later font assignments to it do not
			// alter the entry held by the style set.
			textElement.Style = styleSet[XAppMenuStyles.AppButtonText].Clone();
			ApplyStyleToElement();
			textBoundaryElement.Visible = false;
			outerElement.Style = styleSet[XAppMenuStyles.AppButton];
			outerElement.Height = -1;
			outerElement.Width = -1;
			if (IsDroppedDown) PopupForm.BackColor = UiHelper.EnsureOpaque(appearanceStyle.ColorSet[StyleColor.DropDownBackground]);
			UpdateIconSize();
		}
		protected override void OnStateChanged(ElementFlags oldStates) {
			base.OnStateChanged(oldStates);
			if (RibbonItem != null) {
				// XOR of current and previous disabled flags is true only when enabling flips, and
				// only then is the whole ribbon control updated.
				if (GetFlags(ElementFlags.Disabled) ^ ((oldStates & ElementFlags.Disabled) == ElementFlags.Disabled)) {
					IRibbonControl ribbonControl = RibbonItem.RibbonControl;
					if (ribbonControl != null) ribbonControl.Update(true, true);
				}
			}
		}
		internal virtual void RefreshApplicationMenu() {
			RibbonApplicationMenu menu = RibbonItem as RibbonApplicationMenu;
			if (menu != null) menu.RaiseDoubleClick();
		}
		#endregion
	}
	#endregion
}
