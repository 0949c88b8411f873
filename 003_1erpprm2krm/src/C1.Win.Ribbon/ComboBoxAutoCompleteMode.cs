/*
 * Autocomplete behaviours for a combo box, with None as the zero value.
 */
namespace C1.Win.Ribbon
{
    public enum ComboBoxAutoCompleteMode
    {
        None = 0,
        Suggest = 1,
        Append = 2,
    }
}
