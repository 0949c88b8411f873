/*
 * Arranges one icon and one text element inside a panel according to a WinForms TextImageRelation,
 * with a separate alignment for each. The constructor creates the icon panel and text element as
 * fixed children; the property setters change their content or alignment styles and mark layout
 * dirty. Layout calls LayoutChildren only when dirty. LayoutChildren measures the parts, either
 * growing the panel in auto-size mode or fitting the text into the fixed size, then splits the
 * content area between icon and text and sets both children's bounds. The panel neither takes
 * focus nor answers hit tests.
 */
using System;
using System.Drawing;
using C1.Framework;

/// <summary>
/// Lays out an icon and a text relative to each other.
/// </summary>
internal class ImageTextPanel : BasePanel, IImageTextContent
{
	#region fields

	/// <summary>
	/// Holds at most one IconElement for the current icon.
	/// </summary>
	private readonly StackPanel _iconPanel;
	private readonly TextElement _textElement;
	private System.Windows.Forms.TextImageRelation _imageRelation;
	private C1Icon _icon;
	private ContentAlignment _textAlign;
	private ContentAlignment _imageAlign;
	/// <summary>
	/// When true, MeasureAutoSize may enlarge the panel; when false, content is fitted into the
	/// current size.
	/// </summary>
	private bool _autoSize;

	#endregion

	#region ctor

	public ImageTextPanel()
	{
		_iconPanel = new StackPanel();
		Children.Add(_iconPanel);
		_textElement = new TextElement();
		Children.Add(_textElement);
		// Text starts without word wrap; the WordWrap property can turn it on.
		_textElement.Style = new Style() { WordWrap = false, FontPadding = true };
		_iconPanel.Style = new Style();
		Focusable = false;
		HitTestable = false;
	}

	#endregion

	#region Properties

	public StringTrimming TextTrimming
	{
		get { return _textElement.Style.Trimming; }
		set { _textElement.Style.Trimming = value; }
	}

	public System.Drawing.Text.HotkeyPrefix HotkeyPrefix
	{
		get { return _textElement.Style.HotkeyPrefix; }
		set { _textElement.Style.HotkeyPrefix = value; }
	}

	public string Text
	{
		get { return _textElement.Text; }
		set { _textElement.Text = value; }
	}

	public bool WordWrap
	{
		get { return _textElement.Style.WordWrap; }
		set { _textElement.Style.WordWrap = value; }
	}

	public C1Icon Icon
	{
		get { return _icon; }
		set
		{
			// Assigning the same icon is ignored. A new icon replaces the icon panel's children,
			// and a null icon, or one that yields no element, leaves the panel empty.
			if (_icon != value)
			{
				_icon = value;
				_iconPanel.Children.Clear();
				if (_icon != null)
				{
					IconElement element = IconElement.CreateElement(_icon);
					if (element != null)
						_iconPanel.Children.Add(element);
				}
			}
		}
	}

	public System.Windows.Forms.TextImageRelation ImageRelation
	{
		get { return _imageRelation; }
		set
		{
			if (_imageRelation != value)
			{
				_imageRelation = value;
				SetDirty(true, true);
			}
		}
	}

	public ContentAlignment TextAlign
	{
		get { return _textAlign; }
		set
		{
			if (_textAlign != value)
			{
				_textAlign = value;
				// The alignment is stored on the text element's style, and LayoutChildren reads it
				// back through RenderStyle to choose how to split the space.
				StyleExtensions.SetContentAlignment(_textElement.Style, value);
				SetDirty(true, true);
			}
		}
	}

	public ContentAlignment ImageAlign
	{
		get { return _imageAlign; }
		set
		{
			if (_imageAlign != value)
			{
				_imageAlign = value;
				// The alignment is stored on the icon panel's style, where LayoutChildren reads it
				// back through RenderStyle.
				StyleExtensions.SetContentAlignment(_iconPanel.Style, value);
				SetDirty(true, true);
			}
		}
	}

	#endregion

	#region Layout

	/// <summary>
	/// Sets whether the panel grows to fit its content.
	/// </summary>
	public void SetAutoSize(bool autoSize)
	{
		if (_autoSize != autoSize)
		{
			_autoSize = autoSize;
			SetDirty(true, true);
		}
	}

	public override void Layout(Graphics g)
	{
		if (IsDirty)
		{
			LayoutChildren(g);
			SetDirty(false);
		}
	}

	protected override void LayoutChildren(Graphics g)
	{
		// Spacing of 2 scaled pixels applies only when both text and an icon exist.
		int spacing = ScaleToDeviceDPI(2);
		if (string.IsNullOrEmpty(Text) || Icon == null)
			spacing = 0;

		Rectangle bounds;
		if (_autoSize)
			bounds = MeasureAutoSize(g, spacing);
		else
			bounds = MeasureFixedSize(g, spacing);

		Rectangle iconBounds = bounds;
		Rectangle textBounds = bounds;
		// A part with zero width counts as zero height, so a missing icon or empty text takes no
		// vertical space.
		int iconHeight = _iconPanel.Width == 0 ? 0 : _iconPanel.Height;
		int textHeight = _textElement.Width == 0 ? 0 : _textElement.Height;
		// Leftover space is split evenly. For example, with height 40, icon 16, text 14 and
		// spacing 2, extra is (40-32)/2 = 4, the text part is 18 and the icon part is 40-18-2 =
		// 20. When content overflows, the text keeps its full size and the icon gets whatever is
		// left.
		double extraHeight = (bounds.Height - (iconHeight + textHeight + spacing)) / 2d;
		int textPartHeight = (int)Math.Max(textHeight + extraHeight, textHeight);
		int iconPartHeight = bounds.Height - textPartHeight - spacing;
		// Width example: with width 100, icon 16, text 50 and spacing 2, extra is 16, the text
		// part is 66 and the icon part is 100-66-2 = 32.
		double extraWidth = (bounds.Width - (_iconPanel.Width + _textElement.Width + spacing)) / 2d;
		int textPartWidth = (int)Math.Max(_textElement.Width + extraWidth, _textElement.Width);
		int iconPartWidth = bounds.Width - textPartWidth - spacing;
		Alignment textHorizontal = _textElement.RenderStyle.HorizontalAlignment;
		Alignment iconHorizontal = _iconPanel.RenderStyle.HorizontalAlignment;
		Alignment textVertical = _textElement.RenderStyle.VerticalAlignment;
		Alignment iconVertical = _iconPanel.RenderStyle.VerticalAlignment;

		// When both parts align to the far edge, the part next to that edge keeps its natural size
		// and the other takes the rest. When both align near, the part at the near edge keeps its
		// natural size. Mixed alignments use the even split above. Overlay leaves both parts on
		// the full bounds.
		switch (_imageRelation)
		{
			case System.Windows.Forms.TextImageRelation.ImageAboveText:
				if (textVertical == Alignment.Far && iconVertical == Alignment.Far)
				{
					textBounds.Height = _textElement.Height;
					iconBounds.Height = bounds.Height - textBounds.Height - spacing;
					textBounds.Y = iconBounds.Bottom + spacing;
				}
				else if (textVertical == Alignment.Near && iconVertical == Alignment.Near)
				{
					iconBounds.Height = _iconPanel.Height;
					textBounds.Height = bounds.Height - iconBounds.Height;
					textBounds.Y = iconBounds.Bottom + spacing;
				}
				else
				{
					iconBounds.Height = iconPartHeight;
					textBounds.Height = textPartHeight;
					textBounds.Y = iconBounds.Bottom + spacing;
				}
				break;
			case System.Windows.Forms.TextImageRelation.TextAboveImage:
				if (textVertical == Alignment.Far && iconVertical == Alignment.Far)
				{
					iconBounds.Height = _iconPanel.Height;
					textBounds.Height = bounds.Height - iconBounds.Height - spacing;
					iconBounds.Y = textBounds.Bottom + spacing;
				}
				else if (textVertical == Alignment.Near && iconVertical == Alignment.Near)
				{
					textBounds.Height = _textElement.Height;
					iconBounds.Height = bounds.Height - textBounds.Height;
					iconBounds.Y = textBounds.Bottom + spacing;
				}
				else
				{
					iconBounds.Height = iconPartHeight;
					textBounds.Height = textPartHeight;
					iconBounds.Y = textBounds.Bottom + spacing;
				}
				break;
			case System.Windows.Forms.TextImageRelation.ImageBeforeText:
				if (textHorizontal == Alignment.Far && iconHorizontal == Alignment.Far)
				{
					textBounds.Width = _textElement.Width;
					iconBounds.Width = bounds.Width - textBounds.Width - spacing;
					textBounds.X = iconBounds.Right + spacing;
				}
				else if (textHorizontal == Alignment.Near && iconHorizontal == Alignment.Near)
				{
					iconBounds.Width = _iconPanel.Width;
					textBounds.Width = bounds.Width - iconBounds.Width;
					textBounds.X = iconBounds.Right + spacing;
				}
				else
				{
					iconBounds.Width = iconPartWidth;
					textBounds.Width = textPartWidth;
					textBounds.X = iconBounds.Right + spacing;
				}
				break;
			case System.Windows.Forms.TextImageRelation.TextBeforeImage:
				if (textHorizontal == Alignment.Far && iconHorizontal == Alignment.Far)
				{
					iconBounds.Width = _iconPanel.Width;
					textBounds.Width = bounds.Width - iconBounds.Width - spacing;
					iconBounds.X = textBounds.Right + spacing;
				}
				else if (textHorizontal == Alignment.Near && iconHorizontal == Alignment.Near)
				{
					textBounds.Width = _textElement.Width;
					iconBounds.Width = bounds.Width - textBounds.Width;
					iconBounds.X = textBounds.Right + spacing;
				}
				else
				{
					iconBounds.Width = iconPartWidth;
					textBounds.Width = textPartWidth;
					iconBounds.X = textBounds.Right + spacing;
				}
				break;
			case System.Windows.Forms.TextImageRelation.Overlay:
				break;
		}
		_iconPanel.SetBounds(g, iconBounds);
		_textElement.SetBounds(g, textBounds);
	}

	/// <summary>
	/// Lays out both children at natural size, with the text in AutoWidth mode. It sums their sizes
	/// along the relation axis and takes the larger one across it; for example, ImageBeforeText
	/// with a 16x16 icon, 50x14 text and spacing 2 gives 68x16. The size is then inflated by the
	/// render style.
	/// </summary>
	private Rectangle MeasureAutoSize(Graphics g, int spacing)
	{
		Rectangle bounds = ContentBounds;
		Style style = RenderStyle;
		_iconPanel.Layout(g);
		_textElement.SetDirty();
		_textElement.AutoWidth = true;
		_textElement.Layout(g);
		int iconHeight = _iconPanel.Width == 0 ? 0 : _iconPanel.Height;
		int textHeight = _textElement.Width == 0 ? 0 : _textElement.Height;
		switch (_imageRelation)
		{
			case System.Windows.Forms.TextImageRelation.ImageAboveText:
			case System.Windows.Forms.TextImageRelation.TextAboveImage:
				bounds.Width = Math.Max(_iconPanel.Width, _textElement.Width);
				bounds.Height = iconHeight + textHeight + spacing;
				break;
			case System.Windows.Forms.TextImageRelation.ImageBeforeText:
			case System.Windows.Forms.TextImageRelation.TextBeforeImage:
				bounds.Width = _iconPanel.Width + _textElement.Width + spacing;
				bounds.Height = Math.Max(iconHeight, textHeight);
				break;
			case System.Windows.Forms.TextImageRelation.Overlay:
				bounds.Width = Math.Max(_iconPanel.Width, _textElement.Width);
				bounds.Height = Math.Max(iconHeight, textHeight);
				break;
		}
		bounds = style.Inflate(new Rectangle(Point.Empty, bounds.Size));
		// The panel only grows here, so a panel its owner made larger keeps its size; the content
		// bounds returned reflect any growth.
		if (Width < bounds.Width)
			Width = bounds.Width;
		if (Height < bounds.Height)
			Height = bounds.Height;
		return ContentBounds;
	}

	/// <summary>
	/// Keeps the panel size and fits the text into it. Stacked relations take spacing from the
	/// height and give the text the full width. Side-by-side relations take spacing from the width.
	/// The returned bounds are the content bounds reduced by that spacing; Overlay only lays the
	/// text out.
	/// </summary>
	private Rectangle MeasureFixedSize(Graphics g, int spacing)
	{
		Rectangle bounds = ContentBounds;
		_iconPanel.Layout(g);
		_textElement.SetDirty();
		_textElement.AutoWidth = true;
		switch (_imageRelation)
		{
			case System.Windows.Forms.TextImageRelation.ImageAboveText:
			case System.Windows.Forms.TextImageRelation.TextAboveImage:
				bounds.Height -= spacing;
				_textElement.Width = bounds.Width;
				break;
			case System.Windows.Forms.TextImageRelation.ImageBeforeText:
			case System.Windows.Forms.TextImageRelation.TextBeforeImage:
				bounds.Width -= spacing;
				int available = bounds.Width - _iconPanel.Width;
				Rectangle textBounds = _textElement.ContentBounds;
				Style textStyle = _textElement.RenderStyle;
				// The text is measured in the width left after the icon, and at least 1 is passed
				// so a panel that is too narrow still gets a measurement.
				textBounds.Size = Measure(textStyle, g, _textElement.Text, available < 0 ? 1 : available);
				textBounds = textStyle.Inflate(textBounds);
				// The text element is narrowed only when the measured width fits within its
				// current width.
				if (textBounds.Width <= _textElement.Width)
					_textElement.Width = textBounds.Width;
				break;
		}
		_textElement.Layout(g);
		return bounds;
	}

	#endregion

	/// <summary>
	/// After the base cleanup, disposes the owned children and clears the icon panel's collection
	/// when it exists, then disposes the panel's own style.
	/// </summary>
	protected override void FinalizeUI()
	{
		base.FinalizeUI();
		ElementExtensions.DisposeChildren(this);
		_iconPanel.Children?.Clear();
		Style?.Dispose();
	}
}
