using System.Windows.Forms;

namespace C1.Win.SuperTooltip
{
    /// <summary>
    /// An error provider that shows a control's error (as the SuperTooltip error provider does).
    /// </summary>
    public interface ISuperErrorProvider
    {
        /// <summary>Gets or sets the container the provider belongs to.</summary>
        ContainerControl ContainerControl { get; set; }

        /// <summary>Sets the error text of a control; an empty text clears it.</summary>
        void SetError(Control control, string value);
    }
}
