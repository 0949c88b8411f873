using C1.Win.Ribbon;

/// <summary>
/// Synchronizer class for list entries with width limits.
/// </summary>
class SharedComboItem : SharedItem
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="firstElement">The first shared element.</param>
	internal SharedComboItem(RibbonItemElement firstElement) : base(firstElement)
	{
	}

	/// <summary>
	/// Add element to collection.
	/// </summary>
	internal override void AddElement(XRibbonElement firstElement)
	{
		// The new element takes the shared text and width limits before the base class registers
		// it, so it matches the elements already linked. The cast throws if the element is not a
		// RibbonItemElement.
		RibbonItemElement element = (RibbonItemElement)firstElement;
		element.Text = this.text;
		element.MinWidth = this.minWidth;
		element.MaxWidth = this.maxWidth;

		base.AddElement(firstElement);
	}

	/// <summary>
	/// Text.
	/// </summary>
	internal string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			// Assigning the current value does nothing, and no element is touched.
			if (this.text != value)
			{
				this.text = value;

				// update each
				foreach (XRibbonElement e in this.SyncElements)
				{
					((RibbonItemElement)e).Text = value;
				}
			}
		}
	}

	/// <summary>
	/// Minimum width; raises the maximum width when it is exceeded.
	/// </summary>
	internal int MinWidth
	{
		get
		{
			return this.minWidth;
		}
		set
		{
			// Negative values are ignored. Zero on either side skips the cross check. For example,
			// with MaxWidth 100, setting 150 first raises MaxWidth to 150.
			if (this.minWidth != value && value >= 0)
			{
				if (value != 0 && this.MaxWidth != 0 && value > this.MaxWidth)
				{
					// This runs before minWidth is stored, so the MaxWidth setter compares against
					// the old minimum and does not call back into this setter.
					this.MaxWidth = value;
				}

				this.minWidth = value;

				// update each
				foreach (XRibbonElement e in this.SyncElements)
				{
					((RibbonItemElement)e).MinWidth = value;
				}
			}
		}
	}

	/// <summary>
	/// Maximum width; lowers the minimum width when it is undercut.
	/// </summary>
	internal int MaxWidth
	{
		get
		{
			return this.maxWidth;
		}
		set
		{
			if (this.maxWidth != value && value >= 0)
			{
				// This mirrors MinWidth. With MinWidth 80, setting 60 first lowers MinWidth to 60.
				if (value != 0 && this.MinWidth != 0 && value < this.MinWidth)
				{
					this.MinWidth = value;
				}

				this.maxWidth = value;

				// update each
				foreach (XRibbonElement e in this.SyncElements)
				{
					((RibbonItemElement)e).MaxWidth = value;
				}
			}
		}
	}

	/// <summary>
	/// Backing Field.
	/// </summary>
	private int minWidth;

	/// <summary>
	/// Backing Field.
	/// </summary>
	private int maxWidth;

	/// <summary>
	/// Backing Field.
	/// </summary>
	private string text = string.Empty;
}
