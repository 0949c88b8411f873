/*
 * Hosts a ribbon dropdown's pane in a borderless, non-activating form, places it beside the
 * element that opened it, and closes chains of nested dropdowns. Each form finds its parent
 * through the form containing its host control, and remembers an open child in _owner. HideSelf
 * closes the child before the form itself, while HideWholeTree, CloseForLostFocus and CloseChainTo
 * walk upward through the parents. The most recently activated form on the thread is kept in a
 * thread-static field and registered as an application message filter, so clicks, paints and focus
 * changes anywhere can close the chain. Showing goes through ShowDropDown, whose Visible change
 * triggers PositionToElement, and FlagVisibility/UnflagVisibility mark the ancestor chain around
 * each focus move.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Ribbon;
using Win32 = C1.Util.Win.Win32;

/// <summary>
/// Base class for forms that hold ribbon's dropdowns. 
/// </summary>
internal abstract class DropDownForm : Form, IMessageFilter, ISupportUia
{
    // Control.LogicalToDeviceUnits is missing in Mono's WinForms.
    internal new int LogicalToDeviceUnits(int value) => Element.ScaleToDeviceDPI(this, value);

    #region Fields (DropDownForm)

    /// <summary>
    /// Set by Push and cleared by Pop; ShowDropDown reads it to close a chain left open by an
    /// earlier dropdown, and Pop always clears it, so callers test _current == this before calling
    /// Pop.
    /// </summary>
    [ThreadStatic]
    private static DropDownForm _current;

    /// <summary>
    /// Normally null; OnDeactivate sets it for a moment, and while it is set HideSelf adds each
    /// closed non-persistent form to this list instead of releasing its element.
    /// </summary>
    private List<DropDownForm> _zOrderForms;
    /// <summary>
    /// Open child dropdown; HideSelf hides it before hiding this form, and every upward chain walk
    /// clears it on each parent it passes.
    /// </summary>
    private DropDownForm _owner;
    /// <summary>
    /// Ancestors whose IsTraversed was already set when FlagVisibility ran; UnflagVisibility leaves
    /// those marked so an outer flagging is not undone by an inner one.
    /// </summary>
    private ArrayList _xOutCorrectedForms;

    /// <summary>
    /// Makes EnableTooltipEvents attach its handlers once; OnDeactivate checks it before reading
    /// the tooltip's tracking mode.
    /// </summary>
    private bool _toolTipInitialized;
    /// <summary>
    /// Context menu found under a click on a GalleryPopup; its Closed handler is attached once and
    /// detached again by RemoveContextMenu.
    /// </summary>
    private ContextMenuStrip _contextMenu;
    /// <summary>
    /// Enumerator kept between mnemonic key presses so repeated presses of the same character step
    /// through matching elements; PositionToElement resets it.
    /// </summary>
    IEnumerator<IMnemonicElement> _mnemonics;
    char _lastMnemonicChar;

    private static bool _suppressKeyTips;

    /// <summary>
    /// Set once in the constructor; supplies the pane shown in the view, the host control, the
    /// ribbon item and the style.
    /// </summary>
    private readonly XRibbonDropDownBase _dropDown;
    /// <summary>
    /// The form's only child control; PositionToElement sizes it to the laid-out pane and insets it
    /// when a border is painted.
    /// </summary>
    private readonly XView _view;
    private bool _restoreOnClose;
    /// <summary>
    /// Re-entrancy guard read by HideSelf, which returns at once while it is true.
    /// </summary>
    private bool _isClosing;
    private bool _acceptsFocus;
    private bool _hasDropShadow;
    /// <summary>
    /// Set when input lands on the trigger element; WndProc then swallows one inactive
    /// WM_NCACTIVATE and clears it.
    /// </summary>
    private bool _ignoreDeactivate;
    private bool _isLocked;
    /// <summary>
    /// FlagVisibility sets this on the form and its ancestors around focus changes, and
    /// UnflagVisibility clears it.
    /// </summary>
    private bool _isTraversed;
    private bool _isLayoutPending;
    private bool _isRepositioning;
    /// <summary>
    /// When true, HideSelf keeps the pane attached to the view instead of calling ReleaseElement.
    /// </summary>
    private bool _isPersistent;
    private bool _isEscapeBlocked;
    /// <summary>
    /// CloseChainTo stops its upward walk at the first parent with this set and reactivates that
    /// parent; the form itself refuses to close unless forced.
    /// </summary>
    private bool _blocksDismissal;
    private bool _isEnterBlocked;
    private bool _usesStyledBackground;
    private bool _hasRoundedCorners;
    private bool _isEmbedded;

    /// <summary>
    /// Raised before the drop-down closes; allows the closing to be cancelled.
    /// </summary>
    public EventHandler<CancelEventArgs> CloseRequested;

    /// <summary>
    /// Size the current rounded Region was built for; -1 until the first build, so
    /// UpdateLayoutRegion rebuilds the region only when the size changes.
    /// </summary>
    private int _regionWidth = -1;
    private int _regionHeight = -1;

    #endregion Fields (DropDownForm)

    #region Constructor (DropDownForm)

    /// <summary>
    /// Initializes a new instance of the DropDownForm class.
    /// </summary>
    /// <param name="dropDown">Backing dropdown.</param>
    public DropDownForm(XRibbonDropDownBase dropDown)
    {
        // Stored before CreateContentView runs, so an override of that method can already read
        // OwnerDropDown.
        _dropDown = dropDown;

        // Opaque skips background erasing because OnPaint clears or paints the whole area itself;
        // ResizeRedraw repaints the border whenever the size changes.
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.ResizeRedraw, true);
        SetStyle(ControlStyles.Opaque, true);

        // Lets the form see Enter and Escape in OnKeyPress before the focused view does.
        KeyPreview = true;
        // Manual placement, because PositionToElement sets the bounds itself.
        StartPosition = FormStartPosition.Manual;
        FormBorderStyle = FormBorderStyle.None;
        ShowInTaskbar = false;
        ShowIcon = false;

        // The view keeps a link back to this form and uses it for its accessible object; the cast
        // requires CreateContentView to return a PopupView.
        _view = CreateContentView();
        ((PopupView)_view).HostDropDown = this;

        _view.BorderStyle = System.Windows.Forms.BorderStyle.None;
        _view.Cursor = Cursors.Default;
        _view.ScrollBars = System.Windows.Forms.ScrollBars.None;
        // The view shows the dropdown's pane until ReleaseElement sets it back to null.
        _view.Element = dropDown.DropDownPane;
        // Not docked, because PositionToElement sets the view's bounds explicitly and insets them
        // when a border is drawn.
        _view.Dock = DockStyle.None;
        //Fix hittest problems
        _view.Anchor = AnchorStyles.Top | AnchorStyles.Left;

        // When the content changes size, OnViewSizeChanged resizes the form to match.
        _view.SizeChanged += OnViewSizeChanged;

        // Copies the text rendering and font of the view hosting the dropdown so the popup text
        // matches; skipped when the host is not an XView.
        XView dropDownView = OwnerDropDown.HostControl as XView;
        if (dropDownView != null)
        {
            _view.TextRenderingHint = dropDownView.TextRenderingHint;
            _view.Font = dropDownView.Font;
        }

        Controls.Add(_view);
    }

    /// <summary>
    /// Subscribes once to the view's tooltip, forwarding link clicks to the ribbon control and
    /// popups to OnTooltipPopup; ApplyStyle calls it whenever a ribbon control is present, and a
    /// disposed form is skipped.
    /// </summary>
    internal void EnableTooltipEvents()
    {
        if (!_toolTipInitialized && !this.IsDisposed)
        {
            _toolTipInitialized = true;
            C1.Win.SuperTooltip.C1SuperTooltipBase effectiveTooltip = _view.EffectiveTooltip;
            effectiveTooltip.LinkClicked += (o, e) => 
            {
                // Link clicks are dropped when the item is not attached to a ribbon control.
                if (_dropDown != null)
                {
                    IRibbonControl ribbon = _dropDown.RibbonItem.RibbonControl;
                    if (ribbon != null)
                        ribbon.RaiseLinkClickedEvent(o, e);
                }
            };

            effectiveTooltip.Popup += (o, e) => { this.OnTooltipPopup(e); };
        }
    }

    ///<summary>Called when the super tooltip of the drop-down pops up.</summary>
    protected virtual void OnTooltipPopup(C1.Win.SuperTooltip.PopupEventArgs e) { }

    #endregion Constructor (DropDownForm)

    #region Overrides (DropDownForm)

    /// <summary>
    /// Detaches the context-menu handler and, if this form is the thread's current filter,
    /// unregisters it so a disposed form no longer receives filtered messages.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        RemoveContextMenu();
        if (_current == this)
            Pop();

        base.Dispose(disposing);
    }

    #endregion Overrides (DropDownForm)

    #region GKs (DropDownForm)

    ///<summary>Indicates whether key tips are visible.</summary>
    protected bool KeyTipsShown
    {
        // False for hosts that are not a C1Ribbon; while it is true, OnKeyPress leaves Enter and
        // Escape alone.
        get { C1Ribbon ribbon = _dropDown.RibbonItem.RibbonControl as C1Ribbon; 
            return ribbon != null && ribbon.KeyTipsVisible; }
    }

    ///<summary>Gets the thread static instance within which the form is currently the active instance.</summary>
    internal static DropDownForm ActiveDropDown
    {
        get { return _current; }
    }

    static internal bool SuppressKeyTips
    {
        get { return _suppressKeyTips; }
        set { _suppressKeyTips = value; }
    }

    /// <summary>
    /// The drop-down hosted by the form.
    /// </summary>
    internal XRibbonDropDownBase OwnerDropDown
    {
        get { return _dropDown; }
    }

    /// <summary>
    /// Gets an XView object containing the element hosted by the form.
    /// </summary>
    internal XView ContentView
    {
        get { return _view; }
    }

    /// <summary>
    /// Indicates whether the drop-downs of the status bar are shown on top.
    /// </summary>
    protected bool DropDownsOnTop
    {
        get { C1StatusBar ribbon = _dropDown.RibbonItem.RibbonControl as C1StatusBar;
            return ribbon != null && ribbon.ShowDropDownsOnTop; }
    }

    /// <summary>
    /// Passed by several close paths as the activateElement argument of HideSelf: true calls
    /// ActivateElement, false calls OnDismissed.
    /// </summary>
    internal bool RestoreOnClose
    {
        get { return _restoreOnClose; }
        set { _restoreOnClose = value; }
    }
    internal bool IsClosing
    {
        get { return _isClosing; }
        set { _isClosing = value; }
    }
    internal bool AcceptsFocus
    {
        get { return _acceptsFocus; }
        set { _acceptsFocus = value; }
    }
    internal bool HasDropShadow
    {
        get { return _hasDropShadow; }
        set { _hasDropShadow = value; }
    }
    internal bool IgnoreDeactivate
    {
        get { return _ignoreDeactivate; }
        set { _ignoreDeactivate = value; }
    }
    internal bool IsLocked
    {
        get { return _isLocked; }
        set { _isLocked = value; }
    }
    internal bool IsTraversed
    {
        get { return _isTraversed; }
        set { _isTraversed = value; }
    }
    internal bool IsLayoutPending
    {
        get { return _isLayoutPending; }
        set { _isLayoutPending = value; }
    }
    internal bool IsRepositioning
    {
        get { return _isRepositioning; }
        set { _isRepositioning = value; }
    }
    internal bool IsPersistent
    {
        get { return _isPersistent; }
        set { _isPersistent = value; }
    }
    internal bool IsEscapeBlocked
    {
        get { return _isEscapeBlocked; }
        set { _isEscapeBlocked = value; }
    }
    internal bool BlocksDismissal
    {
        get { return _blocksDismissal; }
        set { _blocksDismissal = value; }
    }
    internal bool IsEnterBlocked
    {
        get { return _isEnterBlocked; }
        set { _isEnterBlocked = value; }
    }
    internal bool UsesStyledBackground
    {
        get { return _usesStyledBackground; }
        set { _usesStyledBackground = value; }
    }

    /// <summary>
    /// Defaults to HasRoundedCorners; it decides both how OnPaint draws the border and whether
    /// UpdateLayoutRegion clips the window.
    /// </summary>
    protected virtual bool ClipsToRoundedCorners
    {
        get { return HasRoundedCorners; }
    }

    internal bool HasRoundedCorners
    {
        get { return _hasRoundedCorners; }
        set { _hasRoundedCorners = value; }
    }

    /// <summary>
    /// Indicates whether the form is embedded as a child of its parent form.
    /// </summary>
    internal bool IsEmbedded
    {
        get { return _isEmbedded; }
        set { _isEmbedded = value; }
    }

    /// <summary>
    /// Role reported for accessibility; overrides can report a different one.
    /// </summary>
    internal virtual AccessibleRole AccessibilityRole
    {
        get { return AccessibleRole.MenuPopup; }
    }
    #endregion GKs (DropDownForm)

    #region MEs (DropDownForm)

    /// <summary>
    /// Factory for the content view; an override must return a PopupView or a subclass, because the
    /// constructor casts the result.
    /// </summary>
    internal virtual XView CreateContentView()
    {
        return new PopupView();
    }

    /// <summary>
    /// Calculates the position of the dropdown, its size and retrieves the size of the dropdown's content.
    /// </summary>
    /// <remarks>
    /// Derived classes may override this method to position the form above,
    /// below, left, right or anywhere else.
    /// </remarks>
    protected virtual bool TryPositionOverride(ref int x, ref int y, ref int width, ref int height, Rectangle r)
    {
        // Returning false makes PositionToElement lay out the pane and call PositionPopup; an
        // override that returns true must set all four values itself.
        return false;
    }

    /// <summary>
    /// Gets an image to use for the background of the form.
    /// </summary>
    protected virtual Image PopupBackgroundImage
    {
        get { return null; }
    }

    /// <summary>
    /// Places the form beside the owner rectangle r, given in screen coordinates, inside the
    /// working area of r's screen. Vertical dropdowns open to the side and horizontal ones below,
    /// and DownsideUp mirrors the side preference. Example, horizontal and not downside up: r =
    /// (100,50,80,20), w = 200, h = 300, working area 1920x1040. Since w &gt;= r.Width, x = 100; y
    /// = r.Bottom = 70; 70 + 300 fits, so the form sits at (100,70).
    /// </summary>
    protected virtual void PositionPopup(ref int x, ref int y, ref int w, ref int h, Rectangle r)
    {
        // Reserves a border of 2 device units per side for styled or image backgrounds;
        // PositionToElement insets the view by the same amount.
        if (UsesStyledBackground || PopupBackgroundImage != null)
        {
            w += LogicalToDeviceUnits(4);
            h += LogicalToDeviceUnits(4);
        }

        Rectangle ss = Screen.FromRectangle(r).WorkingArea;
        bool isVertical = _dropDown.IsVertical;
        if (!_dropDown.DownsideUp)
        {
            // Vertical: tries the right side of r first, then the left side, and if both leave the
            // screen it aligns to the right edge of the working area.
            if (isVertical)
            {
                x = r.Right + LogicalToDeviceUnits(1);
                if (x + w > ss.Right)
                {
                    x = r.Left - w - LogicalToDeviceUnits(1);
                    if (x < ss.Left)
                        x = ss.Right - w;
                }
            }
            else
            {
                // Horizontal: a form at least as wide as r starts at r's left edge, while a
                // narrower one is right-aligned to r.
                if (w >= r.Width)
                {
                    x = r.X;
                }
                else
                {
                    x = r.Right - w;
                }
            }
        }
        else
        {
            // Mirrored vertical case: tries the left side first, then the right side, then falls
            // back to the left edge of the working area.
            if (isVertical)
            {
                x = r.Left - w - LogicalToDeviceUnits(1);
                if (x < ss.Left)
                {
                    x = r.Right + LogicalToDeviceUnits(1);
                    if (x + w > ss.Right)
                        x = ss.Left;
                }
            }
            else
            {
                // Mirrored horizontal case: a wider form aligns its right edge with r, and a
                // narrower one aligns its left edge.
                if (w >= r.Width)
                {
                    x = r.Right - w;
                }
                else
                {
                    x = r.X;
                }
            }
        }

        // Vertical forms start level with r's top and are moved up to fit, but never above the top
        // of the working area; for example, top 900 with h 300 and a bottom edge of 1040 gives y =
        // 740.
        if (isVertical)
        {
            y = r.Top;
            if (y + h > ss.Bottom)
                y = ss.Bottom - h;
            if (y < ss.Top)
                y = ss.Top;
        }
        else
        {
            // Horizontal forms are clamped sideways and then placed below r. If there is no room
            // below they go above r, and if that leaves the screen they are pushed to the bottom
            // of the working area. Example: r.Bottom 900, h 300, bottom edge 1040: since 1200 >
            // 1040, y = r.Top - 300.
            if (x + w > ss.Right)
                x = ss.Right - w;
            if (x < ss.Left)
                x = ss.Left;
            y = r.Bottom;
            if (y + h > ss.Bottom)
            {
                y = r.Top - h;
                if (y < ss.Top)
                    y = ss.Bottom - h;
            }
        }
    }

    /// <summary>
    /// Gets the control which owns this drop-down.
    /// </summary>
    protected virtual Control GetHostControl()
    {
        // Used for the parent-form lookup, the screen choice in OnViewSizeChanged and the owner
        // layout in PositionToElement.
        return _dropDown.HostControl;
    }

    /// <summary>
    /// Called after the drop-down became visible.
    /// </summary>
    protected virtual void NotifyVisible()
    {
        _dropDown.OnBeforeDropDownPopup();
    }

    /// <summary>
    /// Called when the drop-down is closed by an element.
    /// </summary>
    protected virtual void ActivateElement(Element element)
    {
        _dropDown.BubbleMarkClean(element);
    }

    /// <summary>
    /// Called when the drop-down is dismissed without an element.
    /// </summary>
    protected virtual void OnDismissed()
    {
        _dropDown.BubbleMarkDirty();
    }

    /// <summary>
    /// Called when the drop-down is hidden.
    /// </summary>
    protected virtual void OnHiding()
    {
        _dropDown.BubbleMarkClean();
    }

    /// <summary>
    /// Adds this form to the application's message filter list.
    /// </summary>
    private void Push()
    {
        // Registers this form as a message filter for the thread's message loop, so
        // PreFilterMessage sees messages for every window of the thread; Activate calls it.
        Application.AddMessageFilter(this);
        _current = this;
    }

    /// <summary>
    /// Removes this form from the application's message filter list.
    /// </summary>
    private void Pop()
    {
        // Clears _current whatever form it holds, so callers first check that this form is the
        // current one.
        Application.RemoveMessageFilter(this);
        _current = null;
    }
    #endregion MEs (DropDownForm)

    #region Event Interface (DropDownForm)

    /// <summary>
    /// Occurs after the bounds of the dropdown have been changed.
    /// </summary>
    internal event EventHandler<C1.Win.Util.BoundsChangedEventArgs> BoundsChanged;

    /// <summary>
    /// Called before the drop-down is closed. Allows to cancel the closing.
    /// </summary>
    /// <param name="e">
    /// The <see cref="CancelEventArgs" /> which defines event information.
    /// </param>
    protected virtual void RaiseCloseRequested(CancelEventArgs e)
    {
        // A handler sets e.Cancel to keep the form open; RequestClose and CloseChainTo both stop
        // when it does.
        if (CloseRequested != null)
            CloseRequested(this, e);
    }

    #endregion Event Interface (DropDownForm)

    #region Overrides (DropDownForm)

    /// <summary>
    /// Sets form style.
    /// </summary>
    protected override System.Windows.Forms.CreateParams CreateParams
    {
        get
        {
            // CS_SAVEBITS lets the system restore the screen area the popup covers. The drop
            // shadow is added only on XP or later and only when requested, the sizing frame and
            // min/max boxes are removed, and WS_EX_TOOLWINDOW keeps the form out of the taskbar.
            CreateParams cp = base.CreateParams;
            cp.ClassStyle |= 0x0800; // CS_SAVEBITS
            if (UiHelper.IsWinXpOrLater && HasDropShadow)
                cp.ClassStyle |= 0x00020000; // CS_DROPSHADOW
            cp.Style |= 0x04000000; // WS_CLIPSIBLINGS
            cp.Style &= ~0x00070000; // WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX
            cp.ExStyle |= 0x00000080; //WS_EX_TOOLWINDOW
            // Topmost only when the root host of the chain sits inside a Form; see IsPopup.
            if (IsPopup)
                cp.ExStyle |= 0x00000008; // WS_EX_TOPMOST

            // Forms that do not accept focus get WS_EX_NOACTIVATE, so clicking them leaves the
            // owner window active.
            if (!AcceptsFocus)
            {
                // no WS_CHILD: Mono keeps a child window without a parent hidden (under its foster parent); WS_EX_NOACTIVATE keeps the activation away
                cp.Style |= 0x02000000; //WS_CLIPCHILDREN
                cp.ExStyle |= 0x08000000; //WS_EX_NOACTIVATE
            }

            return cp;
        }
    }

    protected override void CreateHandle()
    {
        if (IsDisposed)
            return;
        base.CreateHandle();
        if (!IsEmbedded)
        {
            // if we're parented on our dropdown host, it'll leak
            Win32.SetParent(Handle, IntPtr.Zero); // unparent first
            // A focusable form receives WM_SETFOCUS through DefWndProc only, which bypasses this
            // class's WndProc; an unfocusable form instead has its Parent cleared.
            if (AcceptsFocus && !IsDisposed)
            {
                Message mA = Message.Create(Handle, 0x0007 /* WM_SETFOCUS */, IntPtr.Zero, IntPtr.Zero);
                this.DefWndProc(ref mA);
            }
            else
            {
                Parent = null;
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether the form will be displayed without 
    /// activating it.
    /// </summary>
    protected override bool ShowWithoutActivation
    {
        // Showing does not take activation; ShowDropDown then calls the private Activate, which
        // registers the filter and focuses the view when allowed.
        get { return true; }
    }

    /// <summary>
    /// Paints the background.
    /// </summary>
    /// <param name="e">A <see cref="PaintEventArgs" /> which defines event information.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        // A styled background is cleared to the dropdown color before the border is drawn. With
        // rounded clipping the border is a filled path; otherwise a rectangle is stroked inset by
        // half the pen width, so a 2-unit pen at (1,1) with size Width-2 stays inside the form.
        // Without a styled background, a nine-slice image fills the form when one exists.
        if (UsesStyledBackground)
        {
            RibbonStyle style = _dropDown._ribbonStyle;
            e.Graphics.Clear(GetBackColor(style));

            int tkns = LogicalToDeviceUnits(1);
            if (!ClipsToRoundedCorners)
            {
                using (Pen pen = new Pen(style.ColorSet[StyleColor.DropDownBorder], tkns))
                    e.Graphics.DrawRectangle(pen, tkns / 2, tkns / 2, Width - tkns, Height - tkns);
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(style.ColorSet[StyleColor.DropDownBorder]))
                using (GraphicsPath path = DrawUtil.CreateBorderPath((Corners)2, false, ClientRectangle, (Thickness)tkns))
                    e.Graphics.FillPath(brush, path);
            }
        }

        else
        {
            Image background = PopupBackgroundImage;
            if (background != null)
            {
                UiHelper.DrawNineSlice(e.Graphics, background, 0, 0, Width, Height);
            }
        }
    }

    /// <summary>
    /// Called when the control's Visible property is changed.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs" /> which defines event information.</param>
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        if (IsDisposed)
            return;
        // On hiding, the dropdown is notified, and the ribbon is repainted when it sits in a
        // C1RibbonForm and this form is embedded.
        if (!Visible)
        {
            OnHiding();
            Control control = (Control)_dropDown.RibbonItem.RibbonControl;
            if (control?.Parent is C1RibbonForm && this.IsEmbedded) // none when its item left the ribbon while open
                control.Invalidate();
        }
        else
        {
            // On showing, the form is placed and sized first, then the hover state is refreshed
            // for the mouse's current position, then the dropdown is told it is visible.
            PositionToElement();
            _view.CheckHover();
            NotifyVisible();
        }
    }
    #endregion Overrides (DropDownForm)

    #region WndProcs (DropDownForm)

    protected override void WndProc(ref Message m)
    {
        int msg = m.Msg;
        switch (msg)
        {
            // Only the inactive form of WM_NCACTIVATE is swallowed, and only once per
            // IgnoreDeactivate, because the flag is cleared here.
            case 0x0086: // WM_NCACTIVATE
                //Prevent the active looking border on the form.                    
                if (m.WParam.ToInt32() == 0 && IgnoreDeactivate)
                {
                    IgnoreDeactivate = false;
                    m.Result = IntPtr.Zero;
                    return;
                }
                break;
            case 0x0112: // WM_SYSCOMMAND
                // Prevent the form from being moved, Alt+Space
                int wParam32 = m.WParam.ToInt32();
                if (wParam32 == 0xF010 || wParam32 == 0xF100) // SC_MOVE, SC_KEYMENU
                {
                    // Reflect down to owner
                    if (wParam32 == 0xF010)
                    {
                        // Besides forwarding SC_MOVE to the root form, both SC_MOVE and SC_KEYMENU
                        // skip default processing, so neither the move nor the window menu acts on
                        // this form.
                        Form f = GetRootForm();
                        if (f != null)
                            Win32.SendMessage(f.Handle, m.Msg, m.WParam, IntPtr.Zero);
                    }

                    // do not do default handling
                    m.Result = IntPtr.Zero;
                    return;
                }
                break;
            // Switching to another application (wParam 0) or receiving WM_CANCELMODE closes the
            // whole chain.
            case 0x001C: // WM_ACTIVATEAPP
                if (m.WParam == IntPtr.Zero)
                    HideWholeTree();
                break;
            case 0x001F: // WM_CANCELMODE
                HideWholeTree();
                break;
            case 0x0084: // WM_NCHITTEST
                m.Result = new IntPtr(-1); // HTTRANSPARENT
                break;
            default:
                break;
        }

        base.WndProc(ref m);

        // After default processing, results are overwritten: mouse activation is refused with
        // MA_NOACTIVATE, and hit tests answer HTTRANSPARENT so input passes to windows of the same
        // thread beneath.
        msg = m.Msg;
        switch (msg)
        {
            case 0x0021: // WM_MOUSEACTIVATE
                m.Result = new IntPtr(3); // MA_NOACTIVATE
                return;
            case 0x0084: // WM_NCHITTEST
                m.Result = new IntPtr(-1); // HTTRANSPARENT
                return;
            default:
                break;
        }
    }
    #endregion WndProcs (DropDownForm)

    #region Overrides (DropDownForm)

    protected override void OnDeactivate(EventArgs e)
    {
        base.OnDeactivate(e);

        // No action while the form is closing or while the super tooltip is tracking, so
        // interacting with a tooltip does not close the dropdown.
        if (IsClosing)
            return;

        if (_toolTipInitialized && _view.EffectiveTooltip.TrackingMode)
        {
            return;
        }

        Form startParent = this.GetRootForm();

        if (startParent != null)
        {
            // The chain closes only when activation moved to something that is neither another
            // dropdown nor the root form.
            Form d = Form.ActiveForm;

            if (!(d is DropDownForm) && d != startParent)
            {
                C1RibbonForm ownerRibbonForm = startParent as C1RibbonForm;
                if (ownerRibbonForm != null && ownerRibbonForm.TopMost)
                {
                    // For a topmost C1RibbonForm with no active form or a cross-thread active
                    // form, hidden forms are collected into its Forms list instead of having their
                    // elements released; _zOrderForms is reset in finally.
                    if (d == null || d.InvokeRequired == true) //Cross thread call
                    {
                        _zOrderForms = ownerRibbonForm.Forms;
                    }
                }
                try
                {
                    HideWholeTree();
                }
                finally
                {
                    _zOrderForms = null;
                }

                if (ownerRibbonForm != null)
                {
                    // The owning ribbon form is notified after the chain has been hidden.
                    ownerRibbonForm.OwnerFormHasJustBeenUpOnIt();
                }
            }
        }
    }

    /// <summary>
    /// Handles the ProcessCmdKey event.
    /// </summary>
    /// <param name="m">The message to process.</param>
    /// <param name="keyData">The mapped key data.</param>
    /// <returns><c>true</c> if handled; otherwise, <c>false</c>.</returns>
    protected override bool ProcessCmdKey(ref Message m, Keys keyData)
    {
        // Extra handling applies only to WM_SYSKEYDOWN when the ribbon sits in a C1RibbonForm that
        // supports key tips and is not on a shell tab. Alt alone toggles key-tip mode, but not in
        // terminal sessions unless capture is enabled. F10 hides key tips when the ribbon captures
        // F10. Every other key returns false so default processing continues.
        if (base.ProcessCmdKey(ref m, keyData))
            return true;

        if (m.Msg == 0x0104) // WM_SYSKEYDOWN
        {
            C1RibbonForm ribbonForm = ((Control)_dropDown.RibbonItem.RibbonControl)?.Parent as C1RibbonForm;
            if (ribbonForm != null)
            {
                IRibbonKeyboardHost ribbon = ribbonForm.Ribbon;
                if (ribbon != null && ribbon.SupportsKeyTips && !ribbon.KeyHandler.IsShellTab)
                {
                    if (keyData == (Keys.Alt | Keys.Menu))
                    {
                        if (ribbon.CaptureAltKeyInTerminalSession
                            || !SystemInformation.TerminalServerSession)
                        {
                            return ribbon.KeyHandler.ToggleKeyTipMode();
                        }
                    }
                    else if (keyData == Keys.F10 && ribbon.CaptureF10Key)
                    {
                        ribbon.KeyHandler.HideKeyTips();
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Closes the drop-down on Enter or Escape.
    /// </summary>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        base.OnKeyPress(e);
        // Nothing happens while key tips are shown. Enter closes the chain up to a
        // dismissal-blocking form and activates the elements; Escape closes only this level, with
        // its children, and gives focus back to the parent.
        if (!e.Handled && !KeyTipsShown)
        {
            if (e.KeyChar == '\r' && !IsEnterBlocked)
            {
                e.Handled = true;
                this.CloseChainTo(null, true, false);
            }
            if (e.KeyChar == (char)Keys.Escape && !IsEscapeBlocked)
            {
                e.Handled = true;
                CloseDropDown(false);
            }
        }
    }
    /// <summary>
    /// Handles the SetBoundsCore event.
    /// </summary>
    /// <param name="x">The desired bounds location.x value.</param>
    /// <param name="y">The desired bounds location.y value.</param>
    /// <param name="width">The desired bounds width value.</param>
    /// <param name="height">The desired bounds height value.</param>
    /// <param name="specified">The property or properties that this method call 
    /// should apply to. See <see cref="System.Windows.Forms.BoundsSpecified"/>.</param>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
        // The bounds before the change are kept so BoundsChanged, which is also exposed through UI
        // Automation, reports old and new values; it fires on every call, even when nothing
        // changed.
        Rectangle oldBounds = this.Bounds;
        base.SetBoundsCore(x, y, width, height, specified);

        if (BoundsChanged != null)
            BoundsChanged(this, new C1.Win.Util.BoundsChangedEventArgs(oldBounds, this.Bounds));
    }
    #endregion Overrides (DropDownForm)

    #region VSDDs (DropDownForm)

    private void OnViewSizeChanged(object sender, EventArgs e)
    {
        // IsRepositioning prevents recursion: PositionToElement sets it while it sizes the view,
        // and this handler sets it around its own SetBounds.
        if (IsRepositioning)
            return;

        IsRepositioning = true;
        int x = Bounds.X;
        int y = Bounds.Y;
        int width = _view.Width;
        int height = _view.Height;

        // Adds 4 pixels for the border drawn around a styled or image background.
        if (UsesStyledBackground || PopupBackgroundImage != null)
        {
            width += 4;
            height += 4;
        }

        // The form keeps its position unless it overflows the working area of the host control's
        // screen, in which case it moves left or up, but never past the left or top edge; for
        // example, x = 1800 with width 300 and a right edge of 1920 gives x = 1620.
        Rectangle ss = Screen.FromControl(this.GetHostControl()).WorkingArea;
        if (x + width > ss.Right)
        {
            x = ss.Right - width;
            if (x < ss.Left)
                x = ss.Left;
        }
        if (y + height > ss.Bottom)
        {
            y = ss.Bottom - height;
            if (y < ss.Top)
                y = ss.Top;
        }

        SetBounds(x, y, width, height);
        UpdateLayoutRegion();
        IsRepositioning = false;
    }

    /// <summary>
    /// Determines whether the root host of this drop-down chain is a form,
    /// in which case the drop-down is shown topmost.
    /// </summary>
    private bool IsPopup
    {
        get
        {
            // A null dropdown counts as a popup. Otherwise HostForm is followed from dropdown to
            // dropdown up to the first one not hosted in a DropDownForm, and its host control's
            // parent chain is climbed to the top; the result is true only when that top control is
            // a Form, and false when there is no host control.
            XRibbonDropDownBase dropDown = _dropDown;
            if (dropDown == null)
                return true;

            for (DropDownForm form = dropDown.HostForm; form != null; form = dropDown.HostForm)
            {
                dropDown = form.OwnerDropDown;
            }
            Control c = dropDown.HostControl;
            if (c != null)
            {
                for (Control parent = c.Parent; parent != null; parent = parent.Parent)
                {
                    c = parent;
                }
            }
            return c is Form;
        }
    }

    /// <summary>
    /// Applies the style of the ribbon to the drop-down.
    /// </summary>
    internal void ApplyStyle()
    {
        // Does nothing when the item has no ribbon control; otherwise it takes right-to-left,
        // rounded corners, back color and the style set from the ribbon control.
        IRibbonControl barItem = _dropDown.RibbonItem.RibbonControl;
        if (barItem != null)
        {
            EnableTooltipEvents();

            bool isRtl = barItem.Rtl;
            _view.RightToLeft = isRtl ? RightToLeft.Yes : RightToLeft.No;

            XRibbonDropDownPane dropDownPane = _dropDown.DropDownPane;

            HasRoundedCorners = barItem.RibbonStyle.FlagSet[StyleFlag.DropDownCorners];

            // The back color and style set are applied under RibbonUtil.SyncRoot, inside the same
            // Reserve call pattern used in PositionToElement and PopupView.OnPaint.
            RibbonUtil.ReserveMargin(17);
            lock (RibbonUtil.SyncRoot)
            {
                RibbonUtil.ReserveGutter(17);
                _view.Element.RightToLeft = isRtl;
                BackColor = GetBackColor(barItem.RibbonStyle);
                dropDownPane.ApplyStyleSet(barItem.XStyleSet);
            }
            RibbonUtil.ReservePadding(17);
        }
    }

    /// <summary>
    /// Used both for BackColor in ApplyStyle and for the clear in OnPaint, so an override changes
    /// both.
    /// </summary>
    protected virtual Color GetBackColor(RibbonStyle style)
    {
        return UiHelper.EnsureOpaque(style.ColorSet[StyleColor.DropDownBackground]);
    }


    /// <summary>
    /// Positions and resizes the form based on the desired size, the position
    /// of the starting element and other factors.
    /// </summary>
    internal void PositionToElement()
    {
        // Mnemonic cycling starts over after every repositioning.
        _mnemonics = null;
        // The host control must be an XView here, since view is used below without a null check.
        XView view = GetHostControl() as XView;
        Element owner = _dropDown.Owner;
        // A dirty owner element is laid out first so GetBounds returns its current rectangle.
        if (owner.IsDirty)
        {
            using (Graphics g = view.CreateGraphics())
            {
                Element ownerLayout = view.Element;
                if (ownerLayout != null)
                    ownerLayout.Layout(g);
            }
        }

        // The owner's rectangle, minus its margins and converted to screen coordinates, becomes r
        // for the positioning step.
        Rectangle r = view.GetBounds(owner);
        if (owner.Style != null)
        {
            r = owner.Style.MarginsRtl.Deflate(r);
        }
        r = view.RectangleToScreen(r);

        if (IsEmbedded)
            Win32.MoveWindow(Handle, r.X, r.Y, Width, Height, false);
        else
            SetBounds(r.X, r.Y, Width, Height);

        int width, height, x, y;
        x = 0;
        y = 0;
        width = 0;
        height = 0;

        // Keeps OnViewSizeChanged out until the view has its final bounds.
        IsRepositioning = true;

        RibbonUtil.ReserveMargin(18);
        lock (RibbonUtil.SyncRoot)
        {
            RibbonUtil.ReserveGutter(18);
            // Unless an override positions the form, the pane is marked dirty and laid out with
            // the view's graphics, its size becomes the form size, and PositionPopup picks the
            // location.
            if (!TryPositionOverride(ref x, ref y, ref width, ref height, r))
            {
                Element layout = _view.Element;
                layout.SetDirty();
                using (Graphics g = _view.CreateGraphics())
                    layout.Layout(g);
                width = layout.Width;
                height = layout.Height;
                PositionPopup(ref x, ref y, ref width, ref height, r);
            }
        }
        RibbonUtil.ReservePadding(18);

        if (IsEmbedded)
            Win32.MoveWindow(Handle, x, y, width, height, false);
        else
            SetBounds(x, y, width, height);

        // With a border the view is inset on every side; at 150% DPI a 200x300 form gives bw = 3
        // and sbw = 6, so the view gets (3,3,194,294).
        if (UsesStyledBackground || PopupBackgroundImage != null)
        {
            int bw = LogicalToDeviceUnits(2);
            int sbw = LogicalToDeviceUnits(4);
            _view.SetBounds(bw, bw, width - sbw, height - sbw);
        }
        else
        {
            _view.SetBounds(0, 0, width, height);
        }

        // The region is rebuilt last, once the final size is known.
        UpdateLayoutRegion();
        IsRepositioning = false;
    }

    /// <summary>
    /// Shows the drop-down, making it visible to the user.
    /// </summary>
    internal void ShowDropDown()
    {
        // a is the form containing the control that opened this dropdown, either a normal form or
        // a parent DropDownForm.
        Form a = GetParentForm();
        DropDownForm current = DropDownForm.ActiveDropDown;
        // An open dropdown owned by another thread is hidden on that thread and then ignored.
        if (current != null && current.InvokeRequired == true)
        {
            current.Invoke(new CloseChainHandler(current.HideWholeTree));
            current = null;
        }

        if (a != null)
        {
            DropDownForm f;
            // An embedded form becomes a child control of the parent form; any other form gets the
            // parent as Owner only in a terminal session, or when a form owned by the parent is on
            // a different screen.
            if (IsEmbedded)
            {
                TopLevel = false;
                a.Controls.Add(this);
            }
            else
            {
                string mainScreenName = Screen.FromControl(a).DeviceName;
                bool onOtherScreen = a.OwnedForms.Any(form => Screen.FromControl(form).DeviceName != mainScreenName);
                //Necessary to display in terminal server session
                if (SystemInformation.TerminalServerSession | onOtherScreen)
                    Owner = a;
            }

            // Opening from a different form closes the current chain up to the nearest form that
            // is a or an ancestor of a.
            if (current != null && current != a)
            {
                current.CloseForLostFocus(a);
            }

            // When opened from another dropdown, the parent records this form as its child and
            // gives up the message filter, which Activate then hands to this form.
            f = a as DropDownForm;
            if (f != null)
            {
                f._owner = this;
                if (f == DropDownForm.ActiveDropDown)
                    f.Pop();
            }
        }
        else
        {
            // With no parent form, any open chain is closed.
            if (current != null)
            {
                current.HideWholeTree();
            }

        }
        // PreFilterMessage closes the chain as soon as DialogResult differs from None, so it must
        // start as None.
        DialogResult = DialogResult.None; //Reset as appropriate elsewhere


        // A root form that implements IRibbonPainter is held in the pressed state while the form
        // shows, and released in finally.
        IRibbonPainter rt = GetRootForm() as IRibbonPainter;
        if (rt != null)
        {
            rt.SetPressed(true);
        }

        try
        {
            // Focusable forms flag their ancestor chain while showing; setting Visible raises
            // OnVisibleChanged, which positions the form.
            if (AcceptsFocus)
            {
                FlagVisibility();
            }

            Visible = true;
            if (!AcceptsFocus) // Mono focuses a form as it shows: the focus goes back to the drop-down's box
                _dropDown.GetFocusControl()?.Focus();

            // Activate(false) registers the filter, brings the form to the front and focuses the
            // view of a focusable form; it is skipped if showing disposed the form.
            if (!IsDisposed)
                Activate(false);

        }
        finally
        {
            if (AcceptsFocus)
                UnflagVisibility();

            if (rt != null)
                rt.SetPressed(false);
        }
    }

    /// <summary>
    /// Closes the drop-down unless the closing is cancelled.
    /// </summary>
    internal void RequestClose()
    {
        // Closes with RestoreOnClose as the restore flag unless a CloseRequested handler cancels.
        CancelEventArgs e = new CancelEventArgs();
        RaiseCloseRequested(e);
        if (!e.Cancel)
            CloseDropDown(RestoreOnClose);
    }

    /// <summary>
    /// Closes this drop-down and gives the focus back to its parent.
    /// </summary>
    internal void CloseDropDown(bool restore)
    {
        // Focus first goes to the parent form when it can take it, and a parent dropdown qualifies
        // only if it accepts focus; a non-focusable parent dropdown is instead flagged while this
        // form hides. Afterwards the parent dropdown forgets its child and is reactivated, and for
        // an embedded form in an MDI container the MDI child that was active beforehand is
        // reactivated.
        _dropDown.IsClosing = true;
        Form parent = GetParentForm();
        DropDownForm parentDropDown = parent as DropDownForm;
        DropDownForm flagged = null;
        Form mdiChild = null;
        if (parent != null && parent.CanFocus && (parentDropDown == null || parentDropDown.AcceptsFocus))
        {
            if (parent.IsMdiContainer && IsEmbedded)
                mdiChild = parent.ActiveMdiChild;
            parent.Focus();
        }
        else if (parentDropDown != null && !parentDropDown.AcceptsFocus)
        {
            flagged = parentDropDown;
        }

        HideSelf(null, restore, flagged);
        if (parentDropDown != null)
        {
            parentDropDown._owner = null;
            parentDropDown.Activate(true);
        }
        if (mdiChild != null)
            mdiChild.Activate();
        _dropDown.IsClosing = false;
    }

    /// <summary>
    /// Checks whether or not the drop-down has lost its focus.
    /// In such a case the tree is hidden except for the portion
    /// which corresponds to the window which stole the focus.
    /// </summary>
    /// <param name="newH">
    /// A handle for the window which is usurping the focus from the drop-down.
    /// </param>
    private bool IsFormOrChildOfForm(IntPtr newH)
    {
        // Returns true when the window is part of this chain and needs no further action; a
        // PopupView, or a formless control inside a ZoomGalleryItemPopup, counts as inside. For
        // another dropdown or the root form the chain is closed back to that form, unless the
        // window is the dropdown's focus control in its activatable form, or the cursor is on the
        // element that opened a menu, gallery, split button or combo box. Any other window returns
        // false.
        bool isFormOrChild = false;
        if (newH != IntPtr.Zero)
        {
            Form bestMatch = null;
            Control c = Control.FromChildHandle(newH);

            if (c != null)
            {
                if (c is PopupView)
                    return true;

                bestMatch = c.FindForm();
                if (bestMatch == null && c.Parent is ZoomGalleryItemPopup)
                    return true;

                if (bestMatch == this)
                    isFormOrChild = true; // nothing to do
                else if (bestMatch is DropDownForm ||
                    bestMatch == this.GetRootForm())
                {
                    if (bestMatch != this.GetActivatableForm() || c != _dropDown.GetFocusControl())
                    {
                        // check if cursor is over the item trigger that opened the current drop-down.
                        // if so, the item is responsible for closing the drop-down.
                        if (_dropDown is XRibbonMenu || _dropDown is XRibbonGallery || _dropDown is XRibbonSplitButton || _dropDown is RibbonComboBoxElement)
                        {
                            XView view = _dropDown.HostControl as XView;
                            if (view != null)
                            {
                                // The cursor is on the trigger, so the next inactive WM_NCACTIVATE
                                // is swallowed and the window counts as inside.
                                if (_dropDown.TriggeredByExpandableElement || _dropDown.TriggeredByExpandedElement)
                                {
                                    Element element = _dropDown;
                                    // For split buttons only the expand box counts as the trigger.
                                    if (_dropDown is XRibbonSplitButton)
                                        element = _dropDown.m_SplitButtonExpandBox;

                                    if (view.RectangleToScreen(view.GetBounds(element)).Contains(Cursor.Position))
                                    {
                                        IgnoreDeactivate = true;
                                        isFormOrChild = true;
                                    }
                                }
                            }
                        }

                        if (!isFormOrChild)
                        {
                            // A QAT context menu closes only itself when another dropdown takes
                            // the input; other dropdowns close the chain down to the form that
                            // took it.
                            if (_dropDown is QatContextMenu && bestMatch is DropDownForm)
                            {
                                CloseDropDown(false);
                            }
                            else
                            {
                                CloseForLostFocus(bestMatch);
                            }
                        }
                    }

                    // Reached whether or not anything closed; the window belongs to the ribbon's
                    // forms, so PreFilterMessage will not hide the whole tree.
                    isFormOrChild = true;
                }
            }
        }
        return isFormOrChild;
    }

    /// <summary>
    /// Dismisses this drop-down.
    /// </summary>
    internal void Dismiss()
    {
        // Hides only this form and its open children, with RestoreOnClose deciding activation;
        // parent dropdowns stay open.
        _dropDown.IsClosing = true;
        HideSelf(null, RestoreOnClose, null);
        _dropDown.IsClosing = false;
    }

    /// <summary>
    /// Hides the whole tree of drop-downs on the thread that owns the form.
    /// </summary>
    internal void DismissOnUiThread()
    {
        // Invoke blocks until the owning thread has hidden the tree.
        if (!InvokeRequired)
        {
            HideWholeTree();
            return;
        }
        Invoke(new CloseChainHandler(HideWholeTree));
    }

    /// <summary>
    /// Called to hide the whole tree of drop-downs.
    /// </summary>
    private void HideWholeTree()
    {
        // Walks from this form up through its parent dropdowns, hiding each one (children go first
        // through _owner) and clearing each parent's child link, until the parent is not a
        // DropDownForm; each parent is looked up before its child is hidden.
        DropDownForm owner = this;
        while (true)
        {
            DropDownForm ownerOfOwner = owner.GetParentForm() as DropDownForm;
            owner.HideSelf(null, owner.RestoreOnClose, null);
            if (ownerOfOwner == null)
                break;
            ownerOfOwner._owner = null;
            owner = ownerOfOwner;
        }
    }

    /// <summary>
    /// Called when the drop-down is dismissed.
    /// </summary>
    /// <param name="deeperLevelForm">
    /// The form which stole the focus from the drop-down.
    /// If null, no item or drop-down has focus.
    /// </param>
    private void CloseForLostFocus(Form deeperLevelForm)
    {
        // Gives up the filter and activates the form that took focus if it is a dropdown. It then
        // hides this form and its ancestors until the next ancestor is deeperLevelForm or one of
        // that form's ancestors, which stays open. With a null or non-dropdown form, d is null, so
        // the whole chain up to the root closes.
        if (_current == this)
            Pop();
        DropDownForm d = deeperLevelForm as DropDownForm;
        if (deeperLevelForm != null && d != null)
        {
            d.Activate(true);
        }

        DropDownForm form = this;
        bool done;
        do
        {
            done = false;
            DropDownForm next = form.GetParentForm() as DropDownForm;
            form.HideSelf(null, form.RestoreOnClose, null);
            form = next;
            if (form != null)
            {
                form._owner = null;
                for (DropDownForm f = d; f != null; f = f.GetParentForm() as DropDownForm)
                {
                    if (form == f)
                    {
                        done = true;
                        break;
                    }
                }
            }
            else
            {
                done = true;
            }
        }
        while (!done);
    }

    /// <summary>
    /// Hides one level. Re-entrant calls are ignored, the open child is hidden first with its own
    /// RestoreOnClose, the filter is released, the form is hidden, and then ActivateElement or
    /// OnDismissed tells the dropdown how it closed. A non-persistent form releases its element
    /// unless _zOrderForms is collecting forms.
    /// </summary>
    private void HideSelf(Element element, bool activateElement, DropDownForm flagged)
    {
        if (IsClosing)
            return;

        IsClosing = true;
        if (_owner != null)
        {
            _owner.HideSelf(null, _owner.RestoreOnClose, null);
            _owner = null;
        }

        if (_current == this)
            Pop();
        // When a non-focusable parent is passed in, its ancestor chain stays flagged while this
        // form hides.
        if (flagged == null)
        {
            Visible = false;
        }
        else
        {
            flagged.FlagVisibility();
            Visible = false;
            flagged.UnflagVisibility();
        }
        if (activateElement)
            ActivateElement(element);
        else
            OnDismissed();
        if (!IsPersistent)
        {
            if (_zOrderForms != null)
            {
                _zOrderForms.Add(this);
            }
            else
            {
                ReleaseElement();
            }
        }
        IsClosing = false;
    }

    /// <summary>
    /// After this the view has no element and the dropdown's popup reference is cleared.
    /// </summary>
    internal void ReleaseElement()
    {
        _view.Element = null;
        _dropDown.ClearPopup();
    }

    /// <summary>
    /// Closes the tree of drop-downs with the given element.
    /// </summary>
    /// <param name="element">The element which closes the drop-down.</param>
    internal void CloseWithElement(Element element)
    {
        // Activation is requested when an element closes the chain; otherwise RestoreOnClose
        // decides. Forms that block dismissal are respected.
        CloseChainTo(element, element != null || RestoreOnClose, false);
    }

    /// <summary>
    /// Closes the tree of drop-downs up to the first drop-down which blocks dismissal.
    /// </summary>
    /// <param name="element">The element which closes the drop-down.</param>
    /// <param name="activateElement">True if the element should be activated.</param>
    /// <param name="force">True to close even if the drop-down blocks dismissal.</param>
    internal void CloseChainTo(Element element, bool activateElement, bool force)
    {
        // A cancelled CloseRequested stops everything before any form is touched.
        CancelEventArgs e = new CancelEventArgs();
        RaiseCloseRequested(e);
        if (e.Cancel == true)
            return;

        // An embedded form's IsClosing is cleared first so its HideSelf below is not skipped.
        if (IsEmbedded)
            IsClosing = false;

        // Without force, a form that blocks dismissal keeps itself and its parents open.
        if (!force && BlocksDismissal)
            return;

        // first activate the root form
        Form owner = GetRootForm();
        // The root form is focused first, with the chain flagged around the focus change.
        if (owner != null && owner.CanFocus)
        {
            FlagVisibility();
            owner.Focus();
            UnflagVisibility();
        }

        // Hides this form with the given element and activation, then each parent with no element
        // and the activation taken from the previously hidden form's RestoreOnClose, stopping at
        // the first parent that blocks dismissal. That parent is reactivated, or the root form
        // when the whole chain closed. Example: root, A, B (blocks), C; C.CloseChainTo hides C,
        // reaches B, stops, and B.Activate(true) runs.
        DropDownForm ff = this;
        do
        {
            ff.HideSelf(element, activateElement, null);
            activateElement = ff.RestoreOnClose;
            element = null;
            ff = ff.GetParentForm() as DropDownForm;
            if (ff == null)
                break;

            ff._owner = null;
        }
        while (!ff.BlocksDismissal);

        if (ff == null)
        {
            //Top Level form
            ActivateRootForm(true);
        }
        else
        {
            ff.Activate(true);
        }
    }

    internal void UpdateLayoutRegion()
    {
        UpdateBounds();
        int width = Width;
        int height = Height;
        // A rounded region of the same size is kept. Otherwise the old region is disposed and
        // removed, and a rounded one is built only when ClipsToRoundedCorners is true;
        // UpdateBounds above refreshes Width and Height from the window first.
        if (ClipsToRoundedCorners && Region != null && width == _regionWidth && height == _regionHeight)
            return;

        if (this.Region != null)
            this.Region.Dispose();
        Region = null;

        if (!ClipsToRoundedCorners)
            return;

        _regionWidth = width;
        _regionHeight = height;
        using (GraphicsPath path = DrawUtil.CreatePath((Corners)2, false, new Rectangle(0, 0, width, height)))
        {
            Region = new Region(path);
        }
    }
    #endregion VSDDs (DropDownForm)

    #region VSDDs (DropDownForm - assorted)
    private void FlagVisibility()
    {
        // Marks this form and every parent dropdown as traversed, and remembers those that were
        // already marked so UnflagVisibility leaves them alone; each call replaces the saved list.
        _xOutCorrectedForms = new ArrayList();
        DropDownForm d = this;
        do
        {
            if (d.IsTraversed)
            {
                _xOutCorrectedForms.Add(d);
            }
            else
            {
                d.IsTraversed = true;
            }
            d = d.GetParentForm() as DropDownForm;
        }
        while (d != null);
    }


    private void UnflagVisibility()
    {
        // Does nothing without a preceding FlagVisibility on this form; disposed forms are
        // skipped, and the list is dropped at the end.
        if (_xOutCorrectedForms == null)
            return;

        DropDownForm d = this;
        do
        {
            if (!_xOutCorrectedForms.Contains(d) && !d.IsDisposed)
            {
                d.IsTraversed = false;
            }
            d = d.GetParentForm() as DropDownForm;
        }
        while (d != null);
        _xOutCorrectedForms = null;
    }

    /// <summary>
    /// Makes this form current: drops any tracked context menu, registers the filter, raises the
    /// form and keeps the root form looking active. For focusable forms it focuses the view,
    /// flagging ancestors when asked; embedded forms skip the root activation and the flagging.
    /// </summary>
    private void Activate(bool flagVisibility)
    {
        RemoveContextMenu();
        Push();
        BringToFront();
        if (!IsEmbedded)
            ActivateRootForm(false);
        if (AcceptsFocus && _view.CanFocus)
        {
            if (flagVisibility && !IsEmbedded)
                FlagVisibility();
            _view.Focus();
            if (flagVisibility && !IsEmbedded)
                UnflagVisibility();
        }
    }

    private void ActivateRootForm(bool focus)
    {
        Form root = GetRootForm();
        if (root == null)
            return;

        // WM_NCACTIVATE with wParam 1 makes the root form draw itself as active even while
        // activation is elsewhere.
        if (root != Form.ActiveForm)
            Win32.SendMessage(root.Handle, 0x0086 /* WM_NCACTIVATE */, new IntPtr(1), IntPtr.Zero);
        if (focus && root.CanFocus)
        {
            FlagVisibility();
            root.Focus();
            UnflagVisibility();
        }
        if (root.AllowTransparency)
            root.Invalidate();
    }

    internal Form GetRootForm()
    {
        // Follows parent forms through nested dropdowns and returns the first one that is not a
        // DropDownForm, or null when a host control has no form.
        Form form = GetParentForm();
        DropDownForm dropDownForm = form as DropDownForm;
        while (dropDownForm != null)
        {
            form = dropDownForm.GetParentForm();
            dropDownForm = form as DropDownForm;
        }
        return form;
    }

    internal Form GetActivatableForm()
    {
        // Returns this form if it accepts focus, otherwise the nearest ancestor that does; a
        // non-dropdown parent always qualifies, and null means the chain ended without one.
        Form form = this;
        do
        {
            DropDownForm dropDownForm = form as DropDownForm;
            if (dropDownForm == null || dropDownForm.AcceptsFocus)
                return form;
            form = dropDownForm.GetParentForm();
        }
        while (form != null);
        return null;
    }

    internal Form GetParentForm()
    {
        // The parent is the form containing the host control, which for nested dropdowns is the
        // parent DropDownForm.
        Control cap = GetHostControl();
        if (cap == null)
            return null;

        return cap.FindForm();
    }
    #endregion 


    #region IMessageFilter Members (DropDownForm - Assorted)

    public bool PreFilterMessage(ref Message m)
    {
        // Always returns false, so no message is consumed; the filter only watches messages to
        // close the chain.
        if (IsDisposed)
            return false;

        bool handled = false;
        // Left clicks first let the ribbon's key handler track mouse input.
        if (m.Msg == 0x0201) // WM_LBUTTONDOWN
        {
            IRibbonKeyboardHost service = _dropDown.RibbonItem.RibbonControl as IRibbonKeyboardHost;
            if (service != null)
                service.KeyHandler.PropagateMouseMovement();
        }

        // On every WM_PAINT, if focus has left the activatable form's windows, the window that now
        // has focus is checked and the chain may close back to it.
        if (m.Msg == 0x000F) // WM_PAINT
        {
            Form pF = GetActivatableForm();
            IntPtr hWndHasFocus = Win32.GetFocus();
            if (pF != null && !Win32.IsChild(pF.Handle, hWndHasFocus))
            {
                IsFormOrChildOfForm(hWndHasFocus);
            }
        }
        // WM_LBUTTONDOWN, WM_LBUTTONDBLCLK, WM_RBUTTONDOWN, WM_NCLBUTTONDOWN, WM_NCLBUTTONDBLCLK
        else if (m.Msg == 0x0201 || m.Msg == 0x0203 || m.Msg == 0x0204 || m.Msg == 0x00A1 || m.Msg == 0x00A3)
        {
            Control c = Control.FromChildHandle(m.HWnd);
            // For gallery popups, clicks on a context menu are ignored, and the menu's Closed
            // event is watched once so the tree can close afterwards.
            if (this is GalleryPopup)
            {
                ContextMenuStrip cms = c as ContextMenuStrip;
                if (cms != null)
                {
                    if (_contextMenu == null)
                    {
                        _contextMenu = cms;
                        _contextMenu.Closed += new ToolStripDropDownClosedEventHandler(this.OnContextMenuClosed);
                    }
                    // ignore clicks on our context-menus.
                    return false;
                }
            }
            handled = IsFormOrChildOfForm(m.HWnd);

            // A click outside the chain hides the whole tree unless the clicked window's top-level
            // ancestor is both topmost and a tool window.
            if (handled == false)
            {
                // GA_ROOT, GWL_EXSTYLE
                int style = Win32.GetWindowLong(Win32.GetAncestor(m.HWnd, 2u), -20);
                // WS_EX_TOPMOST, WS_EX_TOOLWINDOW
                if ((style & 0x0008) != 0x0008 || (style & 0x0080) != 0x0080)
                {
                    HideWholeTree();
                    handled = true;
                }
            }
        }
        // A DialogResult set by the content closes the chain even past dismissal-blocking forms;
        // OK and Yes activate, and any other result dismisses.
        if (!handled && DialogResult != DialogResult.None)
        {
            CloseChainTo(null, DialogResult == DialogResult.OK || DialogResult == DialogResult.Yes, true);
        }

        return false;
    }

    private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        // After the gallery's context menu closes, the chain closes if focus did not return into
        // the activatable form.
        this.RemoveContextMenu();
        IntPtr hWndHasFocus = Win32.GetFocus();
        Form pF = GetActivatableForm();
        if (pF != null && !Win32.IsChild(pF.Handle, hWndHasFocus))
        {
            HideWholeTree();
        }
    }

    private void RemoveContextMenu()
    {
        if (_contextMenu != null)
        {
            _contextMenu.Closed -= new ToolStripDropDownClosedEventHandler(this.OnContextMenuClosed);
            _contextMenu = null;
        }
    }

    protected override bool ProcessMnemonic(char charCode)
    {
        // Mnemonics apply only while Alt is held; repeated presses of the same key move on to the
        // next visible match.
        if ((ModifierKeys & Keys.Alt) != 0)
        {
            IMnemonicElement emle = GetMnemonicElement(_view.Element, charCode);
            if (emle != null)
            {
                return emle.HandleMnemonic();
            }
        }
        return false;
    }

    private IMnemonicElement GetMnemonicElement(Element element, char mnemonicChar)
    {
        // The enumerator is rebuilt when the key changes or after PositionToElement cleared it;
        // otherwise it continues after the last match. When it runs off the end, one fresh pass
        // starts from the first match, so with matches A and B, successive presses give A, B, A,
        // B.
        if (_lastMnemonicChar != mnemonicChar || _mnemonics == null)
        {
            _lastMnemonicChar = mnemonicChar;
            _mnemonics = GetMnemonics(element, mnemonicChar).GetEnumerator();
        }

        // first time around
        while (_mnemonics.MoveNext())
        {
            if (((Element)_mnemonics.Current).IsVisible)
                return _mnemonics.Current;
        }

        // nothing found, go round the mnemonic list a 2nd time
        _mnemonics = GetMnemonics(element, mnemonicChar).GetEnumerator();
        while (_mnemonics.MoveNext())
        {
            if (((Element)_mnemonics.Current).IsVisible)
                return _mnemonics.Current;
        }
        return null;
    }

    private IEnumerable<IMnemonicElement> GetMnemonics(Element element, char mnemonicChar)
    {
        // Depth-first over visible, enabled elements, where a hidden or disabled element hides its
        // whole subtree. A content element with a hotkey prefix whose text has this mnemonic
        // yields the IMnemonicElement returned by GetParentOfType, so the same owner can be
        // yielded more than once.
        if (element.IsVisible && element.IsEnabled)
        {
            ContentElement contentElement = element as ContentElement;
            if (contentElement != null && contentElement.RenderStyle.HotkeyPrefix != System.Drawing.Text.HotkeyPrefix.None)
            {
                string text = contentElement.GetValue() as string;
                if (text != null && Control.IsMnemonic(mnemonicChar, text))
                {
                    IMnemonicElement e = contentElement.GetParentOfType(typeof(IMnemonicElement)) as IMnemonicElement;
                    if (e != null)
                    {
                        yield return e;
                    }
                }
            }
            if (element.HasChildren)
            {
                foreach (Element child in element.Children)
                {
                    IEnumerator<IMnemonicElement> e = GetMnemonics(child, mnemonicChar).GetEnumerator();
                    while (e.MoveNext())
                    {
                        yield return e.Current;
                    }
                }
            }
        }
    }

    #endregion IMessageFilter Members (DropDownForm - Assorted)

    #region Private Methods (DropDownForm)

    /// <summary>
    /// The UI Automation view of the form: name and parent come from the dropdown, while position,
    /// size, visibility, enabled state and focus come from the form; IsOffscreen is always false.
    /// </summary>
    string ISupportUia.UiaName
    {
        get { return _dropDown.UiaName; }
    }

    bool ISupportUia.IsOffscreen
    {
        get { return false; }
    }

    bool ISupportUia.Visible
    {
        get { return this.Visible; }
    }

    bool ISupportUia.Enabled
    {
        get { return this.Enabled; }
    }

    ISupportUia ISupportUia.Parent
    {
        get { return _dropDown as ISupportUia; }
    }

    Point ISupportUia.Location
    {
        get { return this.Location; }
    }

    Size ISupportUia.Size
    {
        get { return this.Size; }
    }

    event EventHandler ISupportUia.VisibleChanged
    {
        add { base.VisibleChanged += value; }
        remove { base.VisibleChanged -= value; }
    }

    event EventHandler ISupportUia.EnabledChanged
    {
        add { base.EnabledChanged += value; }
        remove { base.EnabledChanged -= value; }
    }

    /// <summary>
    /// Forwards to the event raised from SetBoundsCore.
    /// </summary>
    event EventHandler<C1.Win.Util.BoundsChangedEventArgs> ISupportUia.BoundsChanged
    {
        add { this.BoundsChanged += value; }
        remove { this.BoundsChanged -= value; }
    }

    event EventHandler ISupportUia.GotFocus
    {
        add { base.GotFocus += value; }
        remove { base.GotFocus -= value; }
    }

    event EventHandler ISupportUia.LostFocus
    {
        add { base.LostFocus += value; }
        remove { base.LostFocus -= value; }
    }

    void ISupportUia.SetFocus()
    {
        Focus();
    }
    #endregion Private Methods (DropDownForm)

    #region Inner Classes (DropDownForm)
    /// <summary>
    /// Content view inside the form: it links back to its form for accessibility, answers UI
    /// Automation root requests, routes the mouse wheel to elements under the pointer and paints
    /// under RibbonUtil's lock.
    /// </summary>
    internal class PopupView : XView
    {
        private DropDownForm _ownerForm;
        private UiaItem _uiaXView;

        /// <summary>
        /// Release resources associated with StylableElement objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unregisters from XRibbonElement notifications before the base disposal.
            XRibbonElement.UnregisterNotification(this);
            base.Dispose(disposing);
        }

        internal DropDownForm HostDropDown
        {
            get { return _ownerForm; }
            set { _ownerForm = value; }
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new XView_AccessibleObject(HostDropDown);
        }
        #region Overrides (DropDownForm - donkey Work) 
        /// <summary>
        /// The mouse is inside when the window under the cursor is this view or one of its
        /// descendants; the empty loop climbs parents until it reaches this handle or runs out.
        /// </summary>
        protected override bool IsMouseInsideXView()
        {
            IntPtr hWnd = Win32.WindowFromPoint(new Win32.POINT(Control.MousePosition));
            for (IntPtr handle = Handle; hWnd != IntPtr.Zero && hWnd != handle; hWnd = Win32.GetParent(hWnd))
            {
            }
            return hWnd != IntPtr.Zero;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The wheel goes to the innermost enabled element under the pointer first, then to its
            // ancestors; the first that handles it ends the search and marks the event handled,
            // and otherwise the base view handles it.
            for (Element element = this.HitTest(e.Location); element != null; element = element.Parent)
            {
                if (element.Enabled &&
                    element.OnMouseWheel(e))
                {
                    HandledMouseEventArgs handledMouseEventArgs = e as HandledMouseEventArgs;
                    if (handledMouseEventArgs != null)
                    {
                        handledMouseEventArgs.Handled = true;
                    }
                    return;
                }

            }

            base.OnMouseWheel(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Mouse-up is ignored once the view is disposed.
            if (!IsDisposed)
            {
                base.OnMouseUp(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting runs under the same lock and Reserve call pattern as ApplyStyle and
            // PositionToElement.
            RibbonUtil.ReserveMargin(16);
            lock (RibbonUtil.SyncRoot)
            {
                RibbonUtil.ReserveGutter(16);
                base.OnPaint(e);
            }
            RibbonUtil.ReservePadding(16);
        }
        #endregion Overrides (DropDownForm - donkey Work) 

        #region WndProcs and GKs (DropDownForm)
        protected override void WndProc(ref Message m)
        {
            // WM_GETOBJECT, UiaRootObjectId
            if (m.Msg == 0x003D && m.LParam == (IntPtr)(-25) && !this.DesignMode)
            {
                // UI Automation's root object request is answered with the view's accessibility
                // item when one exists; otherwise, and for all other messages, the base view
                // handles the message.
                EnsureAccessibilityItem();
                if (_uiaXView != null)
                {
                    m.Result = System.Windows.Automation.Provider.AutomationInteropProvider.ReturnRawElementProvider(
                        this.Handle, m.WParam, m.LParam, _uiaXView);
                    return;
                }
            }

            base.WndProc(ref m);
        }

        internal UiaItem AccessibilityItem
        {
            get { return _uiaXView; }
            private protected set { _uiaXView = value; }
        }
        #endregion WndProcs (DropDownForm)


        #region MEs (DropDownForm - PopupView)
        /// <summary>
        /// Empty here, so AccessibilityItem stays null and WndProc falls back to the base handling
        /// unless an override sets it.
        /// </summary>
        protected virtual void EnsureAccessibilityItem()
        {

        }
        #endregion MEs (DropDownForm - PopupView)

    }

    /// <summary>
    /// Signature used with Invoke to run HideWholeTree on the thread that owns the form.
    /// </summary>
    internal delegate void CloseChainHandler();
    #endregion Inner Classes
}
