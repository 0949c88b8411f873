/*
 * Base for a chart's data-label settings: content text, border, connecting line, offset, a label
 * style and a border style. Changing Content, Border, ConnectingLine or Offset, or any
 * PropertyChanged from either style, calls Invalidate, which asks the owning chart to redraw when
 * there is one. The renderer reads and writes the two styles by name through IStyleProvider. Names
 * starting with an underscore give raw styles, while other names return the style combined with
 * the chart's own style.
 */
using C1.Win.Chart.Localization;
using System;
using System.ComponentModel;
using System.Linq;

namespace C1.Win.Chart
{
    /// <summary>
    /// Used to show values for data points in the chart.
    /// </summary>
    /// <seealso cref="C1.Chart.IStyleProvider" />
    public abstract class DataLabelBase : C1.Chart.IStyleProvider
    {
        private ChartStyle _style = new ChartStyle() { };
        /// <summary>
        /// The border style hides Font, so the designer grid omits it and SetStyle with "_Border"
        /// never replaces the font.
        /// </summary>
        private ChartStyle _borderStyle = new ChartStyle(new string[] { "Font" }) { StrokeWidth = 1 };
        private string _content = null;
        private bool _border = false;
        private bool _connectingLine = false;
        private int _offset = 0;
        private FlexChartBase _chart;

        internal DataLabelBase(FlexChartBase chart, string content = null)
        {
            _chart = chart;
            _content = content;
            // Because nested style changes are forwarded here, editing Style.FillColor redraws the
            // chart just as setting Content does.
            _style.PropertyChanged += (s, e) => { Invalidate(); };
            _borderStyle.PropertyChanged += (s, e) => { Invalidate(); };
        }

        internal FlexChartBase Owner
        {
            get
            {
                return _chart;
            }
            // Changing the owner does not redraw. Later changes redraw the new owner, because
            // Invalidate reads this field each time.
            set
            {
                if (_chart != value)
                {
                    _chart = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the content of data labels.
        /// </summary>
        [C1Description("DataLabelBase.Content", "Gets or sets the content of data labels.")]
        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                if (_content != value)
                {
                    _content = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the label has border.
        /// </summary>
        [C1Description("DataLabelBase.Border", "Gets or sets a value indicating whether the label has border.")]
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
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the data labels 
        /// have a line connecting them with corresponding data point.
        /// </summary>
        [C1Description("DataLabelBase.ConnectingLine", "Gets or sets a value indicating whether the data labels have a line connecting them with corresponding data point.")]
        public bool ConnectingLine
        {
            get
            {
                return _connectingLine;
            }
            set
            {
                if (_connectingLine != value)
                {
                    _connectingLine = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the offset of data label from corresponding data point.
        /// </summary>
        [C1Description("DataLabelBase.Offset", "Gets or sets the offset of data label from corresponding data point.")]
        public int Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                if (_offset != value)
                {
                    _offset = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the style of data labels.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Description("DataLabelBase.Style", "Gets the style of data labels.")]
        public ChartStyle Style
        {
            get
            {
                return _style;
            }
        }

        /// <summary>
        /// Gets the border style of data labels.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Description("DataLabelBase.BorderStyle", "Gets the border style of data labels.")]
        public ChartStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
        }

        /// <summary>
        /// Invalidates the chart.
        /// </summary>
        protected void Invalidate()
        {
            // Without an owner, changes are only stored.
            if (_chart != null)
            {
                _chart.Redraw();
            }
        }

        #region IStyleProvider
        C1.Chart._Style C1.Chart.IStyleProvider.GetStyle(string styleName)
        {
            // Underscore names return a style without chart defaults: "_Border" returns the border
            // style and "_" returns the label style. Other underscore names, such as "_X", fall
            // through and get the combined label style.
            if (styleName != null && styleName.StartsWith("_"))
            {
                if (styleName == "_Border")
                {
                    return _borderStyle.ToStyle();
                }
                else if (styleName == "_")
                {
                    return _style.ToStyle();
                }
            }
            // Only "Border" picks the border style, and null or any other name picks the label
            // style. For example, null yields the label style combined with the chart's own style.
            var style = (styleName == "Border" ? _borderStyle : _style).ToStyle();
            if (_chart != null)
            {
                // The cast requires the chart to implement IStyleProvider. Its GetStyle(null)
                // supplies the chart-level style that Combine merges with this one.
                return style.Combine(((C1.Chart.IStyleProvider)_chart).GetStyle(null));
            }
            return style;
        }

        void C1.Chart.IStyleProvider.SetStyle(C1.Chart._Style value, string styleName)
        {
            // Only underscore names are writable. A null or plain name such as "Border" throws
            // NotSupportedException, and underscore names other than "_Border" and "_" change
            // nothing.
            if (styleName != null && styleName.StartsWith("_"))
            {
                // A null value becomes an empty _Style, so FromStyle reads an empty style instead
                // of dereferencing null.
                if (value == null)
                {
                    value = new C1.Chart._Style();
                }
                if (styleName == "_Border")
                {
                    _borderStyle.FromStyle(value);
                    return;
                }
                else if (styleName == "_")
                {
                    _style.FromStyle(value);
                    return;
                }
            }
            else
            {
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
