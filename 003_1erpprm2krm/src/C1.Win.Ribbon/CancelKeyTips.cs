/*
 * Holds the settings shared by every synchronized copy of one track bar, so that changing them on
 * any copy changes them on all. The range, value and tick frequency live only here: their setters
 * store the new number and mark each element in SyncElements dirty, and the elements read the
 * number back when they redraw. The repeat delay, the repeat interval and the track width are also
 * pushed into each element. Each newly added copy gets those three values first. The event
 * handlers are kept as private delegates, and the Get...Handler methods hand them out so an
 * element can raise them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Settings of a <see cref="RibbonTrackBar"/> kept in sync between its copies: range, value, steps,
    /// the repeat timing of the +/- buttons, the track width, and the event handlers.
    /// The elements read the range and value from the track bar and are redrawn when they change.
    /// </summary>
    internal class CancelKeyTips : SharedItem
    {
        /// <summary>
        /// The defaults give a range of 0 to 100 with the value at 0; the delay and interval are in
        /// the same units the elements use for RepeatDelay and RepeatInterval.
        /// </summary>
        private int _minimum;
        private int _maximum = 100;
        private int _value;
        private int _tickFrequency = 25;
        private int _delay = 500;
        private int _interval = 150;
        private int _width = 120;

        private CancelEventHandler _minusClick;
        private CancelEventHandler _plusClick;
        private EventHandler _valueChanged;
        private EventHandler _scroll;
        private MouseEventHandler _mouseUp;

        internal CancelKeyTips(TrackBarElement firstElement)
            : base(firstElement)
        {
        }

        internal override void AddElement(XRibbonElement element)
        {
            // The cast assumes every element added is a TrackBarElement; any other type throws
            // InvalidCastException.
            TrackBarElement tb = (TrackBarElement)element;
            tb.RepeatDelay = _delay;
            tb.RepeatInterval = _interval;
            tb.TrackWidth = _width;
            // The timing and width are copied before base registration, so a copy joins already
            // matching the others.
            base.AddElement(element);
        }

        private void Redraw()
        {
            // Marking dirty is all a change of range, value or tick frequency needs, since the
            // elements read those values from this object.
            foreach (XRibbonElement el in SyncElements)
                el.SetDirty();
        }

        internal bool ShowInMore { get; set; } = true;

        internal int StepFrequency { get; set; } = 5;

        internal int Minimum
        {
            get { return _minimum; }
            // The value is stored as given, with no clamping against Value or Maximum, and every
            // assignment redraws even when the number is unchanged.
            set { _minimum = value; Redraw(); }
        }

        internal int Maximum
        {
            get { return _maximum; }
            set { _maximum = value; Redraw(); }
        }

        internal int Value
        {
            get { return _value; }
            set { _value = value; Redraw(); }
        }

        internal int TickFrequency
        {
            get { return _tickFrequency; }
            set { _tickFrequency = value; Redraw(); }
        }

        internal int ButtonPressDelay
        {
            get { return _delay; }
            set
            {
                _delay = value;
                // The foreach casts each synced element to TrackBarElement, and the new timing
                // reaches every element without a redraw.
                foreach (TrackBarElement el in SyncElements)
                    el.RepeatDelay = value;
            }
        }

        internal int ButtonPressInterval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                foreach (TrackBarElement el in SyncElements)
                    el.RepeatInterval = value;
            }
        }

        internal int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                foreach (TrackBarElement el in SyncElements)
                    el.TrackWidth = value;
                // The width changes the elements' size, so the controls are updated after every
                // element has the new width.
                UpdateControls();
            }
        }

        internal event CancelEventHandler MinusClick { add { _minusClick += value; } remove { _minusClick -= value; } }
        /// <summary>
        /// This returns the combined delegate of all subscribers, or null when none subscribed, so
        /// a caller must check for null before invoking it.
        /// </summary>
        internal CancelEventHandler GetMinusClickHandler() => _minusClick;

        internal event CancelEventHandler PlusClick { add { _plusClick += value; } remove { _plusClick -= value; } }
        internal CancelEventHandler GetPlusClickHandler() => _plusClick;

        internal event EventHandler ValueChanged { add { _valueChanged += value; } remove { _valueChanged -= value; } }
        internal EventHandler GetValueChangedHandler() => _valueChanged;

        internal event EventHandler Scroll { add { _scroll += value; } remove { _scroll -= value; } }
        internal EventHandler GetScrollHandler() => _scroll;

        internal event MouseEventHandler MouseUp { add { _mouseUp += value; } remove { _mouseUp -= value; } }
        internal MouseEventHandler GetMouseUpHandler() => _mouseUp;
    }
}
