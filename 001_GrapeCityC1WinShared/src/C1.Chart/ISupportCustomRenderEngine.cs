namespace C1.Chart
{
    /// <summary>
    /// Defines an object that supports a custom rendering engine.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ISupportCustomRenderEngine
    {
        /// <summary>
        /// Creates the custom render engine.
        /// </summary>
        void Attach(ICustomRenderEngine engine);

        /// <summary>
        /// Performs the custom rendering.
        /// </summary>
        void Render(IRenderEngine engine, int w, int h);

        /// <summary>
        /// Detaches the custom render engine.
        /// </summary>
        void Detach();
    }
}
