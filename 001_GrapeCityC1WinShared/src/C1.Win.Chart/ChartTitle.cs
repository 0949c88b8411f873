/*
 * Holds the text, border flag, horizontal alignment and two styles for a FlexChart title, and asks
 * the owning chart to redraw whenever any of them changes. The setters redraw only when the new
 * value differs. Changes made through the Style and BorderStyle objects reach the chart through
 * their PropertyChanged events, wired in the constructor. GetRect reports where the render engine
 * placed this title: the header area if the chart's Header is this instance, otherwise the footer
 * area.
 */
using System.ComponentModel;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents title of FlexChart.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ChartTitle
    {
        #region ** fields

        private bool _border;
        /// <summary>
        /// Starts as an empty string to match the DefaultValue("") on Content, so the designer does
        /// not serialize an untouched title.
        /// </summary>
        private string _content = "";
        private FlexChartBase _chart;
        private ChartStyle _style = new ChartStyle();
        /// <summary>
        /// Unlike _style, this style is built with the name "Font" passed to the ChartStyle
        /// constructor.
        /// </summary>
        private ChartStyle _borderStyle = new ChartStyle(new string[] { "Font" });
        private System.Windows.Forms.HorizontalAlignment _hAlign = System.Windows.Forms.HorizontalAlignment.Center;

        #endregion

        #region ** ctor

        /// <summary>
        /// The constructor is internal, so titles are created by the chart itself. The handlers are
        /// needed because Style and BorderStyle hand out the live objects, and edits to them never
        /// pass through this class's setters.
        /// </summary>
        internal ChartTitle(FlexChartBase chart)
        {
            _chart = chart;
            _style.PropertyChanged += (s, e) =>
            {
                // invalidate
                this.UpdateChart();
            };
            _borderStyle.PropertyChanged += (s, e) =>
            {
                // invalidate
                this.UpdateChart();
            };
        }

        #endregion

        #region ** object model

        /// <summary>
        /// Gets or sets the title content.
        /// </summary>
        [DefaultValue("")]
        [C1Description("ChartTitle.Content", "Gets or sets the title content.")]
        public string Content
        {
            get 
            {
                return _content; 
            }
            set 
            {
                // Assigning the current value again does nothing, so no redraw is requested.
                if (_content != value)
                {
                    _content = value;
                    this.UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the title has border.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("ChartTitle.Border", "Gets or sets a value indicating whether the title has border.")]
        public bool Border
        {
            get
            {
                return _border;
            }
            set
            {
                if (_border != value)
                {
                    _border = value;
                    this.UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the title.
        /// </summary>
        [DefaultValue(System.Windows.Forms.HorizontalAlignment.Center)]
        [C1Description("ChartTitle.HorizontalAlignment", "Gets or sets the horizontal alignment of the title.")]
        public System.Windows.Forms.HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return _hAlign;
            }
            set
            {
                if (_hAlign != value)
                {
                    _hAlign = value;
                    this.UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets the title style.
        /// </summary>
        [C1Description("ChartTitle.Style", "Gets the title style.")]
        public ChartStyle Style
        {
            get
            {
                return _style;
            }
        }

        /// <summary>
        /// Gets the title border style.
        /// </summary>
        [C1Description("ChartTitle.BorderStyle", "Gets the title border style.")]
        public ChartStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
        }

        /// <summary>
        /// Gets the <see cref="C1.Chart._Rect"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public _Rect GetRect()
        {
            // The check compares object identity. Any title that is not the chart's Header
            // instance gets FooterRect. The rectangles come from the chart's render engine, so
            // they reflect the last layout it computed.
            if (this != _chart.Header)
                return _chart._rendEngine.FooterRect;
            else
                return _chart._rendEngine.HeaderRect;
        }

        #endregion

        #region ** methods

        /// <summary>
        /// Update chart.
        /// </summary>
        private void UpdateChart()
        {
            // When no chart is attached, the change is only stored and nothing is redrawn.
            if (_chart != null)
                _chart.Redraw();
        }

        #endregion

    }
}
