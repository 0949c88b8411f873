using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Interaction
{
    public partial class C1RangeSlider
    {
        /// <summary>
        /// Creates a new instance of the <see cref="C1RangeSlider" /> class, initializing with default values.
        /// </summary>
        public C1RangeSlider()
            : base()
        {
            // User painting with AllPaintingInWmPaint and OptimizedDoubleBuffer draws everything
            // in OnPaint off-screen. ResizeRedraw repaints on every resize. Selectable lets
            // Focus() in OnLeftMouseDown succeed.
            SetStyle(ControlStyles.SupportsTransparentBackColor |
                      ControlStyles.Selectable |
                      ControlStyles.ResizeRedraw |
                      ControlStyles.OptimizedDoubleBuffer |
                      ControlStyles.AllPaintingInWmPaint |
                      ControlStyles.UserPaint, true);
            // Not opaque, so the background is painted behind the thumbs and a transparent
            // BackColor is possible.
            SetStyle(ControlStyles.Opaque, false);

            _rangeSliderStyle = new RangeSliderStyleCollection(this);
            // SmallChange is set before LargeChange because each setter clamps against the other's
            // current value.
            SmallChange = 0.1;
            LargeChange = 5;
            ScrollBehavior = RangeSliderScrollBehavior.Thumb;
        }

        /// <summary>
        /// Gets or sets the current lower magnitude of the range control. 
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.LowerValue", "Gets or sets the current lower magnitude of the range control.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(0)]
        public double LowerValue
        {
            get
            {
                return _lowerValue;
            }
            set
            {
                double oldValue = _lowerValue;
                // LowerValue is clamped to at most UpperValue, then to at least Minimum; Minimum
                // wins if the two conflict.
                _lowerValue = Math.Min(value, UpperValue);
                if (_lowerValue < Minimum)
                {
                    _lowerValue = Minimum;
                }

                // Events and repaint fire only on a real change, LowerValueChanged before
                // ValueChanged.
                if (oldValue != _lowerValue)
                {
                    OnLowerValueChanged(EventArgs.Empty);
                    OnValueChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current upper magnitude of the range control. 
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.UpperValue", "Gets or sets the current upper magnitude of the range control.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(100)]
        public double UpperValue
        {
            get
            {
                return _upperValue;
            }
            set
            {
                double oldValue = _upperValue;
                // UpperValue is clamped to at most Maximum, then to at least LowerValue;
                // LowerValue wins if the two conflict.
                _upperValue = Math.Max(Math.Min(Maximum, value), LowerValue);

                if (oldValue != _upperValue)
                {
                    OnUpperValueChanged(EventArgs.Empty);
                    OnValueChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum possible value of the range element.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.Minimum", "Gets or sets the minimum possible value of the range element.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(0)]
        public double Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                double oldValue = _minimum;
                // Raising Minimum above Maximum drags Maximum along. Both values are then
                // re-clamped through their setters, which may raise the value-changed events.
                _minimum = value;
                if (value > Maximum)
                {
                    _maximum = value;
                }
                LowerValue = Math.Max(_minimum, _lowerValue);
                UpperValue = Math.Max(_minimum, _upperValue);

                if (oldValue != _minimum)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum possible value of the range element.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.Maximum", "Gets or sets the maximum possible value of the range element.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(100)]
        public double Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                double oldValue = _maximum;
                // Mirror of Minimum: a Maximum below Minimum drags Minimum down, then the values
                // are re-clamped.
                _maximum = value;
                if (value < Minimum)
                {
                    _minimum = value;
                }
                LowerValue = Math.Min(_maximum, _lowerValue);
                UpperValue = Math.Min(_maximum, _upperValue);

                if (oldValue != _maximum)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value to be added to or subtracted from the <see cref="C1RangeSlider.LowerValue" /> or 
        /// <see cref="C1RangeSlider.UpperValue" /> properties when the lower value thumb or upper value thumb is moved a small distance. 
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.SmallChange", "Gets or sets the value to be added to or subtracted from the LowerValue or UpperValue properties when the lower value thumb or upper value thumb is moved a small distance.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(0.1)]
        public double SmallChange
        {
            get
            {
                return _smallChange;
            }
            set
            {
                // Kept within 0..LargeChange. LargeChange is read at the time of the call, so
                // setting order matters.
                _smallChange = Math.Max(0, Math.Min(value, LargeChange));
            }
        }

        /// <summary>
        /// Gets or sets the value to be added to or subtracted from the <see cref="C1RangeSlider.LowerValue" /> or 
        /// <see cref="C1RangeSlider.UpperValue" /> properties when the lower value thumb or upper value thumb is moved a large distance.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.LargeChange", "Gets or sets the value to be added to or subtracted from the LowerValue or UpperValue properties when the lower value thumb or upper value thumb is moved a large distance.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(5)]
        public double LargeChange
        {
            get
            {
                return _largeChange;
            }
            set
            {
                // Kept at most the value span and at least SmallChange; SmallChange wins when the
                // span is smaller. Example: span 3 and value 5 give 3.
                _largeChange = Math.Max(SmallChange, Math.Min(value, Maximum - Minimum));
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether <see cref="C1RangeSlider"/> bar should be displayed.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.IsRangeBarVisible", "Gets or sets a value that indicates whether C1RangeSlider bar should be displayed.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(true)]
        public bool IsRangeBarVisible
        {
            get
            {
                return _isRangeBarVisible;
            }
            set
            {
                if (IsRangeBarVisible != value)
                {
                    _isRangeBarVisible = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the horizontal or vertical orientation of the <see cref="C1RangeSlider"/>.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.Orientation", "Gets or sets a value indicating the horizontal or vertical orientation of the C1RangeSlider.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(Orientation.Horizontal)]
        public Orientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                if (Orientation != value)
                {
                    _orientation = value;
                    OnOrientationChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the direction of increasing value.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.IsDirectionReversed", "Gets or sets the direction of increasing value.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(false)]
        public bool IsDirectionReversed
        {
            get
            {
                return _isDirectionReversed;
            }
            set
            {
                if (IsDirectionReversed != value)
                {
                    _isDirectionReversed = value;
                    OnDirectionChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets how thumbs will be moved when mouse click will be performed outside selected area.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.ScrollBehavior", "Gets or sets how thumbs will be moved when mouse click will be performed outside selected area.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(RangeSliderScrollBehavior.Thumb)]
        public RangeSliderScrollBehavior ScrollBehavior
        {
            get
            {
                return _scrollBehavior;
            }
            set
            {
                if (_scrollBehavior != value)
                {
                    _scrollBehavior = value;
                    // The focused part is reset only while focused; otherwise OnGotFocus sets it
                    // on the next focus.
                    if (Focused)
                    {
                        if (_scrollBehavior == RangeSliderScrollBehavior.Track || _scrollBehavior == RangeSliderScrollBehavior.Range)
                        {
                            _focusedPart = RangeSliderFocusedPart.Control;

                        }
                        else
                        {
                            _focusedPart = RangeSliderFocusedPart.LowerThumb;
                        }
                        Invalidate();
                    }

                }
            }
        }

        /// <summary>
        /// Gets or sets custom thumb path for lower value.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.LowerThumbPath", "Gets or sets custom thumb path for lower value.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(null)]
        [Browsable(false)]
        public GraphicsPath LowerThumbPath
        {
            get
            {
                return _lowerThumbPath;
            }
            set
            {
                // Compared by reference, so editing the same path in place does not trigger a
                // repaint.
                if (LowerThumbPath != value)
                    {
                    _lowerThumbPath = value;
                    Invalidate();
                    }
            }
        }

        /// <summary>
        /// Gets or sets custom thumb path for upper value.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.UpperThumbPath", "Gets or sets custom thumb path for upper value.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(null)]
        [Browsable(false)]
        public GraphicsPath UpperThumbPath
        {
            get
            {
                return _upperThumbPath;
            }
            set
            {
                if (UpperThumbPath != value)
                    {
                    _upperThumbPath = value;
                    Invalidate();
                }
        }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can respond to user interaction.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.Enabled", "Gets or sets a value indicating whether the control can respond to user interaction.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(true)]
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Hides the base property to repaint on change, so the disabled colors show at
                // once.
                if (Enabled != value)
                {
                    base.Enabled = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a collection of named Style objects.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.Styles", "Gets or sets a collection of named Style objects.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderStyleCollection Styles
        {
            get
            {
                return _rangeSliderStyle;
            }
            set
            {
                _rangeSliderStyle = value;
                if (Styles != value)
                {
                    _rangeSliderStyle = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Reset all styles.
        /// </summary>
        protected virtual void ResetStyles()
        {
        }
    }
}
