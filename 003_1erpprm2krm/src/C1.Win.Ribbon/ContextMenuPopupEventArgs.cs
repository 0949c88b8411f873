using System.ComponentModel;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for the <b>PopupRightClickMenu</b> and <b>PopupQatMenu</b> event.
    /// </summary>
    public class ContextMenuPopupEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Creates new instance of <see cref="ContextMenuPopupEventArgs"/>.
        /// </summary>
        /// <param name="component">The component right-clicked.</param>
        /// <param name="location">The location of the context menu displayed.</param>
        /// <param name="isCustomMenu">The state of properties <see cref="C1Ribbon.RightClickMenu"/> or <see cref="C1Ribbon.QatToolBar.RightClickMenu"/>.</param>
        public ContextMenuPopupEventArgs(Component component, Point location, bool isCustomMenu)
        {
            // Component and Location are stored exactly as the raiser passes them. Cancel comes
            // from CancelEventArgs and starts false.
            this.Component = component;
            this.Location = location;
            // IsCustomMenu is read-only and only reports the state given here. UseCustomMenu is
            // the separate settable flag a handler turns on, and it starts false.
            this.IsCustomMenu = isCustomMenu;
        }

        /// <summary>
        /// The component right-clicked.
        /// </summary>
        public Component Component { get; private set; }

        /// <summary>
        /// The location of the context menu displayed.
        /// </summary>
        public Point Location { get; private set; }

        /// <summary>
        /// The state of properties <see cref="C1Ribbon.RightClickMenu"/> or <see cref="C1Ribbon.QatToolBar.RightClickMenu"/>.
        /// </summary>
        public bool IsCustomMenu { get; private set; }

        /// <summary>
        /// Gets or sets whether to use custom context menu.
        /// </summary>
        /// <remarks>
        /// Specify custom context menu in the event handler and then set property to <b>true</b>.
        /// </remarks>
        public bool UseCustomMenu { get; set; }
    }
}
