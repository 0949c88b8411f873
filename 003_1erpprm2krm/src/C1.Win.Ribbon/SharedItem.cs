using C1.Framework;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Object used for Element sharing.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SharedItem
	{
		/// <summary>
		/// The elements kept in sync.
		/// </summary>
		public List<XRibbonElement> SyncElements { get; } = new List<XRibbonElement>();

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="firstElement">The first shared element.</param>
		internal SharedItem(XRibbonElement firstElement)
		{
			// AddElement is virtual, so an override runs here before the body of a derived
			// constructor.
			this.AddElement(firstElement);
		}

		/// <summary>
		/// MouseEnter
		/// </summary>
		internal event EventHandler MouseEntered
		{
			add
			{
				// Delegates are immutable: Combine builds a new list, and the exchange stores it
				// only if no other thread replaced the field since it was read. Otherwise the loop
				// retries with the newer value.
				EventHandler current = this.MouseEnter;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
					current = Interlocked.CompareExchange(ref this.MouseEnter, updated, expected);
				}
				while (current != expected);
			}
			remove
			{
				// Same retry loop as add. Removing a handler that is not in the list leaves the
				// field unchanged.
				EventHandler current = this.MouseEnter;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
					current = Interlocked.CompareExchange(ref this.MouseEnter, updated, expected);
				}
				while (current != expected);
			}
		}

		/// <summary>
		/// MouseLeave
		/// </summary>
		internal event EventHandler MouseLeft
		{
			add
			{
				EventHandler current = this.MouseLeave;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
					current = Interlocked.CompareExchange(ref this.MouseLeave, updated, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler current = this.MouseLeave;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
					current = Interlocked.CompareExchange(ref this.MouseLeave, updated, expected);
				}
				while (current != expected);
			}
		}

		/// <summary>
		/// Returns the MouseEntered handlers.
		/// </summary>
		internal EventHandler GetMouseEntered()
		{
			// Null when no handler is attached.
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
		/// Add to collection.
		/// </summary>
		internal virtual void AddElement(XRibbonElement element)
		{
			// The new element takes the current shared state before it joins, so it matches the
			// elements already synced.
			element.SupportedGroupSizings = this.groupSizing;
			element.DescriptionText = this.label;
			element.ToolTip = this.toolTip;
			element.TextImageRelation = this.imageRelation;
			element.Enabled = this.enabled;
			element.Visible = this.visible;
			element.IsItemActive = this.Active;
			element.FlipImageSetting = this.wordWrap;
			element.IsUserResizable = this.resizable;

			this.SyncElements.Add(element);

			// wire event handler after Add()
			if (this.SyncElements.Count == 1)
			{
				// The icons handler is wired once, when the first element joins, and unwired when
				// the last one leaves. Wiring it per element would run UpdateControls several
				// times per change.
				this.icons.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
			}
		}

		/// <summary>
		/// Remove from collection.
		/// </summary>
		/// <param name="toRemove">The element to remove.</param>
		internal virtual void RemoveElement(XRibbonElement toRemove)
		{
			// get index
			int index = -1;
			// Precondition: toRemove must be in SyncElements. Otherwise index stays -1 and
			// RemoveAt throws.
			for (int i = 0; i < this.SyncElements.Count; i++)
			{
				if (this.SyncElements[i] == toRemove)
				{
					index = i;
					break;
				}
			}

			// we must clear the site if removed from a QAT
			bool isQatDependent = false;
			// The walk stops at the first QAT ancestor. An element flagged as in the QAT keeps its
			// site. One reached through a QAT or a QAT group button while not flagged has its site
			// cleared.
			IRibbonItem owner = toRemove.RibbonItem.Owner;
			while (owner != null)
			{
				if (owner is RibbonQat && toRemove.IsInQuickAccessToolBar)
				{
					break;
				}
				else if (owner is RibbonQat || owner is RibbonQatGroupButton)
				{
					isQatDependent = true;
					break;
				}
				owner = owner.Owner;
			}
			// SuppressRemoval is true only while Site is set to null.
			if (isQatDependent)
			{
				// flag set while the Site is removed
				this.SuppressRemoval = true;

				((RibbonItem)toRemove.RibbonItem).Site = null;

				// we're done now
				this.SuppressRemoval = false;
			}

			// clear collection
			this.SyncElements.RemoveAt(index);

			// unwire event handler
			if (this.SyncElements.Count == 0)
			{
				// Unwired only when the list becomes empty, pairing with the wiring in AddElement.
				this.icons.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
			}
		}

		/// <summary>
		/// Set while an element is being removed from a quick access toolbar.
		/// </summary>
		internal bool SuppressRemoval
		{
			get { return this.suppressRemoval; }
			set { this.suppressRemoval = value; }
		}
		/// <summary>
		/// Description shared by the elements.
		/// </summary>
		internal string Description
		{
			get
			{
				return this.description;
			}

			set
			{
				// A null value is stored as empty. Unlike Label, the value is not pushed to the
				// elements.
				this.description = value ?? string.Empty;
			}
		}

		/// <summary>
		/// Value of the label synced.
		/// </summary>
		internal string Label
        {
			get
			{
				return this.label;
			}

			set
			{
				// Null is stored as empty, so the getter never returns null and the equality check
				// below holds.
				if (value == null)
				{
					value = string.Empty;
				}

				// The elements are only touched when the value changes.
				if (this.label != value)
				{
					this.label = value;

					// update synchronized
					foreach (XRibbonElement e in this.SyncElements)
					{
						e.DescriptionText = value;
					}
				}
			}
		}

		/// <summary>
		/// Value of the tooltip synced.
		/// </summary>
		internal string ToolTip
		{
			get
			{
				return this.toolTip;
			}

			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				if (this.toolTip != value)
				{
					this.toolTip = value;
					// update synchronized
					foreach (XRibbonElement e in this.SyncElements)
					{
						// next line HAS to be before updating the value
						e.IsTooltipByGroupSizing = false;
						e.ToolTip = value;
					}
				}
			}
		}

		/// <summary>
		/// Value of the word wrap flag synced.
		/// </summary>
		internal bool WordWrap
		{
			get
			{
				return this.wordWrap;
			}

			set
			{
				if (this.wordWrap != value)
				{
					this.wordWrap = value;

					// update synchronized
					foreach (XRibbonElement e in this.SyncElements)
					{
						e.FlipImageSetting = value;
					}
				}
			}
		}

		/// <summary>
		/// Value of the resizable flag synced.
		/// </summary>
		internal bool Resizable
		{
			get
			{
				return this.resizable;
			}

			set
			{
				if (this.resizable != value)
				{
					this.resizable = value;

					// update synchronized
					foreach (XRibbonElement e in this.SyncElements)
					{
						e.IsUserResizable = value;
					}
				}
			}
		}

		/// <summary>
		/// Value of the text image relation synced.
		/// </summary>
		internal TextImageRelation ImageRelation
		{
			get
			{
				return this.imageRelation;
			}

			set
			{
				if (this.imageRelation != value)
				{
					this.imageRelation = value;

					// update synchronized
					foreach (XRibbonElement e in this.SyncElements)
					{
						e.TextImageRelation = value;
					}
				}
			}
		}

		/// <summary>
		/// Value of the supported group sizing synced.
		/// </summary>
		internal SupportedGroupSizing GroupSizing
		{
			get
			{
				return this.groupSizing;
			}

			set
			{
				if (this.groupSizing != value)
				{
					this.groupSizing = value;

					// update synchronized
					foreach (XRibbonElement e in this.SyncElements)
					{
						e.SupportedGroupSizings = value;
					}
				}
			}
		}

		/// <summary>
		/// User data.
		/// </summary>
		internal object Tag
		{
			get { return this.tag; }
			set { this.tag = value; }
		}

		/// <summary>
		/// Index.
		/// </summary>
		internal int Index
		{
			get { return this.index; }
			set { this.index = value; }
		}

		/// <summary>
		/// Checked flag.
		/// </summary>
		internal bool Checked
		{
			get { return this.isChecked; }
			set { this.isChecked = value; }
		}

		/// <summary>
		/// Enabled.
		/// </summary>
		internal bool Enabled
		{
			get { return this.enabled; }
			set
			{
				if (this.enabled != value)
				{
					this.enabled = value;
					// sync
					foreach (XRibbonElement e in this.SyncElements)
					{
						e.Enabled = value;
					}
				}
			}
		}

		/// <summary>
		/// Visible.
		/// </summary>
		internal bool Visible
		{
			get { return this.visible; }
			set
			{
				if (this.visible != value)
				{
					this.visible = value;
					// sync
					foreach (XRibbonElement e in this.SyncElements)
					{
						e.Visible = value;
					}
				}
			}
		}

		/// <summary>
		/// Active flag, set by SetActive.
		/// </summary>
		internal bool Active
		{
			get { return this.active; }
			private set { this.active = value; }
		}

		/// <summary>
		/// Checks if the owner of any element that is not inside a QAT is visible.
		/// </summary>
		internal bool IsAvailable
		{
			get
			{
				bool ownerVisible = true;
				// True if the owner of any element outside a QAT is visible, or if there is no
				// such element. An empty list also gives true. Elements without an owner, or under
				// a QAT, are skipped.
				for (int i = this.SyncElements.Count - 1; i >= 0; i--)
				{
					IRibbonItem parent = this.SyncElements[i].RibbonItem.Owner;
					if (parent != null)
					{
						// Read before the walk below, which reassigns parent.
						bool parentVisible = parent.ParentVisible;

						// get actual containing object
						while (parent != null && !(parent is RibbonQat))
						{ 
							parent = parent.Owner;
						}

						// if not in a QAT, its done
						if (parent == null)
						{
							ownerVisible = parentVisible;
							if (ownerVisible)
							{
								break;
							}
						}
					}
				}
				return ownerVisible;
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
				this.pinned = value;
			}
		}

		/// <summary>
		/// IconSet property reference.
		/// </summary>
		internal IconSet Icons => this.icons;

		/// <summary>
		/// Whether the image is flipped in RightToLeft mode.
		/// </summary>
		internal bool FlipImageRtl { get; set; }

		/// <summary>
		/// Whether the image may be scaled at high DPI.
		/// </summary>
		internal bool AllowImageScaling { get; set; } = true;

		/// <summary>
		/// Iterates through all XRibbonElement object and checks state (again).
		/// </summary>
		private void OnIconsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateControls();
		}

		/// <summary>
		/// Updates the controls that hold the shared elements.
		/// </summary>
		protected void UpdateControls()
		{
			// Update all available associated controls
			IRibbonControl ribbonControl = this.GetRibbonControl();
			if (ribbonControl == null)
			{
				return;
			}
			else if (ribbonControl.UpdatingSuppressed)
			{
				// While updating is suppressed, one full update is requested and the per-element
				// work is skipped.
				ribbonControl.Update(true, true);
				return;
			}

			// propagate update to all other items
			foreach (XRibbonElement participant in this.SyncElements)
			{
				// update each sharing element object
				if (participant.IsVisible && !participant.IsHostedInQAT)
				{
					// if owner is group, update it first
					if ((participant.RibbonItem.Owner is RibbonGroup group) && group.XRibbonGroup != null)
					{
						// Cleared so the group measures again with the new icons.
						group.XRibbonGroup.ClearSizeCaches();
					}

					if (participant.HostChildPanel is DropDownForm chBase)
                    {
						chBase.OwnerDropDown.DropDownPane.ApplyStyles();
                    }
					// either fall-back to parent
					else
                    {
						// The first element not hosted in a dropdown updates the whole ribbon and
						// ends the loop; later elements are not visited.
						ribbonControl.Update(true, participant.ChangeNeedsRibbonLayout);
                        return;
                    }
				}
			}
		}

		/// <summary>
		/// Sets the active flag of all shared elements and refreshes the QAT if needed.
		/// </summary>
		internal void SetActive(bool active)
		{
			this.Active = active;
			bool refreshQatItems = false;
			foreach (XRibbonElement e in this.SyncElements)
			{
				e.IsItemActive = active;
				if (e.RibbonItem.Owner is RibbonQat qat)
				{
					// |= never skips the call, so every QAT updates its items. One ribbon update
					// follows if any of them reports a change.
					refreshQatItems |= qat.UpdateQatItemsVisibility(false);
				}
			}
			if (refreshQatItems)
			{
				IRibbonControl ribbonControl = this.GetRibbonControl();
				if (ribbonControl != null)
				{
					ribbonControl.Update(true);
				}
			}
		}

		/// <summary>
		/// Returns the first ribbon control found among the shared elements.
		/// </summary>
		private IRibbonControl GetRibbonControl()
		{
			// Null when the list is empty or no element is attached to a ribbon control.
			IRibbonControl ribbonControl = null;
			for (int i = 0; i < this.SyncElements.Count; i++)
			{
				ribbonControl = this.SyncElements[i].RibbonItem.RibbonControl;
				if (ribbonControl != null)
				{
					break;
				}
			}
			return ribbonControl;
		}

		/// <summary>
		/// Backing field.
		/// </summary>
		private bool visible = true;

		/// <summary>
		/// Backing field.
		/// </summary>
		private bool enabled = true;

		/// <summary>
		/// Backing field.
		/// </summary>
		private bool wordWrap;

		/// <summary>
		/// Backing field.
		/// </summary>
		private bool resizable = true;

		/// <summary>
		/// Backing field of MouseEntered.
		/// </summary>
		private EventHandler MouseEnter;

		/// <summary>
		/// Backing field of MouseLeft.
		/// </summary>
		private EventHandler MouseLeave;

		/// <summary>
		/// Backing field of SuppressRemoval.
		/// </summary>
		private bool suppressRemoval;

		/// <summary>
		/// Private field.
		/// </summary>
		private object tag;

		/// <summary>
		/// Backing field of Index.
		/// </summary>
		private int index;

		/// <summary>
		/// Private field.
		/// </summary>
		private string description = string.Empty;

		/// <summary>
		/// Private field.
		/// </summary>
		private string label = string.Empty;

		/// <summary>
		/// Private field.
		/// </summary>
		private string toolTip = string.Empty;

		/// <summary>
		/// Backing field of GroupSizing.
		/// </summary>
		private SupportedGroupSizing groupSizing;

		/// <summary>
		/// Backing field of ImageRelation.
		/// </summary>
		private TextImageRelation imageRelation;

		/// <summary>
		/// Backing field of Checked.
		/// </summary>
		private bool isChecked = true;

		/// <summary>
		/// Backing field of Active.
		/// </summary>
		private bool active = true;

		/// <summary>
		/// Backing field of Pinned.
		/// </summary>
		private bool pinned = true;

		/// <summary>
		/// Private field.
		/// </summary>
		private readonly IconSet icons = new IconSet();
	}
}
