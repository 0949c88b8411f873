using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.SuperTooltip;

namespace C1.Framework
{
    public partial class XView
    {
        private C1SuperTooltipBase _innerTooltip, _superTooltip;
        private Element _tipElement;

        /// <summary>Gets or sets whether the view shows the tooltip text of the element under the mouse (<see cref="IToolTipElement"/>).</summary>
        [DefaultValue(false)]
        public bool ShowToolTips { get; set; }

        /// <summary>Gets or sets an outside tooltip to show the tooltips with, instead of the view's own <see cref="InnerTooltip"/>.</summary>
        [DefaultValue(null)]
        public C1SuperTooltipBase SuperTooltip
        {
            get => _superTooltip;
            set
            {
                C1SuperTooltipBase old = EffectiveTooltip;
                _superTooltip = value;
                if (old != EffectiveTooltip)
                {
                    old.SetToolTipInt(this, null);
                    _tipElement = null;
                    ResubscribeTooltip(old, EffectiveTooltip);
                }
            }
        }

        /// <summary>Gets the view's own tooltip.</summary>
        [Browsable(false)]
        public C1SuperTooltipBase InnerTooltip => _innerTooltip ?? (_innerTooltip = new C1SuperTooltipBase());

        /// <summary>Gets the tooltip the view shows its tooltips with: <see cref="SuperTooltip"/>, else <see cref="InnerTooltip"/>.</summary>
        [Browsable(false)]
        public C1SuperTooltipBase EffectiveTooltip => _superTooltip ?? InnerTooltip;

        /// <summary>Called when <see cref="EffectiveTooltip"/> changes, to move the event handlers from the old tooltip to the new one.</summary>
        protected virtual void ResubscribeTooltip(C1SuperTooltipBase oldTooltip, C1SuperTooltipBase newTooltip)
        {
        }

        /// <summary>When the element under the mouse changes, hides the tooltip and starts the delay of the new element's text.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!ShowToolTips || HoveredElement == _tipElement)
                return;
            _tipElement = HoveredElement;
            Element el = _tipElement;
            while (el != null && !(el is IToolTipElement))
                el = el.Parent;
            string text = (el as IToolTipElement)?.ToolTipText;
            C1SuperTooltipBase tip = EffectiveTooltip;
            if (!tip.TrackingMode)
                tip.Hide();
            tip.SetToolTipInt(this, text);
            if (!string.IsNullOrEmpty(text))
                tip.StartHover(this);
        }

        /// <summary>Forgets the element under the mouse.</summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _tipElement = null;
        }

        /// <summary>Disposes the view's own tooltip.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _innerTooltip?.Dispose();
            base.Dispose(disposing);
        }
    }
}
