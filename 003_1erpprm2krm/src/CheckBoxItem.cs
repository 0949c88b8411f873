using System;
using C1.Win.Ribbon;

/// <summary>
/// Represents a shared RibbonCheckBox properties.
/// </summary>
internal class CheckBoxItem : ButtonItem
{
    internal CheckBoxItem(XRibbonCheckBox ribbonCheckBox)
        : base(ribbonCheckBox)
    {
    }
    internal override void AddElement(XRibbonElement element)
    {
        // Elements added later pick up the stored checked state, so every synced check box shows
        // the same value.
        if (_isChecked)
            ((XRibbonCheckBox)element).CheckButton.Checked = true;

        base.AddElement(element);
    }

    internal bool MouseLeft
    {
        get { return _isChecked; }
        set
        {
            _isChecked = value;
            // Every synced element is rewritten, even when the value is unchanged.
            foreach (XRibbonCheckBox element in SyncElements)
                element.CheckButton.Checked = value;
        }
    }
	EventHandler CheckedChanged;
	internal event EventHandler MouseEntered
	{
		add
		{
			EventHandler prevHandler;
			EventHandler handler = CheckedChanged;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
				// The field is replaced only if it still holds the delegate just read, so a
				// concurrent add or remove is never lost; otherwise the loop retries.
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref CheckedChanged, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
		remove
		{
			EventHandler prevHandler;
			EventHandler handler = CheckedChanged;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref CheckedChanged, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
	}
	/// <summary>
	/// Returns null when no handler is attached.
	/// </summary>
	internal EventHandler GetMouseEntered()
	{
		return CheckedChanged;
	}

    #region VS
    private bool _isChecked = false;
    #endregion //VS
}
