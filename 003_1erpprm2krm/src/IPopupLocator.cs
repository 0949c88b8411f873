/*
 * Computes a popup's location from its size and bounds, names it, and returns its IPopupManager.
 */
using System.Drawing;

internal interface IPopupLocator
{
    string GetDisplayName();

    Point ComputePopupLocation(Size size, Rectangle bounds);

    IPopupManager GetOwner();
}
