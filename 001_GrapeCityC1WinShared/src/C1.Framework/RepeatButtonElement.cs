using System;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// A button that clicks as it is pressed, then again and again while it stays pressed under the mouse: first
    /// after <see cref="Delay"/>, then every <see cref="Interval"/> milliseconds (scroll buttons, spin buttons).
    /// </summary>
    public class RepeatButtonElement : ButtonElement
    {
        private Timer _timer;

        /// <summary>Gets or sets the time in milliseconds before the first repeat.</summary>
        public int Delay { get; set; } = 400;

        /// <summary>Gets or sets the time in milliseconds between the repeats.</summary>
        public int Interval { get; set; } = 50;

        /// <summary>The left button clicks at once and starts the repeats.</summary>
        public override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || !IsEnabled)
                return;
            OnClick();
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Tick += OnTimerTick;
            }
            _timer.Interval = Math.Max(1, Delay);
            _timer.Start();
        }

        /// <summary>Releasing the button ends the repeats; it does not click again.</summary>
        public override void OnMouseUp(MouseEventArgs e)
        {
            StopTimer();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            if (!IsPressed || !IsEnabled || HostControl == null)
            {
                StopTimer();
                return;
            }
            _timer.Interval = Math.Max(1, Interval);
            if (IsHot)
                OnClick();
        }

        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}
