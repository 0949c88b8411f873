namespace C1.Win.Input
{
    /// <summary>
    /// The styles of a control that has a drop-down window: <see cref="DropDown"/> gives the window's colours and corners.
    /// </summary>
    public interface IDropDownStyles<out T> where T : C1.Win.Input.Styles.DropDownStyle
    {
        T DropDown { get; }
    }
}
