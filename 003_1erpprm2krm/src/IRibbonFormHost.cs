/*
 * Host for a ribbon on a form. Attach gives it a painter and the form's initial state, later calls
 * pass on changes to window state, buttons, icon, text, size and style, and Detach ends the link.
 * It also reports caption and system button rectangles, minimized state, and whether a point lies
 * in the tab area.
 */
using System.Windows.Forms;

internal interface IRibbonFormHost
{
    bool Visible { get; }

    bool Enabled { get; }

    bool SupportsKeyTips { get; }

    bool CaptureF10Key { get; }

    void ApplyStyle(C1.Win.Ribbon.RibbonStyle style);

    void ResetLayout();

    /// <summary>
    /// Takes window state, border style and visibility in a different order than Attach does.
    /// </summary>
    void ApplyWindowState(FormWindowState windowState, FormBorderStyle borderStyle, bool visible);

    void SetForm(Form form);

    void RefreshState();

    void SetSize(int width, int height);

    void Redraw();

    /// <summary>
    /// UpdateButtons later takes the same last seven flags, in the same order, from minimizeBox to
    /// isMdiChild.
    /// </summary>
    void Attach(IRibbonPainter targetForm, bool visible, FormWindowState windowState, FormBorderStyle borderStyle, System.Drawing.Image icon, string text, bool minimizeBox, bool maximizeBox, bool controlBox, bool sizable, bool isWindowMaximized, bool isMdiContainer, bool isMdiChild);

    void Detach();

    bool Minimized { get; }

    bool IsControlVisible { get; }

    int TabPopupBorderHeight { get; }

    System.Drawing.Rectangle SystemButtonMinimize { get; }

    System.Drawing.Rectangle SystemButtonMaximize { get; }

    System.Drawing.Rectangle SystemButtonClose { get; }

    System.Drawing.Rectangle CaptionBounds { get; }

    bool Resizable { get; set; }

    void UpdateButtons(bool minimizeBox, bool maximizeBox, bool controlBox, bool sizable, bool isWindowMaximized, bool isMdiContainer, bool isMdiChild);

    void SetIcon(System.Drawing.Image icon);

    void SetWindowText(string text);

    void SetChildWindowText(string text);

    void SetLayoutEnabled(bool enabled);

    bool IsInTabArea(int x, int y);
}
