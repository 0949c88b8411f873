/*
 * Button element that repeats its parent button's default action while it is held down. With a
 * zero Delay, a left press only marks a simple press, and the click fires on release if the cursor
 * is still over the element. With a nonzero Delay, the action runs at once on press. A WinForms
 * timer ticking every RepeatInterval milliseconds then runs it again once Delay has passed, until
 * release, capture loss, disabling or hiding stops and disposes the timer. Pressed and hot changes
 * are mirrored to the parent XRibbonButton.
 */
using System;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon;

internal class RibbonRepeatButtonElement : ButtonElement
{
	// ** consts
	private const long HoverSuppressTicks = 1500000L;

	// ** fields
	private System.Windows.Forms.Timer _timer;
	private DateTime _pressTime;
	private int _delay;
	/// <summary>
	/// Set on a left press when Delay is zero; only then does a double-click activate the parent.
	/// </summary>
	private bool _simplePress;
	/// <summary>
	/// True from a left press until its release or capture loss; mouse moves update pressed and hot
	/// state only while it is set.
	/// </summary>
	private bool _tracking;
	private int _repeatInterval = 150;

	// ** ctor
	public RibbonRepeatButtonElement()
	{
	}

	// ** properties
	internal int Delay
	{
		get
		{
			return _delay;
		}
		set
		{
			_delay = value;
		}
	}
	internal int RepeatInterval
	{
		get
		{
			return _repeatInterval;
		}
		set
		{
			_repeatInterval = value;
			// A running timer picks up the new period at once; otherwise the period is applied
			// when the timer is created.
			if (_timer != null)
				_timer.Interval = _repeatInterval;
		}
	}

	// ** overrides
	protected override void OnClick()
	{
		((XRibbonButton)Parent).ExecuteDefaultAction();
	}
	public override void OnDoubleClick(EventArgs e)
	{
		// Double-click activates only after a plain, non-repeating press, because repeating
		// buttons already ran the action on each press.
		if (_simplePress && _delay == 0)
			((XRibbonButton)Parent).HandleActivation();
	}
	public override void OnMouseEnter(EventArgs e)
	{
		XRibbonButton button = (XRibbonButton)Parent;
		if (button.IsHostedInFloatingForm)
		{
			DropDownScrollPane pane = (DropDownScrollPane)button.GetParentOfType(typeof(DropDownScrollPane));
			// Hover entry is ignored when the pane's stored value lies within 150 ms of the
			// current UTC ticks; the other two pane kinds below use the same test.
			if (pane != null && Math.Abs(DateTime.UtcNow.Ticks - pane.ScrollPosition) < HoverSuppressTicks)
				return;
		}
		else if (button.HostChildPanel is RibbonDropDownPopup)
		{
			ComboDropDownPane pane = (ComboDropDownPane)button.GetParentOfType(typeof(ComboDropDownPane));
			if (pane != null && Math.Abs(DateTime.UtcNow.Ticks - pane.StateBits) < HoverSuppressTicks)
				return;
		}
		else if (button.HostChildPanel is GalleryPopup)
		{
			GalleryDropDownPane pane = (GalleryDropDownPane)button.GetParentOfType(typeof(GalleryDropDownPane));
			if (pane != null && Math.Abs(DateTime.UtcNow.Ticks - pane.StateStamp) < HoverSuppressTicks)
				return;
		}
		base.OnMouseEnter(e);
	}
	public override void OnMouseDown(MouseEventArgs e)
	{
		// A right press is forwarded to the parent and then falls through, and the left-button
		// logic below ignores it.
		if (e.Button == MouseButtons.Right)
			((XRibbonElement)Parent).OnMouseDownRClick(e);
		_simplePress = false;
		if (IsEnabled)
		{
			// A press counts only on an element that is already hot, except inside caption
			// buttons, which are made hot here.
			if (IsHot || Parent.Parent is CaptionButtonsElement)
			{
				IsHot = true;
				if (e.Button == MouseButtons.Left)
				{
					XRibbonButton button = (XRibbonButton)Parent;
					button.MarkLeftButtonDown();
					if (_delay == 0)
					{
						_simplePress = true;
					}
					else
					{
						// In repeat mode the first action fires immediately, and the stored press
						// time starts the Delay countdown that each tick checks.
						button.ExecuteDefaultAction();
						_pressTime = DateTime.UtcNow;
						StartTimer();
					}
					_tracking = true;
				}
				base.OnMouseDown(e);
			}
		}
	}
	public override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		if (_tracking)
			IsHot = IsPressed = RibbonUtil.IsUnderCursor(this);
	}
	public override void OnMouseUp(MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Left)
			StopTimer();
		if (!IsEnabled)
		{
			// A disabled element passes the hot state to its nearest enabled ancestor, if one
			// exists.
			Element enabledParent = RibbonUtil.FindEnabledParent(this);
			if (enabledParent != null)
				enabledParent.IsHot = true;
		}
		else if (IsPressed && e.Button == MouseButtons.Left)
		{
			// A release clicks only for non-repeating buttons; repeating ones already executed on
			// press and on each tick.
			if (_tracking && _delay == 0 && RibbonUtil.IsUnderCursor(this))
				OnClick();
			IsPressed = false;
		}
		// A left release ends tracking and returns here; only a right release reaches the parent's
		// handler.
		if (e.Button == MouseButtons.Left)
		{
			_tracking = false;
			return;
		}
		if (e.Button == MouseButtons.Right)
			((XRibbonElement)Parent).ProcessRightButtonUp(e);
	}
	public override void OnMouseLostCapture(MouseEventArgs e)
	{
		StopTimer();
		IsPressed = false;
		_tracking = false;
	}
	protected override void OnStateChanged(Element.ElementFlags oldFlags)
	{
		base.OnStateChanged(oldFlags);
		XRibbonButton button = (XRibbonButton)Parent;
		if (button != null)
		{
			// XOR with the old flag detects a real transition, so the parent is notified only when
			// the state actually changes.
			if (IsPressed ^ ((oldFlags & Element.ElementFlags.Pressed) == Element.ElementFlags.Pressed))
			{
				button.IsPressed = IsPressed;
				button.OnPressedChanged();
			}
			if (IsHot ^ ((oldFlags & Element.ElementFlags.Hot) == Element.ElementFlags.Hot))
			{
				button.IsHot = IsHot;
				button.OnHotStateChanged();
				// Becoming hot clears the hot state on sibling buttons, drop-down parts,
				// split-button panels and buttons inside collapsible groups, so only this item in
				// the row looks hot.
				if (IsHot)
				{
					foreach (Element sibling in button.Parent.Children)
					{
						if (sibling is XRibbonButton)
						{
							if (sibling != button)
								((XRibbonButton)sibling).Button.IsHot = false;
						}
						else if (sibling is XRibbonDropDownBase)
						{
							((XRibbonDropDownBase)sibling).DropDownPart.IsHot = false;
							if (sibling is XRibbonSplitButton)
								((XRibbonSplitButton)sibling).ButtonPanel.IsHot = false;
						}
						else if (sibling is CollapsibleGroupElement)
						{
							foreach (object child in sibling.Children)
								((XRibbonToggleButton)child).Button.IsHot = false;
						}
					}
				}
			}
		}
	}

	// ** implementation
	private void OnTimerTick(object sender, EventArgs e)
	{
		if (!IsEnabled || !IsVisible)
		{
			StopTimer();
			return;
		}
		if (IsPressed)
		{
			// With Delay 500 and interval 150, ticks fall at 150, 300, 450 and 600 ms, so the
			// first repeat runs on the tick at about 600 ms and then every tick after it.
			if (DateTime.UtcNow.Subtract(_pressTime).TotalMilliseconds > _delay)
				((XRibbonButton)Parent).ExecuteDefaultAction();
		}
	}
	private void StartTimer()
	{
		if (_timer == null)
		{
			_timer = new System.Windows.Forms.Timer();
			_timer.Tick += new EventHandler(OnTimerTick);
			_timer.Interval = _repeatInterval;
		}
		// Switching Enabled off and then on restarts the countdown of a timer that was already
		// running.
		_timer.Enabled = false;
		_timer.Enabled = true;
	}
	private void StopTimer()
	{
		if (_timer != null)
		{
			_timer.Enabled = false;
			// The timer is disposed rather than kept, and the next delayed press creates a new
			// one.
			_timer.Dispose();
			_timer = null;
		}
	}
}
