/*
 * Lays out and paints a ribbon's caption row: a dock panel holding a title panel, the ribbon's
 * popup layer serving as the contextual-group header area, and a right panel that fills the rest.
 * ApplyStyle decides whether the row gets a fixed title height and styles each contextual group.
 * Caption text and document name are stored as non-null strings and mark the element dirty.
 * RenderContent joins them into one caption and, only for a form-managed ribbon, draws it in a
 * rectangle chosen from the contextual groups' width, the alignment and the right-to-left setting.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

internal class RibbonCaptionItem : XRibbonElement
{
	private DockPanel dockPanel = new DockPanel();
	private RowPanel titlePanel = new RowPanel();
	private PlainRowPanel contextualGroupsArea;
	private RowPanel rightPanel = new RowPanel();
	private string captionText = string.Empty;
	private string documentName = string.Empty;

	internal RibbonCaptionItem(IRibbonItem item) : base(item)
	{
		// The item must be a C1Ribbon; the cast throws otherwise.
		this.contextualGroupsArea = ((C1Ribbon) item).PopupLayer;
		Children.Add(this.dockPanel);
		this.dockPanel.AddChild(this.titlePanel, DockStyle.Left);
		this.dockPanel.AddChild(this.contextualGroupsArea, DockStyle.Left);
		this.dockPanel.AddChild(this.rightPanel, DockStyle.Fill);
		base.HitTestable = false;
	}

	public override bool IsDraggable => false;

	protected override AccessibleRole AccRole => AccessibleRole.TitleBar;

	protected override string AccName => string.Empty;

	protected override ArrayList AccChildren
	{
		get
		{
			var list = new ArrayList();
			// Only visible groups are reported, and every child of the area must be an
			// XRibbonContextualTabGroup for the cast.
			foreach (XRibbonContextualTabGroup child in this.contextualGroupsArea.Children)
			{
				if (child.Visible)
				{
					list.Add(child);
				}
			}
			return list;
		}
	}

	internal RowPanel TitlePanel => this.titlePanel;

	internal RowPanel ContextualGroupsArea => this.contextualGroupsArea;

	/// <summary>
	/// Null becomes an empty string so RenderContent can read Length without a check.
	/// </summary>
	internal void SetCaptionText(string text)
	{
		if (text == null)
		{
			text = string.Empty;
		}
		this.captionText = text;
		base.SetDirty();
	}

	internal void SetDocumentName(string name)
	{
		if (name == null)
		{
			name = string.Empty;
		}
		this.documentName = name;
		base.SetDirty();
	}

	internal void InvalidateLayout()
	{
		base.SetDirty();
	}

	/// <summary>
	/// In design mode only the contextual-groups area is tested, with the point moved into this
	/// element's coordinates, so clicks elsewhere in the caption find nothing.
	/// </summary>
	public override Element HitTest(Point point)
	{
		if (!this.DesignMode)
		{
			return base.HitTest(point);
		}
		if (!base.Visible || !this.Bounds.Contains(point))
		{
			return null;
		}
		point.Offset(-this.Bounds.X, -this.Bounds.Y);
		return this.contextualGroupsArea.HitTest(point);
	}

	internal override void ApplyStyle(XStyleSet styles)
	{
		var ribbon = (C1Ribbon) base.RibbonItem;
		var ribbonStyle = ribbon.RibbonStyle;
		base.Style = styles[XFormAreaStyles.WindowCaptionArea];
		// The title row appears only when headers are enabled and the form is managed, the quick
		// access toolbar is shown above the ribbon, or at least one contextual group is visible;
		// otherwise the height is -1.
		bool showTitleRow = false;
		if (ribbon.ShowContextualGroupsHeaders)
		{
			if (ribbon.IsFormManaged || (ribbon.Qat.Visible && !ribbon.Qat.BelowRibbon))
			{
				showTitleRow = true;
			}
			else
			{
				foreach (RibbonContextualTabGroup item in ribbon.ContextualTabGroups)
				{
					if (item.Visible)
					{
						showTitleRow = true;
						break;
					}
				}
			}
		}
		base.Height = showTitleRow ? ((ISupportDpi) ribbon).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTitleHeight]) : -1;
		this.contextualGroupsArea.Style = styles[XCommonStyles.SpreadContents];
		foreach (XRibbonContextualTabGroup item2 in this.contextualGroupsArea.Children)
		{
			item2.ApplyStyle(styles);
		}
	}

	protected override void LayoutChildren(Graphics graphics)
	{
		bool notInline = true;
		if (((C1Ribbon) base.RibbonItem).IsTopBarInline)
		{
			notInline = false;
		}
		// When the top bar is not inline, the Dirty and Absolute flags are cleared for the base
		// layout and set to true afterwards, whatever they were before.
		if (notInline)
		{
			base.SetFlags(ElementFlags.Dirty, false);
			base.SetFlags(ElementFlags.Absolute, false);
		}
		base.LayoutChildren(graphics);
		if (notInline)
		{
			base.SetFlags(ElementFlags.Dirty, true);
			base.SetFlags(ElementFlags.Absolute, true);
		}
	}

	public override void RenderContent(Graphics graphics, Rectangle R)
	{
		base.RenderContent(graphics, R);
		var ribbonItem = (C1Ribbon) base.RibbonItem;
		var inSquareBrackets = ribbonItem.ChildCaptionInSquareBrackets;
		// E.g. caption "App" and document "Doc1" give "Doc1 - App", or "App - [Doc1]" with square
		// brackets.
		string text = this.captionText;
		if (this.documentName.Length > 0)
		{
			if (!inSquareBrackets)
			{
				text = this.documentName + " - " + text;
			}
			else
			{
				text += " - [" + this.documentName + "]";
			}
		}
		if (text.Length != 0 && ribbonItem.IsFormManaged)
		{
			var c1RibbonForm = (C1RibbonForm) ribbonItem.ActiveForm;
			var captionAlignment = ribbonItem.CaptionAlignment;
			var rightToLeft = ribbonItem.IsRightToLeftLayout;
			// Left and Right swap in right-to-left layout; Center stays.
			if (rightToLeft)
			{
				if (captionAlignment == HorizontalAlignment.Left)
				{
					captionAlignment = HorizontalAlignment.Right;
				}
				else if (captionAlignment == HorizontalAlignment.Right)
				{
					captionAlignment = HorizontalAlignment.Left;
				}
			}
			var ribbonStyle = ribbonItem.RibbonStyle;
			// With contextual groups present, text goes in the title panel if it is wider than the
			// right panel plus a quarter; e.g. right 200 gives 250, so a 260-pixel title panel is
			// used with 260 − 8 = 252 pixels at 96 DPI.
			if (this.contextualGroupsArea.Width > 0)
			{
				int minTitleWidth = this.rightPanel.Width;
				minTitleWidth += minTitleWidth >> 2;
				int gap = ((ISupportDpi) ribbonItem).LogicalToDeviceUnits(4);
				if (this.titlePanel.Width > minTitleWidth)
				{
					if (!rightToLeft)
					{
						R.X += gap;
					}
					else
					{
						R.X = R.Right - this.titlePanel.Width + gap;
					}
					R.Width = this.titlePanel.Width - gap - gap;
				}
				else
				{
					// In right-to-left layout R.X is left unchanged here.
					if (!rightToLeft)
					{
						R.X += this.titlePanel.Width + this.contextualGroupsArea.Width + gap;
					}
					R.Width = this.rightPanel.Width - gap - gap;
				}
			}
			else
			{
				// The half offset rounds up, e.g. an offset of 7 gives 4.
				int offsetX = ((ISupportDpi) ribbonItem).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTextOffsetX]);
				int halfOffsetX = (offsetX + 1) / 2;
				switch (captionAlignment)
				{
				case HorizontalAlignment.Left:
					R.X += offsetX;
					R.Width -= offsetX + halfOffsetX;
					break;
				case HorizontalAlignment.Center:
					R.X += halfOffsetX;
					R.Width -= halfOffsetX + halfOffsetX;
					break;
				case HorizontalAlignment.Right:
					R.X += halfOffsetX;
					R.Width -= offsetX + halfOffsetX;
					break;
				}
			}
			// Text is drawn only in at least 20 logical units of width, moved down by the style's
			// Y offset, and colored by whether the form is active.
			if (R.Width >= ((ISupportDpi) ribbonItem).LogicalToDeviceUnits(20))
			{
				var font = c1RibbonForm.TitleFont;
				var color = ribbonStyle.ColorSet[c1RibbonForm.IsFormActive ? StyleColor.WindowCaptionTextColor : StyleColor.WindowCaptionInactiveTextColor];
				var textFormatFlags = TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis;
				int offsetY = ((ISupportDpi) ribbonItem).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTextOffsetY]);
				R.Height -= offsetY;
				R.Y += offsetY;
				if (captionAlignment == HorizontalAlignment.Center)
				{
					textFormatFlags |= TextFormatFlags.HorizontalCenter;
				}
				else if (captionAlignment == HorizontalAlignment.Right)
				{
					textFormatFlags |= TextFormatFlags.Right;
				}
				if (rightToLeft)
				{
					textFormatFlags |= TextFormatFlags.RightToLeft;
				}
				TextRenderer.DrawText(graphics, text, font, R, color, textFormatFlags);
			}
		}
	}
}
