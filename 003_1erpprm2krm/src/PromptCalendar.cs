/*
 * Builds a drop-down month calendar for a ribbon calendar item as a 9-by-7 grid. Row 0 holds year
 * and month arrows around a title, row 1 holds weekday names, rows 2 to 7 hold 42 day cells, and
 * row 8 holds a today button. Two dates are kept apart: the owner's _date is the selected date,
 * changed by keys, day clicks and the today button, while the panel's _date is the displayed
 * month, changed by the arrows and the mouse wheel. UpdateCalendar fills the title, day names and
 * day cells from the displayed month, and ApplyStyles then styles each cell by month, today and
 * selection. The nested buttons and day elements call back into the panel and expose themselves
 * through IAccessibleElement.
 */
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

internal class CalendarPanel : GridPanel, IAccessibleElement
{
	/// <summary>
	/// Shared state lives on the owner: the selected _date, _isClosed, _highlight, _dateFormat,
	/// _needFlip and the _tab that is invalidated after changes.
	/// </summary>
	private CalendarRibbonItem _owner;
	private DockPanel _header;
	private MonthYearText _title;
	private MonthButton _prevMonth;
	private MonthButton _nextMonth;
	private YearButton _prevYear;
	private YearButton _nextYear;
	// BottomCell
	private RowPanel _bottom;
	private TodayButton _todayButton;
	// Date shown
	private DateTime _date;
	private AccessibleObject _accessible;

	/// <summary>
	/// The 9 rows are laid out as header, day names, six week rows and the bottom row; the 7
	/// columns are the days of the week.
	/// </summary>
	internal CalendarPanel(CalendarRibbonItem owner)
		: base(9, 7)
	{
		this._owner = owner;
		// Gives all seven day columns the same width so that the weeks line up.
		base.UniformColumnWidths = true;
		base.ShowFocusRectangle = false;
		base.HitTestable = true;
		base.Focusable = true;

		// Visuals
		this._header = new DockPanel();
		this._prevMonth = new MonthButton(this, -1);
		this._nextMonth = new MonthButton(this, 1);
		this._prevYear = new YearButton(this, -1);
		this._nextYear = new YearButton(this, 1);
		this._title = new MonthYearText(this);
		this._bottom = new RowPanel();
		this._todayButton = new TodayButton(this);

		// Year arrows and month arrows dock to the left and right edges, and the title fills the
		// space between them.
		this._header.AddChild(this._prevYear, DockStyle.Left);
		this._header.AddChild(this._nextYear, DockStyle.Right);
		this._header.AddChild(this._prevMonth, DockStyle.Left);
		this._header.AddChild(this._nextMonth, DockStyle.Right);
		this._header.AddChild(this._title, DockStyle.Fill);
		this._bottom.Children.Add(this._todayButton);

		this._prevMonth.ToolTipText = Strings.Calendar.PreviousMonth;
		this._nextMonth.ToolTipText = Strings.Calendar.NextMonth;
		this._prevYear.ToolTipText = Strings.Calendar.PreviousYear;
		this._nextYear.ToolTipText = Strings.Calendar.NextYear;

		// Layout
		this[0, 0].Element = this._header;
		this[0, 0].ColSpan = 7;

		// These cells stay empty until UpdateCalendar writes the culture's shortest day names into
		// them.
		for (int j = 0; j < 7; ++j)
			this[1, j].Element = new TextElement();
		for (int i = 2; i < 8; ++i)
			for (int j = 0; j < 7; ++j)
			{
				// Each day sits in its own RowPanel wrapper. The wrapper gets the cell background
				// style and the DayElement gets the text style, which is why UpdateStyle reads
				// element.Children[0] for the pressed state.
				RowPanel cell = new RowPanel();
				cell.Children.Add(new DayElement(this));
				this[i, j].Element = cell;
			}

		this[8, 0].Element = this._bottom;
		this[8, 0].ColSpan = 7;
	}

	/// <summary>
	/// Selects today's date. While the calendar is closed it only stores the date. While it is open
	/// it always redraws and moves the displayed month to today's month, even when today was
	/// already selected.
	/// </summary>
	internal void ApplyToday()
	{
		DateTime now = DateTime.Now.Date;

		if (this._owner._isClosed || this._owner._date != now)
		{
			this._owner._date = now;
			if (this._owner._isClosed)
				return;
		}

		this.UpdateCalendar(true);
		this._owner._tab.Invalidate();
	}
	/// <summary>
	/// With updateMonth true, the displayed month is reset from the owner's selection; the arrow
	/// and wheel paging passes false to keep the month it has just set.
	/// </summary>
	internal void UpdateCalendar(bool updateMonth)
	{
		if (updateMonth)
		{
			this._date = this._owner._date;

			// Dates in year 1 or 9999 are swapped for today. This keeps the walk back to the first
			// weekday and the 42-day walk forward inside DateTime's range.
			if (this._date.Year < DateTime.MinValue.Year + 1
				|| this._date.Year > DateTime.MaxValue.Year - 1)
			{
				// Fix broken dates.
				this._date = DateTime.Now.Date;
			}
		}

		// Title
		this._title.UpdateText();

		DateTime firstMonthDay = this._date;
		DateTimeFormatInfo info = this._owner._dateFormat;

		// The loop steps back from the 1st to the culture's first day of the week. For example,
		// with Sunday first, 1 March 2024 is a Friday, so it steps back five days to 25 February
		// and row 2 opens with five February days.
		firstMonthDay = new DateTime(firstMonthDay.Year, firstMonthDay.Month, 1);
		for (var fdow = info.FirstDayOfWeek; firstMonthDay.DayOfWeek != fdow; firstMonthDay = firstMonthDay.AddDays(-1))
			;

		DateTime d = firstMonthDay;

		// Day headers
		for (int j = 0; j < 7; ++j)
		{
			((TextElement)this[1, j].Element).Text = info.GetShortestDayName(d.DayOfWeek);

			// The header walk starts from that same first day, so the day names follow the
			// culture's week order.
			d = d.AddDays(1);
		}

		// Day cells
		d = firstMonthDay;

		// The grid always gets 42 consecutive dates, so every month fills six rows and is padded
		// with days from the months on either side.
		for (int i = 2; i < 8; ++i)
			for (int j = 0; j < 7; ++j)
			{
				var cell = (RowPanel)this[i, j].Element;
				DayElement day = (DayElement)cell.Children[0];
				day.Date = d;

				d = d.AddDays(1);
			}
	}

	/// <summary>
	/// Resolves the named dynamic styles. It returns true when it set a style and false for names
	/// it does not handle.
	/// </summary>
	protected override bool UpdateStyle(DynamicStyle style, Element element)
	{
		RibbonStyle rs = ((XStyleSet)style.Owner).CurrentRibbonStyle;
		StyleColorSet colors = rs.ColorSet;

		switch (style.Name)
		{
			case "Day":
				style.ForeColor = colors[StyleColor.CalendarText];
				return true;
			case "DayToday":
				// Today's text gets a one-logical-pixel border, converted to device units, and
				// then falls through to the normal day text colour.
				style.Border = (Thickness)this._owner.RibbonItem.LogicalToDeviceUnits(1);
				style.BorderBrush = colors.GetBrush(StyleColor.DayTodayBorder);
				goto case "Day";
			case "DayTrail":
				style.ForeColor = colors[StyleColor.CalendarTextInactive];
				return true;
			case "DayCell":
				// The pressed state takes priority over hot. A cell that is neither gets no back
				// brush.
				if (element.Children[0].IsPressed)
					style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.CalendarPressedDay);
				else if (element.IsHot)
					style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.CalendarHotDay);
				break;
			// This is the style of the cell that holds the selected date. Hot adds a border on top
			// of the hot brush; otherwise the toggled brush marks the selection.
			case "DayCellFocused":
				if (element.Children[0].IsPressed)
				{
					style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.CalendarPressedDay);
				}
				else if (element.IsHot)
				{
					style.Border = (Thickness)this._owner.RibbonItem.LogicalToDeviceUnits(1);
					style.BorderBrush = colors.GetBrush(StyleColor.CalendarHotToggledBorder);
					style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.CalendarHotDay);
				}
				else
					style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.CalendarToggledDay);
				break;
			default:
				return false;
		}
		return true;
	}
	/// <summary>
	/// Reads each DayElement.Date, so it has to run after UpdateCalendar has assigned the dates.
	/// </summary>
	internal void ApplyStyles(XStyleSet xs)
	{
		// Table
		this.Style = xs[XCalendarStyles.PaneGrid];

		// Header
		this._header.Style = xs[XCalendarStyles.Header];
		this._title.Style = xs[XCalendarStyles.HeaderText];
		this._prevMonth.ApplyStyle(xs);
		this._nextMonth.ApplyStyle(xs);
		this._prevYear.ApplyStyle(xs);
		this._nextYear.ApplyStyle(xs);

		// Day grid
		bool resized = false;

		// Headers
		for (int j = 0; j < 7; ++j)
		{
			if (this.SetStyle(this[1, j].Element, xs[XCalendarStyles.DayHeader]))
				resized = true;
		}

		// Day cells
		DateTime month = this._owner._date;
		DateTime now = DateTime.Now.Date;

		for (int i = 2; i < 8; ++i)
			for (int j = 0; j < 7; ++j)
			{
				RowPanel cell = (RowPanel)this[i, j].Element;
				DayElement day = (DayElement)cell.Children[0];
				DateTime d = day.Date;

				// Text
				if (d.Month != this._date.Month)
				{
					if (this.SetStyle(day, xs[XCalendarStyles.DayTrail]))
						resized = true;
				}
				else if (d == now && this._owner._highlight)
				{
					if (this.SetStyle(day, xs[XCalendarStyles.DayToday]))
						resized = true;
				}
				else if (this.SetStyle(day, xs[XCalendarStyles.Day]))
					resized = true;

				// Cell
				if (d == month)
				{
					if (this.SetStyle(cell, xs[XCalendarStyles.DayCellFocused]))
						resized = true;
				}
				else if (this.SetStyle(cell, xs[XCalendarStyles.DayCell]))
					resized = true;
			}

		// Bottom
		if (this._owner._highlight)
		{
			// The bottom row with the today button is shown only when _highlight is set.
			this._bottom.Visible = true;
			this._bottom.Style = xs[XCalendarStyles.BottomCell];
			this._todayButton.ApplyStyle(xs);
		}
		else
			this._bottom.Visible = false;

		// Resize
		if (resized)
		{
			// The widths are recomputed only when a font or padding changed. A change of colour
			// alone keeps the current layout.
			foreach (Element c in this.Columns)
				c.AutoWidth = true;

			this.AutoWidth = true;
		}
	}
	/// <summary>
	/// Assigns the style and reports whether the element's measured size may have changed. A first
	/// style on an unstyled element counts as a change; two styles with equal Font and Padding do
	/// not.
	/// </summary>
	private bool SetStyle(Element elem, Style style)
	{
		// Chesk if style has different font or padding.
		Style prevStyle = elem.Style;
		elem.Style = style;

		if (prevStyle == null)
			return style != null;

		return !Object.Equals(prevStyle.Font, style.Font)
			|| !Object.Equals(prevStyle.Padding, style.Padding);
	}

	/// <summary>
	/// Navigation keys move the owner's selected date, not the displayed month. Keys that are not
	/// listed return early and leave e.Handled unset.
	/// </summary>
	public override void OnKeyDown(KeyEventArgs e)
	{
		switch (e.KeyData)
		{
			case Keys.Enter:
				this._owner.Accept();
				break;
			case Keys.Escape:
				this._owner.Cancel();
				break;
			case Keys.Left:
				// When the owner's _needFlip is set, Left and Right swap direction.
				this.AddDays(this._owner._needFlip ? 1 : -1);
				break;
			case Keys.Right:
				this.AddDays(this._owner._needFlip ? -1 : 1);
				break;
			case Keys.Up:
				this.AddDays(-7);
				break;
			case Keys.Down:
				this.AddDays(7);
				break;
			case Keys.PageUp:
				this.AddMonths(-1);
				break;
			case Keys.PageDown:
				this.AddMonths(+1);
				break;
			case Keys.Home:
				this.MoveToBeginMonth();
				break;
			case Keys.End:
				this.MoveToEndMonth();
				break;
			case Keys.Control | Keys.PageUp:
				this.AddYears(-1);
				break;
			case Keys.Control | Keys.PageDown:
				this.AddYears(+1);
				break;
			default:
				return;
		}
		// After any handled key, the displayed month follows the selection. AddMonths(0, false)
		// always passes the year guard and redraws the grid with no shift.
		if (!this._owner._isClosed)
		{
			this._date = this._owner._date;
			this.AddMonths(0, false);
		}

		e.Handled = true;
	}
	/// <summary>
	/// Scrolling the wheel down (negative Delta) shows the next month, and with Ctrl held it shows
	/// the next year. Other modifier combinations do nothing, but the event is still reported as
	/// handled.
	/// </summary>
	public override bool OnMouseWheel(MouseEventArgs e)
	{
		switch (Control.ModifierKeys)
		{
			case Keys.None:
				this.AddMonths(e.Delta < 0 ? +1 : -1, false);
				break;
			case Keys.Control:
				this.AddMonths(e.Delta < 0 ? +1 : -1, true);
				break;
		}
		return true;
	}

	/// <summary>
	/// Read by MonthYearText to format the title from the displayed month.
	/// </summary>
	private DateTime DisplayDate
	{
		get { return this._date; }
		set { this._date = value; }
	}
	/// <summary>
	/// Pages the displayed month; with shift set, dm counts years. It redraws with updateMonth
	/// false so that the owner's selection is not copied back over it.
	/// </summary>
	private bool AddMonths(int dm, bool shift)
	{
		if (CanAddMonths(this._date, dm))
		{
			this._date = shift ? this._date.AddYears(dm) : this._date.AddMonths(dm);
			this.UpdateCalendar(false);
			this._owner._tab.Invalidate();
			this._owner.RefreshGroupItems();

			return true;
		}
		return false;
	}
	/// <summary>
	/// Moves the selection to the last day of its month, using the culture calendar's month length.
	/// For example, 10 February 2024 has 29 days in the month, so AddDays(19) gives 29 February. It
	/// makes no change if there is no format or calendar.
	/// </summary>
	private bool MoveToEndMonth()
	{
		DateTime now = this._owner._date;

		if (this._owner._dateFormat != null && this._owner._dateFormat.Calendar != null)
		{
			int days = this._owner._dateFormat.Calendar.GetDaysInMonth(now.Year, now.Month);
			this._owner._date = now.AddDays(days - now.Day);
			return true;
		}

		return false;
	}
	/// <summary>
	/// For example, the 17th gives AddDays(-16), which lands on the 1st.
	/// </summary>
	private bool MoveToBeginMonth()
	{
		DateTime now = this._owner._date;
		this._owner._date = now.AddDays(1 - now.Day);
		return true;
	}
	/// <summary>
	/// DateTime.AddYears moves 29 February to 28 February in a year that is not a leap year.
	/// </summary>
	private bool AddYears(int dy)
	{
		DateTime now = this._owner._date;

		if (CanAddMonths(now, dy))
		{
			this._owner._date = now.AddYears(dy);
			return true;
		}

		return false;
	}
	/// <summary>
	/// DateTime.AddMonths clamps the day to the end of the target month, so 31 January plus one
	/// month gives the last day of February.
	/// </summary>
	private bool AddMonths(int dm)
	{
		DateTime now = this._owner._date;

		if (CanAddMonths(now, dm))
		{
			this._owner._date = now.AddMonths(dm);
			return true;
		}

		return false;
	}
	private bool AddDays(int dd)
	{
		DateTime now = this._owner._date;

		// Days share the year-based guard, so the step size itself is never checked.
		if (CanAddMonths(now, dd))
		{
			this._owner._date = now.AddDays(dd);
			return true;
		}

		return false;
	}
	/// <summary>
	/// Checks only the year and the sign of the step. Backward moves are allowed from year 3
	/// upward, forward moves up to year 9997, and a zero step is always allowed. This keeps dates
	/// away from years 1 and 9999, which UpdateCalendar would replace.
	/// </summary>
	private static bool CanAddMonths(DateTime date, int dm)
	{
		int y = date.Year;
		bool res = true;

		if (dm < 0)
			res = y > DateTime.MinValue.Year + 1;
		else if (dm > 0)
			res = y < DateTime.MaxValue.Year - 1;

		return res;
	}

	/// <summary>
	/// Gives the nested elements access to the calendar item's format, date and Accept method.
	/// </summary>
	private CalendarRibbonItem Owner
	{
		get { return this._owner; }
	}
	Element IAccessibleElement.Element
	{
		get { return this; }
	}
	AccessibleObject IAccessibleElement.AccessibilityObject
	{
		get
		{
			// The accessible object is created on first request and reused afterwards.
			if (this._accessible == null)
				this._accessible = new ButtonAccessibleObject(this);
			return this._accessible;
		}
	}
	AccessibleRole IAccessibleElement.AccessibleRole
	{
		get { return AccessibleRole.Pane; }
	}
	string IAccessibleElement.Name
	{
		get { return "Calendar"; }
	}
	string IAccessibleElement.Value
	{
		get { return ""; }
		set { }
	}
	AccessibleStates IAccessibleElement.AccessibleStates
	{
		get { return AccessibleStates.None; }
	}
	ArrayList IAccessibleElement.ChildItems
	{
		// A new list is built on every call from the current child tree.
		get
		{
			var list = new ArrayList();
			this.CollectAccessibles(list, this.Children);
			return list;
		}
	}
	/// <summary>
	/// Adds accessible children and searches inside BasePanel children that are not accessible
	/// themselves. The children of an accessible element are not searched.
	/// </summary>
	private void CollectAccessibles(ArrayList list, ElementList children)
	{
		if (children == null)
			return;

		foreach (Element child in children)
		{
			if (child is IAccessibleElement)
				list.Add(child);
			else if (child is BasePanel)
				this.CollectAccessibles(list, child.Children);
		}
	}

	string IAccessibleElement.Description
	{
		get { return ""; }
	}
	void IAccessibleElement.PerformDefaultAction()
	{
	}
	void IAccessibleElement.Select()
	{
		this.Focus();
	}

	/// <summary>
	/// Arrow button that pages the displayed month by _increment, which is -1 or +1. As a
	/// RepeatButtonElement it may fire repeatedly while held.
	/// </summary>
	private class MonthButton : RepeatButtonElement, IAccessibleElement
	{
		private CalendarPanel _owner;
		private Element _arrow;
		private int _increment;
		private AccessibleObject _accessible;

		internal MonthButton(CalendarPanel owner, int increment)
		{
			this._owner = owner;
			this._increment = increment;
			this._arrow = new Element();
			this.Children.Add(this._arrow);
		}

		/// <summary>
		/// The arrow glyph is chosen by direction and coloured pressed first, then hot, then
		/// normal. It is mirrored according to the style's RightToLeft.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle style, Element element)
		{
			RibbonStyle rs = ((XStyleSet)style.Owner).CurrentRibbonStyle;

			switch (style.Name)
			{
				case "PrevNextArrow":
					style.BackImage = rs.GlyphSet.GetColored(
						(this._increment < 0 ?
						StyleGlyph.PrevMonthArrow :
						StyleGlyph.NextMonthArrow),
						rs.ColorSet[(this.IsPressed ?
							StyleColor.CalendarArrowGlyphPressed :
							(this.IsHot ?
								StyleColor.CalendarArrowGlyphHot :
								StyleColor.CalendarArrowGlyph))],
						style.RightToLeft);
					return true;
			}
			return false;
		}
		internal void ApplyStyle(XStyleSet xs)
		{
			RibbonStyle rs = xs.CurrentRibbonStyle;
			Size glyph;

			// Button
			if (this._increment < 0)
			{
				this.Style = xs[XCalendarStyles.PrevButton];
				glyph = rs.GlyphSet.GetSize(StyleGlyph.PrevMonthArrow);
			}
			else
			{
				this.Style = xs[XCalendarStyles.NextButton];
				glyph = rs.GlyphSet.GetSize(StyleGlyph.NextMonthArrow);
			}

			// The button size is the glyph size inflated by the button style, while the arrow
			// child keeps the exact glyph size.
			this.Size = this.Style.Inflate(glyph);

			// Arrow
			this._arrow.Style = xs[XCalendarStyles.PrevNextArrow];
			this._arrow.Size = glyph;
		}
		protected override void OnClick()
		{
			this._owner.AddMonths(this._increment, false);
		}
		/// <summary>
		/// Copies the button's hot state onto the arrow child, whose dynamic style and accessible
		/// state depend on it.
		/// </summary>
		protected override void OnStateChanged(ElementFlags mask)
		{
			base.OnStateChanged(mask);

			if (this.IsHot != ((mask & ElementFlags.MouseOver) != 0))
				this._arrow.IsHot = this.IsHot;
		}

		Element IAccessibleElement.Element
		{
			get { return this; }
		}
		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get
			{
				if (this._accessible == null)
					this._accessible = new ButtonAccessibleObject(this);
				return this._accessible;
			}
		}
		AccessibleRole IAccessibleElement.AccessibleRole
		{
			get { return AccessibleRole.PushButton; }
		}
		string IAccessibleElement.Name
		{
			get { return (this._increment > 0) ? "NextMontArrow" : "PrevMontArrow"; }
		}
		string IAccessibleElement.Value
		{
			get { return ""; }
			set { }
		}
		AccessibleStates IAccessibleElement.AccessibleStates
		{
			get
			{
				AccessibleStates states = AccessibleStates.None;
				if (this._arrow.IsHot)
					states |= AccessibleStates.HotTracked;
				return states;
			}
		}
		ArrayList IAccessibleElement.ChildItems
		{
			get { return null; }
		}

		string IAccessibleElement.Description
		{
			get { return "Press"; }
		}
		/// <summary>
		/// Accessibility clients trigger the same month paging as a mouse click.
		/// </summary>
		void IAccessibleElement.PerformDefaultAction()
		{
			this.OnClick();
		}
		void IAccessibleElement.Select()
		{
			this.Focus();
		}
	}
	/// <summary>
	/// Same layout and behaviour as MonthButton, but with year glyphs. A click passes shift true,
	/// so _increment counts years.
	/// </summary>
	private class YearButton : RepeatButtonElement, IAccessibleElement
	{
		private CalendarPanel _owner;
		private Element _arrow;
		private int _increment;
		private AccessibleObject _accessible;

		internal YearButton(CalendarPanel owner, int increment)
		{
			this._owner = owner;
			this._increment = increment;
			this._arrow = new Element();
			this.Children.Add(this._arrow);
		}

		protected override bool UpdateStyle(DynamicStyle style, Element element)
		{
			RibbonStyle rs = ((XStyleSet)style.Owner).CurrentRibbonStyle;

			switch (style.Name)
			{
				case "PrevNextArrow":
					style.BackImage = rs.GlyphSet.GetColored(
						(this._increment < 0 ?
						StyleGlyph.PrevYearArrow :
						StyleGlyph.NextYearArrow),
						rs.ColorSet[(this.IsPressed ?
							StyleColor.CalendarArrowGlyphPressed :
							(this.IsHot ?
								StyleColor.CalendarArrowGlyphHot :
								StyleColor.CalendarArrowGlyph))],
						style.RightToLeft);
					return true;
			}
			return false;
		}
		internal void ApplyStyle(XStyleSet xs)
		{
			RibbonStyle rs = xs.CurrentRibbonStyle;
			Size glyph;

			// Button
			if (this._increment < 0)
			{
				this.Style = xs[XCalendarStyles.PrevButton];
				glyph = rs.GlyphSet.GetSize(StyleGlyph.PrevYearArrow);
			}
			else
			{
				this.Style = xs[XCalendarStyles.NextButton];
				glyph = rs.GlyphSet.GetSize(StyleGlyph.NextYearArrow);
			}

			this.Size = this.Style.Inflate(glyph);

			// Arrow
			this._arrow.Style = xs[XCalendarStyles.PrevNextArrow];
			this._arrow.Size = glyph;
		}
		protected override void OnClick()
		{
			// The shift flag makes AddMonths call AddYears on the displayed date.
			this._owner.AddMonths(this._increment, true);
		}
		protected override void OnStateChanged(ElementFlags mask)
		{
			base.OnStateChanged(mask);

			if (this.IsHot != ((mask & ElementFlags.MouseOver) != 0))
				this._arrow.IsHot = this.IsHot;
		}

		Element IAccessibleElement.Element
		{
			get { return this; }
		}
		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get
			{
				if (this._accessible == null)
					this._accessible = new ButtonAccessibleObject(this);
				return this._accessible;
			}
		}
		AccessibleRole IAccessibleElement.AccessibleRole
		{
			get { return AccessibleRole.PushButton; }
		}
		string IAccessibleElement.Name
		{
			get { return (this._increment > 0) ? "NextYearArrow" : "PrevYearArrow"; }
		}
		string IAccessibleElement.Value
		{
			get { return ""; }
			set { }
		}
		AccessibleStates IAccessibleElement.AccessibleStates
		{
			get
			{
				AccessibleStates states = AccessibleStates.None;
				if (this._arrow.IsHot)
					states |= AccessibleStates.HotTracked;
				return states;
			}
		}
		ArrayList IAccessibleElement.ChildItems
		{
			get { return null; }
		}

		string IAccessibleElement.Description
		{
			get { return "Press"; }
		}
		void IAccessibleElement.PerformDefaultAction()
		{
			this.OnClick();
		}
		void IAccessibleElement.Select()
		{
			this.Focus();
		}
	}
	/// <summary>
	/// Shows the displayed month and year in the title.
	/// </summary>
	private class MonthYearText : TextElement
	{
		private CalendarPanel _owner;

		internal MonthYearText(CalendarPanel owner)
		{
			this._owner = owner;
		}
		internal void UpdateText()
		{
			// The standard "Y" year-month pattern comes from the owner's DateTimeFormatInfo; for
			// example, the en-US format gives "March 2024".
			this.Text = this._owner.DisplayDate.ToString("Y",
				this._owner.Owner._dateFormat);
		}
	}
	/// <summary>
	/// A single day cell. It shows the day number while holding the full date, and it is not
	/// focusable itself because keyboard focus stays on the panel.
	/// </summary>
	internal class DayElement : ValueElement, IAccessibleElement
	{
		private CalendarPanel _owner;
		private DateTime _date;
		private AccessibleObject _accessible;

		public DayElement(CalendarPanel owner)
		{
			this._owner = owner;
			this.HitTestable = true;
			this.Focusable = false;
		}

		public DateTime Date
		{
			get { return this._date; }
			set
			{
				// Only the day number is shown, so dates from neighbouring months display just as
				// their day.
				this.Value = value.Day;
				this._date = value;
			}
		}


		public override void OnMouseUp(MouseEventArgs e)
		{
			// The date is selected when the left button is released, not when it is pressed.
			if (e.Button == MouseButtons.Left)
				this.SelectDate();
		}

		/// <summary>
		/// Clears the pressed look, then writes the date to the owner and accepts it. It does this
		/// when the year lies between 3 and 9997, or when the day falls in the displayed month. A
		/// trailing day in year 2, for example, is ignored.
		/// </summary>
		private void SelectDate()
		{
			this.IsPressed = false;

			DateTime date = this.Date;

			if (date.Year >= DateTime.MinValue.Year + 2
				&& date.Year <= DateTime.MaxValue.Year - 2
				|| date.Month == this._owner._date.Month)
			{
				CalendarRibbonItem owner = this._owner.Owner;
				owner._date = date;
				owner.Accept();
			}
		}


		Element IAccessibleElement.Element
		{
			get { return this; }
		}
		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get
			{
				if (this._accessible == null)
					this._accessible = new ButtonAccessibleObject(this);
				return this._accessible;
			}
		}
		AccessibleRole IAccessibleElement.AccessibleRole
		{
			get { return AccessibleRole.PushButton; }
		}
		string IAccessibleElement.Name
		{
			// Uses the parameterless DateTime.ToString, so the text follows the current culture
			// and includes the time of day.
			get { return this.Date.ToString(); }
		}
		string IAccessibleElement.Value
		{
			get { return this.Date.ToString(); }
			set { }
		}
		AccessibleStates IAccessibleElement.AccessibleStates
		{
			get
			{
				// Every day reports itself as selectable; it reports selected only while it is
				// pressed.
				AccessibleStates states = AccessibleStates.Selectable;
				if (this.IsPressed)
					states |= AccessibleStates.Selected;
				if (this.IsHot)
					states |= AccessibleStates.HotTracked;
				return states;
			}
		}
		ArrayList IAccessibleElement.ChildItems
		{
			get { return null; }
		}

		string IAccessibleElement.Description
		{
			get { return "Press"; }
		}
		void IAccessibleElement.PerformDefaultAction()
		{
			this.SelectDate();
		}
		void IAccessibleElement.Select()
		{
			this.Focus();
		}
	}
	/// <summary>
	/// The today button shows a small sample box, styled like today's cell, next to a label with
	/// today's date.
	/// </summary>
	private class TodayButton : ButtonElement, IAccessibleElement
	{
		private CalendarPanel _owner;
		private RowPanel _motif;
		private TextElement _label;
		private AccessibleObject _accessible;

		internal TodayButton(CalendarPanel owner)
		{
			this._owner = owner;
			this._motif = new RowPanel();
			this._label = new TextElement();
			this.Orientation = Orientation.Horizontal;
			this.Children.Add(this._motif);
			this.Children.Add(this._label);
		}

		/// <summary>
		/// Gives the sample box the same border as today's cell in the grid, without changing the
		/// text colour.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle style, Element element)
		{
			StyleColorSet colors = ((XStyleSet)style.Owner).CurrentRibbonStyle.ColorSet;

			switch (style.Name)
			{
				case "DayToday":
					style.Border = (Thickness)this._owner.Owner.RibbonItem.LogicalToDeviceUnits(1);
					style.BorderBrush = colors.GetBrush(StyleColor.DayTodayBorder);
					return true;
			}
			return false;
		}
		internal void ApplyStyle(XStyleSet xs)
		{
			// Button
			this.Style = xs[XCalendarStyles.TodayDemo];

			// Motif
			this._motif.Style = xs[XCalendarStyles.DayToday];
			this._motif.Size = new Size(24, 15);

			// Label
			this._label.Style = xs[XCalendarStyles.TodayDemoText];

			string format = this._owner.Owner._shortDatePattern;
			DateTime today = DateTime.Now.Date;

			// An empty owner pattern falls back to the short date string. Otherwise the custom
			// pattern is used, and the result is inserted into the localized Today text.
			format = (format.Length == 0) ? today.ToShortDateString() : today.ToString(format);
			this._label.Text = String.Format(Strings.Calendar.Today, format);
		}
		/// <summary>
		/// Selects today through ApplyToday, which redraws the calendar but does not call Accept.
		/// </summary>
		protected override void OnClick()
		{
			this._owner.ApplyToday();
		}

		Element IAccessibleElement.Element
		{
			get { return this; }
		}
		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get
			{
				if (this._accessible == null)
					this._accessible = new ButtonAccessibleObject(this);
				return this._accessible;
			}
		}
		AccessibleRole IAccessibleElement.AccessibleRole
		{
			get { return AccessibleRole.StaticText; }
		}
		string IAccessibleElement.Name
		{
			get { return "Today"; }
		}
		string IAccessibleElement.Value
		{
			get { return this._label.Text; }
			set { }
		}
		AccessibleStates IAccessibleElement.AccessibleStates
		{
			get { return AccessibleStates.None; }
		}
		ArrayList IAccessibleElement.ChildItems
		{
			get { return null; }
		}

		string IAccessibleElement.Description
		{
			get { return "Click"; }
		}
		void IAccessibleElement.PerformDefaultAction()
		{
			this.OnClick();
		}
		void IAccessibleElement.Select()
		{
			this.Focus();
		}
	}
}
