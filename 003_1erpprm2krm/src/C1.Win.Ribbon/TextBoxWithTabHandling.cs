using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The text box of a ribbon edit box: it is no tab stop of its own, so Tab and Shift+Tab move the focus to the
    /// next or previous control of the form, from the control that hosts the box.
    /// </summary>
    internal class TextBoxWithTabHandling : TextBox
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Tab && (keyData & (Keys.Control | Keys.Alt)) == 0)
            {
                Form form = FindForm();
                if (form != null && form.SelectNextControl(Parent ?? this, (keyData & Keys.Shift) == 0, true, true, true))
                    return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
