/*
 * Shows a ribbon group as one small drop-down button on the quick access toolbar, whose drop-down
 * displays the group itself. Initialize puts an icon element inside the inherited launcher and
 * adds the launcher as a child. SetGroup then attaches the group to the drop-down pane and copies
 * its tooltip and visibility. Most other members read the attached group, so SetGroup has to run
 * before them. ApplyStyles sets size and icon coloring, and UpdateStyle changes the image color
 * and back brush with placement and with hot and dropped-down state.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;
using C1.Win.Accessibility.Items;
using System.Windows.Automation;
using System.Security.Cryptography;

namespace C1.Win.Ribbon
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XRibbonQatGroupButton : XRibbonDropDownBase
	{
		/// <summary>
		/// Icon inside the launcher; ProcessHotChanged and ProcessPressedChanged copy the button's
		/// hot and pressed state onto it.
		/// </summary>
		private IconElementWithStates _iconElem;
		/// <summary>
		/// Set only by SetGroup. RefreshGroupItems is the only member that tests it for null.
		/// </summary>
		private XRibbonGroup _group;

		public override bool IsDraggable
		{
			get
			{
				return false;
			}
		}

		internal XRibbonQatGroupButton(IRibbonItem parent) : base(parent)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();

			_iconElem = new IconElementWithStates(RibbonItem);
			// The icon goes inside the launcher, and the launcher is added as this element's
			// child, so the launcher is the part that is drawn and clicked.
			_launcher.Children.Add(_iconElem);

			this.Children.Add(_launcher);
		}

		internal void SetGroup(XRibbonGroup group)
		{
			_group = group;

			// The group element itself becomes the content of the pane.
			_pane.Children.Add(group);

			// Tooltip and visibility are read from the group only when it is attached. Later
			// changes need RefreshToolTip or a new Visible value.
			RefreshToolTip();

			base.Visible = group.Visible;
		}

		internal override void PopulateGroupItems(List<IPopupLocator> items)
		{
			// Popup navigation uses the elements that the group collects from itself.
			_group.CollectElements(items);
		}

		protected override AccessibleRole AccRole
		{
			get
			{
				return AccessibleRole.ButtonDropDownGrid;
			}
		}

		protected override string AccName
		{
			get 
			{
				return UiHelper.RemoveMnemonics(_group.Text);
			}
		}

		internal XRibbonGroup Group
		{
			get { return _group; }
		}

		internal void RefreshToolTip()
		{
			// A non-empty Description is used as is. Otherwise the group text is used with its
			// mnemonics removed.
			string tt = _group.Description;
			if (tt.Length == 0)
				tt = UiHelper.RemoveMnemonics(_group.Text);
			ToolTip = tt;
		}

		internal override XRibbonDropDownPane CreateDropDownPane()
		{
			return new GroupPopupPane(this);
		}

		internal override DropDownForm CreatePaneController()
		{
			return new GroupPopup(this);
		}

		internal override void RefreshGroupItems()
		{
			// Refreshes the item elements of the group's own item collection, and only when a
			// group has been attached.
			if (_group != null)
				_group.GroupItem.Items.RefreshItemElements();
		}

		internal override void ResetHotState()
		{
			base.ResetHotState();
			// The group has its own hot flag, so it is cleared together with the button's.
			_group.IsHot = false;
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element e)
		{
			// Colors and brushes come from the ribbon style that is current on the style set
			// owning this dynamic style.
			var rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
			var colorSet = rs.ColorSet;

			switch (ds.Name)
			{
				// The image color depends on placement: drop-down text inside the QAT drop-down,
				// active title text when top level on the form, and form item text otherwise.
				case "ButtonImage":
					if (IsInQatDropDown)
					{
						ds.ForeColor = colorSet[StyleColor.DropDownText];
					}
					else if (this.TopLevel)
					{
						ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = colorSet[StyleColor.FormItemText];
					}
					break;
				case "SmallButton":
					// On the form caption (top level and not in the QAT drop-down), form brushes
					// are used, and a strong form color picks the inactive hot brush. Elsewhere
					// the regular pressed and hot brushes apply.
					if (this.TopLevel && !IsInQatDropDown)
					{
						bool clvs = IsFormColorStrong;
						if (IsDroppedDown)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(clvs ? StyleBrush.HotInactive : StyleBrush.HotForm);
						}
					}
					else if (IsDroppedDown)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
					}
					break;
				default:
					// False means this override does not handle the style name.
					return false;
			}

			return true;
		}

		internal override void ApplyStyles(XStyleSet xss)
		{
			var rs = xss.CurrentRibbonStyle;

			// Height is the style's QAT item height, converted from logical to device units.
			this.Height = this.RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);
			base.Style = xss[XCommonStyles.SpreadContents];
			_launcher.Style = xss[XElementStyles.SmallButton];

			// icon
			if (_group.IsInDropDown)
			{
				// Inside a drop-down the icon is fully monochrome. On the toolbar it is partly
				// monochrome, and its ForeColor is set from the form item palette only when that
				// color's alpha is non-zero.
				_iconElem.ShowAsMonochrome = ShowAsMonochrome.True;
			}
			else
			{
				Color solar = Color.Transparent;
				_iconElem.Style.ForeColor = solar;
				if (rs != null)
				{
					solar = rs.GetImageColor(StyleImagePalette.FormItem);
				}
				if (solar.A != 0)
				{
					_iconElem.Style.ForeColor = solar;
				}
				_iconElem.ShowAsMonochrome = ShowAsMonochrome.Partial;
			}
			// The icon shows the group's icon set for its normal visual state.
			_iconElem.SetIconSet(IconVisualState.Normal, _group.GroupIconSet);
			_iconElem.AllowImageScaling = true;
			_iconElem.Style = xss[XCommonStyles.ButtonImage];
			
			// The icon is a 16-logical-unit square grown by the image style's padding. For
			// example, it is 24 units before inflation if the item scales by 1.5.
			int size = this.RibbonItem.LogicalToDeviceUnits(16);
			_iconElem.Size = _iconElem.Style.Inflate(size, size);
		}

		protected override void ProcessHotChanged()
		{
			_iconElem.IsHot = IsHot;
		}

		protected override void ProcessPressedChanged()
		{
			_iconElem.IsPressed = IsPressed;
		}
	}
}
