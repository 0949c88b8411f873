namespace C1.Win.Ribbon
{
    /// <summary>
    /// A group of the ribbon with its index in the tab, so that the groups can be sorted (by width when the
    /// ribbon shrinks them) and still tell where they stand.
    /// </summary>
    internal struct GroupIndexPair<TGroup, TIndex>
    {
        internal GroupIndexPair(TGroup group, TIndex index)
        {
            Group = group;
            Index = index;
        }

        internal TGroup Group { get; }

        internal TIndex Index { get; }
    }
}
