using System;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Settings of a <see cref="RibbonToggleButton"/> (and <see cref="RibbonRadioButton"/>) kept in sync between its copies:
    /// the pressed state, whether a second click releases it, its toggle group name and the icons of the pressed state.
    /// </summary>
    internal class RibbonRadioButtonItem : ButtonItem
    {
        private bool _pressed;

        /// <summary>Whether the second click releases the button.</summary>
        internal bool canDepress = true;

        /// <summary>The name of the toggle group: buttons of one owner with the same name keep one pressed.</summary>
        internal string groupName = string.Empty;

        /// <summary>PressedChanged handlers.</summary>
        internal EventHandler PressedChanged;

        /// <summary>PressedButtonChanged handlers.</summary>
        internal EventHandler PressedButtonChanged;

        internal RibbonRadioButtonItem(XRibbonToggleButton firstElement)
            : base(firstElement)
        {
        }

        internal override void AddElement(XRibbonElement element)
        {
            ((XRibbonToggleButton)element).IsToggleChecked = _pressed;
            base.AddElement(element);
        }

        /// <summary>
        /// The icons shown while the button is pressed.
        /// </summary>
        internal IconSet PressedIconSet { get; } = new IconSet();

        /// <summary>
        /// The pressed state, shown by every copy.
        /// </summary>
        internal bool pressed
        {
            get { return _pressed; }
            set
            {
                // The value is pushed to every copy even when it is unchanged. No PressedChanged
                // or PressedButtonChanged handler is invoked here.
                _pressed = value;
                foreach (XRibbonToggleButton el in SyncElements)
                    el.IsToggleChecked = value;
            }
        }
    }
}
