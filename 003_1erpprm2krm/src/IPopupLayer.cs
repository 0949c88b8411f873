/*
 * Popup surface with visibility and bounds, an IRibbonPainter attached and detached in pairs, and
 * a layout style.
 */
using System.Drawing;

internal interface IPopupLayer
{
    bool Visible { get; }

    Rectangle Bounds { get; }

    void AttachRenderer(IRibbonPainter renderer);

    void DetachRenderer();

    void ApplyLayoutStyle(C1.Win.Ribbon.RibbonStyle style);
}
