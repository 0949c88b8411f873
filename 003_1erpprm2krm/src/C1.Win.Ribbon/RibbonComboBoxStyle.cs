/*
 * Combo box styles DropDown, DropDownList and AutoComplete, numbered zero to two.
 */
namespace C1.Win.Ribbon
{
    public enum RibbonComboBoxStyle
    {
        DropDown = 0,
        DropDownList = 1,
        AutoComplete = 2,
    }
}
