/*
 * Keyboard settings and services for a ribbon: Alt press delay, F10 and terminal-session Alt
 * capture, the key handler and painter, and popup closing inherited from IPopupManager.
 */
using System.Windows.Forms;

internal interface IRibbonKeyboardHost : IPopupManager
{
    int AltKeyPressDelay { get; set; }

    bool CaptureF10Key { get; set; }

    bool CaptureAltKeyInTerminalSession { get; set; }

    bool SupportsKeyTips { get; }

    bool NoSysKeyUp { get; set; }

    IKeyInputHandler KeyHandler { get; }

    IRibbonPainter Renderer { get; }

    C1.Win.Ribbon.RibbonStyle RibbonStyle { get; }

    void CloseAllPopups();

    Form ParentForm();
}
