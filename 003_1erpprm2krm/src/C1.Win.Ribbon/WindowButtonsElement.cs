/*
 * Draws the minimize, restore and close caption buttons of a form hosted in the ribbon.
 * ShowButtonsFor rebuilds the child list from the form's ControlBox, MinimizeBox and MaximizeBox
 * settings. ApplyStyle sizes the buttons and clears cached images. UpdateStyle then picks each
 * button's glyph, color and background by state. When the glyph set has no ready image for a
 * glyph, the button renders one itself. Each click handler works through the ribbon's active form
 * and does nothing when there is none.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	internal class WindowButtonsElement : XRibbonElement
	{
		private ButtonElement minimizeButton;
		private ButtonElement restoreButton;
		private ButtonElement closeButton;
		
		internal WindowButtonsElement(IRibbonItem item) : 
			base(item)
		{
			this.minimizeButton = new FormButtonElement(FormButtonStyle.Minimize);
			this.minimizeButton.Click += new EventHandler(this.OnMinimizeClick);
			this.minimizeButton.ToolTipText = Strings.WindowButtons.MinimizeWindow;
			this.restoreButton = new FormButtonElement(FormButtonStyle.Maximize);
			this.restoreButton.Click += new EventHandler(this.OnRestoreClick);
			this.restoreButton.ToolTipText = Strings.WindowButtons.RestoreWindow;
			this.closeButton = new FormButtonElement(FormButtonStyle.Close);
			this.closeButton.Click += new EventHandler(this.OnCloseClick);
			this.closeButton.ToolTipText = Strings.WindowButtons.Close;
		}
		
		/// <summary>
		/// Cached images are dropped before base disposal, so the button elements stop referring to
		/// them.
		/// </summary>
		internal override void Dispose()
		{
			this.ClearImages();
			base.Dispose();
		}
		
		public override bool IsDraggable
		{
			get { return false; }
		}
		
		internal void ShowButtonsFor(Form form)
		{
			// The list is always cleared first, so repeated calls never add a button twice. A form
			// without a control box shows no buttons.
			this.Children.Clear();
			if (form.ControlBox)
			{
				if (form.MinimizeBox)
				{
					this.Children.Add(this.minimizeButton);
				}
				if (form.MaximizeBox)
				{
					this.Children.Add(this.restoreButton);
				}
				// Close is added whenever the control box is on, and always last, so the order is
				// minimize, restore, close.
				this.Children.Add(this.closeButton);
			}
		}
		
		internal void ClearChildren()
		{
			this.Children.Clear();
		}
		
		/// <summary>
		/// The glyph is chosen by which button the element is, and the color and brush by its state
		/// in the order pressed, hot, then normal. Always returns true.
		/// </summary>
		protected override bool UpdateStyle(C1.Framework.DynamicStyle style, C1.Framework.Element element)
		{
			StyleGlyph glyph = StyleGlyph.None;
			if (element == this.closeButton)
			{
				glyph = StyleGlyph.CloseButton;
			}
			else if (element == this.minimizeButton)
			{
				glyph = StyleGlyph.MinimizeButton;
			}
			else if (element == this.restoreButton)
			{
				glyph = StyleGlyph.RestoreButton;
			}
			RibbonStyle ribbonStyle = ((XStyleSet)style.Owner).CurrentRibbonStyle;
			StyleColorSet colorSet = ribbonStyle.ColorSet;
			Color color;
			if (element.IsPressed)
			{
				if (element == this.closeButton)
				{
					color = colorSet[StyleColor.FormPressedCloseButton];
					style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.FormPressedCloseButton);
				}
				else
				{
					color = colorSet[StyleColor.FormPressedGlyph];
					style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
				}
			}
			else if (element.IsHot)
			{
				if (element == this.closeButton)
				{
					// Within an MDI child form the close button uses its own hot color and brush
					// set.
					color = colorSet[IsInMdiChildForm ? StyleColor.FormTrueHotCloseButton : StyleColor.FormHotCloseButton];
					style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(IsInMdiChildForm ? StyleBrush.FormTrueHotCloseButton : StyleBrush.FormHotCloseButton);
				}
				else
				{
					color = colorSet[IsInMdiChildForm ? StyleColor.FormHotChildGlyph : StyleColor.FormHotGlyph];
					style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(IsInMdiChildForm ? StyleBrush.FormHotChildButton : StyleBrush.FormHotButton);
				}
			}
			else
			{
				// In the normal state no background brush is set. The glyph uses the inactive
				// color when the root layout panel has layout enabled, and the active color
				// otherwise.
				RibbonLayoutPanel root = ((C1Ribbon)RibbonItem).Root;
				color = colorSet[root.IsLayoutEnabled ? StyleColor.FormInactiveGlyph : StyleColor.FormActiveGlyph];
			}
			style.BackImage = ribbonStyle.GlyphSet.GetColored(glyph, color, style.RightToLeft);
			// Fallback when the glyph set returns no image: the button builds a path icon for the
			// glyph and uses the rendered image if there is one.
			if (style.BackImage == null)
			{
				FormButtonElement button = element as FormButtonElement;
				if (button != null)
				{
					button.PrepareGlyph(glyph, ribbonStyle, color);
					Image image = button.GetImage();
					if (image != null)
					{
						style.BackImage = image;
					}
				}
			}
			return true;
		}
		
		private void ClearImages()
		{
			this.minimizeButton.Image = null;
			this.restoreButton.Image = null;
			this.closeButton.Image = null;
		}
		
		internal override void ApplyStyle(XStyleSet styleSet)
		{
			this.ClearImages();
			RibbonStyle ribbonStyle = styleSet.CurrentRibbonStyle;
			// Height follows the style's tab-area height. Each button is sized from the MDI child
			// button width and the small item height, both scaled to device units.
			this.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.TabAreaHeight]);
			base.Style = styleSet[
				XRibbonStyles.ChildButtonArea];
			Size size = RibbonItem.LogicalToDeviceUnits(new Size(
				ribbonStyle.ConstSet[StyleConst.MdiChildButtonWidth],
				ribbonStyle.ConstSet[StyleConst.SmallItemHeight]));
			this.minimizeButton.Size = size;
			this.minimizeButton.Style = styleSet[XFormAreaStyles.WindowButton];
			this.restoreButton.Size = size;
			this.restoreButton.Style = styleSet[XFormAreaStyles.WindowButton];
			this.closeButton.Size = size;
			this.closeButton.Style = styleSet[XFormAreaStyles.WindowButton];
		}
		
		private void OnMinimizeClick(object sender, EventArgs e)
		{
			IRibbonPainter painter = ((C1Ribbon)RibbonItem.RibbonControl).ActiveForm;
			if (painter != null)
			{
				painter.DrawArrow();
			}
		}
		
		private void OnRestoreClick(object sender, EventArgs e)
		{
			IRibbonPainter painter = ((C1Ribbon)RibbonItem.RibbonControl).ActiveForm;
			if (painter != null)
			{
				painter.DrawCheckMark();
			}
		}
		
		private void OnCloseClick(object sender, EventArgs e)
		{
			IRibbonPainter painter = ((C1Ribbon)RibbonItem.RibbonControl).ActiveForm;
			if (painter != null)
			{
				painter.DrawHighlight();
			}
		}
		
		/// <summary>
		/// A caption button that is clicked only by a left press and release that start and end
		/// over it. It also renders its own glyph image when asked.
		/// </summary>
		private class FormButtonElement : ButtonElement, IAccessibleElement
		{
			private FormButtonStyle buttonStyle;
			private ButtonAccessibleObject accessibleObject;
			private bool leftButtonDown;
			private C1.Framework.C1PathIcon icon;
			private C1.Framework.PathIconRenderer iconRenderer;
			private StyleGlyph currentGlyph;
			
			internal FormButtonElement(FormButtonStyle style) : 
				base(null, null)
			{
				buttonStyle = style;
			}
			
			C1.Framework.Element IAccessibleElement.Element
			{
				get { return this; }
			}
			
			AccessibleObject IAccessibleElement.AccessibilityObject
			{
				get
				{
					if (accessibleObject == null)
					{
						accessibleObject = new ButtonAccessibleObject(this);
					}
					return accessibleObject;
				}
			}
			
			AccessibleRole IAccessibleElement.AccessibleRole
			{
				get { return AccessibleRole.PushButton; }
			}
			
			string IAccessibleElement.Name
			{
				get
				{
					// A Maximize-style button acts as restore, so its accessible name says
					// Restore. Other styles use the enum name.
					if (buttonStyle == FormButtonStyle.Maximize)
					{
						return "Restore";
					}
					return buttonStyle.ToString();
				}
			}
			
			string IAccessibleElement.Value
			{
				get { return string.Empty; }
				set {}
			}
			
			AccessibleStates IAccessibleElement.AccessibleStates
			{
				get
				{
					AccessibleStates states = AccessibleStates.None;
					if (!base.IsEnabled)
					{
						states |= AccessibleStates.Unavailable;
					}
					return states;
				}
			}
			
			ArrayList IAccessibleElement.ChildItems
			{
				get { return null; }
			}
			
			String IAccessibleElement.Description
			{
				get { return "Click"; }
			}
			
			void IAccessibleElement.PerformDefaultAction()
			{
				this.OnClick();
			}
			
			void IAccessibleElement.Select() {}
			
			public override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				if (this.leftButtonDown)
				{
					base.IsHot = base.IsPressed = RibbonUtil.IsUnderCursor(this);
				}
			}
			
			public override void OnMouseDown(MouseEventArgs e)
			{
				// Presses are ignored unless the button is enabled and already hot. Only a left
				// press arms the click.
				if (this.IsEnabled && base.IsHot)
				{
					if (e.Button == MouseButtons.Left)
					{
						this.leftButtonDown = true;
					}
					base.OnMouseDown(e);
				}
			}
			
			public override void OnMouseUp(MouseEventArgs e)
			{
				// The click needs the button enabled and pressed, a left release after an armed
				// left press, and the pointer still over the button. The armed flag is cleared on
				// every left release.
				if (this.IsEnabled && base.IsPressed && e.Button == MouseButtons.Left && this.leftButtonDown && RibbonUtil.IsUnderCursor(this))
				{
					this.OnClick();
				}
				if (e.Button == MouseButtons.Left)
				{
					this.leftButtonDown = false;
				}
			}
			
			public override void OnMouseLostCapture(MouseEventArgs e)
			{
				// Losing mouse capture cancels an armed click, so a later release cannot fire it.
				this.leftButtonDown = false;
			}
			
			public void PrepareGlyph(StyleGlyph glyph, RibbonStyle ribbonStyle, Color color)
			{
				// The icon is rebuilt, and the old renderer disposed, only when the glyph changes.
				// Color, DPI and right-to-left are updated on every call, so a state change only
				// repaints.
				if (this.currentGlyph != glyph)
				{
					this.currentGlyph = glyph;
					this.icon = ribbonStyle.GlyphSet.CreateIcon(glyph);
					this.iconRenderer?.Dispose();
					this.iconRenderer = new C1.Framework.PathIconRenderer(this.icon, 96);
				}
				this.iconRenderer.Color = color;
				this.iconRenderer.DeviceDpi = this.HostView.DeviceDpi;
				this.iconRenderer.RightToLeft = this.RightToLeft;
			}
			
			public Image GetImage()
			{
				// Returns null when no renderer has been created yet.
				return this.iconRenderer?.GetImage();
			}
		}
	}
}
