/*
 * Abstract input element that fills itself with a single ImageTextPanel and forwards text, icon,
 * alignment, trimming, hotkey and style settings to that panel. It can take focus and be
 * hit-tested. After rendering it draws a dotted focus rectangle unless focus-border mode is on. In
 * that mode ApplyFocusedStyle builds a "FocusedBorder" style whose border is one DPI-scaled pixel
 * thicker than the default border.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Windows.Automation;
using System.Drawing;
using System.Drawing.Design;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Styles;
using C1.Win.Themes;

#endregion

internal abstract class InputEditorPanel : InputPanel, IPressableElement, IImageTextContent, IDisposableElement, IDisposable
{
	private bool _focusRectVisible;
	private readonly ImageTextPanel _contentElement;
	private bool _useFocusBorder;

	protected InputEditorPanel()
	{
		_contentElement = new ImageTextPanel();
		// Docked to fill, so the content takes up the panel's whole area.
		base.AddChild(ContentElement, DockStyle.Fill);
		Focusable = true;
		HitTestable = true;
	}

	protected ImageTextPanel ContentElement
    {
		get { return _contentElement; }
    }

	public C1.Framework.Style PanelStyle
	{
		get { return ContentElement.Style; }
		set { ContentElement.Style = value; }
	}

    public StringTrimming Trimming
	{
        get { return ContentElement.TextTrimming; }
        set { ContentElement.TextTrimming = value; }
    }

    public System.Drawing.Text.HotkeyPrefix HotkeyPrefix
    {
        get { return ContentElement.HotkeyPrefix; }
        set { ContentElement.HotkeyPrefix = value; }
    }


    public bool FocusRectVisible
    {
        // Reports false whenever the focus border is in use, whatever value was stored; the setter
        // repaints only when the value changes.
        get { return _focusRectVisible && !UseFocusBorder; }
        set
        {
            if (_focusRectVisible != value)
            {
                _focusRectVisible = value;
                Invalidate();
            }
        }
    }

	/// <summary>
	/// True only in focus-border mode, the opposite of the condition DrawFocusRect uses.
	/// </summary>
	public bool ShowFocusRectangle => ShowFocusCues && Focused && UseFocusBorder;

	public bool UseFocusBorder
	{
		get { return _useFocusBorder; }
		// Changing this does not repaint; FocusRectVisible and drawing read it on the next render.
		set { _useFocusBorder = value; }
	}

	public string Text
    {
        get { return ContentElement.Text; }
        set { ContentElement.Text = value; }
    }

    public C1.Framework.C1Icon Icon
    {
        get { return ContentElement.Icon; }
        set { ContentElement.Icon = value; }
    }

    public TextImageRelation TextImageLayout
    {
        get { return ContentElement.ImageRelation; }
        set { ContentElement.ImageRelation = value; }
    }

    public ContentAlignment TextAlign
    {
        get { return ContentElement.TextAlign; }
        set { ContentElement.TextAlign = value; }
    }

    public ContentAlignment ImageAlign
    {
        get { return ContentElement.ImageAlign; }
        set { ContentElement.ImageAlign = value; }
    }

    public void SetContentVisualState(bool value)
    {
        ContentElement.SetAutoSize(value);
    }

    protected Thickness GetBorderInset(C1.Framework.Style style)
    {
        // Each non-zero border side grows by one device pixel scaled to DPI, while zero sides stay
        // zero. At a scale of 1, a border of 1,0,1,0 becomes 2,0,2,0.
        int res = ScaleToDeviceDPI(1);
        int l = style.Border.Left == 0 ? 0 : style.Border.Left + res;
        int t = style.Border.Top == 0 ? 0 : style.Border.Top + res;
        int r = style.Border.Right == 0 ? 0 : style.Border.Right + res;
        int b = style.Border.Bottom == 0 ? 0 : style.Border.Bottom + res;
        return new Thickness(l, t, r, b);
    }

    protected virtual System.Drawing.Rectangle GetFocusRectangle()
    {
        System.Drawing.Rectangle r = Bounds;
		Thickness margins = GetBorderInset(Style);
        // Inflate with negative values shrinks both opposite sides by the left and top insets; the
        // right and bottom insets are not used. Bounds of 0,0,100,30 with insets of 2 become
        // 2,2,96,26.
        r.Inflate(-margins.Left, -margins.Top);
        return r;
    }

    protected virtual void DrawFocusRect(Graphics g)
    {
        if (Focused && ShowFocusCues && !UseFocusBorder)
        {
            System.Drawing.Rectangle r = GetFocusRectangle();
            if (!r.IsEmpty)
            {
                C1.Framework.Style style = GetActualStyle(Style.Name);
                // The clip is narrowed so the rectangle cannot paint outside its bounds, then
                // restored; the saved region is disposed afterwards.
                using (Region oldClip = g.Clip)
                {
                    g.IntersectClip(r);
					ControlPaint.DrawFocusRectangle(g, r, style.ForeColor, style.BackColor);
                    g.Clip = oldClip;
                }
            }
        }
    }
            
	protected void ApplyFocusedStyle(BaseStyle styleManager)
    {
		// Only FocusedBaseStyles changes the focus mode and style; any other style leaves them as
		// they are.
		if (styleManager is FocusedBaseStyles pms)
		{
			UseFocusBorder = pms.ShowFocusBorder;
			C1.Framework.Style focused = CreateStyle("FocusedBorder");
			int res = ScaleToDeviceDPI(1);
			focused.Border = GetStyle("Default").Border.Inflate(res);
            focused.BorderColor = pms.FocusBorderColor;
		}
    }

	/// <summary>
	/// Left empty, so the base handling for focus and mouse-up does not run for this element.
	/// </summary>
	public override void OnGotFocus(EventArgs e)
	{
	}

	public override void OnMouseUp(MouseEventArgs e)
	{
	}

	public override void Render(Graphics g, System.Drawing.Rectangle clipRect)
	{
		base.Render(g, clipRect);
		// Drawn after the base render so that the focus rectangle sits on top of the content.
		DrawFocusRect(g);
	}

	#region IPressableElement Members

	/// <summary>
	/// Explicit interface members that forward to the element's own pressed, hot and invalidate
	/// members.
	/// </summary>
	bool IPressableElement.IsPressed
	{
		get { return IsPressed; }
		set { IsPressed = value; }
	}

	bool IPressableElement.IsHot
	{
		get { return IsHot; }
		set { IsHot = value; }
	}

	void IPressableElement.Invalidate()
	{
		Invalidate();
	}

	#endregion

}
