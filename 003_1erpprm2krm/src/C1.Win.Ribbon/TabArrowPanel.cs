/*
 * Builds the ribbon's view-mode toggle: a panel whose only child is a button that calls
 * ToggleViewMode on the owning layout panel when clicked. Style application flows from the panel
 * into the button and then into its single arrow child. The button's look is worked out per state
 * in UpdateStyle, from its pressed and hot flags and from the layout panel's hidden and
 * simplified-view flags.
 */
using System.Windows.Forms;
using C1.Framework;
using System.Drawing;

namespace C1.Win.Ribbon
{
	internal class TabArrowPanel : ColumnPanel
	{
		TabArrowButton arrowButton;

		public TabArrowPanel(RibbonLayoutPanel layoutPanel)
		{
			this.arrowButton = new TabArrowButton(layoutPanel);
			Children.Add(this.arrowButton);
		}

		internal void ApplyStyle(XStyleSet s)
		{
			Style = s[XRibbonStyles.TabArrowPanel];
			this.arrowButton.ApplyStyle(s);
		}

		internal TabArrowButton ArrowButton
		{
			get
			{
				return arrowButton;
			}
		}

		internal class TabArrowButton : ButtonElement
		{
			RibbonLayoutPanel _owner;
			Element _arrow;

			internal TabArrowButton(RibbonLayoutPanel layoutPanel)
			{
				_owner = layoutPanel;
				_arrow = new Element();
				Children.Add(_arrow);
			}

			protected override void OnClick()
			{
				_owner.ToggleViewMode();
			}

			/// <summary>
			/// Returns true only for the "TabArrowButton" and "TabArrow" style names. A button back
			/// brush is set only while pressed or hot, and pressed takes precedence over hot.
			/// </summary>
			protected override bool UpdateStyle(DynamicStyle style, Element e)
			{
				RibbonStyle rs = (style.Owner as XStyleSet).CurrentRibbonStyle;
				StyleColorSet styleTable = rs.ColorSet;

				switch (style.Name)
				{
					case "TabArrowButton":
						{
							if (IsPressed)
								style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
							else if (IsHot)
								style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
						}
						return true;

					case "TabArrow":
						{
							StyleColor sc = StyleColor.DropDownArrow;
							if (IsPressed)
								sc = StyleColor.DropDownArrowPressed;
							else if (IsHot)
								sc = StyleColor.DropDownArrowHot;
							
							// The pin glyph shows only when the panel is hidden and simplified
							// view is not allowed. Otherwise the down arrow shows in simplified
							// view and the up arrow in every other case.
							if (_owner.IsHidden && !_owner.Ribbon.AllowSimplifiedView)
								style.BackImage = rs.GlyphSet.GetColored(StyleGlyph.TabPin, styleTable[sc], false);
							else if (_owner.IsSimplifiedView)
								style.BackImage = rs.GlyphSet.GetColored(StyleGlyph.TabArrowDown, styleTable[sc], false);
							else
								style.BackImage = rs.GlyphSet.GetColored(StyleGlyph.TabArrowUp, styleTable[sc], false);
						}
						return true;
					default:
						return false;
				}
			}

			internal void ApplyStyle(XStyleSet s)
			{
				RibbonStyle style = s.CurrentRibbonStyle;
				Style = s[XRibbonStyles.TabArrowButton];
				_arrow.Style = s[XRibbonStyles.TabArrow];

				// Uses the same test as UpdateStyle to pick the pin glyph's size. Otherwise the
				// down arrow's size is used, and it also serves when the up arrow is drawn.
				if (_owner.IsHidden && !_owner.Ribbon.AllowSimplifiedView)
					_arrow.Size = _arrow.Style.Inflate(style.GlyphSet.GetSize(StyleGlyph.TabPin));
				else
					_arrow.Size = _arrow.Style.Inflate(style.GlyphSet.GetSize(StyleGlyph.TabArrowDown));
			}
		}
	}
}
