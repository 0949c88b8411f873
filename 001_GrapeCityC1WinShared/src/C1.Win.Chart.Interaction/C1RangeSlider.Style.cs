using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace C1.Win.Chart.Interaction
{
    partial class C1RangeSlider
    {
        /// <summary>
        /// Represents a customizable color collection for the ranger slider.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class RangeSliderStyleCollection 
        {
            /// <summary>
            /// Back reference that every style setter uses to repaint the owning slider.
            /// </summary>
            internal C1RangeSlider _rangeSlider;
            private BarStyleCollection _barStyle;
            private ThumbStyleCollection _thumbStyle;

            /// <summary>
            /// Created by the slider; both sub-collections point back here to reach it.
            /// </summary>
            internal RangeSliderStyleCollection(C1RangeSlider rangeSlider)
            {
                _rangeSlider = rangeSlider;
                _barStyle = new BarStyleCollection(this);
                _thumbStyle = new ThumbStyleCollection(this);
            }

            /// <summary>
            /// Get or set bar style.
            /// </summary>
            [RefreshProperties(RefreshProperties.Repaint)]
            [MergableProperty(true)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
            public BarStyleCollection BarStyle
            {
                get
                {
                    return this._barStyle;
                }
                set
                {
                    // Compares references, so replacing the collection repaints even when its
                    // colors match.
                    if (BarStyle != value)
                    {
                        this._barStyle = value;
                        _rangeSlider.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Get or set thumb style.
            /// </summary>
            [RefreshProperties(RefreshProperties.Repaint)]
            [MergableProperty(true)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
            public ThumbStyleCollection ThumbStyle
            {
                get
                {
                    return this._thumbStyle;
                }
                set
                {
                    if (ThumbStyle != value)
                    {
                        this._thumbStyle = value;
                        _rangeSlider.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Represents a customizable color collection for the ranger bar of the range slider.
            /// </summary>
            [TypeConverter(typeof(ExpandableObjectConverter))]
            public class BarStyleCollection
            {
                internal RangeSliderStyleCollection _rangeSliderStyle;
                /// <summary>
                /// Color.Empty in a color field means unset; the getter then returns a system
                /// color, which follows the Windows theme.
                /// </summary>
                private Color _backColor;
                private Color _borderColor;
                private Color _disabledBackColor;
                private Color _disabledBorderColor;
                internal bool _useVisualStyleBackColor;
                /// <summary>
                /// Becomes true on the first assignment of DisabledBackColor and is never cleared
                /// here. Until then, a disabled bar paints with BackColor.
                /// </summary>
                internal bool _useVisualStyleDisabledBackColor;
                /// <summary>
                /// Unlike the other colors, Empty is returned as is, with no system fallback.
                /// </summary>
                private Color _selectedAreaColor = Color.Empty;

                internal BarStyleCollection(RangeSliderStyleCollection rangeSliderStyle)
                {
                    _rangeSliderStyle = rangeSliderStyle;
                }

                /// <summary>
                /// Gets or sets the background color for the control's bar.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color BackColor
                {
                    get
                    {
                        // An unset bar background reads as the Control system color.
                        if (this._backColor == Color.Empty)
                        {
                            return Color.FromKnownColor(KnownColor.Control);
                        }
                        return this._backColor;
                    }
                    set
                    {
                        // Compares with the effective color. Assigning the system default while
                        // unset stores nothing, and assigning Color.Empty over a custom color
                        // reverts to the default.
                        if (BackColor != value)
                        {

                            this._backColor = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="BarStyleCollection.BackColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetBackColor()
                {
                    // Back to Empty, which the getter reads as the system default.
                    this._backColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="BarStyleCollection.BackColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeBackColor()
                {
                    // The designer finds the Reset and ShouldSerialize pair by name; only an
                    // explicitly stored color is written to code.
                    return this._backColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the border color for the control's bar.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color BorderColor
                {
                    get
                    {
                        if (this._borderColor == Color.Empty)
                        {
                            // An unset bar border reads as WindowFrame.
                            return Color.FromKnownColor(KnownColor.WindowFrame);
                        }
                        return this._borderColor;
                    }
                    set
                    {
                        // Uses the same effective-color comparison as BackColor.
                        if (BorderColor != value)
                        {
                            
                            this._borderColor = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="BarStyleCollection.BorderColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetBorderColor()
                {
                    this._borderColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="BarStyleCollection.BorderColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeBorderColor()
                {
                    return this._borderColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the background color for the control's bar in a disabled state.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color DisabledBackColor
                {
                    get
                    {
                        if (this._disabledBackColor == Color.Empty)
                        {
                            // An unset disabled background reads as InactiveCaption.
                            return Color.FromKnownColor(KnownColor.InactiveCaption);
                        }
                        return this._disabledBackColor;
                    }
                    set
                    {
                        if (DisabledBackColor != value)
                        {
                            
                            this._disabledBackColor = value;
                            // This flag is what makes GetBackColorBrush use the disabled color at
                            // all.
                            this._useVisualStyleDisabledBackColor = true;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="BarStyleCollection.DisabledBackColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetDisabledBackColor()
                {
                    // The flag stays set, so after a reset a disabled bar paints InactiveCaption
                    // rather than BackColor.
                    this._disabledBackColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="BarStyleCollection.DisabledBackColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeDisabledBackColor()
                {
                    return this._disabledBackColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the border color for the control's bar in a disabled state.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color DisabledBorderColor
                {
                    get
                    {
                        if (this._disabledBorderColor == Color.Empty)
                        {
                            // An unset disabled border reads as WindowFrame, the same as the
                            // enabled border.
                            return Color.FromKnownColor(KnownColor.WindowFrame);
                        }
                        return this._disabledBorderColor;
                    }
                    set
                    {
                        if (DisabledBorderColor != value)
                        {
                            
                            this._disabledBorderColor = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="BarStyleCollection.DisabledBorderColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetDisabledBorderColor()
                {
                    this._disabledBorderColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="BarStyleCollection.DisabledBorderColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeDisabledBorderColor()
                {
                    return this._disabledBorderColor != Color.Empty;
                }

                /// <summary>
                /// Returns a new brush on each call; the caller owns it and must dispose it.
                /// </summary>
                internal Brush GetBackColorBrush(Rectangle rect, bool enabled, int angle)
                {
                    // A disabled bar whose DisabledBackColor was never assigned paints BackColor.
                    if (!enabled && _useVisualStyleDisabledBackColor)
                    {
                        return new SolidBrush(DisabledBackColor);
                    }
                    else
                    {
                        return new SolidBrush(BackColor);
                    }
                }

                /// <summary>
                /// Gets or sets the color of the area between the thumbs.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color SelectedAreaColor
                {
                    get
                    {
                        // Empty is handed to the painter as is.
                        return _selectedAreaColor;
                    }
                    set
                    {
                        // Compares the raw field, so assigning Color.Empty over a custom color
                        // clears it.
                        if (_selectedAreaColor != value)
                        {
                            _selectedAreaColor = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="BarStyleCollection.SelectedAreaColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetSelectedAreaColor()
                {
                    _selectedAreaColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="BarStyleCollection.SelectedAreaColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeSelectedAreaColor()
                {
                    // Persisted only when a color other than Empty was assigned.
                    return _selectedAreaColor != Color.Empty;
                }
            }

            /// <summary>
            /// Represents a customizable color collection for the ranger thumb of the range slider.
            /// </summary>
            [TypeConverter(typeof(ExpandableObjectConverter))]
            public class ThumbStyleCollection
            {
                internal RangeSliderStyleCollection _rangeSliderStyle;
                private Color _backColor;
                private Color _borderColor;
                private Color _hotBackColor;
                private Color _hotBorderColor;
                private Color _pressedBackColor;
                private Color _pressedBorderColor;
                private Color _disabledBackColor;
                private Color _disabledBorderColor;
                private int _cornerRadius;
                internal bool _useVisualStyleBackColor;
                internal bool _useVisualStyleHotBackColor;
                internal bool _useVisualStylePressedBackColor;
                internal bool _useVisualStyleDisabledBackColor;
                /// <summary>
                /// The default is zero on all four sides.
                /// </summary>
                private Padding _padding = new Padding(0);

                internal ThumbStyleCollection(RangeSliderStyleCollection rangeSliderStyle)
                {
                    _rangeSliderStyle = rangeSliderStyle;
                }

                /// <summary>
                /// Gets or sets the background color for the control's thumb.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color BackColor
                {
                    get
                    {
                        if (this._backColor == Color.Empty)
                        {
                            // An unset thumb background reads as Control, the same as the bar.
                            return Color.FromKnownColor(KnownColor.Control);
                        }
                        return this._backColor;
                    }
                    set
                    {
                        // Compares with the effective color, so assigning Control while unset
                        // leaves the field Empty and the color unpersisted.
                        if (BackColor != value)
                        {
                            _useVisualStyleBackColor = true;
                            this._backColor = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.BackColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetBackColor()
                {
                    this._backColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.BackColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeBackColor()
                {
                    return this._backColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the border color for the control's thumb.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color BorderColor
                {
                    get
                    {
                        if (this._borderColor == Color.Empty)
                        {
                            // An unset thumb border reads as WindowFrame.
                            return Color.FromKnownColor(KnownColor.WindowFrame);
                        }
                        return this._borderColor;
                    }
                    set
                    {
                        if (BorderColor != value)
                        {
                            
                            this._borderColor = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.BorderColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetBorderColor()
                {
                    this._borderColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.BorderColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeBorderColor()
                {
                    return this._borderColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the background color for the control's thumb when the mouse pointer is hovering over it.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color HotBackColor
                {
                    get
                    {
                        if (this._hotBackColor == Color.Empty)
                        {
                            // An unset hot background reads as ControlLightLight.
                            return Color.FromKnownColor(KnownColor.ControlLightLight);
                        }
                        return this._hotBackColor;
                    }
                    set
                    {
                        if (HotBackColor != value)
                        {
                            this._hotBackColor = value;
                            // Until HotBackColor is assigned, a hovered thumb paints with
                            // BackColor.
                            this._useVisualStyleHotBackColor = true;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.HotBackColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetHotBackColor()
                {
                    // The hot flag stays set, so hover paints ControlLightLight after a reset.
                    this._hotBackColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.HotBackColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeHotBackColor()
                {
                    return this._hotBackColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the border color for the control's thumb when the mouse pointer is hovering over it.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color HotBorderColor
                {
                    get
                    {
                        if (this._hotBorderColor == Color.Empty)
                        {
                            // An unset hot border reads as WindowFrame.
                            return Color.FromKnownColor(KnownColor.WindowFrame);
                        }
                        return this._hotBorderColor;
                    }
                    set
                    {
                        if (HotBorderColor != value)
                        {
                            
                            this._hotBorderColor = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.HotBorderColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetHotBorderColor()
                {
                    this._hotBorderColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.HotBorderColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeHotBorderColor()
                {
                    return this._hotBorderColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the background color for the control's thumb when it's pressed.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color PressedBackColor
                {
                    get
                    {
                        if (this._pressedBackColor == Color.Empty)
                        {
                            // An unset pressed background reads as ControlDarkDark.
                            return Color.FromKnownColor(KnownColor.ControlDarkDark);
                        }
                        return this._pressedBackColor;
                    }
                    set
                    {
                        if (PressedBackColor != value)
                        {
                            this._pressedBackColor = value;
                            // Until PressedBackColor is assigned, a pressed thumb paints with
                            // BackColor.
                            this._useVisualStylePressedBackColor = true;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.PressedBackColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetPressedBackColor()
                {
                    // The pressed flag stays set, so a pressed thumb paints ControlDarkDark after
                    // a reset.
                    this._pressedBackColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.PressedBackColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializePressedBackColor()
                {
                    return this._pressedBackColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the border color for the control's thumb when it's pressed.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color PressedBorderColor
                {
                    get
                    {
                        if (this._pressedBorderColor == Color.Empty)
                        {
                            // An unset pressed border reads as WindowFrame.
                            return Color.FromKnownColor(KnownColor.WindowFrame);
                        }
                        return this._pressedBorderColor;
                    }
                    set
                    {
                        if (PressedBorderColor != value)
                        {
                            
                            this._pressedBorderColor = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.PressedBorderColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetPressedBorderColor()
                {
                    this._pressedBorderColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.PressedBorderColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializePressedBorderColor()
                {
                    return this._pressedBorderColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the background color for the control's thumb in a disabled state.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color DisabledBackColor
                {
                    get
                    {
                        if (this._disabledBackColor == Color.Empty)
                        {
                            // An unset disabled thumb background reads as InactiveCaption.
                            return Color.FromKnownColor(KnownColor.InactiveCaption);
                        }
                        return this._disabledBackColor;
                    }
                    set
                    {
                        if (DisabledBackColor != value)
                        {
                            
                            this._disabledBackColor = value;
                            // Until DisabledBackColor is assigned, a disabled thumb paints with
                            // BackColor.
                            this._useVisualStyleDisabledBackColor = true;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.DisabledBackColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetDisabledBackColor()
                {
                    // The disabled flag stays set, so a disabled thumb paints InactiveCaption
                    // after a reset.
                    this._disabledBackColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.DisabledBackColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeDisabledBackColor()
                {
                    return this._disabledBackColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the border color for the control's thumb in a disabled state.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Color DisabledBorderColor
                {
                    get
                    {
                        if (this._disabledBorderColor == Color.Empty)
                        {
                            // An unset disabled thumb border reads as WindowFrame.
                            return Color.FromKnownColor(KnownColor.WindowFrame);
                        }
                        return this._disabledBorderColor;
                    }
                    set
                    {
                        if (DisabledBorderColor != value)
                        {
                            
                            this._disabledBorderColor = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.DisabledBorderColor"/> property to its default value.
                /// </summary>
                protected virtual void ResetDisabledBorderColor()
                {
                    this._disabledBorderColor = Color.Empty;
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.DisabledBorderColor"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeDisabledBorderColor()
                {
                    return this._disabledBorderColor != Color.Empty;
                }

                /// <summary>
                /// Gets or sets the corner radius for the control's thumb.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public int CornerRadius
                {
                    get
                    {
                        return this._cornerRadius;
                    }
                    set
                    {
                        // There is no range check; any int, negative included, is stored.
                        if (CornerRadius != value)
                        {
                            
                            this._cornerRadius = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.CornerRadius"/> property to its default value.
                /// </summary>
                protected virtual void ResetCornerRadius()
                {
                    // Zero is the default, matching ShouldSerializeCornerRadius.
                    this._cornerRadius = 0;
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.CornerRadius"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializeCornerRadius()
                {
                    return this._cornerRadius != 0;
                }

                /// <summary>
                /// Gets or sets the spacing between the control's thumb and borders.
                /// </summary>
                [RefreshProperties(RefreshProperties.Repaint)]
                [MergableProperty(true)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                public Padding Padding
                {
                    get
                    {
                        return _padding;
                    }
                    set
                    {
                        // Padding is a value type, so this compares all four sides.
                        if (_padding != value)
                        {
                            _padding = value;
                            _rangeSliderStyle._rangeSlider.Invalidate();
                        }
                    }
                }

                /// <summary>
                ///	Resets <see cref="ThumbStyleCollection.Padding"/> property to its default value.
                /// </summary>
                protected virtual void ResetPadding()
                {
                    // Uniform zero, the same as the field's initial value.
                    this._padding = new Padding(0);
                }

                /// <summary>
                ///	Returns true if the <see cref="ThumbStyleCollection.Padding"/> property should be persisted in code generation;
                ///	otherwise false.
                /// </summary>
                protected virtual bool ShouldSerializePadding()
                {
                    // Padding.All is -1 when the sides differ, so non-uniform padding is persisted
                    // too; only uniform zero is skipped. For example, Padding(2, 0, 0, 0) has All
                    // -1 and is written.
                    return _padding.All != 0;
                }

                /// <summary>
                /// The order is pressed, then hot, then disabled, then normal. Each state counts
                /// only after its color has been assigned. The caller owns the returned brush.
                /// </summary>
                internal Brush GetBackColorBrush(Rectangle rect, bool hot, bool pressed, bool enabled, int angle)
                {
                    // A pressed, disabled thumb with PressedBackColor assigned paints
                    // PressedBackColor, not DisabledBackColor.
                    if (pressed && _useVisualStylePressedBackColor == true)
                    {
                        return new SolidBrush(PressedBackColor);
                    }
                    else if (hot && _useVisualStyleHotBackColor == true)
                    {
                        return new SolidBrush(HotBackColor);
                    }
                    else if (!enabled && _useVisualStyleDisabledBackColor == true)
                    {
                        return new SolidBrush(DisabledBackColor);
                    }
                    else
                    {
                        // Also reached for a state whose color was never assigned, such as
                        // hovering before HotBackColor is set.
                        return new SolidBrush(BackColor);
                    }
                }
            }
        }
    }
}
