using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input;
using System;
using System.Windows.Forms;

namespace C1.Win.Input.Base.Views
{
    /// <summary>
    /// Base view class of editors that has DropDown.
    /// </summary>
    public abstract class DropDownControlViewBase : InputEditorViewBase, IDropDownControlViewBase
    {
        private bool _isDroppedDown;

        /// <summary>
        /// Creates <see cref="DropDownControlViewBase"/> class instance.
        /// </summary>
        /// <param name="buttonSettings">Action setting for ButtonState element. It defines which action should be perform when Button will be pressed.</param>
        public DropDownControlViewBase(ButtonsSettings buttonSettings = null)
            : base(buttonSettings ?? new ButtonsSettings(false, true, false, false))
        {

        }

        /// <summary>
        /// Indicates whether the dropdown is open or closed.
        /// </summary>
        public bool IsDroppedDown
        {
            get
            {
                return _isDroppedDown;
            }
            set
            {
                // Repaints only on a real change.
                if (_isDroppedDown != value)
                {
                    _isDroppedDown = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the actual style of the specified element.
        /// </summary>
        /// <param name="name">The name of the owner.</param>
        /// <returns>Instance of the <see cref="Style"/> class specifies the actual style.</returns>
        protected override Style GetActualStyle(string name)
        {
            // While the dropdown is open and the control is enabled, the Focused style is used
            // whatever the name. That style must already have been created, or GetStyle throws.
            if (IsEnabled && IsDroppedDown)
                return GetStyle("Focused");

            return base.GetActualStyle(name);
        }

        /// <summary>
        /// Gets the actual style of the specified element.
        /// </summary>
        /// <param name="name">The name of the owner.</param>
        /// <param name="targetElement">Element which will use returned style.</param>
        /// <returns>Instance of the <see cref="Style"/> class specifies the actual style.</returns>
        protected override Style GetActualStyle(string name, Element targetElement)
        {
            if (name == "DropDownButton")
            {
                // The hot-and-pressed check must come first. The plain pressed branch would
                // otherwise hide it.
                if (IsDroppedDown && targetElement.IsHot)
                    return GetStyle("DropDownButtonHotPressed");

                if (IsDroppedDown)
                    return GetStyle("DropDownButtonPressed");
            }

            // When the dropdown is closed, or the name is not DropDownButton, the base decides.
            return base.GetActualStyle(name, targetElement);
        }
    }
}
