/*
 * Displays drop-down content as an XView. Mouse-wheel events go first to the element under the
 * cursor and then up through its parents. UI Automation root requests are answered by a provider
 * that is created lazily and disposed with the view. OwnerForm holds the drop-down form that set
 * it.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input;

using System.Windows.Forms.VisualStyles;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using C1.Win.Input.UIAutomation;
using C1.Util.Win;
using C1.Util;

#endregion

internal class DropDownContentView : XView
{
	private UiaControl _uiaElement;
	private DropDownEditorForm _ownerForm;

	protected override void Dispose(bool disposing)
	{
		if (IsDisposed)
			return;

		// clean-up code:
		if (disposing)
		{

			// 187982: clean up resources used for accessibility
			if (_uiaElement != null)
				_uiaElement.Dispose();
		}
		base.Dispose(disposing);
	}

	internal DropDownEditorForm OwnerForm
	{
		get { return _ownerForm; }
		set { _ownerForm = value; }
	}

	protected override bool IsMouseInsideXView()
	{
		// Starts at the window under the cursor and climbs its parents until it reaches this
		// view's handle or a zero handle, so the result is true only when that window is this view
		// or one of its descendants.
		IntPtr ptrMouse = Win32.WindowFromPoint(new Win32.POINT(Control.MousePosition));
		IntPtr ptrThis = Handle;
		while (ptrMouse != IntPtr.Zero && ptrMouse != ptrThis)
			ptrMouse = Win32.GetParent(ptrMouse);
		return ptrMouse != IntPtr.Zero;
	}

	protected override void OnMouseWheel(MouseEventArgs e)
	{
		// The first enabled element from the hit element upward whose OnMouseWheel returns true
		// consumes the wheel; it is marked Handled when possible and the base handler is skipped.
		for (Element element = HitTest(e.Location); element != null; element = element.Parent)
		{
			if (element.Enabled && element.OnMouseWheel(e))
			{
				if (e is HandledMouseEventArgs args)
					args.Handled = true;

				return;
			}
		}
		base.OnMouseWheel(e);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		// A mouse-up that arrives after disposal is dropped before the base handler runs.
		if (IsDisposed)
			return;
		base.OnMouseUp(e);
	}


	protected override void WndProc(ref Message m)
	{
		IRawElementProviderSimple provider;
		// The root automation request is answered here only when a provider exists; this class's
		// CreateUiaControl returns null, so without a derived override every message goes to the
		// base handler.
		if (m.Msg == NativeMethods.WM_GETOBJECT && m.LParam == NativeMethods.UiaRootObjectId && !DesignMode && (provider = AutomationProvider) != null)
		{
			m.Result = AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, provider);
		}
		else
		{
			base.WndProc(ref m);
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	protected virtual UiaControl CreateUiaControl()
	{
		return null;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public System.Windows.Automation.Provider.IRawElementProviderSimple AutomationProvider
	{
		get
		{
			if (_uiaElement == null)
			{
				// Created at most once and reused while it stays non-null, but Initialize runs on
				// every read.
				_uiaElement = CreateUiaControl();
			}

			_uiaElement?.Initialize();
			return _uiaElement;
		}
	}

	/// <summary>
	/// Creates a new accessibility object for this control.
	/// </summary>
	/// <returns>A new <see cref="T:System.Windows.Forms.AccessibleObject"></see> for this control.</returns>
	protected override AccessibleObject CreateAccessibilityInstance()
	{
		return null;
	}
}
