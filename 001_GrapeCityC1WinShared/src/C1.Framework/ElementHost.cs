using System.Windows.Forms;

namespace C1.Framework
{
    public partial class Element
    {
        /// <summary>Gets the view that hosts the tree, or null.</summary>
        public XViewLight HostView => Root._host;

        /// <summary>Gets whether the host lays its content out from right to left.</summary>
        public bool RightToLeft => HostControl?.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
    }
}
