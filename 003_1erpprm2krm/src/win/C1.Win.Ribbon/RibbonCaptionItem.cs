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
		this.contextualGroupsArea = ((C1Ribbon) item).PopupLayer;
		((ArrayList) base.Children).Add(this.dockPanel);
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
		bool flag = false;
		if (ribbon.ShowContextualGroupsHeaders)
		{
			if (ribbon.IsFormManaged || (ribbon.Qat.Visible && !ribbon.Qat.BelowRibbon))
			{
				flag = true;
			}
			else
			{
				foreach (RibbonContextualTabGroup item in ribbon.ContextualTabGroups)
				{
					if (item.Visible)
					{
						flag = true;
						break;
					}
				}
			}
		}
		base.Height = flag ? ((ISupportDpi) ribbon).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTitleHeight]) : -1;
		this.contextualGroupsArea.Style = styles[XCommonStyles.SpreadContents];
		foreach (XRibbonContextualTabGroup item2 in this.contextualGroupsArea.Children)
		{
			item2.ApplyStyle(styles);
		}
	}

	protected override void LayoutChildren(Graphics graphics)
	{
		bool flag = true;
		if (((C1Ribbon) base.RibbonItem).IsTopBarInline)
		{
			flag = false;
		}
		if (flag)
		{
			base.SetFlags(ElementFlags.Dirty, false);
			base.SetFlags(ElementFlags.Absolute, false);
		}
		base.LayoutChildren(graphics);
		if (flag)
		{
			base.SetFlags(ElementFlags.Dirty, true);
			base.SetFlags(ElementFlags.Absolute, true);
		}
	}

	public override void RenderContent(Graphics graphics, Rectangle R)
	{
		base.RenderContent(graphics, R);
		var ribbonItem = (C1Ribbon) base.RibbonItem;
		var flag = ribbonItem.ChildCaptionInSquareBrackets;
		string text = this.captionText;
		if (this.documentName.Length > 0)
		{
			if (!flag)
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
			var flag2 = ribbonItem.IsRightToLeftLayout;
			if (flag2)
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
			if (this.contextualGroupsArea.Width > 0)
			{
				int num = this.rightPanel.Width;
				num += num >> 2;
				int num2 = ((ISupportDpi) ribbonItem).LogicalToDeviceUnits(4);
				if (this.titlePanel.Width > num)
				{
					if (!flag2)
					{
						R.X += num2;
					}
					else
					{
						R.X = R.Right - this.titlePanel.Width + num2;
					}
					R.Width = this.titlePanel.Width - num2 - num2;
				}
				else
				{
					if (!flag2)
					{
						R.X += this.titlePanel.Width + this.contextualGroupsArea.Width + num2;
					}
					R.Width = this.rightPanel.Width - num2 - num2;
				}
			}
			else
			{
				int num = ((ISupportDpi) ribbonItem).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTextOffsetX]);
				int num3 = (num + 1) / 2;
				switch (captionAlignment)
				{
				case HorizontalAlignment.Left:
					R.X += num;
					R.Width -= num + num3;
					break;
				case HorizontalAlignment.Center:
					R.X += num3;
					R.Width -= num3 + num3;
					break;
				case HorizontalAlignment.Right:
					R.X += num3;
					R.Width -= num + num3;
					break;
				}
			}
			if (R.Width >= ((ISupportDpi) ribbonItem).LogicalToDeviceUnits(20))
			{
				var font = c1RibbonForm.TitleFont;
				var color = ribbonStyle.ColorSet[c1RibbonForm.IsFormActive ? StyleColor.WindowCaptionTextColor : StyleColor.WindowCaptionInactiveTextColor];
				var textFormatFlags = TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis;
				int num4 = ((ISupportDpi) ribbonItem).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTextOffsetY]);
				R.Height -= num4;
				R.Y += num4;
				if (captionAlignment == HorizontalAlignment.Center)
				{
					textFormatFlags |= TextFormatFlags.HorizontalCenter;
				}
				else if (captionAlignment == HorizontalAlignment.Right)
				{
					textFormatFlags |= TextFormatFlags.Right;
				}
				if (flag2)
				{
					textFormatFlags |= TextFormatFlags.RightToLeft;
				}
				TextRenderer.DrawText(graphics, text, font, R, color, textFormatFlags);
			}
		}
	}
}
