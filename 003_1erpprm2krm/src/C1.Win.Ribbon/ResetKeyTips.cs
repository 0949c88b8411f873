namespace C1.Win.Ribbon
{
    /// <summary>
    /// Settings of a <see cref="RibbonSeparator"/> kept in sync between its copies: whether it is hidden
    /// (it still splits the items but takes no room).
    /// </summary>
    internal class ResetKeyTips : SharedItem
    {
        private bool _hidden;

        internal ResetKeyTips(SeparatorItem firstElement)
            : base(firstElement)
        {
        }

        internal override void AddElement(XRibbonElement element)
        {
            ((SeparatorItem)element).SetSeparatorHidden(_hidden);
            base.AddElement(element);
        }

        /// <summary>HiddenMode.</summary>
        internal bool HiddenMode
        {
            get { return _hidden; }
            set
            {
                // Setting the same value again updates neither the copies nor the controls.
                if (_hidden != value)
                {
                    _hidden = value;
                    foreach (SeparatorItem el in SyncElements)
                        el.SetSeparatorHidden(value);
                    UpdateControls();
                }
            }
        }
    }
}
