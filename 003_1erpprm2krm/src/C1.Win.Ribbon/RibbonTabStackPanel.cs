/*
 * Hosts a ribbon tab's row panel inside a horizontal scrollable stack with small arrow buttons for
 * scrolling. The constructor creates the content and captures the buttons' image elements, which
 * ApplyStyleSet then styles and sizes. UpdateStyle recolors button borders and arrow glyphs
 * according to hot state, and ShowContent detaches or reattaches the same row panel without
 * recreating it.
 */
namespace C1.Win.Ribbon
{
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using C1.Framework;

	internal class RibbonTabStackPanel : ScrollableStackPanel
	{
		private ImageElement _imgPrev, _imgNext;
		private RowPanel _content;
		private IRibbonItem _ribbon;
		private XRibbonTab _tab;

		internal RibbonTabStackPanel(XRibbonTab tab)
		{
			this.OwnerTab	= tab;
			_ribbon			= tab.RibbonItem;

			this.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.ForceScrollButtons = false;
			_content = new TabRowPanel(tab);
			this.ContentElement = _content;

			// Captions are cleared so the buttons show only the arrow images set up below.
			this.ButtonNext.Text = string.Empty;
			this.ButtonPrevious.Text = string.Empty;

			// Kept in fields so ApplyStyleSet can assign arrow styles and sizes later.
			_imgNext = this.ButtonNext.GetImageElement(true);
			_imgPrev = this.ButtonPrevious.GetImageElement(true);
		}

		public Element ContentPanel
		{
			get { return _content; }
		}

		internal XRibbonTab OwnerTab
		{
			get { return _tab; }
			private set { _tab = value; }
		}

		internal void ApplyStyleSet(XStyleSet styleSet)
		{
			RibbonStyle style = styleSet.CurrentRibbonStyle;

			Style st = styleSet[XMenuStyles.StackScrollButton];
			this.ButtonPrevious.Style = st;
			this.ButtonNext.Style = st;

			// The constant is in logical units and is converted through the ribbon before use.
			this.ButtonSize = _ribbon.LogicalToDeviceUnits(style.ConstSet[StyleConst.StackScrollButtonHeight]);
			// Copies the panel's Height at the moment of the call.
			this.ButtonPrevious.Height = this.ButtonNext.Height = this.Height;

			_imgPrev.Style = styleSet[XMenuStyles.StackScrollArrowHPrev];
			// The arrow's size is the glyph's size passed through the arrow style's Inflate.
			_imgPrev.Size = _imgPrev.Style.Inflate(style.GlyphSet.GetSize(StyleGlyph.SmallArrowLeft));

			_imgNext.Style = styleSet[XMenuStyles.StackScrollArrowHNext];
			_imgNext.Size = _imgNext.Style.Inflate(style.GlyphSet.GetSize(StyleGlyph.SmallArrowRight));
		}

		bool _visible = true;
		public bool ShowContent 
		{
			get { return _visible; }
			set 
			{
				if (_visible != value)
				{
					_visible = value;
					// A null ContentElement removes the panel, and _content keeps it so it can be
					// restored.
					this.ContentElement = value ? _content : null;
				}
			}
		}

		internal void SetVisible(bool visible)
		{
			// Unlike ShowContent, this hides both the stack and its content panel.
			base.Visible = visible;
			this.ContentPanel.Visible = visible;
		}

		protected override bool UpdateStyle(DynamicStyle style, Element element)
		{
			// Assumes every dynamic style reaching here is owned by an XStyleSet.
			var srs = ((XStyleSet)style.Owner).CurrentRibbonStyle;
			var scs = srs.ColorSet;
			switch (style.Name)
			{
				case nameof(XMenuStyles.StackScrollButton):
					style.Border = _ribbon.LogicalToDeviceUnits(1);
					if (element.IsHot)
					{
						style.BorderBrush = scs.GetBrush(StyleColor.ButtonBoxHotBorder);
						style.BackBrushProvider = srs.BrushSet.CreateProvider(StyleBrush.Hot);
					}
					else
					{
						style.BorderBrush = scs.GetBrush(StyleColor.ButtonBoxBorder);
					}
					return true;
				case nameof(XMenuStyles.StackScrollArrowHPrev):
					// The arrow's colour follows its own button's hot state.
					style.BackImage = srs.GlyphSet.GetColored(StyleGlyph.SmallArrowLeft, scs[this.ButtonPrevious.IsHot ? StyleColor.RibbonTabHotText : StyleColor.IconSelectionBorder], false);
					return true;
				case nameof(XMenuStyles.StackScrollArrowHNext):
					style.BackImage = srs.GlyphSet.GetColored(StyleGlyph.SmallArrowRight, scs[this.ButtonNext.IsHot ? StyleColor.RibbonTabHotText : StyleColor.IconSelectionBorder], false);
					return true;
			}
			// Any other style name is reported as not handled.
			return false;
		}

		private class TabRowPanel : RowPanel
		{
			XRibbonTab _tab;

			public TabRowPanel(XRibbonTab tab)
			{
				_tab = tab;
			}
		}
	}
}
