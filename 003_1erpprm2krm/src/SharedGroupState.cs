using C1.Framework;
using C1.Win.Ribbon;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Holds the settings shared by linked XRibbonGroup instances. Setters store a value and push it to
/// every group in Groups, but only when it changes.
/// </summary>
class SharedGroupState
{

	/// <summary>
	/// Ctor.
	/// </summary>
	/// <param name="firstGroup">The first linked group.</param>
	internal SharedGroupState(XRibbonGroup firstGroup)
	{
		this.Groups.Add(firstGroup);
		// The icon handler stays attached once while Groups is non-empty. RemoveGroup detaches it
		// at zero groups, and AddGroup reattaches it when the first group returns.
		this.icons.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
	}

	/// <summary>
	/// Adds a group to the linked groups and applies the shared settings to it.
	/// </summary>
	/// <param name="group">The group to add.</param>
	internal void AddGroup(XRibbonGroup group)
	{
		// Copies every shared value to the group before linking it, writing the same group member
		// each setter writes, so a late group matches the others.
		group.Text = this.text;
		group.ButtonText = this.keyTip;
		group.ButtonHint = this.keyTipSuffix;
		group.GroupToolTip = this.title;
		group.Description = this.label;

		group.IsGroupButtonVisible = this.collapsed;
		group.IsGroupButtonEnabled = this.showCaption;
		group.IsInactive = this.pinned;
		group.Enabled = this.enabled;
		group.Visible = this.visible;

		this.Groups.Add(group);
		// wire collection event handler only after adding an element
		if (this.Groups.Count == 1)
		{
			// Count is 1 here only if the list was empty before this add.
			this.icons.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
		}
	}

	/// <summary>
	/// Removes a group from the linked groups.
	/// </summary>
	/// <param name="group">The group to remove.</param>
	internal void RemoveGroup(XRibbonGroup group)
	{
		// Precondition: the group is in Groups. If it is not, index stays -1 when RemoveAt is
		// reached.
		int index = -1;
		// get index
		for (int i = 0; i < this.Groups.Count; i++)
		{
			if (this.Groups[i] == group)
			{
				index = i;
				break;
			}
		}
		IRibbonItem ri = group.RibbonItem;

		// the site must be cleared if removed from a QAT group button
		if (ri.Owner is RibbonQatGroupButton)
		{
			// SuppressRemoval reads true only while Site is being cleared.
			SuppressRemoval = true;
			((RibbonGroup)ri).Site = null;
			SuppressRemoval = false;
		}

		// clear collection
		this.Groups.RemoveAt(index);

		// unwire collection event
		if (this.Groups.Count == 0)
		{
			this.icons.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
		}
	}

	/// <summary>
	/// Set while a group is being removed from a quick access toolbar group button.
	/// </summary>
	internal bool SuppressRemoval { get; set; }
	/// <summary>
	/// Description shared by the groups.
	/// </summary>
	internal string Description 
	{ 
		get
        {
			return this.description;
        }

		set
        {
			// Null is stored as empty, so the getter never returns null.
			this.description = value ?? string.Empty;
		}
	}

	/// <summary>
	/// Marks all linked groups dirty and updates the enclosing ribbon control.
	/// </summary>
	/// <param name="invalidateMeasure">whether the update also invalidates the measurements</param>
	private void RequestUpdate(bool invalidateMeasure)
	{
		IRibbonControl ribbon = this.GetRibbonControl();

		// Nothing is marked dirty while there is no ribbon control or it is initializing.
		if (ribbon == null || ribbon.Initializing)
		{
			return;
		}

		foreach (XRibbonGroup group in this.Groups)
		{
			RibbonUtil.MarkDirty(group);
		}

		// call the enclosing control's update
		if (invalidateMeasure)
		{
			// Passing true makes the enclosing control invalidate measurements as well as repaint.
			ribbon.Update(true, true);
		}
		else
		{
			ribbon.Update(false);
		}
	}

	/// <summary>
	/// Sized flag, propagated to all linked groups.
	/// </summary>
	internal bool Sized
	{
		get
        {
			return this.sized;
        }

		set
        {
			if (this.sized != value)
            {
				this.sized = value;
				// propagate
				foreach (XRibbonGroup group in this.Groups)
                {
					// Sized is written to AllowCollapse, and Priority below is written to
					// GroupWidth.
					group.AllowCollapse = value;
                }
			}
        }
    }

	/// <summary>
	/// Priority, propagated to all linked groups.
	/// </summary>
	internal int Priority
    {
        get { return this.priority; }
		set
        {
			if (this.priority != value)
            {
				this.priority = value;
				// propagate
				foreach (XRibbonGroup group in this.Groups)
                {
					group.GroupWidth = value;
                }
			}
        }
    }

	/// <summary>
	/// Text
	/// </summary>
	internal string Text
    {
        get { return this.text; }
        set
        {
			if (this.text != value)
            {
                this.text = value;
                // propagate
                foreach (XRibbonGroup group in this.Groups)
                {
                    group.Text = value;
					// The drop-down owner is refreshed after each text change. Label does the same
					// after writing Description.
					group.RefreshDropDownOwner();
                }
            }
        }
    }

	/// <summary>
	/// Key tip, stored in upper case.
	/// </summary>
	internal string KeyTip
    {
        get
        {
            return keyTip;
        }
        set
        {
            if (value != null)
            {
                // The key tip is upper-cased with the current culture before the comparison, so
                // "fb" and "FB" count as equal and are stored as "FB". Null becomes empty.
                value = value.ToUpper(CultureInfo.CurrentCulture);
            }
            else
            {
                value = string.Empty;
            }
            if (this.keyTip != value)
            {
                this.keyTip = value;
                // propagate
                foreach (XRibbonGroup group in this.Groups)
                {
                    group.ButtonText = value;
                }
            }
        }
    }

	/// <summary>
	/// Key tip suffix, stored in upper case.
	/// </summary>

	internal string KeyTipSuffix
    {
        get
        {
            return keyTipSuffix;
        }
        set
        {
            if (value != null)
            {
                // This follows the same rule as KeyTip: "x" is stored as "X", and null becomes
                // empty.
                value = value.ToUpper(CultureInfo.CurrentCulture);
            }
            else
            {
                value = string.Empty;
            }
            if (this.keyTipSuffix != value)
            {
                this.keyTipSuffix = value;
                // propagate
                foreach (XRibbonGroup group in this.Groups)
                {
                    group.ButtonHint = value;
                }
            }
        }
    }

	/// <summary>
	/// Title, propagated to all linked groups.
	/// </summary>
	internal string Title
    {
        get
        {
            return title;
        }
        set
        {
            if (this.title != value)
            {
                this.title = value;
                // propagate
                foreach (XRibbonGroup group in this.Groups)
                {
                    group.GroupToolTip = value;
                }
            }
        }
    }

	/// <summary>
	/// Label, propagated to all linked groups.
	/// </summary>
	internal string Label
    {
        get
        {
            return label;
        }
        set
        {
            if (this.label != value)
            {
                this.label = value;
                // propagate
                foreach (XRibbonGroup group in this.Groups)
                {
                    group.Description = value;
                    group.RefreshDropDownOwner();
                }
            }
        }
    }

	/// <summary>
	/// User data.
	/// </summary>
	internal object Tag
    {
        get
        {
            return tag;
        }
        set
        {
            // Tag, Index, AllowOverflow and Searchable are only stored; no group receives them.
            this.tag = value;
        }
    }

	/// <summary>
	/// Index.
	/// </summary>
	internal int Index
    {
        get
        {
            return index;
        }
        set
        {
            this.index = value;
        }
    }

	/// <summary>
	/// AllowOverflow flag.
	/// </summary>
	internal bool AllowOverflow
    {
        get
        {
            return this.allowOverflow;
        }
        set
        {
            this.allowOverflow = value;
        }
    }

	/// <summary>
	/// Shared icon set.
	/// </summary>
	internal IconSet Icons => this.icons;

	/// <summary>
	/// Handles changes of the shared icon set.
	/// </summary>
	private void OnIconsChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		// Any change to the shared icon set re-checks the linked groups.
		this.CheckGroups();
	}

	/// <summary>
	/// Updates the ribbon if any linked group is in a QAT group button or a group drop-down.
	/// </summary>
	private void CheckGroups()
	{
		bool doUpdate = false;
		foreach (XRibbonGroup group in this.Groups)
		{
			// Every group is checked, but the ribbon is updated at most once.
			doUpdate |= SharedGroupState.NeedsUpdate(group);
		}
		if (doUpdate)
		{
			// get control first
			IRibbonControl ribbon = this.GetRibbonControl();
			// Without a ribbon control, the icon change is not redrawn here.
			if (ribbon != null)
			{
				ribbon.Update(true);
			}
		}
	}

	/// <summary>
	/// Checks whether a given group is in a QAT group button or a group drop-down.
	/// </summary>
	/// <param name="toCheck">The group to check.</param>
	private static bool NeedsUpdate(XRibbonGroup toCheck)
	{
		// Only groups in a QAT group button or a group drop-down need the extra update.
		if (toCheck.RibbonItem.Owner is RibbonQatGroupButton)
		{
			return true;
		}
		if (toCheck.Parent is XRibbonDropDownPane pane && pane.OwnerDropDown is XRibbonGroupButton)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Collapsed Property.
	/// </summary>
	internal bool Collapsed
    {
        get
        {
            return this.collapsed;
        }
        set
        {
            if (this.collapsed != value)
            {
                this.collapsed = value;
                // propagate
                foreach (XRibbonGroup group in this.Groups)
                {
                    group.IsGroupButtonVisible = value;
                }
            }
        }
    }

	/// <summary>
	/// ShowCaption flag.
	/// </summary>
	internal bool ShowCaption
    {
        get 
        {
            return this.showCaption;
        }
        set
        {
            if (this.showCaption != value)
            {
                this.showCaption = value;
                // propagate
                foreach (XRibbonGroup group in this.Groups)
                {
                    group.IsGroupButtonEnabled = value;
                }
            }
        }
    }

	/// <summary>
	/// Pinned flag.
	/// </summary>
	internal bool Pinned
    {
        get 
        {
            return this.pinned;
        }
        set
        {
            if (this.pinned != value)
            {
                this.pinned = value;
                // propagate
                foreach (XRibbonGroup group in this.Groups)
                {
                    group.IsInactive = value;
                }
            }
        }
    }

	/// <summary>
	/// Enabled.
	/// </summary>
	internal bool Enabled
    {
        get 
        {
            return this.enabled;
        }
        set
        {
            if (this.enabled != value)
            {
                this.enabled = value;
                // propagate
                foreach (XRibbonGroup group in this.Groups)
                {
                    group.Enabled = value;
                }
            }
        }
    }

	/// <summary>
	/// visible
	/// </summary>
	internal bool Visible
    {
        // This is read-only here; only SetGroupsVisible changes it.
        get { return this.visible; }
    }

	/// <summary>
	/// Whether the tab owning any of the linked groups is visible.
	/// </summary>
	internal bool IsTabVisible
    {
        get
        {
            // Groups are scanned from last to first, and the scan stops at the first group whose
            // tab is visible. Groups with no tab ancestor are skipped. With no groups, or none
            // under a tab, the result is true.
            bool ownerVisible = true;
            for (int i = this.Groups.Count - 1; i >= 0; i--)
            {
                IRibbonItem parent = this.Groups[i].RibbonItem;
                // find the tab first
                while (parent != null && !(parent is RibbonTab))
                {
                    parent = parent.Owner;
                }
                if (parent != null)
                {
                    ownerVisible = parent.ParentVisible;
                    if (ownerVisible)
                    {
                        break;
                    }
                }
            }
            return ownerVisible;
        }
    }

	/// <summary>
	/// Searchable flag.
	/// </summary>
	internal bool Searchable
    {
        get
        {
            return searchable;
        }
        set
        {
            this.searchable = value;
        }
    }

	/// <summary>
	/// Sets the visibility of all linked groups.
	/// </summary>
	internal void SetGroupsVisible(bool qatVisible)
    {
        // update before setting and refreshing visibility
        this.visible = qatVisible;

        // The field is stored before the loop, so Visible returns the new value while the groups
        // change.
        bool refreshQatItems = false;
        foreach (XRibbonGroup group in this.Groups)
        {
            group.Visible = qatVisible;

            if (group.RibbonItem.Owner is RibbonQatGroupButton qatOwner)
            {       
                // propagate to the XRibbonQatGroupButton, but only if this group is in a RibbonQatGroupButton
                qatOwner.XRibbonQatGroupButton.Visible = qatVisible;

                if (qatOwner.Owner is RibbonQat)
                {
                    // This is true if any QAT reported a change, which triggers one
                    // UpdateState(true) afterwards.
                    refreshQatItems |= ((RibbonQat)qatOwner.Owner).UpdateQatItemsVisibility(false);
                }
				
            }
            // if in dropdown:
            // get its dropdown pane
            else if (group.Parent is XRibbonDropDownPane pane)
            {
                // check if it is a group dropdown
                if (pane.OwnerDropDown is XRibbonGroupButton ddOwner)
                {
                    // update the group drop-down visibility
                    ddOwner.Visible = qatVisible;
                }
            }
        }

        // Group visibility is applied either way. The ribbon-wide refresh is skipped without a
        // C1Ribbon or during initialization.
        if (this.GetRibbonControl() is C1Ribbon ribbon && !ribbon.Initializing)
        {
			// did we change the amount of items in the QAT
			if (refreshQatItems)
			{
				ribbon.UpdateState(true);
			}
			

			// update the selected tab if it holds the groups
			foreach (XRibbonGroup group in this.Groups)
			{
				// The loop stops at the first group owned by a tab, so only that group's tab is
				// compared with SelectedTab.
				if (group.RibbonItem.Owner is RibbonTab)
				{
					if (group.RibbonItem.Owner == ribbon.SelectedTab)
					{
						ribbon.UpdateState(false, true);
					}
					break;
				}
			}
		}
    }

	/// <summary>
	/// Returns the DialogLauncherClicked handlers.
	/// </summary>
	internal EventHandler GetDialogLauncherClicked()
    {
        // Returns the current handler chain, or null when no handler is attached.
        return this.DialogLauncherClick;
    }

	/// <summary>
	/// Returns the MouseEntered handlers.
	/// </summary>
	internal EventHandler GetMouseEntered()
    {
        return this.MouseEnter;
    }

	/// <summary>
	/// Returns the MouseLeft handlers.
	/// </summary>
	internal EventHandler GetMouseLeft()
    {
        return this.MouseLeave;
    }

	/// <summary>
	/// Returns the first ribbon control found among the linked groups.
	/// </summary>
	private IRibbonControl GetRibbonControl()
    {
		// Returns the first non-null control in list order, or null when no group is attached to a
		// control.
		IRibbonControl ribbon = null;
		for (int i = 0; i < this.Groups.Count; i++)
		{
			ribbon = this.Groups[i].RibbonItem.RibbonControl;
			if (ribbon != null)
			{
				break;
			}
		}
		return ribbon;
	}

	/// <summary>
	/// Backing field for Description.
	/// </summary>
	private string description = string.Empty;

	/// <summary>
	/// Text.
	/// </summary>
	private string text = string.Empty;

	/// <summary>
	/// Backing field for KeyTip.
	/// </summary>
	private string keyTip = string.Empty;

	/// <summary>
	/// Backing field for KeyTipSuffix.
	/// </summary>
	private string keyTipSuffix = string.Empty;

	/// <summary>
	/// Backing field for Title.
	/// </summary>
	private string title = string.Empty;

	/// <summary>
	/// Backing field for Label.
	/// </summary>
	private string label = string.Empty;

	/// <summary>
	/// Backing field for Icons.
	/// </summary>
	private IconSet icons = new IconSet();

	/// <summary>
	/// Backing field for Collapsed.
	/// </summary>
	private bool collapsed;

	/// <summary>
	/// Backing field for ShowCaption.
	/// </summary>
	private bool showCaption = true;

	/// <summary>
	/// Backing field for Pinned.
	/// </summary>
	private bool pinned;

	/// <summary>
	/// Backing field for Enabled.
	/// </summary>
	private bool enabled = true;

	/// <summary>
	/// Backing field for Visible.
	/// </summary>
	private bool visible = true;

	/// <summary>
	/// Backing field for Searchable.
	/// </summary>
	private bool searchable = true;

	/// <summary>
	/// Backing field for AllowOverflow.
	/// </summary>
	private bool allowOverflow = true;

	/// <summary>
	/// Backing field for Sized.
	/// </summary>
	private bool sized = true;

	/// <summary>
	/// The actual array of groups.
	/// </summary>
	internal List<XRibbonGroup> Groups = new List<XRibbonGroup> ();

	/// <summary>
	/// Backing field for Tag.
	/// </summary>
	private object tag;

	/// <summary>
	/// Backing field for Index.
	/// </summary>
	private int index;

	/// <summary>
	/// Backing field for Priority.
	/// </summary>
	private int priority;

	/// <summary>
	/// DialogLauncherClick
	/// </summary>
	internal event EventHandler DialogLauncherClicked
	{
		add
		{
			// Lock-free add: the swap is retried until the field still holds the delegate read at
			// the start of the attempt, so concurrent adds and removes are not lost.
			EventHandler eventHandler = this.DialogLauncherClick;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.DialogLauncherClick, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			// Same retry as add. Removing a handler that is not attached leaves the chain
			// unchanged.
			EventHandler eventHandler = this.DialogLauncherClick;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.DialogLauncherClick, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	/// <summary>
	/// MouseEnter
	/// </summary>
	internal event EventHandler MouseEntered
	{
		add
		{
			// Same compare-and-swap pattern as DialogLauncherClicked.
			EventHandler eventHandler = this.MouseEnter;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.MouseEnter, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this.MouseEnter;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.MouseEnter, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	/// <summary>
	/// MouseLeave
	/// </summary>
	internal event EventHandler MouseLeft
	{
		add
		{
			// Same compare-and-swap pattern as DialogLauncherClicked.
			EventHandler eventHandler = this.MouseLeave;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.MouseLeave, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this.MouseLeave;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.MouseLeave, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	/// <summary>
	/// Backing field.
	/// </summary>
	private EventHandler DialogLauncherClick;

	/// <summary>
	/// Backing field.
	/// </summary>
	private EventHandler MouseEnter;

	/// <summary>
	/// Backing field.
	/// </summary>
	private EventHandler MouseLeave;
}
