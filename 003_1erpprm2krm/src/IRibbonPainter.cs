/*
 * Draws a ribbon part piece by piece (background, border, text, icon, separator, arrow, check
 * mark, highlight) or at a point on a Graphics, and reports hot, pressed, disabled, toggled, stage
 * and right-to-left state.
 */
using System.Drawing;

internal interface IRibbonPainter
{
    void DrawBackground();

    void DrawBorder();

    void DrawText();

    void DrawIcon();

    void DrawSeparator();

    void DrawArrow();

    void DrawCheckMark();

    void DrawHighlight();

    void SetPressed(bool pressed);

    void DrawAt(Graphics graphics, int x, int y);

    bool IsHot { get; }

    bool IsPressed { get; }

    bool IsDisabled { get; }

    bool IsToggled { get; }

    int Stage { get; }

    bool Rtl { get; }

    void Invalidate();

    void ResetState();

    void Commit();
}
