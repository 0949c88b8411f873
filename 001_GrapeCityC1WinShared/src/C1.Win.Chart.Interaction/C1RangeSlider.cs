/*
 * Declares the change events, the fixed sizes and the state shared by the partial class. That
 * state covers values and limits, the thumb rectangles and paths that painting computes and hit
 * testing reads, the mouse and focus flags, and the theme key paths. CalculateThumbsRects and
 * CreateThumbsShapes rewrite the rectangles on each paint, so input handlers always see the
 * geometry of the last paint.
 */
#nullable disable

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Win.Chart.Localization;
using C1.Win.Themes.Shared;

namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// Represents a range slider control.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ToolboxItem(false)]
    [Designer("C1.Win.Design.C1ControlDesigner")]
    [C1Description("Interaction.C1RangeSlider", "Represents a range slider control used in FlexChart's RangeSelector and AxisScrollbar.")]
    [DefaultEvent("ValueChanged")]
    public partial class C1RangeSlider : Control, IC1ThemeControl
    {
        #region Events
        /// <summary>
        /// Fires when the property changes.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.ValueChanged", "Fires when any of the properties: LowerValue or UpperValue changes.")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            // The null-conditional invoke lets the event fire with no handlers attached. The value
            // setters call it after LowerValueChanged or UpperValueChanged.
            ValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Fires when the property changes.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.LowerValueChanged", "Fires when the property changes.")]
        public event EventHandler LowerValueChanged;

        /// <summary>
        /// Raises the <see cref="LowerValueChanged"/> event.
        /// </summary>
        protected virtual void OnLowerValueChanged(EventArgs e)
        {
            LowerValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Fires when the property changes.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.UpperValueChanged", "Fires when the property changes.")]
        public event EventHandler UpperValueChanged;

        /// <summary>
        /// Raises the <see cref="UpperValueChanged"/> event.
        /// </summary>
        protected virtual void OnUpperValueChanged(EventArgs e)
        {
            UpperValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Fires when the property changes.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.OrientationChanged", "Fires when the property changes.")]
        public event EventHandler OrientationChanged;

        /// <summary>
        /// Raises the <see cref="OrientationChanged"/> event.
        /// </summary>
        protected virtual void OnOrientationChanged(EventArgs e)
        {
            OrientationChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Fires when the property changes.
        /// </summary>
        [C1Description("Interaction.C1RangeSlider.DirectionChanged", "Fires when the property changes.")]
        public event EventHandler DirectionChanged;

        /// <summary>
        /// Raises the <see cref="DirectionChanged"/> event.
        /// </summary>
        protected virtual void OnDirectionChanged(EventArgs e)
        {
            DirectionChanged?.Invoke(this, e);
        }
        #endregion

        #region Constants
        /// <summary>
        /// Thickness in pixels of the track bar, measured across the slider.
        /// </summary>
        private const int _barSize = 2;
        /// <summary>
        /// Length in pixels along the track for a thumb without a custom path, used before its
        /// shape is built.
        /// </summary>
        private const int _thumbSize = 10;
        /// <summary>
        /// Smallest working-area height and width used in DrawSlider, so padding larger than the
        /// control still leaves an area to draw in.
        /// </summary>
        private const int _minHeight = 5;
        private const int _minWidth = 5;
        #endregion

        #region Fields
        private double _lowerValue;
        /// <summary>
        /// Start values match the default range of 0 to 100, so the two thumbs begin at the two
        /// ends.
        /// </summary>
        private double _upperValue = 100;
        private double _minimum;
        private Orientation _orientation;
        private bool _isDirectionReversed;
        private double _maximum = 100;
        private double _smallChange = 0.1;
        private double _largeChange = 5;
        private GraphicsPath _lowerThumbPath;
        private GraphicsPath _upperThumbPath;
        private RangeSliderScrollBehavior _scrollBehavior = RangeSliderScrollBehavior.Thumb;
        private RangeSliderStyleCollection _rangeSliderStyle;
        private bool _isRangeBarVisible = true;
        private Rectangle _workingArea;
        private Rectangle _bar;

        /// <summary>
        /// Thumb rectangles from the first pass of CalculateThumbsRects, sized from _thumbSize or
        /// from a custom path. CreateThumbsShapes builds the default paths from them.
        /// </summary>
        private Rectangle _lowerThumbRectPreviewWorkingArea;
        private Rectangle _upperThumbRectPreviewWorkingArea;
        private Rectangle _lowerThumbRectPreview;
        private Rectangle _upperThumbRectPreview;

        /// <summary>
        /// Second-pass rectangles measured from the built paths. Mouse offsets, focus rectangles,
        /// the bar and the selected area use them.
        /// </summary>
        private Rectangle _lowerThumbRectWorkingArea;
        private Rectangle _upperThumbRectWorkingArea;
        /// <summary>
        /// The working-area rectangles inset by ThumbStyle.Padding. Mouse hit testing and hover use
        /// these.
        /// </summary>
        private Rectangle _lowerThumbRect;
        private Rectangle _upperThumbRect;

        /// <summary>
        /// Thumb shapes placed in the working-area rectangles. After CreateThumbsShapes runs, the
        /// lower and upper paths below point to these same objects.
        /// </summary>
        private GraphicsPath _lowerThumbWorkingArea;
        private GraphicsPath _upperThumbWorkingArea;
        private GraphicsPath _lowerThumb;
        private GraphicsPath _upperThumb;

        private bool _isMouseLowerThumbPressed;
        private bool _isMouseUpperThumbPressed;
        private bool _isMouseBetweenThumbsPressed;
        private bool _isMouseLowerThumbHot;
        private bool _isMouseUpperThumbHot;

        private enum RangeSliderFocusedPart
        {
            Control,
            LowerThumb,
            UpperThumb
        }

        /// <summary>
        /// Which part the arrow keys act on, and where the focus rectangle is drawn.
        /// </summary>
        private RangeSliderFocusedPart _focusedPart;
        private bool _focusedWithTab;
        private bool _focusedWithDirectTab;

        /// <summary>
        /// Pixel distance from the grab point to the grabbed thumb's left or top edge. The position
        /// helpers subtract it.
        /// </summary>
        private int _mouseClickThumbOffset;
        /// <summary>
        /// Range width captured at press time and kept during a whole-range drag.
        /// </summary>
        private double _diffBetweenValues;

        private Point _previousMousePosition;

        /// <summary>
        /// When set, track spacing uses only half of each thumb's width, so the thumbs straddle the
        /// track ends, and the shapes are nudged one pixel inward.
        /// </summary>
        protected bool _isRangeSelector;
        #endregion

        #region Const style nodes
        /// <summary>
        /// Theme key prefixes. ThemeChanged appends a state node and a property name, for example
        /// the bar prefix plus the hot node plus AreaColor.
        /// </summary>
        private const string _rootTheme = "C1Chart\\C1RangeSlider\\";
        private const string _barTheme = "C1Chart\\C1RangeSlider\\Styles\\Bar\\";
        private const string _thumbTheme = "C1Chart\\C1RangeSlider\\Styles\\Thumb\\";
        private const string _normalNode = "Normal\\";
        private const string _hotNode = "Hot\\";
        private const string _pressedNode = "Pressed\\";
        private const string _disabledNode = "Disabled\\";
        #endregion
    }
}
