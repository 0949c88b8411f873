using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// A text box for an element of a view: Tab and Shift+Tab never type a tab, they move the focus to the next or the
    /// previous control of the form, as in a dialog.
    /// </summary>
    public class TextBoxWithTabHandling : TextBox
    {
        protected override bool IsInputKey(Keys keyData)
        {
            return (keyData & ~Keys.Shift) != Keys.Tab && base.IsInputKey(keyData);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & (Keys.Control | Keys.Alt)) == 0 && (keyData & Keys.KeyCode) == Keys.Tab)
            {
                Control top = TopLevelControl ?? Parent;
                if (top != null && top.SelectNextControl(this, (keyData & Keys.Shift) == 0, true, true, true))
                    return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
