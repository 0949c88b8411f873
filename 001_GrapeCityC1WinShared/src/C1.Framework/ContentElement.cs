namespace C1.Framework
{
    /// <summary>
    /// An element that shows a value (a text, an image): mnemonics and accessibility read it through <see cref="GetValue"/>.
    /// </summary>
    public abstract class ContentElement : Element
    {
        /// <summary>Gets the value the element shows.</summary>
        public abstract object GetValue();
    }
}
