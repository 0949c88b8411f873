using System;
using System.Collections;
using C1.Framework;
using System.ComponentModel;
using C1.Win.Ribbon.Localization;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	#region - RibbonGalleryItemCollection
	/// <summary>
	/// Represents a collection of <see cref="RibbonGalleryItem"/> objects.
	/// </summary>
	[Editor("C1.Win.Ribbon.Design.RibbonGalleryItemCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class RibbonGalleryItemCollection : RibbonItemCollectionBase
	{
		#region Constructor

		internal RibbonGalleryItemCollection(IRibbonItem owner, ItemListType listType) : base(owner, listType)
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Retrieves item in collection by index.
		/// </summary>
		public new RibbonGalleryItem this[int index]
		{
			// The getter reads InnerList directly. The setter goes through List so that validation
			// and the OnSet hooks run.
			get { return (RibbonGalleryItem)InnerList[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Retrieves item in collection by name.
		/// </summary>
		public RibbonGalleryItem this[string name]
		{
			get
			{
				// Lookup uses FindByName, which also searches nested containers. An unknown name
				// throws instead of returning null.
				RibbonGalleryItem item = FindByName(name) as RibbonGalleryItem;
				if (item == null)
					throw new ArgumentOutOfRangeException(string.Format(Strings.MiscStrings.GalleryItemNotFound, name));

				return item;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns index of a <see cref="RibbonGalleryItem"/> that has caption equals 'text'. Return -1 if not found.
		/// </summary>
		public int IndexOf(string text)
		{
			// Only RibbonGalleryItem entries are compared. The first exact, case-sensitive text
			// match wins.
			for (int i = 0; i < InnerList.Count; i++)
			{
				if (InnerList[i] is RibbonGalleryItem)
				{
					RibbonGalleryItem item = InnerList[i] as RibbonGalleryItem;
					if (item != null && item.Text == text)
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Add a <see cref="RibbonGalleryItem"/> with specified caption to the collection.
		/// </summary>
		public RibbonGalleryItem Add(string text)
		{
			RibbonGalleryItem item = new RibbonGalleryItem(text);
			List.Add(item);
			return item;
		}

		/// <summary>
		/// Remove a <see cref="RibbonItem"/> with specified caption from the collection.
		/// </summary>
		public void Remove(string text)
		{
			// Only the first match is removed. An unknown text does nothing.
			int idx = IndexOf(text);
			if (idx >= 0)
				RemoveAt(idx);
		}

		#endregion

		#region Internal Methods

		internal override void RefreshOwnerState()
		{
			// Owner is assumed to be a RibbonGallery, and the cast throws otherwise. The selected
			// index is copied into the shared settings, then the ribbon is updated at most once if
			// any visible synced gallery uses a scrolling layout.
			IRibbonControl rc = Owner.RibbonControl;
			RibbonGallery gallery = (RibbonGallery)Owner;
			var contentElement = gallery.SharedSettings;
			if (rc != null && contentElement != null)
			{
				XRibbonGalleryItem checkedItem = gallery.XRibbonGallery.SelectedItem;
				if (checkedItem != null)
					contentElement.SelectedIndex = gallery.XRibbonGallery.ItemList.IndexOf(checkedItem);
				foreach (XRibbonGallery element in contentElement.SyncElements)
				{
					if (element.ScrollLayout && element.IsVisible)
					{
						rc.Update(true);
						break;
					}
				}
			}
		}

		internal override void ResetOwnerDisplay()
		{
			base.ResetOwnerDisplay();

			RibbonGallery owner = Owner as RibbonGallery;
			if (owner != null && owner.XRibbonGallery != null)
				owner.XRibbonGallery.RefreshPopupContent();
		} 		

		#endregion
	}
	#endregion

	#region - RibbonGroupCollection
	/// <summary>
	/// Represents a collection of <see cref="RibbonGroup"/> objects.
	/// </summary>
	[Editor("C1.Win.Ribbon.Design.RibbonGroupCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	
	public class RibbonGroupCollection : CollectionBase, IList
	{

		#region Constructor

		internal RibbonGroupCollection(RibbonTab ownerTab)
		{
			Tab = ownerTab;
		}

		#endregion

		internal void AssignRibbonControl(IRibbonControl rc)
		{
			// The control is pushed to each group only. Nested items are not visited here.
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				((IRibbonItem)list[i]).RibbonControl = rc;
		}

		// The view mode changed: each item of the groups is shown in the simplified view or not, as it says.
		internal void UpdateVisibilityMode()
		{
			foreach (RibbonGroup group in InnerList)
				foreach (RibbonItem item in group.Items)
					item.XRibbonElement.IsVisibleInSimplifiedMode = item.ShowInSimplified;
		}

		internal void NotifyParentVisibleUpdated()
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				((IRibbonItem)list[i]).OnParentVisibleUpdated();
		}

		#region Public Properties
		/// <summary>
		/// Gets the owner tab.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTab Tab { get; }

		/// <summary>
		/// Inner use.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HoldQatItems { get; set; }

		/// <summary>
		/// Inner use
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ArrayList GetInnerList()
		{
			return InnerList;
		}

		/// <summary>
		/// Retrieves Group at given index.
		/// </summary>
		public RibbonGroup this[int index]
		{
			get { return (RibbonGroup)InnerList[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Retrieves Group with given name.
		/// </summary>
		public RibbonGroup this[string name]
		{
			// An unknown name gives IndexOf -1, so List[-1] throws ArgumentOutOfRangeException.
			get { return (RibbonGroup)List[IndexOf(name)]; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Determines whether the collection contains group with given name.
		/// </summary>
		/// <param name="name">Group name.</param>
		public bool Contains(string name)
		{
			return IndexOf(name) > -1;
		}

		/// <summary>
		/// Retrieves index of group with given name, or -1 if not found.
		/// </summary>
		/// <param name="name">Group name.</param>
		public int IndexOf(string name)
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				if (((RibbonGroup)list[i]).Name == name)
					return i;
			return -1;
		}

		/// <summary>
		/// Determines whether the collection contains given object.
		/// </summary>
		public bool Contains(RibbonGroup group)
		{
			return InnerList.Contains(group);
		}

		/// <summary>
		/// Retrieves index of given object if it exists in the collection, or -1 if no such object.
		/// </summary>
		public int IndexOf(RibbonGroup group)
		{
			return InnerList.IndexOf(group);
		}

		/// <summary>
		/// Retrieves index of given object by reference, or -1 if no such object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int IndexOfRef(RibbonGroup group)
		{
			// This compares by reference, whereas IndexOf uses the Equals method of ArrayList.
			for (int i = 0; i < InnerList.Count; i++)
				if (InnerList[i] == group)
					return i;
			return -1;
		}

		/// <summary>
		/// Add a <see cref="RibbonGroup"/> with specified caption to the end of collection. Returns newly added
		/// object.
		/// </summary>
		public RibbonGroup Add(string text)
		{
			RibbonGroup group = new RibbonGroup(text);
			List.Add(group);
			return group;
		}

		/// <summary>
		/// Add given object to the end of collection.
		/// </summary>
		public int Add(RibbonGroup group)
		{
			return List.Add(group);
		}

		/// <summary>
		/// Insert given object at specified position.
		/// </summary>
		public void Insert(int index, RibbonGroup group)
		{
			List.Insert(index, group);
		}

		/// <summary>
		/// Remove given object from the collection.
		/// </summary>
		public void Remove(RibbonGroup group)
		{
			List.Remove(group);
		}

		/// <summary>
		/// Remove given object from the collection by reference.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RemoveRef(RibbonGroup group)
		{
			int index = IndexOfRef(group);
			if (index >= 0)
				List.RemoveAt(index);
		}

		/// <summary>
		/// This method will clear the collection and dispose all items currently in collection.
		/// </summary>
		public void ClearAndDisposeGroups()
		{
			if (Count > 0)
			{
				// Release items
				ArrayList list = (ArrayList)InnerList.Clone();
				for (int i = 0; i < list.Count; i++)
					((RibbonGroup)list[i]).ReleaseResources();

				// Clear our innerlist now so all dispose logic will function fine
				Clear();

				// Dispose items
				for (int i = 0; i < list.Count; i++)
					((RibbonGroup)list[i]).Dispose();
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Overridden. 
		/// </summary>
		/// <param name="value"></param>
		protected override void OnValidate(object value)
		{
			if (!(value is RibbonGroup))
				throw new ArgumentException(Strings.MiscStrings.GroupNotDeriveFromRibbonGroup, "group");
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsertComplete(int index, object value)
		{
			RibbonGroup group = (RibbonGroup)value;
			((IRibbonItem)group).SetOwner(Tab, this);
			Tab.XRibbonTab.Groups.Insert(index, group.XRibbonGroup);
			SyncInnerList();
			AddGroupToContainer(group);
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnRemoveComplete(int index, object value)
		{
			RibbonGroup group = (RibbonGroup)value;
			// QAT cleanup runs before the group loses its owner. The element is removed at the
			// same index it held in InnerList.
			RemoveGroupFromQat(group);
			((IRibbonItem)group).SetOwner(null, null);
			group.XRibbonGroup.SetParent(null);
			Tab.XRibbonTab.Groups.RemoveAt(index);
			SyncInnerList();
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			RibbonGroup oldGroup = (RibbonGroup)oldValue;
			RemoveGroupFromQat(oldGroup);
			((IRibbonItem)oldGroup).SetOwner(null, null);
			oldGroup.XRibbonGroup.SetParent(null);
			RibbonGroup newGroup = (RibbonGroup)newValue;
			((IRibbonItem)newGroup).SetOwner(Tab, this);
			Tab.XRibbonTab.Groups[index] = newGroup.XRibbonGroup;
			SyncInnerList();
			AddGroupToContainer(newGroup);
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		protected override void OnClearComplete()
		{
			// CollectionBase.Clear empties InnerList before OnClearComplete, so the groups are
			// reached through the element list instead.
			foreach (XRibbonGroup el in Tab.XRibbonTab.Groups)
			{
				IRibbonItem item = el.RibbonItem;
				RemoveGroupFromQat((RibbonGroup)item);
				item.SetOwner(null, null);
				el.SetParent(null);
			}
			Tab.XRibbonTab.Groups.Clear();
			SyncInnerList();
		}

		/// <summary>
		/// Remove pinned buttons on qat when remove the owner button out of qat.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RemoveGroupFromQat(RibbonGroup group)
		{
			// While HoldQatItems is set, pinned QAT entries are kept.
			if (HoldQatItems)
				return;
			C1Ribbon ribbon = Tab.Ribbon;
			if (ribbon != null)
				RibbonUtil.RemoveGroupFromQat(ribbon.Qat, group);
		}
		#endregion

		#region Private Methods

		private void SyncInnerList()
		{
			// During tab initialization nothing is rebuilt. Otherwise the content children are
			// dropped, size caches reset, and the ribbon state updated.
			if (!Tab.IsInitializing)
			{
				Tab.XRibbonTab.ContentElement.Children.Clear();
				RefreshGroupElements();
				Tab.Ribbon.UpdateState(false, true);
			}
		}

		private void AddGroupToContainer(RibbonGroup group)
		{
			// Only groups without a site are added, under a unique name derived from their ID.
			// This is skipped while the tab initializes.
			if (group.Site == null && !Tab.IsInitializing)
			{
				var container = Tab.Container;
				if (container != null)
					container.Add(group, UiHelper.MakeUniqueComponentName(container, group.ID));
			}
		}
		#endregion

		#region IList override methods
		object IList.this[int index]
		{
			get { return InnerList[index]; }
			set
			{
				// A disposed group or one already in this list is silently ignored. A group owned
				// elsewhere is replaced by a clone, so the stored object is not the one passed in.
				OnValidate(value);
				if (((RibbonGroup)value).IsDisposed)
					return;
				if (InnerList.Contains(value))
					return;
				if (((IRibbonItem)value).Owner != null)
					value = ((RibbonGroup)value).CloneGroup();
				object oldValue = InnerList[index];
				OnSet(index, oldValue, value);
				InnerList[index] = value;
				OnSetComplete(index, oldValue, value);
			}
		}
		int IList.Add(object value)
		{
			OnValidate(value);
			if (((RibbonGroup)value).IsDisposed)
				return -1;
			// A duplicate returns its existing index. A disposed group returns -1 and is not
			// added.
			int index = InnerList.IndexOf(value);
			if (index >= 0)
				return index;
			if (((IRibbonItem)value).Owner != null)
				value = ((RibbonGroup)value).CloneGroup();
			OnInsert(InnerList.Count, value);
			index = InnerList.Add(value);
			OnInsertComplete(index, value);
			return index;
		}

		void IList.Insert(int index, object value)
		{
			OnValidate(value);
			if (((RibbonGroup)value).IsDisposed)
				return;
			if (InnerList.Contains(value))
				return;
			if (((IRibbonItem)value).Owner != null)
				value = ((RibbonGroup)value).CloneGroup();
			OnInsert(index, value);
			InnerList.Insert(index, value);
			OnInsertComplete(index, value);
		}
		void IList.Remove(object value)
		{
			OnValidate(value);
			// An absent value does nothing. The stored instance, not the argument, is passed to
			// the hooks.
			int index = InnerList.IndexOf(value);
			if (index >= 0)
			{
				value = InnerList[index];
				OnRemove(index, value);
				InnerList.RemoveAt(index);
				OnRemoveComplete(index, value);
			}
		}
		#endregion

		internal void RefreshGroupElements()
		{
			foreach (RibbonGroup group in InnerList)
				group?.XRibbonGroup.ClearSizeCaches();
		}
	}

	#endregion

	#region - RibbonItemCollection
	/// <summary>
	/// Represents a collection of <see cref="RibbonItem"/> objects.
	/// </summary>
	[Editor("C1.Win.Ribbon.Design.RibbonItemCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class RibbonItemCollection : RibbonItemCollectionBase
	{

		#region Constructor

		internal RibbonItemCollection(IRibbonItem owner, ItemListType listType) : base(owner, listType)
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Retrieves item in collection by index.
		/// </summary>
		public new RibbonItem this[int index]
		{
			get { return (RibbonItem)InnerList[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Retrieves item in collection by name.
		/// </summary>
		public RibbonItem this[string name]
		{
			get
			{
				RibbonItem item = this.FindByName(name);
				if (item == null)
					throw new ArgumentOutOfRangeException(string.Format(Strings.MiscStrings.RibbonItemNotFound, name));

				return item;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns index of a <see cref="RibbonButton"/> that has caption equals 'text'. Return -1 if not found.
		/// </summary>
		public int IndexOf(string text)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				RibbonButton button = InnerList[i] as RibbonButton;
				if (button != null && button.Text == text)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Add a <see cref="RibbonButton"/> with specified caption to the collection.
		/// </summary>
		public RibbonItem Add(string text)
		{
			RibbonButton item = new RibbonButton(text);
			List.Add(item);
			return item;
		}

		/// <summary>
		/// Remove a <see cref="RibbonItem"/> with specified caption from the collection.
		/// </summary>
		public void Remove(string text)
		{
			int idx = IndexOf(text);
			if (idx >= 0)
				RemoveAt(idx);
		}

		#endregion
	}
	#endregion

	#region - RibbonItemCollectionBase

	/// <summary>
	/// Inner use.
	/// Serves as a base class for <see cref="RibbonItemCollection"/> and <see cref="RibbonGalleryItemCollection"/>.
	/// </summary>
	public abstract class RibbonItemCollectionBase : CollectionBase, IList
	{
		/// <summary>
		/// _beginUpdateCount counts nested BeginUpdate calls. _internalUpdate skips type validation
		/// and the copying to synced lists.
		/// </summary>
		int _beginUpdateCount;
		bool _internalUpdate;

		#region Constructor
		internal RibbonItemCollectionBase(IRibbonItem owner, ItemListType listType)
		{
			Owner = owner;
			ListType = listType;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets owner that owns current collection.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRibbonItem Owner { get; }

		/// <summary>
		/// Gets type of current collection in Owner
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ItemListType ListType { get; }

		/// <summary>
		/// Inner use.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HoldQatItems { get; set; }

		#endregion

		#region Internal Methods
		internal virtual void AssignRibbonControl(IRibbonControl rc)
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				((IRibbonItem)list[i]).RibbonControl = rc;
		}

		internal void NotifyParentVisibleUpdated()
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				((IRibbonItem)list[i]).OnParentVisibleUpdated();
		}

		/// <summary>
		/// Looks up in the collection for item with given name. If not found, looks up in child item container collections.
		/// </summary>
		internal RibbonItem FindByName(string name)
		{
			// The search is depth-first. A match inside a container is found before any later
			// sibling with the same name.
			foreach (RibbonItem item in this)
			{
				if (item.Name == name)
					return item;
				RibbonItemContainer container = item as RibbonItemContainer;
				if (container != null)
				{
					RibbonItem gitem = container.Items.FindByName(name);
					if (gitem != null)
						return gitem;
				}
			}

			return null;
		}

		/// <summary>
		/// Width layout is marked dirty, then the same is done recursively for the Items,
		/// RightPaneItems and ExtraItems lists of each item.
		/// </summary>
		internal void RefreshItemElements()
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
			{
				IRibbonItem item = (IRibbonItem)list[i];
				((RibbonItem)item).XRibbonElement.WidthLayoutIsDirty();
				RibbonItemCollectionBase items = item.GetItems(ItemListType.Items);
				if (items != null)
					items.RefreshItemElements();
				items = item.GetItems(ItemListType.RightPaneItems);
				if (items != null)
					items.RefreshItemElements();
				items = item.GetItems(ItemListType.ExtraItems);
				if (items != null)
					items.RefreshItemElements();
			}
		}

		internal virtual object CloneIfOwned(object o)
		{
			// An item owned elsewhere is replaced by its clone. Callers treat a null result as
			// "add nothing".
			if (((IRibbonItem)o).Owner != null)
				return ((RibbonItem)o).Clone();
			return o;
		}

		internal virtual void BeginChange()
		{
		}

		internal virtual void EndChange()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void RemoveItemFromQat(RibbonItem item)
		{
			if (HoldQatItems)
				return;
			C1Ribbon ribbon = ((IRibbonItem)item).RibbonControl as C1Ribbon;
			if (ribbon != null)
				RibbonUtil.RemoveItemTreeFromQat(ribbon.Qat, item);
		}

		internal virtual void OnItemAttached(int index, RibbonItem item)
		{
		}

		internal virtual void OnItemDetaching(int index, RibbonItem item)
		{
		}

		internal virtual void AddToContainer(RibbonItem item)
		{
			if (item.Site == null && !Owner.Initializing)
			{
				var container = Owner.Container;
				if (container != null)
					container.Add(item, UiHelper.MakeUniqueComponentName(container, item.ID));
			}
		}

		internal virtual void ResetOwnerDisplay()
		{
			RibbonDropDownBase ownerDropDownBase = Owner as RibbonDropDownBase;
			// Only a combo box owner is closed. A bottom toolbar owner refreshes the root panel.
			if (ownerDropDownBase != null && ownerDropDownBase is RibbonComboBox)
				ownerDropDownBase.DroppedDown = false;
			RibbonBottomToolBar ownerSb = Owner as RibbonBottomToolBar;
			if (ownerSb != null)
				ownerSb.XRibbonElement.RibbonRootPanel?.RefreshRibbonState();
		}

		internal virtual void RefreshOwnerState()
		{
			IRibbonItem owner = Owner;
			// A toggle group and then a toolbar are skipped so the containing RibbonGroup is
			// reached, for example ToggleGroup to ToolBar to Group.
			if (owner is RibbonToggleGroup)
				owner = owner.Owner;
			if (owner is RibbonToolBar)
				owner = owner.Owner;
			RibbonGroup group = owner as RibbonGroup;
			if (group != null && owner.Visible)
			{
				group.XRibbonGroup?.ClearSizeCaches();
			}
			
			RibbonDropDownBase ownerDropDownBase = Owner as RibbonDropDownBase;
			if (ownerDropDownBase != null)
			{
				if (ListType == ItemListType.Items && (ownerDropDownBase is RibbonComboBox) && ownerDropDownBase.SharedItem != null)
				{
					foreach (XRibbonElement element in ownerDropDownBase.SharedItem.SyncElements)
					{
						RibbonComboBoxElement comboElement = element as RibbonComboBoxElement;
						if (comboElement != null)
							comboElement.IsListDirty = false;
					}
				}
			}
			else
			{
				IRibbonControl rbCtrl = Owner.RibbonControl;
				Element e = Owner.ThisElement;
				if (rbCtrl != null && e != null && e.IsVisible)
					rbCtrl.Update(true, true);
			}
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Determines whether the collection contains item with given name.
		/// Items in child collection of RibbonGalleryItem objects are also looked up.
		/// </summary>
		/// <param name="name">Item name.</param>
		public bool Contains(string name)
		{
			return this.FindByName(name) != null;
		}

		/// <summary>
		/// Notifies control that a lot of changes are about to be made 
		/// to this collection, and it is not necessary to update
		/// display for each item added to collection.
		/// </summary>
		public void BeginUpdate()
		{
			_beginUpdateCount++;
		}
		/// <summary>
		/// Notifies control that a lot of changes have been made 
		/// to this collection, and it is necessary to update display
		/// to collect all changes made since BeginUpdate has been called.
		/// </summary>
		public void EndUpdate()
		{
			// Only the outermost EndUpdate refreshes. For example, Begin, Begin, End, End
			// refreshes once. An unmatched EndUpdate with a count of 0 does nothing.
			if (_beginUpdateCount > 1)
				_beginUpdateCount--;
			else if (_beginUpdateCount != 0)
			{
				_beginUpdateCount = 0;
				RefreshOwnerState();
			}
		}

		/// <summary>
		/// Determines whether the collection contains given item.
		/// </summary>
		public bool Contains(RibbonItem item)
		{
			return InnerList.Contains(item);
		}

		/// <summary>
		/// Retrieves index of given item if it exists in the collection, or -1 if no such item.
		/// </summary>
		public int IndexOf(RibbonItem item)
		{
			return InnerList.IndexOf(item);
		}

		/// <summary>
		/// Retrieves index of given item by reference, or -1 if no such item.
		/// </summary>
		public int IndexOfRef(RibbonItem item)
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				if (list[i] == item)
					return i;
			return -1;
		}

		/// <summary>
		/// Add given item to the end of collection.
		/// </summary>
		public int Add(RibbonItem item)
		{
			return List.Add(item);
		}
		internal void AddDirect(RibbonItem item)
		{
			// Direct calls skip type validation, container registration, sync to other copies and
			// the refresh.
			_internalUpdate = true;
			List.Add(item);
			_internalUpdate = false;
		}

		/// <summary>
		/// Insert given item at specified position.
		/// </summary>
		public void Insert(int index, RibbonItem item)
		{
			List.Insert(index, item);
		}

		internal void InsertDirect(int index, RibbonItem item)
		{
			_internalUpdate = true;
			List.Insert(index, item);
			_internalUpdate = false;
		}
		internal void SetDirect(int index, RibbonItem item)
		{
			_internalUpdate = true;
			List[index] = item;
			_internalUpdate = false;
		}

		/// <summary>
		/// Remove given item from the collection.
		/// </summary>
		public void Remove(RibbonItem item)
		{
			List.Remove(item);
		}

		/// <summary>
		/// Remove given item from the collection by reference.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RemoveRef(RibbonItem item)
		{
			int index = IndexOfRef(item);
			if (index >= 0)
				RemoveAt(index);
		}

		internal void RemoveDirect(int index)
		{
			_internalUpdate = true;
			RemoveAt(index);
			_internalUpdate = false;
		}

		/// <summary>
		/// This method will clear the collection and dispose all items currently in collection.
		/// </summary>
		public void ClearAndDisposeItems()
		{
			// Items are taken off the QAT first, while their ribbon control is still reachable.
			if (Count > 0)
			{
				// detach items from QAT
				if (Owner != null && Owner.RibbonControl is C1Ribbon)
				{
					ArrayList list = InnerList;
					for (int i = 0; i < list.Count; i++)
						RemoveItemFromQat((RibbonItem)list[i]);
				}

				if (Owner is RibbonItem)
				{
					// SyncElements includes the owner itself, so this collection and every synced
					// copy of it are cleared and disposed.
					foreach (XRibbonElement el in ((RibbonItem)Owner).SharedItem.SyncElements)
					{
						((RibbonItem)el.RibbonItem).GetItems(ListType).ClearAndDisposeItemsDirect();
					}
					
				}
				else if (Owner is RibbonGroup)
				{
					foreach (XRibbonGroup el in ((RibbonGroup)Owner).State.Groups)
					{
						((RibbonGroup)el.RibbonItem).Items.ClearAndDisposeItemsDirect();
					}
				}
				else
					ClearAndDisposeItemsDirect();

				// While a batch is open, the refresh is left to EndUpdate.
				if (_beginUpdateCount == 0)
				{
					RefreshOwnerState();
					ResetOwnerDisplay();
				}
			}
		}

		/// <summary>
		/// Clears this collection only and disposes all items currently in it.
		/// </summary>
		public void ClearAndDisposeItemsDirect()
		{
			if (Count > 0)
			{
				// Detach items
				ArrayList list = (ArrayList)InnerList.Clone();
				for (int i = 0; i < list.Count; i++)
					((RibbonItem)list[i]).Detach();

				// Clear our innerlist now so all dispose logic will function fine
				ClearDirect();

				// Dispose items
				for (int i = 0; i < list.Count; i++)
					((RibbonItem)list[i]).Dispose();
			}
		}

		internal void ClearDirect()
		{
			_internalUpdate = true;

			Clear();

			_internalUpdate = false;
		}

		/// <summary>
		/// Inner use
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ArrayList GetInnerList()
		{
			return InnerList;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Overridden. 
		/// </summary>
		/// <param name="value"></param>
		protected override void OnValidate(object value)
		{
			IRibbonItem item = value as IRibbonItem;
			if (item == null)
				throw new ArgumentNullException("value");

			// Null or non-IRibbonItem values throw ArgumentNullException. Internal updates skip
			// the type check because their values were already checked in the originating
			// collection.
			if (!_internalUpdate && !Owner.IsValidItem(item, ListType))
			{
				throw new ArgumentException(string.Format(Strings.MiscStrings.CollectionCantContainType, 
					value.GetType()), "value");
			}
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsertComplete(int index, object value)
		{
			BeginChange();

			RibbonItem item = (RibbonItem)value;
			// The element is inserted at the same index as the item, keeping the element list
			// parallel to InnerList.
			OnItemAttached(index, item);
			((IRibbonItem)item).SetOwner(Owner, this);

			ElementList elmts = Owner.GetElements(ListType);
			if (elmts != null) 
				elmts.Insert(index, item.XRibbonElement);

			// Internal inserts skip syncing. Otherwise InsertDirect calls made from SyncInnerLists
			// would sync back again without end.
			if (!_internalUpdate)
			{
				SyncInnerLists(index, item);

				AddToContainer(item);

				if (_beginUpdateCount == 0)
				{
					RefreshOwnerState();
					ResetOwnerDisplay();
				}
			}

			EndChange();
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnRemoveComplete(int index, object value)
		{
			BeginChange();

			RibbonItem item = (RibbonItem)value;
			RemoveItemFromQat(item);
			OnItemDetaching(index, item);
			((IRibbonItem)item).SetOwner(null, null);
			ElementList elmts = Owner.GetElements(ListType);
			if (elmts != null)
				elmts.RemoveAt(index);

			if (!_internalUpdate)
			{
				RemoveFromInnerLists(item);

				if (_beginUpdateCount == 0)
				{
					RefreshOwnerState();
					ResetOwnerDisplay();
				}
			}

			EndChange();
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			BeginChange();

			RibbonItem oldItem = (RibbonItem)oldValue;
			RemoveItemFromQat(oldItem);
			OnItemDetaching(index, oldItem);
			((IRibbonItem)oldItem).SetOwner(null, null);
			RibbonItem newItem = (RibbonItem)newValue;
			OnItemAttached(index, newItem);
			((IRibbonItem)newItem).SetOwner(Owner, this);
			ElementList elmts = Owner.GetElements(ListType);
			if (elmts != null)
				elmts[index] = newItem.XRibbonElement;

			if (!_internalUpdate)
			{
				ReplaceInInnerList(oldItem, newItem);

				AddToContainer(newItem);

				if (_beginUpdateCount == 0)
					RefreshOwnerState();
			}

			EndChange();
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		protected override void OnClear()
		{
			// This runs before InnerList is emptied. Outside internal updates, the synced copies
			// are cleared first.
			ArrayList list = InnerList;
			if (!_internalUpdate)
			{
				ClearInnerList();
			}

			// Items are walked backward so each index passed to OnItemDetaching is the item's
			// current position.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				RibbonItem item = (RibbonItem)list[i];

				// In an internal clear, a shared item leaves the QAT only if none of its synced
				// copies still sits under a C1Ribbon. A copy reached through a RibbonQat does not
				// count.
				bool remove = (!_internalUpdate) || item.SharedItem.SyncElements.Count == 1;
				if (!remove)
				{
					foreach (XRibbonElement e in item.SharedItem.SyncElements)
					{
						remove = true;
						IRibbonItem top = e.RibbonItem.Owner;
						if (top != null && !(top is RibbonQat))
						{
							while (top != null && !(top is C1Ribbon))
							{
								top = top.Owner;
								if (top is RibbonQat)
									top = null;
							}							
							if (top != null)
							{
								remove = false;
								break;
							}
						}
					}
				}

				if (remove)
					RemoveItemFromQat(item);

				OnItemDetaching(i, item);
				((IRibbonItem)item).SetOwner(null, null);
			}
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		protected override void OnClearComplete()
		{
			BeginChange();

			// The element list is cleared even for internal clears, so it stays parallel to
			// InnerList.
			ElementList elmts = Owner.GetElements(ListType);
			if (elmts != null)
				elmts.Clear();

			if (!_internalUpdate && _beginUpdateCount == 0)
			{
				RefreshOwnerState();
				ResetOwnerDisplay();
			}

			EndChange();
		}

		/// <summary>
		/// add item to inner list for shared items
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		private void SyncInnerLists(int index, RibbonItem item)
		{
			// Every other synced copy of the owner, or every other group in State.Groups, gets its
			// own clone at the same index. A null clone is skipped.
			RibbonItem owner = Owner as RibbonItem;
			if (owner != null)
			{
				foreach (XRibbonElement el in owner.SharedItem.SyncElements)
				{
					RibbonItem o = (RibbonItem)el.RibbonItem;
					if (o == owner)
						continue;
					RibbonItem itm = item.Clone();
					if (itm != null)
						o.GetItems(ListType).InsertDirect(index, itm);
				}
			}
			else
			{
				RibbonGroup group = Owner as RibbonGroup;
				if (group != null)
				{
					foreach (XRibbonGroup el in group.State.Groups)
					{
						RibbonGroup apl = (RibbonGroup)el.RibbonItem;
						if (apl == group)
							continue;
						RibbonItem itm = item.Clone();
						if (itm != null)
							apl.Items.InsertDirect(index, itm);
					}
				}
			}
		}

		/// <summary>
		/// remove item from inner list for shared items
		/// </summary>
		/// <param name="e"></param>
		private void RemoveFromInnerLists(RibbonItem e)
		{
			// The item is located in each other copy's list with IndexOf and removed without
			// further syncing.
			RibbonItem owner = Owner as RibbonItem;
			if (owner != null)
			{
				foreach (XRibbonElement el in owner.SharedItem.SyncElements)
				{
					RibbonItem o = (RibbonItem)el.RibbonItem;
					if (o == owner)
						continue;
					RibbonItemCollectionBase items = o.GetItems(ListType);
					int idx = items.IndexOf(e);
					if (idx >= 0)
						items.RemoveDirect(idx);
				}
			}
			else
			{
				RibbonGroup group = Owner as RibbonGroup;
				if (group != null)
				{
					foreach (XRibbonGroup el in group.State.Groups)
					{
						RibbonGroup apl = (RibbonGroup)el.RibbonItem;
						if (apl == group)
							continue;
						RibbonItemCollectionBase aples = apl.Items;
						int idx = aples.IndexOf(e);
						if (idx >= 0)
							aples.RemoveDirect(idx);
					}
				}
			}
		}

		/// <summary>
		/// replace item in inner list for shared items
		/// </summary>
		/// <param name="oldItem"></param>
		/// <param name="newItem"></param>
		private void ReplaceInInnerList(RibbonItem oldItem, RibbonItem newItem) 
		{
			// For each other copy, the old item is found there and replaced with a fresh clone of
			// the new item.
			RibbonItem owner = Owner as RibbonItem;
			if (owner != null)
			{
				foreach (XRibbonElement el in owner.SharedItem.SyncElements)
				{
					RibbonItem o = (RibbonItem)el.RibbonItem;
					if (o == owner)
						continue;
					RibbonItem itm = newItem.Clone();
					RibbonItemCollectionBase items = o.GetItems(ListType);
					int idx = items.IndexOf(oldItem);
					if (itm != null && idx >= 0)
						items.SetDirect(idx, itm);
				}
			}
			else
			{
				RibbonGroup group = Owner as RibbonGroup;
				if (group != null)
				{
					foreach (XRibbonGroup el in group.State.Groups)
					{
						RibbonGroup apl = (RibbonGroup)el.RibbonItem;
						if (apl == group)
							continue;
						RibbonItem itm = newItem.Clone();
						RibbonItemCollectionBase aples = apl.Items;
						int idx = aples.IndexOf(oldItem);
						if (itm != null && idx >= 0)
							aples.SetDirect(idx, itm);
					}
				}
			}
		}
		
		private void ClearInnerList()
		{
			// Only the other copies are cleared here. This list is cleared by the caller.
			RibbonItem owner = Owner as RibbonItem;
			if (owner != null)
			{
				foreach (XRibbonElement el in owner.SharedItem.SyncElements)
				{
					RibbonItem o = (RibbonItem)el.RibbonItem;
					if (o == owner)
						continue;
					o.GetItems(ListType).ClearDirect();
				}
			}
			else
			{
				RibbonGroup group = Owner as RibbonGroup;
				if (group != null)
				{
					foreach (XRibbonGroup el in group.State.Groups)
					{
						RibbonGroup apl = (RibbonGroup)el.RibbonItem;
						if (apl == group)
							continue;
						apl.Items.ClearDirect();
					}
				}
			}
		}
		#region IList override methods
		object IList.this[int index]
		{
			get { return InnerList[index]; }
			set
			{
				// A disposed value or one already in this list is ignored. An owned value is
				// cloned, and a null clone stores nothing.
				OnValidate(value);
				if (((RibbonItem)value).IsDisposed)
					return;
				if (InnerList.Contains(value))
					return;
				value = CloneIfOwned(value);
				if (value == null)
					return;
				object oldValue = InnerList[index];
				OnSet(index, oldValue, value);
				InnerList[index] = value;
				OnSetComplete(index, oldValue, value);
			}
		}
		int IList.Add(object value)
		{
			OnValidate(value);
			if (((RibbonItem)value).IsDisposed)
				return -1;
			// A duplicate returns its existing index. A disposed value, or a clone that comes back
			// null, returns -1.
			int index = InnerList.IndexOf(value);
			if (index >= 0)
				return index;
			value = CloneIfOwned(value);
			if (value == null)
				return -1;
			OnInsert(InnerList.Count, value);
			index = InnerList.Add(value);
			OnInsertComplete(index, value);
			return index;
		}
		void IList.Insert(int index, object value)
		{
			OnValidate(value);
			if (((RibbonItem)value).IsDisposed)
				return;
			if (InnerList.Contains(value))
				return;
			value = CloneIfOwned(value);
			if (value == null)
				return;
			OnInsert(index, value);
			InnerList.Insert(index, value);
			OnInsertComplete(index, value);
		}
		void IList.Remove(object value)
		{
			OnValidate(value);
			// An absent value does nothing. The stored instance is passed to the remove hooks.
			int index = InnerList.IndexOf(value);
			if (index >= 0)
			{
				value = InnerList[index];
				OnRemove(index, value);
				InnerList.RemoveAt(index);
				OnRemoveComplete(index, value);
			}
		}

		#endregion

		#endregion

	}

	#endregion
}
