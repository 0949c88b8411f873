namespace C1.Framework
{
    public partial class Element
    {
        /// <summary>Gets the name UI Automation gives the element; null when it has none of its own.</summary>
        public virtual string UiaName => null;
    }
}
