using System;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for QatItemsChange event.
    /// </summary>
    public class QatItemsChangedEventArgs : EventArgs
    {
        internal QatItemsChangedEventArgs(QatItemAction action, Component item)
        {
            // Item is typed as Component rather than RibbonItem. Handlers must cast it before
            // using any ribbon-specific members.
            Action = action;
            Item = item;
        }

        /// <summary>
        /// Action which caused the event to occur.
        /// </summary>
        public QatItemAction Action { get; private set; }

        /// <summary>
        /// Item which the action is done upon.
        /// </summary>
        public Component Item { get; private set; }
    }
}
