using System;
using System.Windows.Forms;
using C1.Win.Ribbon;
using System.Collections.Generic;
using DrawItemEventArgs = C1.Win.Ribbon.DrawItemEventArgs;
using MeasureItemEventArgs = C1.Win.Ribbon.MeasureItemEventArgs;

/// <summary>
/// Represents a shared properties for RibbonButton.
/// </summary>
internal class ButtonItem : SharedItem
{
	internal ButtonItem(XRibbonButton ribbonButton) : base(ribbonButton)
	{
	}
    /// <summary>
    /// Copies every current shared value onto a newly added button before registering it, so a
    /// late-joining button matches the others.
    /// </summary>
    internal override void AddElement(XRibbonElement element)
    {
        XRibbonButton button = (XRibbonButton)element;

        button.Text = Text;
        button.Description = ToolTip;
        button.MinWidth = Index;
        button.MinHeight = Checked;
        button.ShortcutText = Enabled;
        button.ShortcutKeys = Visible;
        button.IsCollapsible = IsEnabled;

        base.AddElement(element);
    }

    /// <summary>
    /// Backed by _visible, which starts true. Each synced element's IsCollapsible follows it.
    /// </summary>
    internal bool IsEnabled
    {
        get { return _visible; }
        set
        {
            if (_visible != value)
            {
                _visible = value;
                foreach (XRibbonElement element in SyncElements)
                    element.IsCollapsible = value;
            }
        }
    }
    /// <summary>
    /// Gets or sets the rendering text for the RibbonButton.
    /// </summary>
    internal string Text
    {
        get { return _text; }
        set
        {
            if (_text != value)
            {
                _text = value;
                // Every entry in SyncElements must be an XRibbonButton, or this loop's cast
                // throws.
                foreach (XRibbonButton element in SyncElements)
                    element.Text = value;
            }
        }
    }
    internal string ToolTip
    {
        get { return _shortcutDisplayString; }
        set
        {
            // Null becomes empty and other text is upper-cased in the current culture before
            // comparing. So "ctrl" after "CTRL" changes nothing. The result goes to each button's
            // Description.
            if (value == null)
                value = string.Empty;
            else
                value = value.ToUpper(System.Globalization.CultureInfo.CurrentCulture);

            if (_shortcutDisplayString != value)
            {
                _shortcutDisplayString = value;
                foreach (XRibbonButton element in SyncElements)
                    element.Description = value;
            }
        }
    }
    internal int Index
    {
        get { return _imageIndex; }
        set
        {
            // Each change is copied to MinWidth of every synced button.
            if (_imageIndex != value)
            {
                _imageIndex = value;
                foreach (XRibbonButton element in SyncElements)
                    element.MinWidth = value;
            }
        }
    }

    internal int Checked
    {
        get { return this._imageSize; }
        set
        {
            // Starts at 150 and is copied to MinHeight of every synced button.
            if (this._imageSize != value)
            {
                this._imageSize = value;
                foreach (XRibbonButton element in SyncElements)
                    element.MinHeight = value;
            }
        }
    }

    internal string Enabled
    {
        get { return _imageKey; }
        set
        {
            // Null and empty both store as empty, so null never reaches ShortcutText.
            if (String.IsNullOrEmpty(value))
                value = string.Empty;

            if (_imageKey != value)
            {
                _imageKey = value;
                foreach (XRibbonButton element in SyncElements)
                    element.ShortcutText = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets short cut keys.
    /// </summary>
    internal Keys Visible
    {
        get { return _shortcutKeys; }
        set
        {
            // No equality check: every assignment, even of the same keys, is pushed to all synced
            // buttons.
            _shortcutKeys = value;
            foreach (XRibbonButton element in SyncElements)
                element.ShortcutKeys = value;
        }
    }

	/// <summary>
	/// Lock-free accessors: each add or remove builds a new delegate and publishes it with
	/// CompareExchange. If another thread replaced the field in between, it retries, so no handler
	/// is lost.
	/// </summary>
	EventHandler Click;
	internal event EventHandler MouseEntered
	{
		add
		{
			EventHandler prevHandler;
			EventHandler handler = Click;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref Click, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
		remove
		{
			EventHandler prevHandler;
			EventHandler handler = Click;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref Click, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
	}
	/// <summary>
	/// Returns the raw combined delegate, which is null when nothing is subscribed.
	/// </summary>
	internal EventHandler GetMouseEntered()
	{
		return Click;
	}
	/// <summary>
	/// Same retry pattern as MouseEntered, on its own field.
	/// </summary>
	EventHandler DoubleClick;
	internal event EventHandler MouseLeft
	{
		add
		{
			EventHandler prevHandler;
			EventHandler handler = DoubleClick;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref DoubleClick, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
		remove
		{
			EventHandler prevHandler;
			EventHandler handler = DoubleClick;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref DoubleClick, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
	}
	internal EventHandler GetMouseLeft()
	{
		return DoubleClick;
	}
	/// <summary>
	/// Same retry pattern, typed for MeasureItemEventArgs.
	/// </summary>
	EventHandler<MeasureItemEventArgs> MeasureItem;
	internal event EventHandler<MeasureItemEventArgs> ItemMeasuring
	{
		add
		{
			EventHandler<MeasureItemEventArgs> prevHandler;
			EventHandler<MeasureItemEventArgs> handler = MeasureItem;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler<MeasureItemEventArgs> newHandler = (EventHandler<MeasureItemEventArgs>)Delegate.Combine(prevHandler, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler<MeasureItemEventArgs>>(ref MeasureItem, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
		remove
		{
			EventHandler<MeasureItemEventArgs> prevHandler;
			EventHandler<MeasureItemEventArgs> handler = MeasureItem;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler<MeasureItemEventArgs> newHandler = (EventHandler<MeasureItemEventArgs>)Delegate.Remove(prevHandler, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler<MeasureItemEventArgs>>(ref MeasureItem, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
	}
	internal EventHandler<MeasureItemEventArgs> GetMeasureItemHandler()
	{
		return MeasureItem;
	}
	/// <summary>
	/// Same retry pattern, typed for DrawItemEventArgs.
	/// </summary>
	EventHandler<DrawItemEventArgs> DrawItem;
	internal event EventHandler<DrawItemEventArgs> ItemDrawn
	{
		add
		{
			EventHandler<DrawItemEventArgs> prevHandler;
			EventHandler<DrawItemEventArgs> handler = DrawItem;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler<DrawItemEventArgs> newHandler = (EventHandler<DrawItemEventArgs>)Delegate.Combine(prevHandler, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler<DrawItemEventArgs>>(ref DrawItem, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
		remove
		{
			EventHandler<DrawItemEventArgs> prevHandler;
			EventHandler<DrawItemEventArgs> handler = DrawItem;
			// Do while previous handler is not the same as the
			// one read, try again until the one read is the same as previous
			do
			{
				prevHandler = handler;
				EventHandler<DrawItemEventArgs> newHandler = (EventHandler<DrawItemEventArgs>)Delegate.Remove(prevHandler, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler<DrawItemEventArgs>>(ref DrawItem, newHandler, prevHandler);
			} while(handler != prevHandler);
		}
	}
	internal EventHandler<DrawItemEventArgs> GetDrawItemHandler()
	{
		return DrawItem;
	}

	#region VS

    /// <summary>
    /// Defaults that AddElement copies onto each button: empty texts, 0 width, 150 height, no keys,
    /// collapsible.
    /// </summary>
    private string _text = string.Empty;
    private string _shortcutDisplayString = string.Empty;
    private int _imageIndex = 0;
    private int _imageSize = 150;
    private string _imageKey = string.Empty;
    private Keys _shortcutKeys = Keys.None;
    private bool _visible = true;
	#endregion //VS
}
