/*
 * Extends the WinForms ToolTip to show chart tooltips at a given point. When all delay settings
 * still have their stock values, ShowAt shows the tip at once. Otherwise two lazily created timers
 * recreate the delays: _timer waits before showing, and _timerPopup hides the tip after
 * AutoPopDelay. The Popup event records the shown tip's size, and TipBounds combines it with the
 * last requested location.
 */
using C1.Chart;
using System;
using System.Windows.Forms;
using System.Drawing;
using C1.Win.Chart.Localization;
using System.ComponentModel;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents the FlexChart tooltip.
    /// </summary>
    [ToolboxItem(false)]
    public class ChartToolTip : System.Windows.Forms.ToolTip
    {
        private string _content = "";

        /// <summary>
        /// Stays empty until the first Popup event, so TipBounds is only 2x2 before any tip has
        /// been shown.
        /// </summary>
        System.Drawing.Size _tipSize;
        string _text = "";

        //rect covered by tooltip:
        System.Drawing.Point _location = new Point();

        /// <summary>
        /// Delay before the tip appears.
        /// </summary>
        System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Auto-hide timer. While it is running, a tip is on screen, and ShowAt uses ReshowDelay
        /// instead of InitialDelay.
        /// </summary>
        System.Windows.Forms.Timer _timerPopup;

        FlexChartBase _owner;

        internal ChartToolTip(FlexChartBase owner)
            : base()
        {
            this._owner = owner;
            this.Popup += tooltip_Popup;
        }

        /// <summary>
        /// Both timers are created once and then reused.
        /// </summary>
        void StartDelay()
        {
            if (_timer == null)
            {
                _timer = new System.Windows.Forms.Timer();
                _timer.Tick += T1_Tick;
            }

            if (_timerPopup == null)
            {
                _timerPopup = new System.Windows.Forms.Timer();
                _timerPopup.Tick += T2_Tick;
            }
        }

        void tooltip_Popup(object sender, PopupEventArgs e)
        {
            this._tipSize = e.ToolTipSize;
        }

        /// <summary>
        /// Gets or sets the content of chart tooltip.
        /// </summary>
        [C1Description("ChartToolTip.Content", "Gets or sets the content of chart tooltip.")]
        public string Content
        {
            get { return _content; }
            set
            {
                if (_content != value)
                {
                    _content = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the chart shows the tooltip.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("ChartToolTip.Enabled", "Gets or sets a value indicating whether the chart shows the tooltip.")]
        public bool Enabled { get; set; } = true;

        internal void ShowAt(string text, int x, int y)
        {
            _location.X = x;
            _location.Y = y;

            // With stock delays, the base ToolTip's Show is used directly and no timers are
            // created.
            if (_DefaultValue)
            {
                Show(text, _owner, x, y);
                return;
            }

            StartDelay();

            _text = text;

            // If a tip is still visible, the wait is ReshowDelay, 100 ms by default. Otherwise it
            // is InitialDelay, 500 ms by default.
            _timer.Interval = _timerPopup.Enabled ? ReshowDelay : InitialDelay;

            _timer.Start();
        }

        void T1_Tick(object sender, EventArgs e)
        {
            // Both timers are stopped first, so an auto-hide left over from a previous tip cannot
            // close this one early.
            _timerPopup.Stop();
            _timer.Stop();

            Show(_text, _owner, _location.X, _location.Y);
            _timerPopup.Interval = AutoPopDelay;
            _timerPopup.Start();
        }

        void T2_Tick(object sender, EventArgs e)
        {
            _timerPopup.Stop();
            // Goes through HideTip so that a pending show is cancelled as well.
            HideTip();
        }

        internal void HideTip()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
            base.Hide(_owner);
        }

        internal Rectangle TipBounds
        {
            get
            {
                // The bounds are grown by one pixel on each side. For example, location (10,20)
                // with a 100x30 tip gives (9,19,102,32).
                return new Rectangle(
                    _location.X - 1, 
                    _location.Y - 1, 
                    _tipSize.Width + 2, 
                    _tipSize.Height + 2);
            }
        }

        private bool _DefaultValue
        {
            get
            {
                // These are the ToolTip defaults: AutomaticDelay 500, with InitialDelay equal to
                // it, AutoPopDelay ten times it and ReshowDelay one fifth of it.
                return AutomaticDelay == 500 && AutomaticDelay == InitialDelay &&
                    AutoPopDelay == 5000 && ReshowDelay == 100;
            }
        }

        /// <summary>
        /// The timers are stopped and released whatever the value of disposing, then nulled so that
        /// StartDelay would create new ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
            if (_timerPopup != null)
            {
                _timerPopup.Stop();
                _timerPopup.Dispose();
                _timerPopup = null;
            }
            base.Dispose(disposing);
        }
    }   
}
