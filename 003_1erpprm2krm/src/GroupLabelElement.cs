/*
 * Draws a group caption. A shown caption is drawn as is; a hidden one is cut with an ellipsis to
 * fit the width, and the full text is then offered as a tooltip.
 */
using C1.Framework;
using C1.Win.Ribbon;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

internal class GroupLabelElement : TextElement, IToolTipElement
{
    private XRibbonGroup _owner;
    /// <summary>
    /// Set by each render when the text had to be cut.
    /// </summary>
    private bool _bTruncated = false;

    internal GroupLabelElement(XRibbonGroup owner)
    {
        this._owner = owner;

        this.HitTestable = true;
    }

    string IToolTipElement.ToolTipText
    {
        get
        {
            if (this._bTruncated)
                return UiHelper.RemoveMnemonics(_owner.Text);
            else
                return string.Empty;
        }
    }

    /// <summary>
    /// Resets the truncation flag each render, so the tooltip follows the latest drawing.
    /// </summary>
    public override void RenderContent(Graphics g, Rectangle clipRect)
    {
        this._bTruncated = false;

        if (this._owner.IsLabelShown)
        {
            base.RenderContent(g, clipRect);
            return;
        }

        // trim group text
        string text = _owner.Text;
        Style textstyle = this.RenderStyle;
        StringBuilder sb = new StringBuilder(text);
        int len = text.Length;
        bool fok = false;
        // Each pass drops one character and puts an ellipsis at the end, until the text fits or
        // one character is left.
        while (len > 1 && !fok)
        {
            fok = true;
            Rectangle rcf = Rectangle.Empty;
            rcf.Size = base.Measure(textstyle, g, text, -1);
            rcf = textstyle.Inflate(rcf);
            if (rcf.Width > this.Width)
            {
                len--;
                _bTruncated = true;
                bool isFirstAmp = true;

                // Counts the ampersands before the cut. Example: for "Ab&cd" the odd run drops the
                // lone '&' too, giving "Ab…", while for "Ab&&cd" the even run keeps both, giving
                // "Ab&&…".
                int checkIndex = len - 2;
                while (checkIndex >= 0 && sb[checkIndex] == '&')
                {
                    checkIndex--;
                    isFirstAmp = !isFirstAmp;
                }
                if (!isFirstAmp)
                    len--;

                sb.Length = len;
                sb[len - 1] = '…';
                text = sb.ToString();
                fok = false;
            }
        }
        // render
        base.RenderContent(textstyle, g, text, clipRect);
    }

    /// <summary>
    /// Mouse events go to the owning group, so a press on the label counts as a press on the group.
    /// </summary>
    public override void OnMouseDown(MouseEventArgs e)
    {
        _owner.OnMouseDown(e);
    }

    public override void OnMouseUp(MouseEventArgs e)
    {
        _owner.OnMouseUp(e);
    }
}
