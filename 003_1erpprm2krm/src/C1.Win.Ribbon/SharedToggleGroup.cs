using System;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Settings of a <see cref="RibbonToggleGroup"/> kept in sync between its copies: whether all its buttons
    /// may be released, and the PressedButtonChanged handlers.
    /// </summary>
    internal class SharedToggleGroup : SharedItem
    {
        /// <summary>AllowAllButtonsUp.</summary>
        internal bool canDepress = true;

        /// <summary>PressedButtonChanged handlers.</summary>
        internal EventHandler PressedButtonChanged;

        internal SharedToggleGroup(CollapsibleGroupElement firstElement)
            : base(firstElement)
        {
        }
    }
}
