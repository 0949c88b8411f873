// Stand-in for C1.Win.C1Command.C1CommandHolder of the C1Command product (not one of the parts):
// only the members that FlexChart_Sample's designer calls.
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    /// <summary>
    /// Holds the commands of a form.
    /// </summary>
    public class C1CommandHolder : Component, ISupportInitialize
    {
        /// <summary>
        /// Creates a command holder and adds it to a container.
        /// </summary>
        public C1CommandHolder(IContainer container)
        {
            container?.Add(this);
        }

        /// <summary>
        /// Gets or sets the form that owns the commands.
        /// </summary>
        public Control Owner { get; set; }

        // the stand-in holds no commands, so there is nothing to defer during initialization
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
