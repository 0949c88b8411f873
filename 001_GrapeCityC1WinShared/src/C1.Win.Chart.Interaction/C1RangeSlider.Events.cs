/*
 * Turns mouse, focus and keyboard input into changes of LowerValue and UpperValue, and into the
 * hot, pressed and focused flags that painting reads. A left press goes to OnLeftMouseDown, which
 * hit-tests the thumb rectangles from the last paint, records which part was grabbed and how far
 * from its edge, and captures the mouse. OnMouseMove then turns each new position back into values
 * through the Calculate* helpers, until OnMouseUp clears the pressed flags. Clicks beside the
 * thumbs, and arrow keys while the whole control has focus, go through ChangeLowerValueByAmount or
 * ChangeUpperValueByAmount, which move one thumb or the whole range depending on ScrollBehavior.
 * Each state change ends in Invalidate, so the next paint recomputes the rectangles that the next
 * hit test uses.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.Chart.Interaction
{
    partial class C1RangeSlider
    {
        #region Spec Events
        /// <summary>
        /// Returns false here. A subclass that returns true takes over painting, because OnPaint
        /// then draws nothing, and it also keeps its pressed flags when the mouse leaves.
        /// </summary>
        protected virtual bool IsDx
        {
            get { return false; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (IsDx)
            {
                return;
            }
            // Base painting runs first, so the bar, selected area and thumbs are drawn over it.
            // DrawSlider also recomputes the thumb rectangles that the mouse handlers hit-test
            // against.
            base.OnPaint(e);
            DrawSlider(e.Graphics);
        }

        /// <summary>
        /// Leaving the control clears hover highlighting. The pressed flags are cleared too unless
        /// IsDx is true. Nothing happens while the control is disabled.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (Enabled)
            {
                base.OnMouseLeave(e);

                if (!IsDx)
                {
                    _isMouseLowerThumbPressed = _isMouseUpperThumbPressed = _isMouseBetweenThumbsPressed = false;
                }

                _isMouseLowerThumbHot = _isMouseUpperThumbHot = false;
                Invalidate();
            }
        }

        /// <summary>
        /// Handles a left press at a client point. A press inside a thumb's padded rectangle marks
        /// that thumb pressed and stores the pixel offset from its working-area edge, so a drag
        /// keeps the same grab point. The lower thumb is tested first, so it wins where the two
        /// rectangles overlap. A press strictly between the thumbs starts a whole-range drag. A
        /// press beyond a thumb on the track moves by LargeChange toward the click. Which side
        /// counts as which depends on orientation and IsDirectionReversed.
        /// </summary>
        protected void OnLeftMouseDown(Point location)
        {
            // Capture keeps mouse moves and the release coming to this control even when the
            // pointer leaves it during a drag. OnMouseMove only acts while Capture is set.
            Capture = true;
            Focus();
            Point p = location;
            if (_orientation == Orientation.Horizontal)
            {
                _isMouseLowerThumbPressed = _lowerThumbRect.Contains(p);
                if (_isMouseLowerThumbPressed)
                {
                    // Example: thumb working-area X is 40 and the click is at X 44, so the offset
                    // is 4. A later move to X 64 puts the thumb edge at 60.
                    _mouseClickThumbOffset = p.X - _lowerThumbRectWorkingArea.X;
                    // Only the Thumb behavior gives keyboard focus to the grabbed thumb. Track and
                    // Range keep focus on the whole control.
                    if (_scrollBehavior == RangeSliderScrollBehavior.Thumb)
                    {
                        _focusedPart = RangeSliderFocusedPart.LowerThumb;
                    }
                    Invalidate();
                }
                else
                {
                    _isMouseUpperThumbPressed = _upperThumbRect.Contains(p);
                    if (_isMouseUpperThumbPressed)
                    {
                        _mouseClickThumbOffset = p.X - _upperThumbRectWorkingArea.X;
                        if (_scrollBehavior == RangeSliderScrollBehavior.Thumb)
                        {
                            _focusedPart = RangeSliderFocusedPart.UpperThumb;
                        }
                        Invalidate();
                    }
                    else
                    {
                        // When not reversed, the lower thumb sits left of the upper one. A click
                        // left of the lower thumb lowers LowerValue, and a click right of the
                        // upper thumb raises UpperValue.
                        if (!_isDirectionReversed)
                        {
                            if (_lowerThumbRectWorkingArea.X < p.X && p.X < _upperThumbRectWorkingArea.X)
                            {
                                _isMouseBetweenThumbsPressed = true;
                                // The offset is measured from the lower thumb because the drag
                                // recomputes LowerValue from the pointer and then derives
                                // UpperValue from the stored width.
                                _mouseClickThumbOffset = p.X - _lowerThumbRectWorkingArea.X;
                                _diffBetweenValues = UpperValue - LowerValue;
                                Invalidate();
                            }
                            else if (p.X < _lowerThumbRectWorkingArea.X)
                            {
                                ChangeLowerValueByAmount(-LargeChange);
                            }
                            else if (_upperThumbRectWorkingArea.X < p.X)
                            {
                                ChangeUpperValueByAmount(LargeChange);
                            }
                        }
                        else
                        {
                            // When reversed, the upper thumb is on the left, so the between test
                            // and the two outer cases swap thumbs.
                            if (_upperThumbRectWorkingArea.X < p.X && p.X < _lowerThumbRectWorkingArea.X)
                            {
                                _isMouseBetweenThumbsPressed = true;
                                _mouseClickThumbOffset = p.X - _lowerThumbRectWorkingArea.X;
                                _diffBetweenValues = UpperValue - LowerValue;
                                Invalidate();
                            }
                            else if (p.X < _upperThumbRectWorkingArea.X)
                            {
                                ChangeUpperValueByAmount(LargeChange);
                            }
                            else if (_lowerThumbRectWorkingArea.X < p.X)
                            {
                                ChangeLowerValueByAmount(-LargeChange);
                            }
                        }
                    }
                }
            }
            else
            {
                // Vertical orientation repeats the same tests on Y.
                _isMouseLowerThumbPressed = _lowerThumbRect.Contains(p);
                if (_isMouseLowerThumbPressed)
                {
                    _mouseClickThumbOffset = p.Y - _lowerThumbRectWorkingArea.Y;
                    if (_scrollBehavior == RangeSliderScrollBehavior.Thumb)
                    {
                        _focusedPart = RangeSliderFocusedPart.LowerThumb;
                    }
                    Invalidate();
                }
                else
                {
                    _isMouseUpperThumbPressed = _upperThumbRect.Contains(p);
                    if (_isMouseUpperThumbPressed)
                    {
                        _mouseClickThumbOffset = p.Y - _upperThumbRectWorkingArea.Y;
                        if (_scrollBehavior == RangeSliderScrollBehavior.Thumb)
                        {
                            _focusedPart = RangeSliderFocusedPart.UpperThumb;
                        }
                        Invalidate();
                    }
                    else
                    {
                        // Vertical and not reversed, the upper thumb is on top, at the smaller Y.
                        // A click above it raises UpperValue, and a click below the lower thumb
                        // lowers LowerValue.
                        if (!_isDirectionReversed)
                        {
                            if (_upperThumbRectWorkingArea.Y < p.Y && p.Y < _lowerThumbRectWorkingArea.Y)
                            {
                                _isMouseBetweenThumbsPressed = true;
                                _mouseClickThumbOffset = p.Y - _lowerThumbRectWorkingArea.Y;
                                _diffBetweenValues = UpperValue - LowerValue;
                                Invalidate();
                            }
                            else if (p.Y < _upperThumbRectWorkingArea.Y)
                            {
                                ChangeUpperValueByAmount(LargeChange);
                            }
                            else if (_lowerThumbRectWorkingArea.Y < p.Y)
                            {
                                ChangeLowerValueByAmount(-LargeChange);
                            }
                        }
                        else
                        {
                            // Vertical and reversed, the lower thumb is on top.
                            if (_lowerThumbRectWorkingArea.Y < p.Y && p.Y < _upperThumbRectWorkingArea.Y)
                            {
                                _isMouseBetweenThumbsPressed = true;
                                _mouseClickThumbOffset = p.Y - _lowerThumbRectWorkingArea.Y;
                                _diffBetweenValues = UpperValue - LowerValue;
                                Invalidate();
                            }
                            else if (p.Y < _lowerThumbRectWorkingArea.Y)
                            {
                                ChangeLowerValueByAmount(-LargeChange);
                            }
                            else if (_upperThumbRectWorkingArea.Y < p.Y)
                            {
                                ChangeUpperValueByAmount(LargeChange);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the left button starts a press. The base handler runs first, so MouseDown
        /// subscribers are raised before any slider state changes.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled)
            {
                base.OnMouseDown(e);
                if (e.Button == MouseButtons.Left)
                {
                    OnLeftMouseDown(e.Location);
                }
            }
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Enabled)
            {
                base.OnMouseMove(e);
                OnMouseMove(e.Location, e.Button);
            }
        }

        /// <summary>
        /// Updates the hover flags and, during a captured left-button drag, the values. Hover
        /// repaints only when a hover flag flips, so plain movement does not redraw on every event.
        /// The drag branch is picked by which part OnLeftMouseDown marked as pressed, then by
        /// orientation and direction. Each branch uses the matching pixel-to-value helper.
        /// </summary>
        protected void OnMouseMove(Point location, MouseButtons button)
        {
            Point p = location;
            bool isMouseLowerThumbHot = _isMouseLowerThumbHot;
            bool isMouseUpperThumbHot = _isMouseUpperThumbHot;
            _isMouseLowerThumbHot = _lowerThumbRect.Contains(p);
            _isMouseUpperThumbHot = _upperThumbRect.Contains(p);

            if (isMouseLowerThumbHot != _isMouseLowerThumbHot || isMouseUpperThumbHot != _isMouseUpperThumbHot)
            {
                Invalidate();
            }

            // Both checks are needed. Capture is set only by a left press, and the button test
            // ignores moves after the button is no longer held.
            if (Capture && button == MouseButtons.Left)
            {
                if (_orientation == Orientation.Horizontal)
                {
                    if (_isMouseLowerThumbPressed)
                    {
                        if (!_isDirectionReversed)
                        {
                            // The setter clamps the result between Minimum and UpperValue, so
                            // dragging past the other thumb stops at it.
                            LowerValue = CalculateMouseLowerValueHorizontalNotReversed(p);
                        }
                        else
                        {
                            LowerValue = CalculateMouseLowerValueHorizontalReversed(p);
                        }
                    }
                    else if (_isMouseUpperThumbPressed)
                    {
                        if (!_isDirectionReversed)
                        {
                            // The setter clamps the result between LowerValue and Maximum.
                            UpperValue = CalculateMouseUpperValueHorizontalNotReversed(p);
                        }
                        else
                        {
                            UpperValue = CalculateMouseUpperValueHorizontalReversed(p);
                        }
                    }
                    else if (_isMouseBetweenThumbsPressed && _previousMousePosition != p)
                    {
                        // A whole-range drag keeps the width captured at press time, and it is
                        // skipped when the pointer has not moved since the last event. Example
                        // with Minimum 0, Maximum 100, Lower 60 and Upper 90 (width 30): a pointer
                        // giving 75 sets Lower to 75. Upper is then capped at 100. Because that
                        // reached Maximum, Lower is set back to 70, and the width stays 30.
                        if (!_isDirectionReversed)
                        {
                            LowerValue = CalculateMouseLowerValueHorizontalNotReversed(p);
                            UpperValue = LowerValue + _diffBetweenValues;
                            if (UpperValue >= this.Maximum)
                            {
                                LowerValue = UpperValue - _diffBetweenValues;
                            }
                        }
                        else
                        {
                            LowerValue = CalculateMouseLowerValueHorizontalReversed(p);
                            UpperValue = LowerValue + _diffBetweenValues;
                            if (UpperValue >= this.Maximum)
                            {
                                LowerValue = UpperValue - _diffBetweenValues;
                            }
                        }
                    }
                }
                else
                {
                    // Vertical orientation uses the Y-based helpers with the same clamping.
                    if (_isMouseLowerThumbPressed)
                    {
                        if (!_isDirectionReversed)
                        {
                            LowerValue = CalculateMouseLowerValueVerticalNotReversed(p);
                        }
                        else
                        {
                            LowerValue = CalculateMouseLowerValueVerticalReversed(p);
                        }
                    }
                    else if (_isMouseUpperThumbPressed)
                    {
                        if (!_isDirectionReversed)
                        {
                            UpperValue = CalculateMouseUpperValueVerticalNotReversed(p);
                        }
                        else
                        {
                            UpperValue = CalculateMouseUpperValueVerticalReversed(p);
                        }
                    }
                    else if (_isMouseBetweenThumbsPressed && _previousMousePosition != p)
                    {
                        // This is the same width-keeping drag as the horizontal case, using the
                        // vertical helpers.
                        if (!_isDirectionReversed)
                        {
                            LowerValue = CalculateMouseLowerValueVerticalNotReversed(p);
                            UpperValue = LowerValue + _diffBetweenValues;
                            if (UpperValue >= this.Maximum)
                            {
                                LowerValue = UpperValue - _diffBetweenValues;
                            }
                        }
                        else
                        {
                            LowerValue = CalculateMouseLowerValueVerticalReversed(p);
                            UpperValue = LowerValue + _diffBetweenValues;
                            if (UpperValue >= this.Maximum)
                            {
                                LowerValue = UpperValue - _diffBetweenValues;
                            }
                        }
                    }
                }
            }

            // Stored on every move, dragging or not, so the between-thumbs branch can skip
            // repeated events at the same point.
            _previousMousePosition = p;
        }


        /// <summary>
        /// Ends any drag. It releases capture, clears all pressed flags and recomputes hover from
        /// the release point, so a thumb under the pointer stays highlighted.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled)
            {
                base.OnMouseUp(e);
                Capture = false;
                Point p = e.Location;
                _isMouseLowerThumbPressed = _isMouseUpperThumbPressed = _isMouseBetweenThumbsPressed = false;
                _isMouseLowerThumbHot = _lowerThumbRect.Contains(p);
                _isMouseUpperThumbHot = _upperThumbRect.Contains(p);
                Invalidate();
            }
        }

        /// <summary>
        /// Records whether focus arrived without Shift held, which means forward tabbing.
        /// OnGotFocus uses this to choose which thumb takes focus.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            _focusedWithDirectTab = ((ModifierKeys & Keys.Shift) == 0);
        }

        /// <summary>
        /// Track and Range always focus the whole control. In Thumb behavior with _focusedWithTab
        /// set, forward tabbing focuses the lower thumb and Shift+Tab focuses the upper one.
        /// Otherwise the previous focused part is kept.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (_scrollBehavior == RangeSliderScrollBehavior.Track || _scrollBehavior == RangeSliderScrollBehavior.Range)
            {
                _focusedPart = RangeSliderFocusedPart.Control;
            }
            else if (_focusedWithTab)
            {
                if (_focusedWithDirectTab)
                {
                    _focusedPart = RangeSliderFocusedPart.LowerThumb;
                }
                else
                {
                    _focusedPart = RangeSliderFocusedPart.UpperThumb;
                }
            }

            Invalidate();
        }

        /// <summary>
        /// Resets the focused part to the control, so the next focus starts from there.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            _focusedPart = RangeSliderFocusedPart.Control;
            Invalidate();
        }

        /// <summary>
        /// Marks the keys the control handles itself. Tab is kept only when TabStop is on and Tab
        /// would move between thumbs: forward from the lower thumb, or backward from the upper
        /// thumb. Any other Tab leaves the control as usual. Arrow keys are always kept, so they
        /// never move focus to another control.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            Keys keys = e.KeyCode;
            bool shift = (e.Modifiers & Keys.Shift) != 0;

            if ((keys == Keys.Tab && TabStop) && ((!shift && _focusedPart == RangeSliderFocusedPart.LowerThumb) ||
                (shift && _focusedPart == RangeSliderFocusedPart.UpperThumb))
                ||
                (keys == Keys.Left || keys == Keys.Up || keys == Keys.Right || keys == Keys.Down))
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// Tab is handled first and moves focus between the thumbs; arrows then change values. When
        /// not reversed, Left and Down decrease and Right and Up increase; reversed swaps them.
        /// With Range behavior and the control focused, the whole range shifts by SmallChange. With
        /// a thumb focused, only that thumb moves, clamped by the value setters. With Track
        /// behavior and the control focused, arrows do nothing.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.Tab)
            {
                bool shift = (e.Modifiers & Keys.Shift) != 0;
                if (_focusedPart == RangeSliderFocusedPart.LowerThumb && !shift)
                {
                    _focusedPart = RangeSliderFocusedPart.UpperThumb;
                    Invalidate();
                }
                else if (_focusedPart == RangeSliderFocusedPart.UpperThumb & shift)
                {
                    _focusedPart = RangeSliderFocusedPart.LowerThumb;
                    Invalidate();
                }
            }

            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Down)
            {
                // Shifting the range down starts with the lower thumb, so the upper one cannot
                // block it. When reversed, the same key shifts the range up, starting from the
                // upper thumb.
                if (_focusedPart == RangeSliderFocusedPart.Control && _scrollBehavior == RangeSliderScrollBehavior.Range)
                {
                    if (!_isDirectionReversed)
                    {
                        ChangeLowerValueByAmount(-SmallChange);
                    }
                    else
                    {
                        ChangeUpperValueByAmount(SmallChange);
                    }
                }
                else if (_focusedPart == RangeSliderFocusedPart.LowerThumb)
                {
                    if (!_isDirectionReversed)
                    {
                        LowerValue -= SmallChange;
                    }
                    else
                    {
                        LowerValue += SmallChange;
                    }
                }
                else if (_focusedPart == RangeSliderFocusedPart.UpperThumb)
                {
                    if (!_isDirectionReversed)
                    {
                        UpperValue -= SmallChange;
                    }
                    else
                    {
                        UpperValue += SmallChange;
                    }
                }
            }
            else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Up)
            {
                if (_focusedPart == RangeSliderFocusedPart.Control && _scrollBehavior == RangeSliderScrollBehavior.Range)
                {
                    if (!_isDirectionReversed)
                    {
                        ChangeUpperValueByAmount(SmallChange);
                    }
                    else
                    {
                        ChangeLowerValueByAmount(-SmallChange);
                    }
                }
                else if (_focusedPart == RangeSliderFocusedPart.LowerThumb)
                {
                    if (!_isDirectionReversed)
                    {
                        LowerValue += SmallChange;
                    }
                    else
                    {
                        LowerValue -= SmallChange;
                    }
                }
                else if (_focusedPart == RangeSliderFocusedPart.UpperThumb)
                {
                    if (!_isDirectionReversed)
                    {
                        UpperValue += SmallChange;
                    }
                    else
                    {
                        UpperValue -= SmallChange;
                    }
                }
            }
        }

        /// <summary>
        /// Moves LowerValue by amount. Thumb behavior moves only that thumb. Range behavior then
        /// moves UpperValue by the change LowerValue actually made after clamping. Example: Minimum
        /// 0, Lower 2, Upper 12 and amount -5 give Lower 0. The real change is -2, so Upper becomes
        /// 10. Other behaviors, such as Track, leave both values as they are. Callers here pass
        /// only negative amounts, and moving the lower thumb first keeps the upper one from holding
        /// it back.
        /// </summary>
        private void ChangeLowerValueByAmount(double amount)
        {
            if (ScrollBehavior == RangeSliderScrollBehavior.Thumb)
            {
                LowerValue = LowerValue + amount;
            }
            else if (ScrollBehavior == RangeSliderScrollBehavior.Range)
            {
                double oldValue = LowerValue;
                LowerValue += amount;
                UpperValue += LowerValue - oldValue;
            }
        }

        /// <summary>
        /// Mirror of ChangeLowerValueByAmount. Range behavior moves UpperValue first, then moves
        /// LowerValue by the change actually applied, so Maximum caps both. Callers pass only
        /// positive amounts. Moving the upper thumb first means LowerValue's clamp to UpperValue
        /// cannot stop the shift.
        /// </summary>
        private void ChangeUpperValueByAmount(double amount)
        {
            if (ScrollBehavior == RangeSliderScrollBehavior.Thumb)
            {
                UpperValue = UpperValue + amount;
            }
            else if (ScrollBehavior == RangeSliderScrollBehavior.Range)
            {
                double oldValue = UpperValue;
                UpperValue += amount;
                LowerValue += UpperValue - oldValue;
            }
        }
        #endregion
    }
}
