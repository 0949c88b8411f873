using System.Windows.Forms;

namespace C1.Framework
{
    public partial class Element
    {
        /// <summary>Gets the view that hosts the tree, or null.</summary>
        public XViewLight HostView => Root._host;

        private bool? _rightToLeft;

        /// <summary>
        /// Gets or sets whether the element is laid out from right to left; unless set on it or an ancestor, as its host.
        /// Setting it calls OnRightToLeftChanged on the element and its descendants.
        /// </summary>
        public bool RightToLeft
        {
            get => _rightToLeft ?? Parent?.RightToLeft ?? HostControl?.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
            set
            {
                if (RightToLeft == value && _rightToLeft == value)
                    return;
                _rightToLeft = value;
                RightToLeftChangedTree();
                SetDirty(true, true);
                Invalidate();
            }
        }

        private void RightToLeftChangedTree()
        {
            OnRightToLeftChanged();
            if (HasChildren)
                foreach (Element c in Children)
                    c.RightToLeftChangedTree();
        }
    }
}
