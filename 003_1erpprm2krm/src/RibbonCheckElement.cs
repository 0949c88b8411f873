/*
 * Check element that lives inside an XRibbonToggleButton; Parent is cast to that type throughout,
 * so another parent type throws InvalidCastException. It draws no checkbox glyph. It forwards
 * clicks, checked changes, pressed state and hot state to the parent button. A left press while
 * enabled and hot captures the mouse through the parent. Moves then track whether the cursor is
 * still over the element, and release clicks only if it is. When it turns hot, hot state is
 * cleared on sibling buttons.
 */
using System;
using C1.Framework;
using C1.Win.Ribbon;

internal class RibbonCheckElement : CheckButtonElement
{
    private bool _capture = false;

    public override System.Drawing.Image GetCheckboxImage(System.Windows.Forms.VisualStyles.CheckBoxState state)
    {
        // Both overloads return null, so no checkbox image is drawn.
        return null;
    }

    override protected System.Drawing.Image GetCheckboxImage()
    {
        return null;
    }

    protected override void OnClick()
    {
        ((XRibbonToggleButton)Parent).ExecuteDefaultAction();
    }

    protected override void OnCheckedChanged()
    {
        ((XRibbonToggleButton)Parent).OnCheckedChanged();
    }

    public override void OnMouseLeaveHover(EventArgs e)
    {
        // Leaving hover drops the pressed look.
        IsPressed = false;
    }

    public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (_capture)
        {
            bool b = RibbonUtil.IsUnderCursor(this);
            // During capture, dragging off clears hot and pressed, and moving back sets both
            // again.
            IsHot = IsPressed = b;
        }
    }

    protected override void OnStateChanged(ElementFlags oldState)
    {
        base.OnStateChanged(oldState);
        var tb = (XRibbonToggleButton)Parent;
        // Mirrors a pressed change onto the parent toggle button.
        if (IsPressed ^ (0 != (oldState & ElementFlags.Pressed)))
        {
            tb.IsPressed = IsPressed;
            tb.OnPressedChanged();
        }
        if (IsHot ^ (0 != (oldState & ElementFlags.Hovered)))
        {
            tb.IsHot = IsHot;
            tb.OnHotStateChanged();
            if (IsHot)
            {
                // Inside a collapsible group, go up one level so siblings outside the group and
                // buttons in other groups are cleared too.
                var p = tb.Parent;
                if (p is CollapsibleGroupElement) p = p.Parent;
                foreach (Element child in p.Children)
                {
                    if (child is XRibbonButton)
                    {
                        if (child != tb)
                            ((XRibbonButton)child).Button.IsHot = false;
                    }
                    else if (child is XRibbonDropDownBase)
                    {
                        ((XRibbonDropDownBase)child)._button.IsHot = false;
                        // A split button also has its separate button panel cleared.
                        if (child is XRibbonSplitButton)
                        {
                            ((XRibbonSplitButton)child).ButtonPanel.IsHot = false;
                        }
                    }
                    else if (child is CollapsibleGroupElement)
                    {
                        // Clears every toggle button in that group except this one.
                        foreach (XRibbonToggleButton t in ((CollapsibleGroupElement)child).Children)
                        {
                            if (t != tb)
                                t.Button.IsHot = false;
                        }
                    }
                }
            }
        }
    }

    public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        var elem = (XRibbonToggleButton)Parent;
        // Only the left button starts capture. The base handler still runs for any button while
        // enabled and hot.
        if (IsEnabled && IsHot)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                elem.Capture();
                _capture = true;
            }
            base.OnMouseDown(e);
        }

        // Right presses reach the parent even when disabled.
        if (e.Button == System.Windows.Forms.MouseButtons.Right)
        {
            elem.OnMouseDownRClick(e);
        }
    }

    public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
        if (!IsEnabled)
        {
            // A disabled element passes hot state to the enabled ancestor FindEnabledParent
            // returns, if any.
            Element p = RibbonUtil.FindEnabledParent(this);
            if (p != null)
                p.IsHot = true;
        }
        else if (IsHot && e.Button == System.Windows.Forms.MouseButtons.Left && _capture)
        {
            // Clicks only if released over the element. Pressed is cleared in either case.
            if (RibbonUtil.IsUnderCursor(this))
                OnClick();
            IsPressed = false;
        }

        if (e.Button == System.Windows.Forms.MouseButtons.Left)
        {
            // Any left release ends the capture.
            _capture = false;
        }
        else if (e.Button == System.Windows.Forms.MouseButtons.Right)
        {
            ((XRibbonElement)Parent).OnMouseUpRClick(e);
        }
    }

    public override void OnMouseLostCapture(System.Windows.Forms.MouseEventArgs e)
    {
        // Lost capture resets pressed and the flag, so a later release cannot click.
        if (_capture)
        {
            IsPressed = false;
            _capture = false;
        }
    }
}
