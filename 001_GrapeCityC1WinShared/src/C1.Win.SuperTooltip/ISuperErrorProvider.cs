using System.Windows.Forms;

namespace C1.Win.SuperTooltip
{
    /// <summary>
    /// An error provider that shows an error of a control, as an input control's ErrorInfo sets it.
    /// </summary>
    public interface ISuperErrorProvider
    {
        /// <summary>Gets or sets the container whose controls the provider shows errors for.</summary>
        ContainerControl ContainerControl { get; set; }

        /// <summary>Sets the error text shown for a control; an empty text clears it.</summary>
        void SetError(Control control, string value);
    }
}
