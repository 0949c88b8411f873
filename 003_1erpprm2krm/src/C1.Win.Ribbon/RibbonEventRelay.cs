using System;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Passes the RibbonEvent that the elements raise on the ribbon or status bar for an item (DropDown,
    /// DropDownClosed, Click of a list entry) back to that item, which raises its own event.
    /// </summary>
    internal class RibbonEventRelay
    {
        private readonly RibbonItem _item;
        private readonly Action<RibbonEventType> _handler;
        private IRibbonControl _source;

        internal RibbonEventRelay(RibbonItem item, Action<RibbonEventType> handler)
        {
            _item = item;
            _handler = handler;
        }

        /// <summary>
        /// Follows the control that the item is now on.
        /// </summary>
        internal void SetSource(IRibbonControl rc)
        {
            if (_source == rc)
                return;
            Subscribe(false);
            _source = rc;
            Subscribe(true);
        }

        private void Subscribe(bool add)
        {
            C1Ribbon ribbon = _source as C1Ribbon;
            C1StatusBar bar = _source as C1StatusBar;
            if (ribbon != null)
            {
                if (add) ribbon.RibbonEvent += Control_RibbonEvent;
                else ribbon.RibbonEvent -= Control_RibbonEvent;
            }
            else if (bar != null)
            {
                if (add) bar.RibbonEvent += Control_RibbonEvent;
                else bar.RibbonEvent -= Control_RibbonEvent;
            }
        }

        private void Control_RibbonEvent(object sender, RibbonEventArgs e)
        {
            if (e.Item == _item)
                _handler(e.EventType);
        }
    }
}
