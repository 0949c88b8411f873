using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using C1.Util.Licensing;
using C1.Win.Input.Base;
using C1.Win.Themes;
using C1.Win.Input.Styles;
using C1.Win.Input.Localization;
using C1.Framework;
using C1.Win.Input.UIAutomation;

namespace C1.Win.Input
{
    /// <summary>
    /// Enables numeric data selection over a range while supporting additional visual styles.
    /// </summary>
    [LicenseProvider]
    [C1Description("C1RangeSlider", "Enables numeric data selection over a range while supporting additional visual styles.")]
    [DefaultEvent("ValueChanged")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1RangeSlider), "C1RangeSlider.png")]
    [Designer("C1.Win.Input.Design.C1RangeSliderDesigner")]
    public class C1RangeSlider : C1InputControl, IRangeSlider
    {
        #region events
        /// <summary>
        /// Occurs when the LowerValue property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1RangeSlider.LowerValueChanged", "Occurs when the LowerValue property changes.")]
        public event EventHandler LowerValueChanged;
        /// <summary>
        /// Raises the LowerValueChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs object that contains event data.</param>
        protected virtual void OnLowerValueChanged(EventArgs e)
        {
            if (LowerValueChanged != null)
                LowerValueChanged(this, e);
        }
        /// <summary>
        /// This handler invokes the delegates directly. Overrides of OnLowerValueChanged and
        /// OnValueChanged therefore do not run for changes that come from the model.
        /// LowerValueChanged fires first, then ValueChanged, once each per model change.
        /// </summary>
        private void OnModelLowerValueChanged(object sender, EventArgs e)
        {
            if (LowerValueChanged != null)
                LowerValueChanged(this, e);
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>
        /// Occurs when the UpperValue property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1RangeSlider.UpperValueChanged", "Occurs when the UpperValue property changes.")]
        public event EventHandler UpperValueChanged;
        /// <summary>
        /// Raises the UpperValueChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs object that contains event data.</param>
        protected virtual void OnUpperValueChanged(EventArgs e)
        {
            if (UpperValueChanged != null)
                UpperValueChanged(this, e);
        }
        /// <summary>
        /// Same pattern as the lower handler: UpperValueChanged and then ValueChanged are invoked
        /// directly, bypassing the virtual On methods.
        /// </summary>
        private void OnModelUpperValueChanged(object sender, EventArgs e)
        {
            if (UpperValueChanged != null)
                UpperValueChanged(this, e);
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>
        /// Occurs when LowerValue or UpperValue properties changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1RangeSlider.ValueChanged", "Occurs when LowerValue or UpperValue properties changes.")]
        public event EventHandler ValueChanged;
        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs object that contains event data.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>
        /// Occurs when the Orientation property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1RangeSlider.OrientationChanged", "Occurs when the Orientation property changes.")]
        public event EventHandler OrientationChanged;
        /// <summary>
        /// Raises the OrientationChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs object that contains event data.</param>
        protected virtual void OnOrientationChanged(EventArgs e)
        {
            if (OrientationChanged != null)
                OrientationChanged(this, e);
        }

        /// <summary>
        /// Occurs when the IsDirectionReversed property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1RangeSlider.DirectionChanged", "Occurs when the IsDirectionReversed property changes.")]
        public event EventHandler DirectionChanged;
        /// <summary>
        /// Raises the DirectionChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs object that contains event data.</param>
        protected virtual void OnDirectionChanged(EventArgs e)
        {
            if (DirectionChanged != null)
                DirectionChanged(this, e);
        }

        #endregion

        /// <summary>
        /// The control owns this model and disposes it. Every data and behavior property below
        /// forwards to it.
        /// </summary>
        private readonly RangeSliderModel _nativeEl;

        /// <summary>
        /// C1RangeSlider constructor.
        /// </summary>
        public C1RangeSlider() : base(new RangeSliderOptions())
        {            
            // License validation runs before any other setup.
            C1.Util.Licensing.ProviderInfo.Validate(typeof(C1RangeSlider), this);

            // ResizeRedraw repaints the whole control when its size changes. OptimizedDoubleBuffer
            // paints off-screen to avoid flicker while thumbs move.
            SetStyle(ControlStyles.StandardClick | ControlStyles.CacheText | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw, true);

            // The model is built with its two thumbs, the first constructed with false and the
            // second with true. This must happen before Element is assigned and before events are
            // wired, since both read _nativeEl.
            _nativeEl = new RangeSlider(new RangeSliderThumb(false), new RangeSliderThumb(true));
            // The base control works through Element, so it has to point at the same object as
            // _nativeEl.
            Element = (Element)_nativeEl;
            // Wiring must follow model creation and be undone in ReleaseEvents with the same two
            // handlers.
            InitializeEvents();

            // Styling runs last, once the element exists, so the current Styles are applied to it.
            ApplyStyle();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the C1RangeSlider 
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the model is disposed and events are released
            // only once.
            if (IsDisposed) return;
            if (disposing)
            {
                ((IDisposable)_nativeEl).Dispose();
                // Detaching the handlers keeps the model from calling back into this control after
                // disposal.
                ReleaseEvents();
            }
            base.Dispose(disposing);
        }

        #region standard properties

        /// <summary>
        /// Gets or sets the current lower magnitude of the range control.
        /// </summary>
        /// <remarks>
        /// <para>When the value of this property changes, the C1RangeSlider raises the LowerValueChanged event. Use LowerValue, UpperValue, Minimum, and Maximum  to get the total range between the minimum and maximum range values and the range between the current lower and upper values.</para>
        /// </remarks>

        [C1Category("Data"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true), DefaultValue(0)]
        [C1Description("C1RangeSlider.LowerValue", "The current lower magnitude of the range control.")]
        public double LowerValue
        {
            // No clamping or ordering against UpperValue, Minimum or Maximum happens in this
            // class. Change notification reaches this control only through the model's events.
            get { return _nativeEl.LowerValue; }
            set { _nativeEl.LowerValue = value; }
        }

        /// <summary>
        /// Gets or sets the current upper magnitude of the range control.
        /// </summary>
        /// <remarks>
        /// <para>When the value of this property changes, the C1RangeSlider raises the UpperValueChanged event. Use LowerValue, UpperValue, Minimum, and Maximum to get the total range between the minimum and maximum range values and the range between the current lower and upper values.</para>
        /// </remarks>
        [C1Category("Data"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true), DefaultValue(100)]
        [C1Description("C1RangeSlider.UpperValue", "The current upper magnitude of the range control.")]
        public double UpperValue
        {
            get { return _nativeEl.UpperValue; }
            set { _nativeEl.UpperValue = value; }
        }


        /// <summary>
        /// Gets or sets the minimum possible value of the range element.
        /// </summary>
        /// <remarks>
        /// <para>This property is usefull for sharing the range magnitude between several C1RangeSlider controls.</para>
        /// </remarks>
        [C1Category("Data"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true), DefaultValue(0)]
        [C1Description("C1RangeSlider.Minimum", "The minimum possible value of the range element.")]
        public double Minimum
        {
            get { return _nativeEl.Minimum; }
            set { _nativeEl.Minimum = value; }
        }


        /// <summary>
        /// Gets or sets the maximum possible value of the range element.
        /// </summary>
        /// <remarks>
        /// <para>This property is usefull for sharing the range magnitude between several C1RangeSlider controls.</para>
        /// </remarks>
        [C1Category("Data"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true), DefaultValue(100)]
        [C1Description("C1RangeSlider.Maximum", "The maximum possible value of the range element.")]
        public double Maximum
        {
            get { return _nativeEl.Maximum; }
            set { _nativeEl.Maximum = value; }
        }


        /// <summary>
        /// Gets or sets the value to be added to or subtracted from the LowerValue or UpperValue properties when the lower value thumb or upper value thumb is moved a small distance.
        /// </summary>
        /// <remarks>
        /// <para>A small distance is defined as clicking the mouse button on the auto repeat buttons at the ends of the scroll bar that cause the associated lower value thumb or upper value thumb to move.</para>
        /// </remarks>
        [C1Category("Data"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true), DefaultValue(0.1d)]
        [C1Description("C1RangeSlider.SmallChange", "The value to be added to or subtracted from the LowerValue or UpperValue properties when the lower value thumb or upper value thumb is moved a small distance.")]
        public double SmallChange
        {
            get { return _nativeEl.SmallChange; }
            set { _nativeEl.SmallChange = value; }
        }


        /// <summary>
        /// Gets or sets the value to be added to or subtracted from the LowerValue or UpperValue properties when the lower value thumb or upper value thumb is moved a large distance.
        /// </summary>
        /// <remarks>
        /// <para>A large distance is, for example, defined as clicking the scroll bar on either side of the thumb to make the lower value thumb or upper value thumb move.</para>
        /// </remarks>
        [C1Category("Data"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true), DefaultValue(5)]
        [C1Description("C1RangeSlider.LargeChange", "The value to be added to or subtracted from the LowerValue or UpperValue properties when the lower value thumb or upper value thumb is moved a large distance.")]
        public double LargeChange
        {
            get { return _nativeEl.LargeChange; }
            set { _nativeEl.LargeChange = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the horizontal or vertical orientation of the control.
        /// </summary>
        [C1Category("Appearance"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true)]
        [C1Description("C1RangeSlider.Orientation", "A value indicating the horizontal or vertical orientation of the control.")]
        [DefaultValue(Orientation.Horizontal)]
        public Orientation Orientation
        {
            get { return _nativeEl.Orientation; }
            set
            {
                // Assigning the current value is a no-op and raises no OrientationChanged.
                if (_nativeEl.Orientation != value)
                {
                    _nativeEl.Orientation = value;                    
                    OnOrientationChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the direction of increasing value is to the right (or upward for a vertical control) or to the left (or downward). The default is to the left (or downward).
        /// </summary>
        [C1Category("Behavior"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true), DefaultValue(false)]
        [C1Description("C1RangeSlider.IsDirectionReversed", "The direction of increasing value.")]
        public bool IsDirectionReversed
        {
            get { return _nativeEl.IsDirectionReversed; }
            set
            {
                // As with Orientation, the DirectionChanged event fires only on an actual change.
                if (_nativeEl.IsDirectionReversed != value)
                {
                    _nativeEl.IsDirectionReversed = value;                    
                    OnDirectionChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how thumbs will be moved when mouse click will be performed outside thumb area.
        /// </summary>
        [C1Category("Behavior"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true)]
        [C1Description("C1RangeSlider.ScrollBehavior", "A value indicating how thumbs will be moved when mouse click will be performed outside thumb area.")]
        [DefaultValue(RangeSliderScrollBehavior.ThumbDirect)]
        public RangeSliderScrollBehavior ScrollBehavior
        {
            get { return _nativeEl.ScrollBehavior; }
            set { _nativeEl.ScrollBehavior = value; }
        }


        /// <summary>
        /// Gets or sets the custom thumb path for lower value.
        /// </summary>
        [C1Category("Appearance"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true), DefaultValue(null)]
        [C1Description("C1RangeSlider.LowerThumbPath", "The custom thumb path for lower value.")]
        [Browsable(false)]
        public GraphicsPath LowerThumbPath
        {
            get { return _nativeEl.LowerThumbPath; }
            set { _nativeEl.LowerThumbPath = value; }
        }

        /// <summary>
        /// Gets or sets the custom thumb path for upper value.
        /// </summary>
        [C1Category("Appearance"), RefreshProperties(RefreshProperties.Repaint), MergableProperty(true), DefaultValue(null)]
        [C1Description("C1RangeSlider.UpperThumbPath", "The custom thumb path for upper value.")]
        [Browsable(false)]
        public GraphicsPath UpperThumbPath
        {
            get { return _nativeEl.UpperThumbPath; }
            set { _nativeEl.UpperThumbPath = value; }
        }

        #endregion
        #region styles



        /// <summary>
        /// The C1RangeSlider styles.
        /// </summary>
        [C1Category("Appearance"), C1Description("C1RangeSlider.Styles", "The C1RangeSlider styles.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderStyles Styles
        {
            // The 'as' cast yields null when the current theme is not a RangeSliderStyles.
            get { return ThemeProvider.CurrentTheme as RangeSliderStyles; }
            set
            {
                // The setter copies the given styles into the current theme object instead of
                // replacing it. The reference check skips copying the theme onto itself.
                if (ThemeProvider.CurrentTheme != value)
                    ThemeProvider.CurrentTheme.Copy(value);
            }
        }
        #endregion        

        /// <summary>
        /// Gets the control default size.
        /// </summary>
        protected override Size DefaultSize => DefaultSizes.RangeSlider;

        /// <summary>
        /// The interface exposes the base control's CapturedElement, so code that holds an
        /// IRangeSlider can set and clear mouse capture.
        /// </summary>
        Element IRangeSlider.CapturedElement
        {
            get => CapturedElement;
            set => CapturedElement = value;
        }

        /// <summary>
        /// This internal accessor is what the keyboard and wheel handlers use to reach the thumbs.
        /// </summary>
        internal RangeSliderModel Model
        {
            get { return _nativeEl; }
        }

        /// <summary>
        /// Apply current theme to the C1RangeSlider.
        /// </summary>
        protected override void ApplyStyle()
        {
            ((IDisposableElement)_nativeEl).ApplyStyle(Styles);   // Styles may be user-defined.
        }

        private void NativeElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyStyle();
        }


        private void InitializeEvents()
        {
            _nativeEl.OnLowerValueChanged += OnModelLowerValueChanged;
            _nativeEl.OnUpperValueChanged += OnModelUpperValueChanged;
        }

        private void ReleaseEvents()
        {
            _nativeEl.OnLowerValueChanged -= OnModelLowerValueChanged;
            _nativeEl.OnUpperValueChanged -= OnModelUpperValueChanged;
        }

        #region Handling keyboard events

        /// <summary>
        /// Use this event to read the IsInputKey before the KeyDown and KeyUp events occur.
        /// Here you tell: to process Arrows and Tab keys in the C1RangeSlider.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            Keys key = e.KeyCode;
            bool isShiftKeyDown = ((e.Modifiers & Keys.Shift) != 0);
            // Tab is claimed as an input key only when it moves between the thumbs. With the lower
            // thumb active, plain Tab goes forward to the upper thumb. With the upper thumb
            // active, Shift+Tab goes back to the lower thumb. In every other case Tab is left to
            // the form, so focus leaves the control. When no thumb is active, Tab always leaves.
            bool thumbKeyFocus = Model.ActiveThumb != null && ((!isShiftKeyDown && !Model.ActiveThumb.IsUpper)
                || (isShiftKeyDown && Model.ActiveThumb.IsUpper));
            // TabStop is checked too, so a control removed from tab order never holds on to Tab.
            // Arrow keys are always claimed, so the form does not use them to move focus.
            if (((key == Keys.Tab && TabStop)&& thumbKeyFocus) //  Do not mess with TabStop.
                || key == Keys.Left
                || key == Keys.Up
                || key == Keys.Right
                || key == Keys.Down)
                e.IsInputKey = true;
        }

        /// <summary>
        /// Entry point for handling virtual key codes.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e); // Fires KeyDown event.

            if (e.KeyCode == Keys.Tab)
            {
                // Handle Tab key.
                Model.HandleInputTab(((e.Modifiers & Keys.Shift) == 0));
            }
            else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Down)
            {
                // Left and Down decrease, Right and Up increase, each by SmallChange. ActiveThumb
                // can be null here and is passed to the model as is.
                Model.HandleInputDecrease(SmallChange, Model.ActiveThumb);
            }
            else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Up)
            {
                Model.HandleInputIncrease(SmallChange, Model.ActiveThumb);
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                // PageDown increases and PageUp decreases, each by LargeChange. This is the
                // reverse pairing of Down and Up on the arrow keys.
                Model.HandleInputIncrease(LargeChange, Model.ActiveThumb);
            }
            else if (e.KeyCode == Keys.PageUp)
            {
                Model.HandleInputDecrease(LargeChange, Model.ActiveThumb);
            }
        }

        /// <summary>
        /// Raises the MouseWheel event.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.MouseEventArgs that contains the event data.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Only the sign of Delta matters. A delta of 120 or 240 both move one SmallChange step
            // up. A zero or negative delta moves one step down.
            if (e.Delta > 0)
            {
                Model.HandleInputIncrease(SmallChange, Model.ActiveThumb);
                return;
            }
            Model.HandleInputDecrease(SmallChange, Model.ActiveThumb);
         }

        #endregion

        /// <summary>
        /// Creates a new accessibility object for this control.
        /// </summary>
        /// <returns>A new accessibility object for this control.</returns>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // A new accessible object is created on each call, wrapping this control.
            return new RangeSliderAccessibleObject(this);
        }

        /// <summary>
        /// Raises the GotFocus event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            // focus the root element if no element is focused
            if (IsDisposed)
            {
                return;
            }
            // When no element has focus yet, the root element takes it, so keyboard input has a
            // target.
            if (FocusedElement == null)
            {
                Focus(Element);
            }
            // The base handler runs after the focused element is set.
            base.OnGotFocus(e);
        }

        /// <summary>
        /// UI Automation is turned off for this control. Accessibility goes through
        /// RangeSliderAccessibleObject instead.
        /// </summary>
        internal override bool SupportsUia
        {
            get { return false; }
        }

        #region Not Implemented

        /// <summary>
        /// Creates the <see cref="UIAutomation.UiaControl"/> instance.
        /// </summary>
        /// <returns><see cref="UIAutomation.UiaControl"/> instance.</returns>
        protected override UiaControl CreateUiaControl()
        {
          return null;
        }

        #endregion

    }    
}
