using System.ComponentModel;
using System.Xml;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a group placed on the Quick Access Toolbar: a button that drops down a copy of the group
    /// (the copy shares the group's settings and items).
    /// </summary>
    [ToolboxItem(false)]
    public class RibbonQatGroupButton : RibbonItem
    {
        private readonly RibbonGroup _innerGroup;

        internal RibbonQatGroupButton(RibbonGroup group)
        {
            _innerGroup = group.CloneGroup();
            ((IRibbonItem)_innerGroup).SetOwner(this, null);
            XRibbonQatGroupButton.SetGroup(_innerGroup.XRibbonGroup);
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new XRibbonQatGroupButton(this);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.QatGroupButton;
        }

        internal override string GetButtonText()
        {
            return _innerGroup.Text;
        }

        internal override void SetRibbonControl(IRibbonControl rc)
        {
            base.SetRibbonControl(rc);
            ((IRibbonItem)_innerGroup).RibbonControl = rc;
        }

        /// <summary>
        /// Releases the copy of the group with the button.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                _innerGroup.ReleaseResources();
                _innerGroup.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A group on the QAT is saved by the group itself (its qatIndex), not by its button.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            _innerGroup.Save(writer);
        }

        /// <summary>
        /// Gets the copy of the group that the button drops down.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonGroup InnerGroup
        {
            get { return _innerGroup; }
        }

        /// <summary>
        /// Gets the element of the button.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XRibbonQatGroupButton XRibbonQatGroupButton
        {
            get { return (XRibbonQatGroupButton)XRibbonElement; }
        }
    }
}
