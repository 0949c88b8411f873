using System.Windows.Forms;

namespace C1.Util.Localization
{
    /// <summary>
    /// Shows the system's common dialogs (the colour picker's "More Colors" dialog) for the controls.
    /// </summary>
    internal static class CommonDialogExt
    {
        /// <summary>
        /// Shows the dialog modally, owned by the active form (the system draws it in the user's language).
        /// </summary>
        internal static DialogResult ShowLocalizedDialog(CommonDialog dialog)
        {
            Form owner = Form.ActiveForm;
            return owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
        }
    }
}
