/*
 * Keeps a toolbar's top and bottom margins the same across all its copies: a panel that joins
 * takes the current margins, and a changed margin is written to every synchronized panel before
 * the controls are updated.
 */
namespace C1.Win.Ribbon
{
    /// <summary>
    /// Settings of a <see cref="RibbonToolBar"/> kept in sync between its copies: its top and bottom margins.
    /// </summary>
    internal class SharedToolBar : SharedItem
    {
        private int _marginTop = 5;
        private int _marginBottom = 3;

        internal SharedToolBar(ItemPanelElement firstElement)
            : base(firstElement)
        {
        }

        internal override void AddElement(XRibbonElement element)
        {
            // Only ItemPanelElement instances may be passed here; any other element type makes
            // this cast throw.
            ItemPanelElement panel = (ItemPanelElement)element;
            // The shared margins are applied before the base class takes the panel, so a new copy
            // matches the existing ones from the start.
            panel.TopMargin = _marginTop;
            panel.BottomMargin = _marginBottom;
            base.AddElement(element);
        }

        internal int marginTop
        {
            get { return _marginTop; }
            set
            {
                // Assigning the current value does nothing: no panel is touched and no control
                // update runs.
                if (_marginTop != value)
                {
                    _marginTop = value;
                    foreach (ItemPanelElement el in SyncElements)
                        el.TopMargin = value;
                    UpdateControls();
                }
            }
        }

        internal int marginBottom
        {
            get { return _marginBottom; }
            set
            {
                if (_marginBottom != value)
                {
                    _marginBottom = value;
                    foreach (ItemPanelElement el in SyncElements)
                        el.BottomMargin = value;
                    UpdateControls();
                }
            }
        }
    }
}
