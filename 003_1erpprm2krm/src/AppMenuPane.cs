/*
 * Lays out an application menu drop-down in three stacked rows: a title row holding a button, a
 * docked middle area with a left command pane and a recent-documents pane separated by thin
 * borders, and a bottom row of extra items. The constructor builds the element tree once.
 * ApplyStyleSet later assigns styles, sizes and visibility from the current style set and the
 * owning menu button. UpdateStyle supplies colors and borders for a few named styles. GetItemList
 * maps each item list type to one of the three panes, and clicking the title button closes the
 * menu before passing the click to the owner as a double click.
 */
using C1.Framework;
using C1.Win.Ribbon;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

class AppMenuPane : XRibbonDropDownPane
{
	/// <summary>
	/// Owning menu button; its appearance, text, icon set and height drive the title row.
	/// </summary>
	private AppMenuButton _AppMenu;
	private RowPanel _TopArea;
	private DockPanel _MiddleArea;
	private RowPanel _BottomArea;
	private ButtonElement _ButtonElement;
	private IconElementWithStates _AppButtonImage;
	private AccessibleWrapperElement _AppButtonHotText;
	private ImageElement _AppButtonText;
	private RowPanel _LeftBorder;
	private RowPanel _RightBorder;
	private RowPanel _MiddleBorder;
	private StackPanel _LeftStackPane;
	private StackPanel _RightStackPane;
	private StackPanel _BottomPane;

	internal AppMenuPane(AppMenuButton owner)
		: base(owner)
	{
		_AppMenu = owner;
		_TopArea = new RowPanel();
		_MiddleArea = new DockPanel();
		_BottomArea = new RowPanel();
		Children.Add(_TopArea);
		Children.Add(_MiddleArea);
		Children.Add(_BottomArea);
		// title row
		_ButtonElement = new ButtonElement();
		_TopArea.Children.Add(_ButtonElement);
		// button parts
		_AppButtonImage = new IconElementWithStates(owner.RibbonItem);
		// The hot text and text parts start hidden; ApplyStyleSet decides their visibility later.
		_AppButtonHotText = new AccessibleWrapperElement(null);
		_AppButtonHotText.Visible = false;
		_AppButtonText = new ImageElement();
		_AppButtonText.Visible = false;
		// button children
		_ButtonElement.Children.Add(_AppButtonImage);
		_ButtonElement.Children.Add(_AppButtonHotText);
		_ButtonElement.Children.Add(_AppButtonText);
		// Clicks on the title button go to Button_OnClick, which closes the menu.
		_ButtonElement.Click += new System.EventHandler(Button_OnClick);
		// dock contents
		_LeftBorder = new RowPanel();
		_RightBorder = new RowPanel();
		_MiddleBorder = new RowPanel();
		_LeftStackPane = new NamedPanel("Left Pane");
		_RightStackPane = new NamedPanel("Recent Documents");
		_BottomPane = new RowPanel();
		// Docking order matters: the left border, left pane and middle border are docked left in
		// this sequence, so they appear left to right. The right border sits at the right edge,
		// and the recent-documents pane fills whatever width is left.
		_MiddleArea.AddChild(_LeftBorder, DockStyle.Left);
		_MiddleArea.AddChild(_LeftStackPane, DockStyle.Left);
		_MiddleArea.AddChild(_MiddleBorder, DockStyle.Left);
		_MiddleArea.AddChild(_RightBorder, DockStyle.Right);
		_MiddleArea.AddChild(_RightStackPane, DockStyle.Fill);
		// bottom panel
		_BottomArea.Children.Add(_BottomPane);
	}
	/// <summary>
	/// True when the owner uses the compact appearance, in which ApplyStyleSet collapses the title
	/// row.
	/// </summary>
	internal bool IsCompactAppearance
	{
		get
		{
			return _AppMenu.Appearance == AppMenuAppearance.Compact;
		}
	}
	
	internal int PaneWidth { get; set; } = 350;
	
	internal ButtonElement AppButton
	{
		get
		{
			return _ButtonElement;
		}
	}
	internal StackPanel LeftPane
	{
		get
		{
			return _LeftStackPane;
		}
	}
	internal StackPanel RecentDocumentsPane
	{
		get
		{
			return _RightStackPane;
		}
	}
	internal StackPanel BottomPane
	{
		get
		{
			return _BottomPane;
		}
	}
	/// <summary>
	/// Returns the two side panes as whole entries, followed by only the visible elements of the
	/// bottom pane.
	/// </summary>
	internal override ArrayList GetAllItems()
	{
		ArrayList res = new ArrayList();
		res.Add(_LeftStackPane);
		res.Add(_RightStackPane);
		RibbonUtil.CollectVisibleElements(res, _BottomPane.Children);
		return res;
	}
	/// <summary>
	/// Items maps to the left pane, RightPaneItems to the recent-documents pane and ExtraItems to
	/// the bottom pane; any other type yields null, which the base class skips.
	/// </summary>
	internal override ElementList GetItemList(ItemListType listType)
	{
		switch (listType)
		{
			case ItemListType.Items:
				return _LeftStackPane.Children;
			case ItemListType.RightPaneItems:
				return _RightStackPane.Children;
			case ItemListType.ExtraItems:
				return _BottomPane.Children;
			default:
				return null;
		}
	}
	/// <summary>
	/// Returns true when the named style was filled in here, and false to leave it to default
	/// handling.
	/// </summary>
	protected override bool UpdateStyle(DynamicStyle style, Element elem)
	{
		RibbonStyle rt = ((XStyleSet)style.Owner).CurrentRibbonStyle;
		switch (style.Name)
		{
			case "AppMenuTopArea":
				C1Ribbon ribbon = (C1Ribbon)((XStyleSet)style.Owner).RibbonControl;
				// When the tab header row is hidden and the ribbon has an active form, the border
				// drops its second edge: (0,1,1,1) becomes (0,0,1,1), both converted to device
				// units.
				if (ribbon.HideTabHeaderRow && ribbon.ActiveForm != null)
				{
					style.Border = HostRibbonItem.LogicalToDeviceUnits(0, 0, 1, 1);
				}
				else
				{
					style.Border = HostRibbonItem.LogicalToDeviceUnits(0, 1, 1, 1);
				}
				style.BorderBrush = rt.ColorSet.GetBrush(StyleColor.DropDownBorder);
				return true;
			case "AppPaneButton":
				style.BackBrushProvider = rt.BrushSet.CreateProvider(StyleBrush.AppButtonPressed);
				return true;
			case "AppButtonHotText":
			case "AppButtonText":
			case "AppButtonImage":
				// All three title-button parts share the pressed-button text color.
				style.ForeColor = rt.ColorSet[StyleColor.AppButtonPressedText];
				return true;
			default:
				return false;
		}
	}
	internal override void ApplyStyleSet(XStyleSet styleSet)
	{
		RibbonStyle rt = styleSet.CurrentRibbonStyle;
		Style = styleSet[XAppMenuStyles.AppMenu];
		// middle area
		_MiddleArea.Style = styleSet[XAppMenuStyles.AppMenuMiddleArea];

		// list panel
		_LeftStackPane.Style = styleSet[XAppMenuStyles.AppMenuLeftRightPane];
		
		// Only XRibbonElement children can take a style set; other children are skipped.
		foreach (object c in _LeftStackPane.Children)
		{
			XRibbonElement re = c as XRibbonElement;
			if (re != null)
			{
				re.SetStyle(styleSet);
			}
		}

		_RightStackPane.Style = styleSet[XAppMenuStyles.AppMenuLeftRightPane];

		foreach (object c in _RightStackPane.Children)
		{
			// The recent-documents pane is walked for RibbonListEntryElement children instead.
			RibbonListEntryElement xrc = c as RibbonListEntryElement;
			if (xrc != null)
			{
				xrc.SetStyle(styleSet);
			}
		}

		_BottomArea.Style = styleSet[XAppMenuStyles.AppMenuBottomArea];
		_BottomPane.Style = styleSet[XAppMenuStyles.AppMenuBottomPane];
		foreach (object c in _BottomPane.Children)
		{
			XRibbonElement element = c as XRibbonElement;
			if (element != null)
			{
				element.SetStyle(styleSet);
			}
		}

		// title panel
		_TopArea.Style = styleSet[XAppMenuStyles.AppMenuTopArea];
		// Height first follows the menu button; compact mode below overrides it.
		_TopArea.Height = _AppMenu.Height;

		// compact mode support
		if (IsCompactAppearance)
		{
			// Compact mode shrinks the title row to 5 logical units and hides every element in it.
			// The else branch makes them all visible again, so switching back restores the row.
			_TopArea.Height = HostRibbonItem.LogicalToDeviceUnits(5);
			foreach (Element e in _TopArea.Children)
			{
				e.Visible = false;
			}
		}
		else
		{
			foreach (Element e in _TopArea.Children)
			{
				e.Visible = true;
			}
		}

		// Image
		Color c4 = Color.Transparent;
		_AppButtonImage.Style.ForeColor = c4;
		if (rt != null)
		{
			c4 = rt.GetImageColor(StyleImagePalette.RibbonItem);
		}

		if (c4.A != 0)
		{
			_AppButtonImage.Style.ForeColor = c4;
		}
		_AppButtonImage.ShowAsMonochrome = ShowAsMonochrome.Partial;

		IconSet bi = _AppMenu.GetIconSet();
		_AppButtonImage.AllowImageScaling = _AppMenu.AllowImageScaling;

		// With an icon set, the image is sized to 16 logical units square, converted to device
		// units.
		if (bi != null)
		{
			_AppButtonImage.SetIconSet(IconVisualState.Normal, bi);
			int sz = HostRibbonItem.LogicalToDeviceUnits(16);
			_AppButtonImage.UpdateSize(new Size(sz, sz));
		}

		// The image shows only when the menu has a custom image.
		_AppButtonImage.Visible = _AppMenu.HasCustomImage;
		_AppButtonImage.Style = styleSet[XAppMenuStyles.AppButtonImage];

		_AppButtonHotText.Text = _AppMenu.Text;
		// Hot text is shown only when the menu text is non-empty.
		_AppButtonHotText.Visible = _AppMenu.Text.Length > 0;
		_AppButtonHotText.Height = -1;
		_AppButtonHotText.Style = styleSet[XAppMenuStyles.AppButtonHotText].Clone();
		_AppButtonHotText.Style.Font = styleSet[XRibbonStyles.TabHotText].Font;
		// Width comes from the text measured in the tab hot-text font, then grown by the style's
		// own spacing through Inflate.
		Size txtsz = TextRenderer.MeasureText(_AppButtonHotText.Text, _AppButtonHotText.Style.Font);
		txtsz = _AppButtonHotText.Style.Inflate(txtsz);
		_AppButtonHotText.Width = txtsz.Width;

		_AppButtonText.Visible = false;

		// button styles
		_ButtonElement.Style = styleSet[XAppMenuStyles.AppPaneButton];
		_ButtonElement.Height = _AppMenu.Height;
		_ButtonElement.Width = -1;

		// separators
		_MiddleBorder.Width = HostRibbonItem.LogicalToDeviceUnits(1);
		_MiddleBorder.Style = styleSet[XAppMenuStyles.AppMenuVerticalBorder];
		_LeftBorder.Width = HostRibbonItem.LogicalToDeviceUnits(1);
		_LeftBorder.Style = styleSet[XAppMenuStyles.AppMenuVerticalBorder];
		_RightBorder.Width = HostRibbonItem.LogicalToDeviceUnits(1);
		_RightBorder.Style = styleSet[XAppMenuStyles.AppMenuVerticalBorder];
	}

	/// <summary>
	/// Closes the drop-down first, then passes the click to the menu button as a double click.
	/// </summary>
	private void Button_OnClick(object sender, System.EventArgs e)
	{
		_AppMenu.IsDroppedDown = false;
		_AppMenu.HandleDoubleClick();
	}

}
