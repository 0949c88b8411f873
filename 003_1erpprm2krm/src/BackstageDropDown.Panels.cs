/*
 * Builds the nested panels of the backstage drop-down: a left column with the application button
 * and two item lists, a scrolling host for the whole content, a caption strip that draws the form
 * title, and the application button itself. ScrollHost owns a ScrollContentPanel and two
 * ScrollBarElements and keeps them in step in both directions through PositionChanged and
 * ValueChanged. The host lays itself out first, deciding which bars show and their ranges; the
 * parent then places it with SetBounds, which splits the given rectangle between content and
 * visible bars. The content panel clamps every offset against limits found in its own layout, so
 * its layout has to run before offsets are set.
 */
using System;
using System.Collections;
using System.Linq;
using System.Drawing;
using C1.Framework;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.Ribbon;
using C1.Win.Util;

#region BackstageDropDown

internal partial class BackstageDropDown : XRibbonDropDownPane
{
	#region NestedTypes

	/// <summary>
	/// Left column of the backstage: the application button is docked on top, the tab item list
	/// fills the middle, and a fixed-height row plus the extra items list sit at the bottom.
	/// </summary>
	private class BackstageLeftPanel : DockPanel
	{
		private readonly RowPanel _rowLeftTop = new RowPanel();
		private ColumnPanel _columnLeftPane;
		private ColumnPanel _columnLeftBottom;
		private AppMenuButton _appButton;
		private ImageElement _arrowButton;
		/// <summary>
		/// Kept in logical units so a DPI change can always rescale from the original value rather
		/// than from an already scaled height.
		/// </summary>
		private int _appButtonHeight = -1;

		public BackstageLeftPanel(int appButtonSize)
		{
			this._appButtonHeight = appButtonSize;

			this.LeftItems = new NamedPanel("Left Pane");
			this.LeftBottomItems = new NamedPanel("Left Bottom Pane");
			this.AppButton = new AppMenuButton();
			this.AppButtonImage = new ImageElement();
			this.AppButton.Children.Add(this.AppButtonImage);

			// The bottom spacer row takes the size passed to the constructor, before any DPI
			// scaling; RescaleConstantsForDpi replaces it with the device-scaled value.
			_rowLeftTop.Height = _appButtonHeight;

			// The app button will be on top
			this.AddChild(this.AppButton, DockStyle.Top);
			this.AddChild(this.LeftItems, DockStyle.Fill);
			this.AddChild(this._rowLeftTop, DockStyle.Bottom);
			this.AddChild(this.LeftBottomItems, DockStyle.Bottom);

		}

		public ColumnPanel LeftItems
		{
			get { return _columnLeftPane; }
			private set { _columnLeftPane = value; }
		}

		public ColumnPanel LeftBottomItems
		{
			get { return _columnLeftBottom; }
			private set { _columnLeftBottom = value; }
		}

		public AppMenuButton AppButton
		{
			get { return _appButton; }
			private set { _appButton = value; }
		}

		public ImageElement AppButtonImage
		{
			get { return _arrowButton; }
			private set { _arrowButton = value; }
		}

		/// <summary>
		/// Sums the heights of the bottom list, the app button and each child of the main list. The
		/// caller uses this total as the content height for scrolling, so the spacer row is not
		/// part of the measured height.
		/// </summary>
		public int GetContentHeight()
		{
			int appBtn = this.LeftBottomItems.Height + AppButton.Height;
			foreach (Element child in this.LeftItems.Children)
				appBtn += child.Height;
			return appBtn;
		}

		protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
		{
			base.RescaleConstantsForDpi(oldDpi, newDpi);
			// Scales from the stored logical height each time, so moving between monitors several
			// times never compounds the scaling.
			this._rowLeftTop.Height = base.ScaleToDeviceDPI(_appButtonHeight);
		}
	}


	#region ScrollHost

	/// <summary>
	/// Hosts one scrollable element with a vertical and a horizontal scroll bar, choosing bar
	/// visibility from the mode, the forced flag and whether the target overflows.
	/// </summary>
	private class ScrollHost : BasePanel
	{
		private ScrollBars _scrollBars = ScrollBars.Both;
		private bool _forceScrollbars;
		private int _buttonSize = -1;


		public ScrollHost(Style style)
			: base(style)
		{
			// The order of these three children is fixed: ScrollContent, VerticalScrollBar and
			// HorizontalScrollBar read Children[0], [1] and [2].
			this.Children.Add(new ScrollContentPanel());
			this.Children.Add(new ScrollBarElement(false));
			this.Children.Add(new ScrollBarElement(true));
			// Offsets are the negated scroll bar values. Each side updates the other, and the loop
			// ends because ScrollOffset raises PositionChanged only when the clamped value really
			// changes.
			this.ScrollContent.PositionChanged += new EventHandler(ScrollContent_PositionChanged);
			this.VerticalScrollBar.ValueChanged += new EventHandler(ScrollBar_ValueChanged);
			this.HorizontalScrollBar.ValueChanged += new EventHandler(ScrollBar_ValueChanged);
		}

		public ScrollHost()
			: this(null)
		{
		}

		#region Properties

		public Size ContentSize
		{
			get { return this.ScrollContent.ContentSize; }
			set { this.ScrollContent.ContentSize = value; }
		}

		public ScrollBars ScrollBarMode
		{
			get { return _scrollBars; }
			set
			{
				if (_scrollBars != value)
				{
					_scrollBars = value;
					base.SetDirty();
					base.Invalidate();
				}
			}
		}

		public bool ShowScrollBarsAlways
		{
			get { return _forceScrollbars; }
			set
			{
				if (_forceScrollbars != value)
				{
					_forceScrollbars = value;
					base.SetDirty();
					base.Invalidate();
				}
			}
		}

		public int ButtonSize
		{
			get { return _buttonSize; }
			set
			{
				if (_buttonSize != value)
				{
					_buttonSize = value;
					base.SetDirty();
				}
			}
		}

		public ScrollContentPanel ScrollContent
		{
			get { return this.Children[0] as ScrollContentPanel; }
		}

		public Element ScrollTarget
		{
			get { return this.ScrollContent.ScrollTarget; }
			set { this.ScrollContent.ScrollTarget = value; }
		}

		public ScrollBarElement VerticalScrollBar
		{
			get { return this.Children[1] as ScrollBarElement; }
		}

		public ScrollBarElement HorizontalScrollBar
		{
			get { return this.Children[2] as ScrollBarElement; }
		}

		#endregion Properties

		#region Overrides

		/// <summary>
		/// Works only while dirty. It measures the scroll target, reserves room for each bar that
		/// is needed, places the content and the bars, and sets the bar ranges.
		/// </summary>
		public override void Layout(Graphics g)
		{
			if (this.IsDirty)
			{
				Element content = this.ScrollContent;
				ScrollBarElement hScroll = this.HorizontalScrollBar;
				ScrollBarElement vScroll = this.VerticalScrollBar;
				hScroll.ButtonSize = vScroll.ButtonSize = this.ButtonSize;

				// Reset the size.
				// for accurately get the height of scrollbars
				// since the width/height may be different if scrolling button changed.
				bool rightToLeft = this.RightToLeft;
				this.SetSize(200, 200);
				content.Layout(g);

				// calculate required space
				Size reqSize = Size.Empty;
				if (this.ScrollTarget != null)
				{
					reqSize = this.ScrollTarget.Size;
					Size desiredSize = new Size();
					int maxHeight = this.Parent.Height - this.Children[0].Height;
					desiredSize.Width = Math.Min(reqSize.Width, this.Parent.Width);
					desiredSize.Height = Math.Min(reqSize.Height, maxHeight);

					// honor AutoSize setting
					if (this.AutoSize)
					{
						Rectangle desiredRect = new Rectangle(Point.Empty, desiredSize);
						desiredRect = RenderStyle.Inflate(desiredRect);
						SetSizeToContent(desiredRect.Width, desiredRect.Height, false);
					}
				}

				// set width for scroll bars
				vScroll.SetWidth((int)(DpiHelper.GetVerticalScrollBarWidth(GetDeviceDPI()) * vScroll.ZoomFactor + 0.5f));
				hScroll.SetHeight((int)(DpiHelper.GetHorizontalScrollBarHeight(GetDeviceDPI()) * hScroll.ZoomFactor + 0.5f));

				// calculate content bounds
				Rectangle contentRect = this.ContentBounds;

				// determine right scroll bar's visibility
				bool showRightSB = false;
				// Example: target 400x900 inside a 300x600 content rectangle with 17-pixel bars.
				// The vertical bar shows because 900 > 600 and the width drops to 283. The
				// horizontal bar then shows because 400 > 283 and the height drops to 583. The bar
				// is shown but disabled when only the forced flag shows it.
				if (_scrollBars == ScrollBars.Both || _scrollBars == ScrollBars.Vertical)
				{
					showRightSB = reqSize.Height > contentRect.Height || _forceScrollbars;
				}
				if (showRightSB)
				{
					// reserve space for a scrollbar
					if (rightToLeft)
						contentRect.X += vScroll.Width;

					contentRect.Width -= vScroll.Width;
				}
				vScroll.Visible = showRightSB;
				vScroll.Enabled = (reqSize.Height > contentRect.Height);

				// determine bottom scroll bar's visibility
				bool showBottomSB = false;
				if (_scrollBars == ScrollBars.Both || _scrollBars == ScrollBars.Horizontal)
				{
					showBottomSB = reqSize.Width > contentRect.Width || _forceScrollbars;
				}
				if (showBottomSB)
				{
					// reserve space for the bottom scroll bar
					contentRect.Height -= hScroll.Height;

					// but if showRightSB is false for now,
					// re-calculate it gain by considering the Bottom SB's height to show SB persistently.
					if (!showRightSB && reqSize.Height > contentRect.Height && _scrollBars == ScrollBars.Both)
					{
						//reserve space for a scrollbar
						if (rightToLeft)
							contentRect.X += vScroll.Width;

						contentRect.Width -= vScroll.Width;
						vScroll.Visible = true;
						vScroll.Enabled = true;
					}
				}
				hScroll.Visible = showBottomSB;
				hScroll.Enabled = (reqSize.Width > contentRect.Width);

				// Layout content
				content.Location = contentRect.Location;
				content.Size = contentRect.Size;

				// layout right scroll bar 
				vScroll.Height = contentRect.Height;

				// right scroll bar position is different for RTL mode.
				if (!rightToLeft)
					vScroll.Location = new Point(contentRect.Right, contentRect.Y);
				else
					vScroll.Location = new Point(contentRect.Left - vScroll.Width, contentRect.Y);

				//layout bottom scroll bar
				hScroll.Width = contentRect.Width;
				hScroll.Location = new Point(contentRect.X, contentRect.Bottom);

				// The range is the overflow only. With the example above the maxima are 900 - 583
				// = 317 and 400 - 283 = 117; they are clamped to zero when the content fits.
				vScroll.Maximum = Math.Max(0, reqSize.Height - contentRect.Height);
				hScroll.Maximum = Math.Max(0, reqSize.Width - contentRect.Width);

				// Layout scroll bars
				foreach (Element child in this.Children)
					child.Layout(g);

				base.SetDirty(false);
			}
		}

		// placed by its parent after its layout: the content and the scroll bars that layout shows share the bounds
		// (not each over all of them: a page button covered the left pane)
		public override void SetBounds(Graphics g, Rectangle bounds)
		{
			Bounds = bounds;
			ScrollBarElement hScroll = this.HorizontalScrollBar;
			ScrollBarElement vScroll = this.VerticalScrollBar;
			Rectangle r = this.ContentBounds;
			int vw = vScroll.Visible ? vScroll.Width : 0;
			int hh = hScroll.Visible ? hScroll.Height : 0;
			r.Width -= vw;
			r.Height -= hh;
			if (this.RightToLeft)
				r.X += vw;
			this.ScrollContent.SetBounds(g, r);
			// The content is re-laid out within the reduced rectangle. In right-to-left mode that
			// rectangle starts after the vertical bar, so the bar goes on the left.
			this.ScrollContent.SetDirty();
			this.ScrollContent.Layout(g);
			vScroll.SetBounds(g, new Rectangle(this.RightToLeft ? r.X - vw : r.Right, r.Y, vw, r.Height));
			hScroll.SetBounds(g, new Rectangle(r.X, r.Bottom, r.Width, hh));
			SetDirty(false);
		}

		#endregion Overrides


		#region Utils

		private void ScrollContent_PositionChanged(object sender, EventArgs e)
		{
			Point pt = this.ScrollContent.ScrollOffset;
			this.HorizontalScrollBar.Value = -pt.X;
			this.VerticalScrollBar.Value = -pt.Y;
		}

		private void ScrollBar_ValueChanged(object sender, EventArgs e)
		{
			this.ScrollContent.ScrollOffset = new Point(-this.HorizontalScrollBar.Value, -this.VerticalScrollBar.Value);
		}

		#endregion Utils
	}
	#endregion ScrollHost

	#region ScrollContentPanel

	/// <summary>
	/// Panel with a single child, the scroll target, which it moves by a non-positive offset. It
	/// records the most negative offset allowed and clamps to it.
	/// </summary>
	private class ScrollContentPanel : BasePanel
	{
		private Point _scrollPosition = Point.Empty;
		private Point _maxScroll = Point.Empty;

		private bool _inLayout = false;
		private Size _ribbonBackStageContentSize;

		public ScrollContentPanel(Style style)
			: base(style)
		{
		}

		public ScrollContentPanel()
			: this(null)
		{
		}

		#region Overrides

		public override void Layout(Graphics g)
		{
			if (this.IsDirty)
			{
				base.SizeToParent();
				Size size = base.Size;
				var scrollHost = this.Parent as ScrollHost;
				// Needs a ScrollHost as parent. The target is made at least as large as the panel
				// and at least ContentSize plus one bar thickness in each direction.
				size.Width = Math.Max(this.ContentSize.Width + scrollHost.VerticalScrollBar.Width, size.Width);
				size.Height = Math.Max(this.ContentSize.Height + scrollHost.HorizontalScrollBar.Height, size.Height);

				this.ScrollTarget.Size = size;

				LayoutChildren(g);

				// Scroll Contents
				Point max = new Point();
				bool rightToLeft = this.RightToLeft;
				Rectangle cb = this.ContentBounds;
				Point loc = cb.Location;
				if (rightToLeft)
					loc.X += cb.Width - _scrollPosition.X;
				else
					loc.X += _scrollPosition.X;

				loc.Y += _scrollPosition.Y;
				foreach (Element child in Children)
				{
					child.Location = rightToLeft ? new Point(loc.X - child.Width, loc.Y) : loc;
					// The limit is the negative overflow. Example: a content width of 300 and a
					// child 500 wide give max.X = -200, so X offsets stay in [-200, 0]; a child
					// that fits leaves the limit at 0.
					max.X = Math.Min(max.X, cb.Width - child.Width);
					max.Y = Math.Min(max.Y, cb.Height - child.Height);
				}
				_maxScroll = max;

				// Reassigning the old offset clamps it to the new limits. If clamping moved it,
				// the layout runs once more with the corrected position; the _inLayout flag stops
				// any deeper recursion.
				Point oldScroll = _scrollPosition;
				// Scroll contents if necessary.....
				this.ScrollOffset = oldScroll;

				if (!_inLayout && this.ScrollOffset != oldScroll)
				{
					_inLayout = true;
					Layout(g);
					_inLayout = false;
					return;
				}

				base.SetDirty(false);
			}
		}

		public override bool OnMouseWheel(MouseEventArgs e)
		{
			// One notch of 120 with 3 wheel lines gives 1 * 3 = 3, moved 30 pixels (300 with
			// Shift). A positive delta moves the offset toward 0, that is, back toward the start.
			// Ctrl moves it horizontally.
			int delta = e.Delta / SystemInformation.MouseWheelScrollDelta;
			delta *= SystemInformation.MouseWheelScrollLines;

			Keys modifKeys = Control.ModifierKeys;
			// Scrolling more for mouse wheel message with Shift pressed.
			if ((modifKeys & Keys.Shift) != 0)
				delta *= 10;

			Point pt = this.ScrollOffset;
			if ((modifKeys & Keys.Control) != 0)
				pt.X += delta * 10;
			else
				pt.Y += delta * 10;

			// Returns true only when the whole requested move was applied. If clamping cut the
			// move short, or nothing changed, it returns false.
			if (pt != this.ScrollOffset)
			{
				//ensure whether the position is changed.
				this.ScrollOffset = pt;
				if (pt == this.ScrollOffset)
					return true;
			}

			return false;
		}

		public override void Render(Graphics g, Rectangle clipRect)
		{
			#region Scroll Content

			// When the target reports a non-empty scroll origin, the content is drawn in up to
			// four clipped passes. The top-left corner stays fixed, the top strip follows only
			// horizontal scrolling, the left strip follows only vertical scrolling, and the rest
			// follows both. Otherwise the base rendering is used.
			if (this.ScrollTarget != null && this.ScrollOffset != Point.Empty)
			{
				Point contentScrollOrigin = this.ScrollTarget.GetScrollOrigin();
				if (contentScrollOrigin != Point.Empty)
				{
					Point offset = ScrollOffset;
					if (this.RightToLeft)
						offset.X = _maxScroll.X - this.ScrollOffset.X;

					Rectangle contentBounds = ScrollTarget.Bounds;
					contentBounds.Location = clipRect.Location;

					Region regionOld = g.Clip;
					Rectangle rect, newClip;

					Point size;
					size = default(Point);
					//Offset the content.
					size.Offset(contentScrollOrigin);

					//Remeber that also offset the contentrect base on the visible area.
					size.Offset(clipRect.Location);

					// In RTL mode, account for the clip rect width.
					if (this.RightToLeft && contentBounds.Width < clipRect.Width)
					{
						offset.X += clipRect.Width - contentBounds.Width;
						size.X += offset.X;
					}

					// The corner pass is drawn only when both origin coordinates are positive. Its
					// clip size is the origin offset by the clip location.
					if (contentScrollOrigin.X > 0 && contentScrollOrigin.Y > 0)
					{
						//Render upper corner.
						rect = newClip = contentBounds;
						rect.Size = new Size(size.X, size.Y);
						g.IntersectClip(rect);
						this.ScrollTarget.Render(g, newClip);
						g.Clip = regionOld;
					}

					if (contentScrollOrigin.Y > 0)
					{
						//Render upper part.
						rect = newClip = contentBounds;
						rect.X = size.X;
						rect.Height = size.Y;
						g.IntersectClip(rect);
						newClip.Offset(offset.X, 0);
						this.ScrollTarget.Render(g, newClip);
						g.Clip = regionOld;
					}

					if (contentScrollOrigin.X > 0)
					{
						//Render left Part.
						rect = newClip = contentBounds;
						rect.Y = size.Y;
						rect.Width = size.X;
						g.IntersectClip(rect);
						newClip.Offset(0, offset.Y);
						this.ScrollTarget.Render(g, newClip);
						g.Clip = regionOld;
					}

					//Update content's viewport.
					Rectangle clientrect = new Rectangle(size.X, size.Y,
						clipRect.Width - contentScrollOrigin.X,
						clipRect.Height - contentScrollOrigin.Y);

					g.IntersectClip(clientrect);
					rect = newClip = contentBounds;
					// The main pass moves by the full offset. In right-to-left mode the X part is
					// mirrored against the largest scroll and widened by any gap between a
					// narrower target and the clip.
					newClip.Offset(offset);
					this.ScrollTarget.Render(g, newClip);
					g.Clip = regionOld;
					return;
				}
			}
			#endregion Scroll Content
			base.Render(g, clipRect);
		}
		#endregion Overrides

		#region Properties

		public Size ContentSize
		{
			get { return _ribbonBackStageContentSize; }
			set { _ribbonBackStageContentSize = value; }
		}

		public Point ScrollOffset
		{
			get { return _scrollPosition; }
			set
			{
				//ensure scroll position
				value.X = Math.Min(0, Math.Max(value.X, _maxScroll.X));
				value.Y = Math.Min(0, Math.Max(value.Y, _maxScroll.Y));

				// Raises the event and marks the panel dirty only on a real change. This is what
				// ends the round trip with the host's scroll bars.
				if (value != _scrollPosition)
				{
					_scrollPosition = value;
					this.RaiseScrollPositionChanged(EventArgs.Empty);
					base.SetDirty(true, true);
				}
			}
		}

		// Default implementation assumes there is only one child.
		public Element ScrollTarget
		{
			get
			{
				if (Children.Count <= 0) return null;
				return Children[0];
			}
			set
			{
				// Assigning replaces every child, so the panel always holds at most one element;
				// null leaves it empty.
				Children.Clear();
				if (value != null)
					Children.Add(value);
			}
		}

		#endregion Properties

		#region Method

		public void ScrollIntoView(Element element)
		{
			if (element != null)
			{
				Rectangle bounds = element.GetBounds(this);
				ScrollRectIntoView(bounds);
			}
		}

		public void ScrollRectIntoView(Rectangle rect)
		{
			Element content = ScrollTarget;
			Point scrollOrigin = (content != null) ? content.GetScrollOrigin() : Point.Empty;

			// Account for content scroll origin while finding the bounds.
			Rectangle bounds = ContentBounds;
			if (scrollOrigin != Point.Empty)
				bounds = new Rectangle(scrollOrigin.X, scrollOrigin.Y, (bounds.Width - scrollOrigin.X), (bounds.Height - scrollOrigin.Y));

			Point pan = Point.Empty;
			// Example: view bottom 600 and rectangle bottom 650 give pan.Y = -50. If the rectangle
			// is taller than the view, the top check overrides it so the top edge stays visible.
			// The pan is then added to the current offset and clamped by ScrollOffset.
			if (rect.Bottom > bounds.Bottom)
				pan.Y = bounds.Bottom - rect.Bottom;
			if ((rect.Top + pan.Y) < bounds.Top)
				pan.Y = bounds.Top - rect.Top;

			if (!RightToLeft)
			{
				if (rect.Right > bounds.Right)
					pan.X = bounds.Right - rect.Right;
				if ((rect.Left + pan.X) < bounds.Left)
					pan.X = bounds.Left - rect.Left;
			}
			else
			{
				// In right-to-left mode the pan sign is reversed: overflow on the left produces a
				// negative pan and overflow on the right a positive one, which matches the
				// mirrored child placement in Layout.
				if (rect.Left < bounds.Left)
					pan.X = rect.Left - bounds.Left;
				if ((rect.Right - pan.X) > bounds.Right)
					pan.X = rect.Right - bounds.Right;
			}
			if (pan != Point.Empty)
			{
				// Offset pan values with current scroll values to get new scroll values
				pan.Offset(this.ScrollOffset);
				this.ScrollOffset = pan;
			}
		}

		// Determine whether to use smooth scroll or not ....
		public bool SmoothScrolling
		{
			get
			{
				// Reads the setting from the nearest ScrollBarPanel ancestor and gives false when
				// there is none; the setter changes nothing in that case.
				ScrollBarPanel sbp = (ScrollBarPanel)GetParentOfType(typeof(ScrollBarPanel));
				if (sbp == null) return false;
				return sbp.ScrollBarVertical.SmoothScrolling;
			}
			set
			{
				ScrollBarPanel sbp = (ScrollBarPanel)GetParentOfType(typeof(ScrollBarPanel));
				if (sbp != null)
					sbp.ScrollBarVertical.SmoothScrolling = sbp.ScrollBarHorizontal.SmoothScrolling = value;
			}
		}

		#endregion

		#region EventHandler

		protected void RaiseScrollPositionChanged(EventArgs e)
		{
			if (PositionChanged != null)
				PositionChanged(this, e);
		}

		public event EventHandler PositionChanged;

		#endregion EventHandler
	}

	#endregion ScrollContentPanel

	#region TopArea

	/// <summary>
	/// Caption row that draws the active ribbon form's title. It draws nothing when there is no
	/// form, the title is empty or the ribbon does not manage the form.
	/// </summary>
	private class CaptionTextPanel : RowPanel
	{
		private AppButtonDropDown _dropDown;

		public CaptionTextPanel(AppButtonDropDown dropDown)
		{
			HitTestable = true;
			this._dropDown = dropDown;
		}

		private C1Ribbon Ribbon
		{
			get { return _dropDown.RibbonOwner.Ribbon; }
		}

		private C1RibbonForm Parent
		{
			get { return (C1RibbonForm)this.Ribbon.ActiveForm; }
		}

		public override void RenderContent(Graphics g, Rectangle rect)
		{
			base.RenderContent(g, rect);

			if (this.Parent == null)
				return;

			C1Ribbon ribbon = this.Ribbon;
			string title = this.Parent.Text; // custom title.
			if (title.Length == 0 || !ribbon.IsFormManaged)
				return;

			C1RibbonForm parent = this.Parent;
			var alignment = ribbon.CaptionAlignment;
			bool rightToLeft = ribbon.IsRightToLeftLayout;
			// In right-to-left layout, left and right alignment swap; center stays as it is.
			if (rightToLeft)
			{
				if (alignment == HorizontalAlignment.Left)
					alignment = HorizontalAlignment.Right;
				else if (alignment == HorizontalAlignment.Right)
					alignment = HorizontalAlignment.Left;
			}

			// Get ribbon style
			RibbonStyle ribbonStyle = ribbon.RibbonStyle;

			int offsetX = ribbon.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTextOffsetX]);
			// Half of the offset, rounded up. Example: offsetX = 7 gives offset2X = 4. Left
			// alignment then moves X by 7 and narrows the width by 11, while center moves X by 4
			// and narrows it by 8.
			int offset2X = ((((offsetX) + 1) / 2));

			// Calculate bounds based on alignment
			switch (alignment)
			{
				case HorizontalAlignment.Center:
					rect.X += offset2X;
					rect.Width -= (offset2X + offset2X);
					break;
				case HorizontalAlignment.Left:
					rect.X += offsetX;
					rect.Width -= (offsetX + offset2X);
					break;
				case HorizontalAlignment.Right:
					rect.X += offset2X;
					rect.Width -= (offsetX + offset2X);
					break;
			}

			// Don't draw it if there is not enough room
			if (rect.Width < ribbon.LogicalToDeviceUnits(20))
				return;


			Font titleFont = parent.TitleFont;
			Color titleColor = ribbonStyle.ColorSet[parent.IsFormActive ? StyleColor.FormActiveText : StyleColor.FormInactiveText];

			// Use different flags for drawing strings
			TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;

			int offsetY = ribbon.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTextOffsetY]);

			rect.Height -= offsetY;
			rect.Y += offsetY;

			// Set flags according to alignment
			if (alignment == HorizontalAlignment.Center)
				flags |= TextFormatFlags.HorizontalCenter;
			else if (alignment == HorizontalAlignment.Right)
				flags |= TextFormatFlags.Right;

			// show RightToLeft text.
			if (rightToLeft) flags |= TextFormatFlags.RightToLeft;

			// Draw the ribbon title text.
			TextRenderer.DrawText(g, title, titleFont, rect, titleColor, flags);
		}
	}

	#endregion TopArea


	#region AppMenuButton

	/// <summary>
	/// Application button of the left pane. It exposes its selection through IItemSelector, for the
	/// style update, and its accessibility data through IAccessibleElement.
	/// </summary>
	private class AppMenuButton : ButtonElement, IItemSelector, IAccessibleElement
	{
		bool _selected;

		#region IItemSelector Members

		bool IItemSelector.IsSelected
		{
			get { return _selected; }
			set
			{
				// The event is raised and a repaint requested only when the value actually
				// changes.
				if (_selected != value)
				{
					_selected = value;
					OnItemSelected();
					Invalidate();
				}
			}
		}

		bool IItemSelector.IsHighlighted { get { return false; } }

		bool IItemSelector.IsChecked { get { return false; } }

		void IItemSelector.SelectItem()
		{
		}

		public event EventHandler ItemSelected;

		private void OnItemSelected()
		{
			if (ItemSelected != null)
				ItemSelected(this, EventArgs.Empty);
		}

		#endregion IItemSelector Members

		#region IAccessibleElement Members

		C1.Framework.Element IAccessibleElement.Element
		{
			get { return this; }
		}

		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get { return AccObject; }
		}

		AccessibleRole IAccessibleElement.AccessibleRole
		{
			get { return AccRole; }
		}

		string IAccessibleElement.Name
		{
			get { return AccName; }
		}

		string IAccessibleElement.Value
		{
			get { return AccValue; }
			set { AccValue = value; }
		}

		AccessibleStates IAccessibleElement.AccessibleStates
		{
			get { return AccState; }
		}

		ArrayList IAccessibleElement.ChildItems
		{
			get { return AccChildren; }
		}

		string IAccessibleElement.Description
		{
			get { return AccDefaultAction; }
		}

		void IAccessibleElement.PerformDefaultAction()
		{
			DoAccDefaultAction();
		}

		void IAccessibleElement.Select()
		{
			if (IsEnabled && IsFocusable)
				Focus();
		}

		#endregion IAccessibleElement Members

		#region Accessibility Properties

		protected virtual AccessibleObject AccObject
		{
			get
			{
				if (_accObject == null)
					_accObject = new ButtonAccessibleObject(this);
				return _accObject;
			}
		}
		ButtonAccessibleObject _accObject;

		protected virtual AccessibleRole AccRole
		{
			get { return AccessibleRole.PushButton; }
		}

		protected virtual string AccName
		{
			get
			{
				// Mnemonic markers are removed from the text; the fixed name is used when the text
				// is null or empty.
				return (this.Text != null && this.Text.Length > 0) ? UiHelper.RemoveMnemonics(this.Text) : "Application Button";
			}
		}

		protected virtual string AccValue
		{
			get { return string.Empty; }
			set { }
		}

		protected virtual AccessibleStates AccState
		{
			get
			{
				var state = AccessibleStates.None;
				// The Unavailable state takes precedence: a disabled button is never reported as
				// hot-tracked.
				if (!this.IsEnabled)
					state |= AccessibleStates.Unavailable;
				else if (this.IsHot)
					state |= AccessibleStates.HotTracked;
				return state;
			}
		}

		protected virtual ArrayList AccChildren
		{
			get { return null; }
		}

		protected virtual string AccDefaultAction
		{
			get { return "Press"; }
		}

		protected virtual void DoAccDefaultAction()
		{
			if (this.IsEnabled)
				this.OnClick();
		}

		#endregion

	}

	#endregion AppMenuButton

	#endregion NestedTypes
}

#endregion BackstageDropDown
