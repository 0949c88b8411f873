/*
 * Draws the colored header of a ribbon contextual tab group: a stack panel holding one text child,
 * paired with a separate border panel that receives this element. Style updates pick the
 * background brush, line color and text color from TabColor, and the background brush is clipped
 * to GetCombinedBounds so it spans both header and border. Setters for text, font and colors ask
 * the owning ribbon control to update. A click selects the group's first visible, clickable tab,
 * first toggling the root when it is hidden, and right clicks are passed to the tab strip. In
 * design mode, hit testing and activation follow separate paths.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XRibbonContextualTabGroup : StackPanel, IRibbonElement, IToolTipElement
	{
		#region fields

		/// <summary>
		/// Ribbon item this element renders; most uses of its RibbonControl check for null, since
		/// the item may not be attached to a control yet.
		/// </summary>
		private IRibbonItem _ribbonItem;
		private AccessibleWrapperElement _textElement;
		/// <summary>
		/// Border panel drawn under the group's tabs; it is not added to Children, so its bounds
		/// are merged separately in GetCombinedBounds.
		/// </summary>
		private ContextualTabGroupPanel _line;

		private RibbonTabColor _color = RibbonTabColor.Orange;
		private Font _font;
		/// <summary>
		/// Transparent means no override; the TabGroupText style then falls back to the disabled
		/// color or the per-TabColor text color.
		/// </summary>
		private Color _textColor = Color.Transparent;
		private string _tooltip = string.Empty;
		/// <summary>
		/// Backing value for HeaderVisible; ApplyStyle copies it to Visible only when the C1Ribbon
		/// shows contextual group headers.
		/// </summary>
		private bool _showOnPaint = true;

		#endregion fields

		#region ctors

		internal XRibbonContextualTabGroup(IRibbonItem ri)
		{
			// Makes the header itself a hit-test target so it receives hot state and mouse events.
			HitTestable = true;

			_ribbonItem = ri;

			_textElement = new AccessibleWrapperElement(null);
			_line = new ContextualTabGroupPanel(this);

			Children.Add(_textElement);
		}

		#endregion ctors

		#region properties

		/// <summary>
		/// Setting this does not change Visible directly; it takes effect on the next ApplyStyle.
		/// </summary>
		internal bool HeaderVisible 
		{
			get
            { return _showOnPaint; }
			set
            { _showOnPaint = value; }
		}



		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextElement TextElement { get { return _textElement; } }

		internal ContextualTabGroupPanel TabBorder { get { return _line; } }

		internal RibbonTabColor TabColor
		{
			get
			{
				return _color;
			}
			set
			{
				// Colors are invalidated only on an actual change; InvalidateColors also does
				// nothing while the ribbon control is initializing.
				if (_color != value)
				{
					_color = value;
					InvalidateColors();
				}
			}
		}

		internal Font TabFont
		{
			get
			{
				return _font;
			}
			set
			{
				// A font change affects size, so it goes through Invalidate, which requests layout
				// when visible.
				if (_font != value)
				{
					_font = value;
					Invalidate();
				}
			}
		}

		internal Color TextColor
		{
			get
			{
				return _textColor;
			}
			set
			{
				if (_textColor != value)
				{
					_textColor = value;
					InvalidateColors();
				}
			}
		}

		public IRibbonItem RibbonItem { get { return _ribbonItem; } }

		internal string Text
		{
			get
			{
				return _textElement.Text;
			}
			set
			{
				// Null is normalized to empty, so the equality check and the stored text never see
				// null.
				if (value == null)
					value = string.Empty;

				if (_textElement.Text != value)
				{
					_textElement.Text = value;

					// A relayout is requested only when the text changed and the header is
					// visible.
					var rc = _ribbonItem.RibbonControl;
					if (rc != null && Visible)
						rc.Update(false, true);
				}
			}
		}

		public string ToolTipText
		{
			get
			{
				return _tooltip;
			}
			set
			{
				// Null is stored as an empty string, so readers never get null.
				if (value == null)
					value = string.Empty;

				_tooltip = value;
			}
		}

		#endregion properties

		#region internal

		internal bool IsInDesignMode()
		{
			var rc = _ribbonItem.RibbonControl;
			return rc != null && rc.DesignMode;
		}

		internal RibbonStyle CurrentStyle
		{
			get
			{
			    var rc = _ribbonItem.RibbonControl;
				return rc != null ? rc.RibbonStyle : null;
            }
		}

		internal Rectangle GetCombinedBounds(RibbonStyle rs)
		{
			var bounds = GetBounds(null);
			var lb = _line.GetBounds(null);

			var offset = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.TabGroupTopLineHeight]);
			var x = Math.Min(bounds.X, lb.X);
			var right = Math.Max(bounds.Right, lb.Right);

			return new Rectangle(x, bounds.Y + offset, right - x, bounds.Height - offset + lb.Height - 1);
		}

		/// <summary>
		/// Fills a dynamic style by name and returns true when handled. For "ContextTabGroup" te is
		/// this header; for "TabGroupText" te is the text child, so its parent is cast.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			var rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
			var cs = rs.ColorSet;

			switch (ds.Name)
			{
                case "ContextTabGroup":
					// The top border thickness is the same TabGroupTopLineHeight constant that
					// GetCombinedBounds skips.
					ds.Border = new Thickness(0, rs.ConstSet[StyleConst.TabGroupTopLineHeight], 0, 0);

					var bs = StyleBrush.None;
					var sc = StyleColor.None;
					// A TabColor that matches no case leaves both values as None.
					switch (((XRibbonContextualTabGroup)te).TabColor)
					{
                        case RibbonTabColor.Blue:
						    bs = StyleBrush.TabGroup_Blue;
							sc = StyleColor.TabGroupLine_Blue;
							break;
                        case RibbonTabColor.Cyan:
						    bs = StyleBrush.TabGroup_Cyan;
							sc = StyleColor.TabGroupLine_Cyan;
							break;
                        case RibbonTabColor.Green:
						    bs = StyleBrush.TabGroup_Green;
							sc = StyleColor.TabGroupLine_Green;
							break;
                        case RibbonTabColor.Orange:
						    bs = StyleBrush.TabGroup_Orange;
							sc = StyleColor.TabGroupLine_Orange;
							break;
                        case RibbonTabColor.Red:
						    bs = StyleBrush.TabGroup_Red;
							sc = StyleColor.TabGroupLine_Red;
							break;
                        case RibbonTabColor.Violet:
						    bs = StyleBrush.TabGroup_Violet;
							sc = StyleColor.TabGroupLine_Violet;
							break;
                        case RibbonTabColor.Yellow:
						    bs = StyleBrush.TabGroup_Yellow;
							sc = StyleColor.TabGroupLine_Yellow;
							break;
					}

					ds.BackBrushProvider = rs.BrushSet.CreateClippedProvider(bs, GetCombinedBounds(rs));
					ds.BorderBrush = cs.GetBrush(sc);

					return true;

				case "TabGroupText":

					// Priority: explicit TextColor first, then the disabled color, then the color
					// matching the parent's TabColor.
					if (TextColor != Color.Transparent)
						ds.ForeColor = TextColor;
					else if (!te.IsEnabled)
						ds.ForeColor = cs[StyleColor.DisabledText];
					else
						switch (((XRibbonContextualTabGroup)te.Parent).TabColor)
						{
                            case RibbonTabColor.Blue:
						        ds.ForeColor = cs[StyleColor.TabGroupText_Blue];
								break;
                            case RibbonTabColor.Cyan:
						        ds.ForeColor = cs[StyleColor.TabGroupText_Cyan];
								break;
                            case RibbonTabColor.Green:
						        ds.ForeColor = cs[StyleColor.TabGroupText_Green];
								break;
                            case RibbonTabColor.Orange:
						        ds.ForeColor = cs[StyleColor.TabGroupText_Orange];
								break;
                            case RibbonTabColor.Red:
						        ds.ForeColor = cs[StyleColor.TabGroupText_Red];
								break;
                            case RibbonTabColor.Violet:
						        ds.ForeColor = cs[StyleColor.TabGroupText_Violet];
								break;
                            case RibbonTabColor.Yellow:
						        ds.ForeColor = cs[StyleColor.TabGroupText_Yellow];
								break;
						}

					return true;
			}

			return false;
		}

		/// <summary>
		/// Header height comes from the form title height constant, scaled to device units.
		/// </summary>
		internal void ApplyStyle(XStyleSet ss)
		{
			var rs = ss.CurrentRibbonStyle;

			Style = ss[XRibbonStyles.ContextTabGroup];
			Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.FormTitleHeight]);

			// apply font
			var ts = ss[XRibbonStyles.TabGroupText];
			// The shared text style is cloned before the font is set, so other headers keep the
			// base font.
			if (_font != null)
			{
				ts = ts.Clone();
				ts.Font = _font;
			}
			_textElement.Style = ts;
			_textElement.Height = -1;

            // Visible is changed only when the control is a C1Ribbon; otherwise it is left as it
            // was.
            var tc = RibbonItem.RibbonControl as C1Ribbon;
            if (tc != null)
            {
                if (tc.ShowContextualGroupsHeaders)
                {
                    Visible = HeaderVisible;
                }
                else
                {
                    Visible = false;
                }
            }
		}

		/// <summary>
		/// A visible header asks for a full update; a hidden one requests only Update(false).
		/// </summary>
		private void Invalidate()
		{
			var rc = _ribbonItem.RibbonControl;
			if (rc != null)
			{
				if (Visible)
					rc.Update(true, true);
				else
					rc.Update(false);
            }
		}

		/// <summary>
		/// SetDirty marks this element after the control update, so the new colors are picked up on
		/// the next style pass.
		/// </summary>
		private void InvalidateColors()
		{
			var rc = _ribbonItem.RibbonControl;
			if (rc != null && !rc.Initializing)
			{
				rc.Update(false);
				SetDirty();
			}
		}

		#region events

		/// <summary>
		/// The item must be a RibbonContextualTabGroup, or the cast throws. OnClick is raised even
		/// when the group has no Ribbon.
		/// </summary>
		internal void ActivateGroup()
		{
			var rt = (RibbonContextualTabGroup)_ribbonItem;
			var r = rt.Ribbon;
			if (r != null)
			{
				var rp = r.Root;
				if (rp.IsHidden)
					rp.ToggleMinimized();

				foreach (RibbonTab tab in rt.Tabs)
					if (tab.Visible && tab.Clickable)
					{
						r.SelectedTab = tab;
						break;
					}
			}

			rt.OnClick();
		}

		#endregion events

		#endregion internal

		#region overrides
		public override Element HitTest(Point pt)
		{
			// Outside design mode the base hit test applies; in design mode only this header is
			// returned, and only for points inside the bounds minus the margins.
			if (!IsInDesignMode())
				return base.HitTest(pt);

			if (!Visible || !Bounds.Contains(pt))
				return null;

			var r = RenderStyle.MarginsRtl.Deflate(Bounds);
			if (!r.Contains(pt))
				return null;

			return this;
		}

		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);

			// The XOR is true only when the hot flag changed, so each transition notifies the tab
			// once.
			if ((IsHot == true) ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
				SyncTabHotState();
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			// Mouse-down is ignored unless the header is already hot.
			if (IsHot)
			{
				base.OnMouseDown(e);

				if (e.Button == MouseButtons.Left)
				{
					ActivateGroup();
				}
				else if (e.Button == MouseButtons.Right)
				{
					var rc = RibbonItem.RibbonControl as C1Ribbon;
					if (rc != null)
						rc.Root.TabStrip.OnMouseDown(e);
				}
			}
		}

        public override void OnMouseUp(MouseEventArgs e)
        {
            // A mouse-up while not hot makes the header hot at runtime; in design mode a left
            // click activates the group instead.
            if (!IsHot)
            {
                if (!IsInDesignMode())
                    IsHot = true;
                else
                {
                    if (e.Button == MouseButtons.Left)
                        ActivateGroup();
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                var rc = RibbonItem.RibbonControl as C1Ribbon;
                if (rc != null)
                    rc.Root.TabStrip.OnMouseUp(e);
            }
        }

		#endregion overrides

		/// <summary>
		/// Forwards the hot state only when the ribbon item is a RibbonTab; otherwise it does
		/// nothing.
		/// </summary>
		internal void SyncTabHotState()
		{
			var tab = _ribbonItem as RibbonTab;
			if (tab != null)
			{
				if (IsHot)
					tab.NotifyMouseEnter();
				else
					tab.NotifyMouseLeave();
			}
		}
	}
}
