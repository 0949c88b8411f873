using System.Windows.Forms;

namespace C1.Win.Input.Base
{
    /// <summary>
    /// A control with a text, an icon and an image, as the button controls have.
    /// </summary>
    public interface IButtonBase
    {
        string Text { get; set; }
        C1.Framework.C1Icon Icon { get; set; }
        System.Drawing.Image Image { get; set; }
    }

    /// <summary>
    /// A button that closes its dialog with a result.
    /// </summary>
    public interface IDialogButton
    {
        DialogResult DialogResult { get; set; }
        void PerformClick();
    }
}
