using System;
using System.Drawing;
using C1.Win.Ribbon;

/// <summary>
/// Represents a shared properties for RibbonColorLabel.
/// </summary>
internal class ColorPickerItem : SharedItem
{
    internal ColorPickerItem(ColorPickerElement xRibbonColorLabel)
        : base(xRibbonColorLabel)
	{
    }
    /// <summary>
    /// Copies the current shared values onto a newly added element before the base class registers
    /// it for later changes.
    /// </summary>
    internal override void AddElement(XRibbonElement element)
    {
        ColorPickerElement xRibbonColorLabel = (ColorPickerElement)element;

        // The flag is raised while values are pushed into the grid, so readers of GroupSizing can
        // tell these changes apart from the user's.
        _inSharedProperties = true;
        xRibbonColorLabel.ColorGrid.Palette = ColorPalette;
        xRibbonColorLabel.ColorGrid.ColumnCount = Columns;
        xRibbonColorLabel.ColorGrid.LargeSwatches = ToolTip;
        xRibbonColorLabel.ColorGrid.ShowShades = WordWrap;
        xRibbonColorLabel.ColorGrid.ShowToolTips = Resizable;
        xRibbonColorLabel.ColorGrid.SelectedColor = ImageRelation;
        _inSharedProperties = false;

        base.AddElement(element);
    }

	/// <summary>
	/// Gets or sets which Office color palette used.
	/// </summary>
	internal OfficeColorPalette Palette
	{
		get { return _paletteColor; }
		set 
		{
			// Assigning the same palette again does nothing. A change rebuilds ColorPalette and
			// pushes it to every element.
			if (_paletteColor != value)
			{
				_paletteColor = value;
				ColorPalette = RibbonColorPalette.GetColorPalette(value);
			}
		}
	}
	/// <summary>
	/// Gets or sets an user defined color palette.
	/// </summary>
	internal RibbonColorPalette ColorPalette
	{
		get
		{
			// The setter stores nothing itself. With no elements, the getter falls back to the
			// palette built from _paletteColor.
			if (SyncElements.Count == 0)
				return RibbonColorPalette.GetColorPalette(_paletteColor);

			// Otherwise the first element's palette counts as the shared one.
			return ((ColorPickerElement)SyncElements[0]).ColorGrid.Palette;
		}
		set
		{
			foreach (ColorPickerElement element in SyncElements)
				element.ColorGrid.Palette = value;
		}
	}
	/// <summary>
	/// Gets or sets the number of columns in the color palette.
	/// </summary>
	internal int Columns
	{
		get { return _columns;  }
		set 
		{
			// Changes are pushed only to the elements registered now. Elements added later receive
			// the value through AddElement.
			if (_columns != value)
			{
				_columns = value;
				foreach (ColorPickerElement element in SyncElements)
					element.ColorGrid.ColumnCount = value;
			}
		}
	}

    internal bool ToolTip
    {
        get { return _showBorders; }
        set
        {
            if (_showBorders != value)
            {
                _showBorders = value;
                foreach (ColorPickerElement element in SyncElements)
                    element.ColorGrid.LargeSwatches = value;
            }
        }
    }

	internal bool WordWrap
	{
		get { return _showStandardColors; }
		set 
		{
			if (_showStandardColors != value)
			{
				_showStandardColors = value;
				foreach (ColorPickerElement element in SyncElements)
					element.ColorGrid.ShowShades = value;
			}
		}
	}
    internal bool Resizable
	{
		get { return _showCaption; }
		set 
		{
			if (_showCaption != value)
			{
				_showCaption = value;
				foreach (ColorPickerElement element in SyncElements)
					element.ColorGrid.ShowToolTips = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets a color value indicating the current color selected in
    /// the color picker.
	/// </summary>
	internal System.Drawing.Color ImageRelation
	{
		get { return _color; }
		set 
		{
			if (_color != value)
			{
				_color = value;
				// The flag wraps the push of SelectedColor to the grids, as in AddElement.
				_inSharedProperties = true;
				foreach (ColorPickerElement element in SyncElements)
					element.ColorGrid.SelectedColor = value;
				_inSharedProperties = false;
			}
		}
	}

	internal bool GroupSizing
	{
		get { return _inSharedProperties; }
	}

    EventHandler Click;
    /// <summary>
    /// Add and remove are lock-free. Delegates are immutable, so Combine builds a new list, and
    /// CompareExchange publishes it only if no other thread replaced the field meanwhile.
    /// </summary>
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
            } while (handler != prevHandler);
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
            } while (handler != prevHandler);
        }
    }
    internal EventHandler GetMouseEntered()
    {
        // Returns the current handler list, which is null when none is attached.
        return Click;
    }
    EventHandler SelectedColorChanged;
    internal event EventHandler MouseLeft
    {
        add
        {
            EventHandler prevHandler;
            EventHandler handler = SelectedColorChanged;
            // Do while previous handler is not the same as the
            // one read, try again until the one read is the same as previous
            do
            {
                prevHandler = handler;
                EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref SelectedColorChanged, newHandler, prevHandler);
            } while (handler != prevHandler);
        }
        remove
        {
            EventHandler prevHandler;
            EventHandler handler = SelectedColorChanged;
            // Do while previous handler is not the same as the
            // one read, try again until the one read is the same as previous
            do
            {
                prevHandler = handler;
                EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref SelectedColorChanged, newHandler, prevHandler);
            } while (handler != prevHandler);
        }
    }
    internal EventHandler GetMouseLeft()
    {
        return SelectedColorChanged;
    }

    #region VS
    private OfficeColorPalette _paletteColor = OfficeColorPalette.Highlight;
    private int _columns = 5;
    private bool _inSharedProperties = false;
    private Color _color = Color.Empty;
    private bool _showStandardColors = false;
    private bool _showBorders = true;
    private bool _showCaption = true;
    #endregion //VS        
}
