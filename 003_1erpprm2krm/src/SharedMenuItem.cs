using C1.Win.Ribbon;

/// <summary>
/// Synchronizer class for the menu
/// </summary>
class SharedMenuItem : RibbonItemSettings
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="firstElement">The first shared menu.</param>
	internal SharedMenuItem(XRibbonMenu firstElement) : base(firstElement)
	{
	}

	/// <summary>
	/// Add element to collection.
	/// </summary>
	internal override void AddElement(XRibbonElement firstElement)
	{
		// The new menu takes every shared value before the base class registers it. isDropDown is
		// written to IsDropDownResizable.
		XRibbonMenu element = (XRibbonMenu)firstElement;
		element.Text = this.text;
		element.MaxItems = this.maxItems;
		element.MinItems = this.minItems;
		element.MenuItemSize = this.itemSize;
		element.IsDropDownResizable = this.isDropDown;
		element.ShowLabel = this.showLabel;
		element.IsCollapsible = this.collapsible;

		// then call base class
		base.AddElement(firstElement);
	}

	/// <summary>
	/// Collapsible flag.
	/// </summary>
	internal bool Collapsible
	{
		get
		{
			return this.collapsible;
		}
		set
		{
			if (this.collapsible != value)
			{
				this.collapsible = value;

				// update each
				foreach(XRibbonElement e in this.SyncElements)
				{
					// IsCollapsible is set on the base element type, so no cast is needed here,
					// unlike the other setters.
					e.IsCollapsible = value;
				}
			}
		}
	}

	/// <summary>
	/// Text
	/// </summary>
	internal string Text
    {
		get 
        {
			return this.text;
        }
		set
        {
			if (this.text != value)
            {
				this.text = value;

				// update each
				foreach (XRibbonElement e in this.SyncElements)
				{
					((XRibbonMenu)e).Text = value;
				}

			}
        }
    }

	/// <summary>
	/// Item size.
	/// </summary>
	internal ItemSize ItemSize
	{
		get
		{
			return this.itemSize;
		}
		set
		{
			if (this.itemSize != value)
			{
				this.itemSize = value;

				// update each
				foreach (XRibbonElement e in this.SyncElements)
				{
					((XRibbonMenu)e).MenuItemSize = value;
				}
			}
		}
	}

	/// <summary>
	/// Maximum number of items, limited to 2000.
	/// </summary>
	internal int MaxItems
    {
        get
        {
            return this.maxItems;
        }
        set
        {
			// Values are clamped to 2000, so 2500 becomes 2000. There is no lower bound, and
			// MaxItems is not checked against MinItems.
			if (value > 2000)
			{
				value = 2000;
			}

			// The comparison runs after clamping, so setting 2500 when 2000 is already stored does
			// nothing.
			if (this.maxItems != value)
            {
                this.maxItems = value;

                // update each
                foreach (XRibbonElement e in this.SyncElements)
                {
                    ((XRibbonMenu)e).MaxItems = value;
                }
            }
        }
    }

	/// <summary>
	/// Minimum number of items, not below zero.
	/// </summary>
	internal int MinItems
	{
		get
		{
			return this.minItems;
		}
		set
		{
			// Negative values are clamped to zero, so -3 becomes 0.
			if (value < 0)
			{
				value = 0;
			}

			if (this.minItems != value)
			{
				this.minItems = value;

				// update each
				foreach (XRibbonElement e in this.SyncElements)
				{
					((XRibbonMenu)e).MinItems = value;
				}
			}
		}
	}

	/// <summary>
	/// Drop-down flag.
	/// </summary>
	internal bool IsDropDown
	{
		get
        {
			return this.isDropDown;
        }
		set
		{
			if (this.isDropDown != value)
			{
				this.isDropDown = value;

				// update each
				foreach (XRibbonElement e in this.SyncElements)
				{
					((XRibbonMenu)e).IsDropDownResizable = value;
				}
			}
		}
	}

	/// <summary>
	/// ShowLabel flag.
	/// </summary>
	internal bool ShowLabel
    {
		get
		{
			return this.showLabel;
		}
		set
		{
			if (this.showLabel != value)
			{
				this.showLabel = value;

				// update each
				foreach (XRibbonElement e in this.SyncElements)
				{
					((XRibbonMenu)e).ShowLabel = value;
				}
			}
		}
    }

	/// <summary>
	/// Backing Field.
	/// </summary>
	private string text = string.Empty;

	/// <summary>
	/// Backing field of MaxItems.
	/// </summary>
	private int maxItems;

	/// <summary>
	/// Backing field of MinItems.
	/// </summary>
	private int minItems;

	/// <summary>
	/// Backing field of IsDropDown.
	/// </summary>
	private bool isDropDown;

	/// <summary>
	/// Backing field of ItemSize.
	/// </summary>
	private ItemSize itemSize;

	/// <summary>
	/// Backing field of ShowLabel.
	/// </summary>
	private bool showLabel = true;

	/// <summary>
	/// Backing field of Collapsible.
	/// </summary>
	private bool collapsible = true;
}
