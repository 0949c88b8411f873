/*
 * Reuses the check box base styles for the radio button and changes only the Root path.
 */
using C1.Win.Themes;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Implements C1RadioButton's styles.
    /// </summary>
    public class RadioButtonStyles : CheckBoxBaseStyles
    {
        #region Construction

        internal RadioButtonStyles(ButtonBaseOptions p)
            : base(p)
        {
            // This runs after the base constructor, so it replaces any Root value the base
            // assigned.
            this.Root = "C1Input\\C1RadioButton";
        }

        #endregion Construction
    }
}
