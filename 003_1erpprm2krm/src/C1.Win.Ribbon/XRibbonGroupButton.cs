/*
 * Ribbon button that stands for a group. It shows the group's icon in a box, the group text split
 * over two lines and a drop-down arrow, and its drop-down hosts the XRibbonGroup itself.
 * Initialize builds the element tree. SetGroup attaches the group and must come before layout,
 * styling or key queries, because they all read _group. ApplyStyle sizes the button from style
 * constants, passes the group's icon set to the IconElementWithStates and picks a 16 or 32
 * logical-unit image depending on whether a large image exists.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;


namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a group button control that appears in the Group of the <see cref="C1Ribbon"/> control. 
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XRibbonGroupButton : XRibbonDropDownBase
	{
		#region fields
		/// <summary>
		/// Box around the image. It keeps a fixed size and its own style only while there is no
		/// large image.
		/// </summary>
		private ColumnPanel _groupImageBox;
		private IconElementWithStates _imageElement;
		/// <summary>
		/// First line of the split group text.
		/// </summary>
		private TextElement _textRightPart;
		/// <summary>
		/// Second line of the text, sharing the bottom row with the arrow.
		/// </summary>
		private protected TextElement _text2Element;
		private ImageElement _dropDownArrow;
		private protected RowPanel _bottomCell;

		private XRibbonGroup _group;
		#endregion

		#region creation
		internal XRibbonGroupButton(IRibbonItem item) : base(item) { }

		/// <summary>
		/// Initializes this UI element.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			_imageElement = new IconElementWithStates(RibbonItem);
			_textRightPart = new TextElement();
			_dropDownArrow = new ImageElement();
			
			_text2Element = new TextElement();
			_bottomCell = new RowPanel();

			_groupImageBox = new ColumnPanel();

			_groupImageBox.Children.Add(_imageElement);

			// Vertical stack order: image box, first text line, then the row holding the second
			// text line and the arrow.
			_masterStack.Orientation = Orientation.Vertical;
			_masterStack.Children.Add(_groupImageBox);
			_masterStack.Children.Add(_textRightPart);
			_masterStack.Children.Add(_bottomCell);

			Children.Add(_masterStack);

			_bottomCell.Children.Add(_text2Element);
			_bottomCell.Children.Add(_dropDownArrow);
		}

		internal void SetGroup(XRibbonGroup group)
		{
			_group = group;
			// The group becomes the content of the drop-down.
			_dropDownPlace.Children.Add(group);

			// copy necessary values from the group right away
			_textRightPart.Text = group.Text;
			// The second line is filled in later, when Layout or Render splits the text.
			_text2Element.Text = string.Empty;
			_shouldMeasureText = true;

			UpdateToolTip();

			// correctly handle visibility
			Visible = group.Visible;
		}
		#endregion

		#region overrides
		/// <summary>
		/// Gets a value that determines if the item can be dragged.
		/// </summary>
		public override bool IsDraggable
		{
			get { return false; }
		}

		internal override string GetCommandKey()
		{
			string str = string.Empty;
			// A hidden button has no key. A visible one uses ButtonHint, or the mnemonic from the
			// group text when the hint is empty.
			if (IsVisible)
			{
				str = _group.ButtonHint;
				if (str.Length == 0)
				{
                    str = RibbonUtil.ExtractMnemonics(_group.Text);
                }
			}
			return str;
		}
	
		internal override Point GetArrowPosition(Size imageSize, Rectangle usedBounds)
		{
			// Centres the arrow horizontally and places it one third of its height above the
			// bottom, less one pixel. For example, bounds with X=10, width 40 and bottom 60 and a
			// 9x6 image give (25, 57).
			int x = (usedBounds.Width - imageSize.Width) / 2 + usedBounds.X;
			int y = usedBounds.Bottom - imageSize.Height / 3 - 1;
			return new Point(x, y);
		}

		internal override string GetKey()
		{
			return _group.ButtonHint;
		}

		internal override string GetText()
		{
			return _group.Text;
		}

		internal override void CollectItems(List<IPopupLocator> listToFill)
		{
			_group.CollectElements(listToFill);
		}
		
		/// <summary>
		/// Gets the group that belongs to this button.
		/// </summary>
		public XRibbonGroup Group
		{
			get { return _group; }
		}

		internal void UpdateToolTip()
		{
			var text = _group.Description;
			// Falls back to the group text with mnemonic markers removed when the group has no
			// description.
			if (text.Length == 0)
				text = UiHelper.RemoveMnemonics(_group.Text);

			ToolTip = text;
		}

		internal override XRibbonDropDownPane CreateDropDownPane()
		{
			return new GroupPopupPane(this);
		}

		internal override DropDownForm CreateDropDownContent()
		{
			return new GroupPopup(this);
		}
		#endregion

		#region behavior

		#region mouse handling
		/// <summary>
		/// Gets the element used to display the dropdown arrow.
		/// </summary>
		/// <remarks>
		/// This method is used internally and is not intended to be used directly from your code.
		/// </remarks>
		public override Element GetDropDownSpot()
		{
			return _dropDownArrow;
		}

		internal override void ClearHotState()
		{
			base.ClearHotState();

			// The group's hot flag is cleared together with the button's.
			_group.IsHot = false;
		}
		#endregion

		#region layout & rendering
		internal override bool AllowsDropDown()
		{
			return true;
		}

		/// <summary>
		/// Sizes and positions child UI elements.
		/// </summary>
		/// <param name="g">Current target display graphics.</param>
		public override void Layout(Graphics g)
		{
			// The flag set by SetGroup makes the text split happen once, in whichever of Layout or
			// Render first runs with a Graphics.
			if (_shouldMeasureText)
			{
				_shouldMeasureText = false;
				UiHelper.SplitTextIntoElements(g, _group.Text, _textRightPart, _text2Element);
			}

			base.Layout(g);
		}

		/// <summary>
		/// Renders contents of this element.
		/// </summary>
		/// <param name="g">Graphics paint device.</param>
		/// <param name="r">Rectangle bounds for this element.</param>
		public override void Render(Graphics g, Rectangle r)
		{
			if (_shouldMeasureText)
			{
				_shouldMeasureText = false;
				UiHelper.SplitTextIntoElements(g, _group.Text, _textRightPart, _text2Element);
			}

			base.Render(g, r);
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			var ribbonStyle = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
			var colors = ribbonStyle.ColorSet;
			// Returns true for each style name handled here and false for any other name.
			switch (ds.Name)
			{
				case "GroupButtonInner":
					// Sets a one-unit border on a single side, converted to device units. The
					// background brush is chosen as pressed over hot over normal.
					ds.Border = RibbonItem.LogicalToDeviceUnits(0, 0, 1, 0);
					ds.BorderBrush = colors.GetBrush(StyleColor.GroupSeparator);
					if (IsEnabled)
					{
						if (IsDroppedDown)
						{
							ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.GroupButtonPressed);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.GroupButtonHot);
						}
						else
						{
							ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.GroupButton);
						}
						return true;
					}
					// A disabled button keeps the border but gets no background brush here, and
					// the method still returns true below.
					break;
				case "GroupButtonText":
				case "CenteredText":
					if (IsEnabled)
					{
						if (IsDroppedDown)
						{
							ds.ForeColor = colors[StyleColor.PressedText];
						}
						else if (IsHot)
						{
							ds.ForeColor = colors[StyleColor.HotText];
						}
						else
						{
							ds.ForeColor = colors[StyleColor.Text];
						}
					}
					else
					{
						ds.ForeColor = colors[StyleColor.DisabledText];
					}
					return true;
				case "DropDownArrow":
					// Arrow colour priority: pressed while dropped down, otherwise hot or text
					// when enabled, otherwise disabled.
					ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, IsDroppedDown ? colors[StyleColor.Pressed] : IsEnabled ? IsHot ? colors[StyleColor.Hot] : colors[StyleColor.Text] : colors[StyleColor.Disabled], false);
					return true;
				default:
					return false;
			}
			return true;
		}
		#endregion
		#endregion

		#region style
		protected bool HasImage
		{
			// True only when the group's Normal icon set has icons.
			get { return !_imageElement.IsDefaultImage; }
		}
        
		internal override void ApplyStyle(XStyleSet ss)
		{
			RibbonStyle rs = ss.CurrentRibbonStyle;

			// Counting actual size of this item
			int itemHeigth = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.ContentAreaHeight]);
            itemHeigth -= ss[XRibbonStyles.TabContentArea].Padding.Height; // deleting border and padding
			itemHeigth -= ss[XRibbonStyles.TabPagesArea].Padding.Height;

			// Setting the group item height
			Height = itemHeigth;

			Style = ss[XGroupStyles.GroupButtonOuter];

			_masterStack.Height = -1;
			_masterStack.Style = ss[XGroupStyles.GroupButtonInner];
			// Non-empty corners mark the button for rounded drawing.
			if (!_masterStack.Style.Corners.IsEmpty)
				_roundedStyle = true;

			int size = RibbonItem.LogicalToDeviceUnits(16);

			_groupImageBox.Width = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.GroupButtonBoxSize]);
			_groupImageBox.Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.GroupButtonBoxSize]);
			_groupImageBox.Style = ss[XGroupStyles.GroupImageBox];

			// Checks the icon set registered by an earlier ApplyStyle call, because this call
			// registers it further down. A large image switches to a 32-unit image and removes the
			// box's fixed size and style.
			if (_imageElement.HasLargeImage(IconVisualState.Normal))
			{
				size = RibbonItem.LogicalToDeviceUnits(32);
				_groupImageBox.Width = -1;
				_groupImageBox.Height = -1;
				_groupImageBox.Style = null;
			}

			_imageElement.Style = ss[XGroupStyles.GroupImage];

			// Hosted in the QAT, the image is always monochrome. Elsewhere it is monochrome only
			// under the Partial rule, tinted with the palette colour.
			if (IsHostedInQAT) 
			{
				_imageElement.ShowAsMonochrome = ShowAsMonochrome.True;
            }
            else
			{
				var schemeColor = Color.Transparent;
				_imageElement.Style.ForeColor = schemeColor;
				if (rs != null)
				{
					schemeColor = rs.GetImageColor(StyleImagePalette.DropDown);
				}
				// An alpha of 0 means no palette colour, so the transparent fore colour set above
				// stays.
				if (schemeColor.A != 0)
				{
					_imageElement.Style.ForeColor = schemeColor;
				}
				_imageElement.ShowAsMonochrome = ShowAsMonochrome.Partial;
			}
			
			var iconSet = _group.GroupIconSet;
			if (iconSet != null)
			{
				_imageElement.SetIconSet(IconVisualState.Normal, iconSet);
				// Visibility follows HasImage only when the group supplies a set; otherwise the
				// earlier Visible value stays.
				_imageElement.Visible = HasImage;
			}

			_imageElement.AllowImageScaling = _allowImageScaling;
			// Requests a square image; UpdateSize picks the closest available icon for it.
			_imageElement.UpdateSize(new Size(size, size));

			_textRightPart.Style = ss[XGroupStyles.GroupButtonText];
			_textRightPart.Height = _textRightPart.Style.InflateHeight(ss.TextRowHeight);

			_text2Element.Style = ss[XCommonStyles.CenteredText];
			_text2Element.Height = _text2Element.Style.InflateHeight(ss.TextRowHeight);

            _dropDownArrow.Image = null;
			_dropDownArrow.Style = ss[XCommonStyles.DropDownArrow];
			// The arrow is as wide as the glyph plus the style's horizontal inflation, and one
			// text row high.
			_dropDownArrow.Width = _dropDownArrow.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
			_dropDownArrow.Height = ss.TextRowHeight;

			_bottomCell.Style = ss[XElementStyles.Text2ArrowCell];
		}
		#endregion
	}
}
