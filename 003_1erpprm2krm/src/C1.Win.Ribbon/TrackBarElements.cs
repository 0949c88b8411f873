/*
 * Implements a track bar for the ribbon or status bar: a dock panel with a minus button docked
 * left, a plus button docked right, and a slider filling the middle that holds the thumb. The
 * thumb is not positioned directly; Render sets the slider style's left padding from the current
 * value and then lays out the whole element tree again. Values change through the repeat buttons,
 * which step by StepFrequency, and through a left press on the slider or a left drag on the thumb,
 * both mapped by SetValueFromPoint. Each of these paths calls FireScroll only when Value actually
 * changes. UpdateStyle picks status bar or ribbon colours from enabled, pressed and hot state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

namespace C1.Win.Ribbon
{
	internal class TrackBarElement : XRibbonElement
	{
		DockPanel panel;
		PressRepeatButton minusButton;
		PressRepeatButton plusButton;
		TrackBarSlider trackbar;
		TrackBarThumb thumb;
		/// <summary>
		/// Last TrackWidth in logical units. -1 means TrackWidth was never set, so
		/// RescaleConstantsForDpi leaves the panel width alone.
		/// </summary>
		int _innerWidth = -1;

		internal TrackBarElement(IRibbonItem owner) : base(owner)
		{
			Focusable = true;
			SetAutoSize(true, false);
		}

		protected override void Initialize()
		{
			base.Initialize();
			this.panel = new DockPanel();

			this.minusButton = new PressRepeatButton(this, "Minus");
			minusButton.Click += new EventHandler(minusButton_Click);
			this.minusButton.PrimaryMouseUp += new MouseEventHandler(repeatButton_PrimaryMouseUp);
			// RepeatDelay and RepeatInterval write both buttons together but read back only the
			// plus button's values.
			this.minusButton.Delay = 500;
			this.minusButton.Interval = 150;
			
			this.plusButton = new PressRepeatButton(this, "Plus");
			plusButton.Click += new EventHandler(plusButton_Click);
			this.plusButton.PrimaryMouseUp += new MouseEventHandler(repeatButton_PrimaryMouseUp);
			this.plusButton.Delay = 500;
			this.plusButton.Interval = 150;

			this.trackbar = new TrackBarSlider(this);
			this.thumb = new TrackBarThumb(this);

			Children.Add(this.panel);
			this.panel.AddChild(this.minusButton, System.Windows.Forms.DockStyle.Left);
			this.panel.AddChild(this.plusButton, System.Windows.Forms.DockStyle.Right);
			this.panel.AddChild(this.trackbar, System.Windows.Forms.DockStyle.Fill);
			// The thumb is a child of the slider, so the left padding that Render puts on the
			// slider style slides the thumb along the track.
			this.trackbar.Children.Add(this.thumb);
		}

		internal override bool IsAutoSized
		{
		    get
		    {
		        return true;
		    }
		}

		internal int RepeatDelay
		{
			get
			{
				return plusButton.Delay;
			}
			set
			{
				minusButton.Delay = value;
				plusButton.Delay = value;
			}
		}

		internal int RepeatInterval
		{
			get
			{
				return plusButton.Interval;
			}
			set
			{
				minusButton.Interval = value;
				plusButton.Interval = value;
			}
		}

		/// <summary>
		/// The getter returns device pixels while the setter takes logical units, so the two differ
		/// when scaled. At 144 DPI, setting 100 gives a panel width of 150.
		/// </summary>
		internal int TrackWidth
		{
			get
			{
				return panel.Width;
			}
			set
			{
				_innerWidth = value;
				panel.Width = RibbonItem.LogicalToDeviceUnits(value); // scale from 96
				// Button widths are recomputed here only after a style exists; before that,
				// ApplyStyle sizes them.
				if (minusButton.Style != null)
				{
					RibbonStyle style = CurrentRibbonStyle;
					Size size = style.GlyphSet.GetSize(StyleGlyph.MinusButton);
					minusButton.Width = minusButton.Style.InflateWidth(size.Width);
					minusButton.SetFlags(ElementFlags.NotDirty, true);
					size = style.GlyphSet.GetSize(StyleGlyph.PlusButton);
					plusButton.Width = plusButton.Style.InflateWidth(size.Width);
					plusButton.SetFlags(ElementFlags.NotDirty, true);
				}
			}
		}

		private TrackBarSlider Track
		{
			get
			{
				return this.trackbar;
			}
		}

		private TrackBarThumb Thumb
		{
			get
			{
				return this.thumb;
			}
		}

		protected override bool UpdateStyle(DynamicStyle style, Element e)
		{
			RibbonStyle rs = (style.Owner as XStyleSet).CurrentRibbonStyle;
			StyleGlyph glyph = StyleGlyph.None;
	
			// Only the two buttons get a glyph image. In the colour choice, disabled outranks
			// pressed, and pressed outranks hot.
			if (e == minusButton)
			{
				glyph = StyleGlyph.MinusButton;
			}
			else if (e == plusButton)
			{
				glyph = StyleGlyph.PlusButton;
			}

			if (glyph != 0)
			{
				StyleColor sc;
				if (UseStatusBarElementStyles)
				{
					if (!e.IsEnabled)
						sc = StyleColor.StatusTrackBarDisabledGlyph;
					else if (e.IsPressed)
						sc = StyleColor.StatusTrackBarPressedGlyph;
					else if (e.IsHot)
						sc = StyleColor.StatusTrackBarHotGlyph;
					else
						sc = StyleColor.StatusTrackBarGlyph;
				}
				else
				{
					if (!e.IsEnabled)
						sc = StyleColor.RibbonTrackBarDisabledGlyph;
					else if (e.IsPressed)
						sc = StyleColor.RibbonTrackBarPressedGlyph;
					else if (e.IsHot)
						sc = StyleColor.RibbonTrackBarHotGlyph;
					else
						sc = StyleColor.RibbonTrackBarGlyph;
				}

				style.BackImage = rs.GlyphSet.GetColored(glyph, rs.ColorSet[sc], style.RightToLeft);
				return true;
			}

			// The thumb colour follows the whole element's enabled state and the slider's hot
			// state, so hovering anywhere on the track highlights the thumb.
			if (e == thumb)
			{
				StyleColor sc;
				if (UseStatusBarElementStyles)
				{
					if (!IsEnabled)
						sc = StyleColor.StatusTrackBarDisabledGlyph;
					else if (thumb.IsPressed)
						sc = StyleColor.StatusTrackBarPressedGlyph;
					else if (trackbar.IsHot)
						sc = StyleColor.StatusTrackBarHotGlyph;
					else
						sc = StyleColor.StatusTrackBarGlyph;
				}
				else
				{
					if (!IsEnabled)
						sc = StyleColor.RibbonTrackBarDisabledGlyph;
					else if (thumb.IsPressed)
						sc = StyleColor.RibbonTrackBarPressedGlyph;
					else if (trackbar.IsHot)
						sc = StyleColor.RibbonTrackBarHotGlyph;
					else
						sc = StyleColor.RibbonTrackBarGlyph;
				}
				style.BackBrushProvider = rs.ColorSet.CreateProvider(sc);
				return true;
			}

			if (e == trackbar)
			{
				int height = trackbar.Height;
				// Splits the height into top and bottom borders that always total height minus
				// one. For height 10 this gives top 10-5-1=4 and bottom 5, leaving a one-pixel
				// line in the middle.
				style.Border = new Thickness(0, height - (height >> 1) - 1, 0, height >> 1);

				StyleColor sc;
				if (UseStatusBarElementStyles)
				{
					if (!trackbar.IsEnabled)
						sc = StyleColor.StatusTrackBarDisabled;
					else
						sc = StyleColor.StatusTrackBar;
				}
				else
				{
					if (!trackbar.IsEnabled)
						sc = StyleColor.RibbonTrackBarDisabled;
					else
						sc = StyleColor.RibbonTrackBar;
				}
				style.BackBrushProvider = rs.ColorSet.CreateProvider(sc);
				return true;
			}
			return false;
		}

		internal override void ApplyStyle(XStyleSet s)
		{
			RibbonStyle style = s.CurrentRibbonStyle;

			AutoWidth = true;
			
			// A hidden item outside the status bar collapses to zero width and skips the rest of
			// the styling.
			if (IsHidden && !IsInStatusBar)
			{
				Width = 0;
				return;
			}
			
			if(IsStatusBarItem)
			{
				Height = RibbonItem.LogicalToDeviceUnits(style.ConstSet[StyleConst.StatusBarHeight]);
				UseStatusBarElementStyles = true;
			}
			else
			{
				Height = RibbonItem.LogicalToDeviceUnits(style.ConstSet[(UsesLargeButtonHeight ? StyleConst.LargeButtonHeight : StyleConst.MediumButtonHeight)]);
				UseStatusBarElementStyles = false;
			}
			
			this.minusButton.Style = s[XElementStyles.TrackBarButton];
			System.Drawing.Size sizeDecButton = style.GlyphSet.GetSize(StyleGlyph.MinusButton);
			minusButton.Width = minusButton.Style.InflateWidth(sizeDecButton.Width);
			minusButton.SetFlags(ElementFlags.NotDirty, true);

			this.plusButton.Style = s[XElementStyles.TrackBarButton];
			System.Drawing.Size sizeIncButton = style.GlyphSet.GetSize(StyleGlyph.PlusButton);
			plusButton.Width = plusButton.Style.InflateWidth(sizeIncButton.Width);
			plusButton.SetFlags(ElementFlags.NotDirty, true);

			if (SpreadsContents)
			{
				// Works on a clone so that the alignment change and the height added from padding
				// and margins stay local to this element.
				Style = s[XCommonStyles.SpreadContents].Clone();
				Style.VerticalAlignment = C1.Framework.Alignment.Center;
				this.Height = this.Height + (Style.Padding.Height + Style.Margins.Height);
			}
			else
			{
				Style = s[XElementStyles.TrackBarOuter];
			}

			panel.Style = s[XElementStyles.TrackBarInner];
			// Cloned because Render rewrites this style's Padding to place the thumb, and each
			// track bar needs its own copy.
			trackbar.Style = s[XElementStyles.TrackBarSlider].Clone();

			thumb.Style = s[XElementStyles.TrackBarThumb];
			thumb.Size = RibbonItem.LogicalToDeviceUnits(new Size(style.ConstSet[StyleConst.TrackBarThumbWidth], style.ConstSet[StyleConst.TrackBarThumbHeight]));
		}

		public override void Render(Graphics g, Rectangle clipBounds)
		{
			RibbonTrackBar rtb = this.TrackBar;
			int range = rtb.Maximum - rtb.Minimum;
			double pos;
			int distance;
			// pos is the thumb's travel in pixels. Example: panel 200, margins 10, buttons 20 each
			// and thumb 10 give pos 140. With Minimum 0, Maximum 100 and Value 25, distance is
			// 25*140/100=35.
			pos = panel.Width - panel.Style.Margins.Width - minusButton.Width - plusButton.Width - thumb.Width;
			distance = (int)(((rtb.Value - rtb.Minimum) * pos) / range);
			bool isRightToLeft = this.ActualRightToLeft;
			Style trackSliderStyle = trackbar.Style;

			if (trackSliderStyle != null)
			{
				// Dirtying and re-laying out from the root element happen only when the offset
				// changed, so the thumb moves before painting without relayout on every frame.
				if (trackSliderStyle.Padding.Left != distance)
				{
					trackSliderStyle.Padding = new Thickness(distance, 0, 0, 0);
					this.SetDirty();
					Element parent = this;
					while (parent.Parent != null)
						parent = parent.Parent;
					parent.Layout(g);
				}
			}
			base.Render(g, clipBounds);

			// No ticks are drawn when the frequency is not positive or does not fit at least twice
			// in the range.
			if (rtb.TickFrequency <= 0 || rtb.TickFrequency >= rtb.Maximum - rtb.Minimum)
				return;
			
			XView view = RibbonItem.RibbonControl as XView;
			if (view == null)
				return;
			
			Rectangle thumbBounds = view.GetBounds(thumb);
			Rectangle trackBounds = view.GetBounds(trackbar);

			// The first and last ticks sit half a thumb in from each end, and pos becomes pixels
			// per value unit. Example: track 110 wide, thumb 10 and range 100 give (110-5-5)/100 =
			// 1.
			int thumbLength = thumbBounds.Width / 2;
			int thumbCenter = thumbBounds.Height / 2 + thumbBounds.Y;

			pos = (double)(trackBounds.Width - thumbLength - thumbLength) / range;
			int lowerBound = 0;
			// In the status bar, ticks skip both ends. With range 100 and frequency 25, ticks land
			// at 25, 50 and 75, instead of 0, 25, 50, 75 and 100.
			if (UseStatusBarElementStyles)
			{
				lowerBound = rtb.TickFrequency;
				range -= rtb.TickFrequency;
			}

			RibbonStyle style = CurrentRibbonStyle;
			
			int slotCenter;
			int slotWidth = RibbonItem.LogicalToDeviceUnits(style.ConstSet[StyleConst.TrackBarTickWidth]);
			int slotHeight = RibbonItem.LogicalToDeviceUnits(style.ConstSet[StyleConst.TrackBarTickHeight]);
			int slotTop = (trackBounds.Height - slotHeight) / 2 + trackBounds.Y;

			// Ticks are drawn only when their spacing in pixels exceeds the tick width.
			if ((int)(pos * rtb.TickFrequency) > slotWidth)
			{
				for (; range >= lowerBound; lowerBound += rtb.TickFrequency)
				{
					slotCenter = thumbLength + (int)(pos * lowerBound);
					// Right-to-left mirrors each offset from the track's right edge; the tick is
					// then shifted left by half its width so it is centred.
					if (isRightToLeft)
						slotCenter = trackBounds.Right - slotCenter;
					else
						slotCenter = trackBounds.X + slotCenter;
					slotCenter = slotCenter - (slotWidth >> 1);

					// A tick is skipped when either of its edges falls inside the thumb at the
					// thumb's vertical centre.
					if (!thumbBounds.Contains(slotCenter, thumbCenter) && !thumbBounds.Contains(slotCenter + slotWidth - 1, thumbCenter))
					{
						StyleColor sc;
						if (UseStatusBarElementStyles)
						{
							if (!trackbar.IsEnabled)
								sc = StyleColor.StatusTrackBarDisabled;
							else
								sc = StyleColor.StatusTrackBar;
						}
						else
						{
							if (!trackbar.IsEnabled)
								sc = StyleColor.RibbonTrackBarDisabled;
							else
								sc = StyleColor.RibbonTrackBar;
						}
						g.FillRectangle(style.ColorSet.GetBrush(sc), slotCenter, slotTop, slotWidth, slotHeight);
					}
				}
			}
		}

		public override Element HitTest(Point pt) { 
			if (!IsHot && !IsMouseDown() && !trackbar.IsHot && !thumb.IsHot && !minusButton.IsHot && !plusButton.IsHot) // (the part under the mouse is hot, not the track bar: a button pressed there is taken)
			{
				// When nothing in the element is hot or pressed, hits are refused while the
				// application lacks focus or any mouse button is down.
				if (!ApplicationHasFocus(false) || Control.MouseButtons != MouseButtons.None)
					return null;
			}
			return base.HitTest(pt);
		}

		protected override void OnStateChanged(ElementFlags flags)
		{
			base.OnStateChanged(flags);
			if (IsHot ^ ((flags & ElementFlags.HasHover)==ElementFlags.HasHover)) //IsHot changed
			{
				UpdateSettings();
			}
		}

		protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
		{
			base.RescaleConstantsForDpi(oldDpi, newDpi);

			// Re-applies the logical TrackWidth at the new DPI, but only when TrackWidth was set.
			if (_innerWidth > -1)
			{
				panel.Width = RibbonItem.LogicalToDeviceUnits(_innerWidth);

				if (minusButton.Style != null)
				{
					RibbonStyle style = CurrentRibbonStyle;
					Size size = style.GlyphSet.GetSize(StyleGlyph.MinusButton);
					minusButton.Width = minusButton.Style.InflateWidth(size.Width);
					minusButton.SetFlags(ElementFlags.NotDirty, true);
					size = style.GlyphSet.GetSize(StyleGlyph.PlusButton);
					plusButton.Width = plusButton.Style.InflateWidth(size.Width);
					plusButton.SetFlags(ElementFlags.NotDirty, true);
				}
			}
		}

		internal RibbonTrackBar TrackBar
		{
			get
			{
				// The cast throws if the owning item is not a RibbonTrackBar.
				return (RibbonTrackBar)this.RibbonItem;
			}
		}

		//event forwarders
		void repeatButton_PrimaryMouseUp(object sender, MouseEventArgs e)
		{
			TrackBar.FireMouseUp(e);
		}

		void plusButton_Click(object sender, EventArgs e)
		{
			RibbonTrackBar tb = TrackBar;
			// A true result from FirePlusClick skips the default step.
			if (tb.FirePlusClick())
				return;
			// Moves to the next multiple of StepFrequency above Minimum, capped at Maximum. With
			// Minimum 0 and step 10, Value 23 gives 30 and Value 30 gives 40.
			int val = ((tb.Value - tb.Minimum) / tb.StepFrequency + 1) * tb.StepFrequency + tb.Minimum;
			if (val > tb.Maximum)
				val = tb.Maximum;
			if (tb.Value != val)
			{
				tb.Value = val;
				tb.FireScroll();
			}
		}

		void minusButton_Click(object sender, EventArgs e)
		{
			RibbonTrackBar tb = TrackBar;
			if (tb.FireMinusClick())
				return;
			// Moves to the previous multiple of StepFrequency. Value 23 gives 20, while Value 20
			// is exact, so it drops one more step to 10. At Minimum the result falls below Minimum
			// and Value is left unchanged.
			int val = (tb.Value - tb.Minimum) / tb.StepFrequency;
			if (val * tb.StepFrequency + tb.Minimum == tb.Value)
				--val;
			val = (val * tb.StepFrequency) + tb.Minimum;
			if (val >= tb.Minimum && tb.Value != val)
			{
				tb.Value = val;
				tb.FireScroll();
			}
		}

		/// <summary>
		/// Hover can be suppressed by the slider while the left button is held on it. Mouse enter
		/// and leave set IsHot directly rather than calling the base handlers.
		/// </summary>
		private class TrackBarThumb : Element
		{
			TrackBarElement _owner;
			bool _suspendHover;

			internal TrackBarThumb(TrackBarElement owner)
			{
				_owner = owner;
				HitTestable = true;
			}

			internal void SetHoverSuppressed(bool suspend)
			{
				_suspendHover = suspend;
			}

			public override void OnMouseEnterHover(EventArgs e)
			{
				if (!_suspendHover)
					base.OnMouseEnterHover(e);
			}

			public override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				// A left-button drag over the thumb is handed to the slider so it maps the point
				// to a value.
				if (e.Button == MouseButtons.Left)
					_owner.Track.SetValueFromPoint(e.X, e.Y);
			}

			public override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				if (e.Button == MouseButtons.Left)
					_owner.TrackBar.FireMouseUp(e);
			}

			public override void OnMouseEnter(EventArgs e)
			{
				IsHot = true;
			}

			public override void OnMouseLeave(EventArgs e)
			{
				IsHot = false;
			}
		}

		private class TrackBarSlider : RowPanel
		{
			TrackBarElement _owner;

			internal TrackBarSlider(TrackBarElement owner)
			{
				_owner = owner;
				HitTestable = true;
			}

			public override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				// A left press focuses the track bar, suppresses thumb hover and jumps the value
				// to the pressed point.
				if (e.Button == MouseButtons.Left)
				{
					_owner.Focus();
					_owner.Thumb.SetHoverSuppressed(true);
					SetValueFromPoint(e.X, e.Y);
				}
			}

			public override void OnMouseUp(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left)
					_owner.Thumb.SetHoverSuppressed(false);
				base.OnMouseUp(e);
				if (e.Button == MouseButtons.Left)
					_owner.TrackBar.FireMouseUp(e);
			}

			/// <summary>
			/// Clears hover suppression when capture is lost, so it does not stay set after a drag
			/// that ends without a mouse up.
			/// </summary>
			public override void OnMouseLostCapture(MouseEventArgs e)
			{
				_owner.Thumb.SetHoverSuppressed(false);
				base.OnMouseLostCapture(e);
			}

			protected override void OnStateChanged(ElementFlags flags)
			{
				base.OnStateChanged(flags);
				// Mirrors the slider's hot state onto the thumb, which UpdateStyle reads when
				// colouring the thumb.
				if (IsHot ^ ((flags & ElementFlags.HasHover) == ElementFlags.HasHover)) //IsHot changed
				{
					_owner.Thumb.IsHot = IsHot;
				}
			}

			protected override void LayoutChildren(Graphics g)
			{
				this.SetFlags(ElementFlags.Arranged, false);
				base.LayoutChildren(g);
				this.SetFlags(ElementFlags.Arranged, true);
			}

			internal void SetValueFromPoint(int x, int y)
			{
				if (!(_owner.RibbonItem.RibbonControl is XView view))
					return;
				
				Rectangle trackBounds = view.GetBounds(this);
				// Points outside the slider are ignored.
				if (!trackBounds.Contains(x, y))
					return;
				Rectangle thumbBounds = view.GetBounds(_owner.Thumb);

				double pos, diff;
				int thumbLength = thumbBounds.Width / 2;
				// Maps x to a fraction of the travel between the two extreme thumb centres.
				// Example: track at X 0, width 110, thumb 10 gives pos 100. Then x 55 gives
				// (55-5)/100 = 0.5, which is 100 for a range of 0 to 200. A track no wider than
				// the thumb gives a zero or negative fraction, which clamps to Minimum.
				pos = trackBounds.Width - thumbLength - thumbLength;
				if (pos > 0)
				{
					if (!_owner.ActualRightToLeft)
						diff = (x - trackBounds.X - thumbLength) / pos;
					else
						diff = (trackBounds.Right - thumbLength - x) / pos;
				}
				else
					diff = pos;
				
				RibbonTrackBar rtb = _owner.TrackBar;
				// Rounding to the nearest unit can fall just outside the range near the ends; for
				// example x 3 gives -0.02*200 = -4, which the check below clamps to Minimum.
				int val = (int)Math.Round(diff * (rtb.Maximum - rtb.Minimum));
				val += rtb.Minimum;

				if (val < rtb.Minimum)
					val = rtb.Minimum;
				else if (val > rtb.Maximum)
					val = rtb.Maximum;

				if (rtb.Value != val)
				{
					rtb.Value = val;
					rtb.FireScroll();
				}
			}
		}
	}
}
