using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// A tool strip text box that shows a cue banner while it is empty.
/// </summary>
internal class CueTextBox : ToolStripTextBox
{
	/// <summary>
	/// wParam 0 is sent with it, so the cue hides while the box has focus.
	/// </summary>
	private const int EM_SETCUEBANNER = 0x1501;
	private string cueText;

	[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	private static extern int SendMessage(nint hWnd, int msg, int wParam, string lParam);

	public CueTextBox()
	{
		Control.HandleCreated += Control_HandleCreated;
	}

	/// <summary>
	/// The banner lives on the native handle, so a value set earlier is sent again once the handle
	/// exists.
	/// </summary>
	private void Control_HandleCreated(object sender, EventArgs e)
	{
		if (!string.IsNullOrEmpty(cueText))
			ApplyCueText();
	}

	/// <summary>
	/// Gets or sets the text shown while the box is empty.
	/// </summary>
	public string CueText
	{
		get => cueText;
		set
		{
			cueText = value;
			ApplyCueText();
		}
	}

	private void ApplyCueText()
	{
		// Reading Control.Handle creates the handle if it does not exist yet.
		SendMessage(Control.Handle, EM_SETCUEBANNER, 0, cueText);
	}
}
