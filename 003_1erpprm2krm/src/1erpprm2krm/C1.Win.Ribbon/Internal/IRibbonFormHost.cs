using System.Windows.Forms;

internal interface IRibbonFormHost
{
    bool Visible { get; }

    bool Enabled { get; }

    bool SupportsKeyTips { get; }

    bool CaptureF10Key { get; }

    void ApplyStyle(C1.Win.Ribbon.RibbonStyle style);

    void ResetLayout();

    void ApplyWindowState(FormWindowState windowState, FormBorderStyle borderStyle, bool flag);

    void SetForm(Form form);

    void RefreshState();

    void SetSize(int width, int height);

    void Redraw();
}
