namespace C1.Chart
{
    /// <summary>
    /// Defines object capable of sophisticated rendering. 
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IRenderer
    {
        /// <summary>
        /// Renders the object using given rendering engine.
        /// </summary>
        /// <param name="engine">Rendering engine to use.</param>
        /// <param name="width">Width of the rendering surface.</param>
        /// <param name="height">Height of the rendering surface.</param>
        void Render(IRenderEngine engine, double width, double height);
    }
}
