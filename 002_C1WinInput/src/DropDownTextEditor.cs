using System;
using System.ComponentModel;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Util.Win;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Editors;

/// <summary>
/// Implements in-place editing for the drop-down editor controls.
/// </summary>
internal class DropDownTextEditor : InputTextEditor
{
    private DropDownController _controller;
    private DropDownEditorHost _parent;
    
    /// <summary>
    /// Invoked when the editor core is assigned to the editor.
    /// </summary>
    override internal void SetCore(EditorCore core)
    {
        base.SetCore(core);
        // The cast goes through object and throws InvalidCastException if the core is not a
        // DropDownEditorHost.
        _parent = (DropDownEditorHost)(object)core;
        Name = "InputDropDownTextEditor";
    }

    /// <summary>
    /// Determines if Escape keys should be handled by the editor or passed to parent dialog.
    /// </summary>
    /// <returns>True if editor should handle the key or false if key stroke must be delegated to parent dialog.</returns>
    protected override bool ShouldHandleEscape()
    {
        // While the list is dropped down, Escape is passed on rather than handled here.
        return !_parent.DroppedDown;
    }

    protected override void OnReadOnlyChanged(EventArgs e)
    {
        base.OnReadOnlyChanged(e);
        UpdateCaretVisibility();
    }

    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        // Runs after the base handler so read-only state is applied again each time focus arrives.
        UpdateCaretVisibility();
    }

    private void UpdateCaretVisibility()
    {
        if (ReadOnly)
        {
            Win32.HideCaret(Handle);
        }
        else
        {
            Win32.ShowCaret(Handle);
        }
    }

    protected override void WndProc(ref Message m)
    {
        // Handles WM_GETOBJECT requests for the UI Automation root object (UiaRootObjectId, -25)
        // by returning this editor's provider. In design mode, or for other object ids, the
        // message goes to the base handler.
        if (m.Msg == 0x3D && m.LParam == (IntPtr)(-25) && !DesignMode)
        { // Handle accessibility requests
            m.Result = AutomationInteropProvider.ReturnRawElementProvider(
                             Handle, m.WParam, m.LParam, RawElementProvider);
            return;
        }
        base.WndProc(ref m);
    }

    #region Accessibility
    internal DropDownController Controller
    {
        get
        {
            if (_controller == null)
            {
                _controller = new DropDownController(this, Parent as C1DropDownEditorBase);
            }
            // Runs on every access, not only when the controller is first created with the current
            // Parent.
            _controller.Initialize();

            return _controller;
        }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual IRawElementProviderSimple RawElementProvider
    {
        get { return Controller; }
    }

    #endregion
}
