using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a collection of <see cref="RibbonButton"/> objects located on the right pane of a <see cref="RibbonQat"/>.
	/// </summary>
	[Editor("C1.Win.Ribbon.Design.QatCustomButtonCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class QatCustomButtonCollection : RibbonItemCollectionBase
	{
		private readonly RibbonQat _qat;

        internal QatCustomButtonCollection(RibbonQat qat)
            : base(qat, ItemListType.RightPaneItems)
		{
			_qat = qat;
		}

        internal RibbonQat Qat
		{
			get { return _qat; }
		}		
		
		/// <summary>
		/// Gets or sets the <see cref="RibbonButton"/> in the QatCustomButtonCollection at the specified <paramref name="index"/> location.
		/// </summary>
		public RibbonButton this[int index]
		{
			get { return (RibbonButton)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="RibbonButton"/> in the RibbonButtonCollection with the specified <paramref name="name"/>.
		/// </summary>
		public RibbonButton this[string name]
		{
			// An unknown name makes IndexOf return -1, and List[-1] throws
			// ArgumentOutOfRangeException rather than returning null.
			get { return (RibbonButton)List[IndexOf(name)]; }
		}

		/// <summary>
		/// Retrieves the index of a button with the specified <paramref name="name"/>.
		/// </summary>
		public int IndexOf(string name)
		{
			for (int i = 0; i < this.Count; i++)
				if (this[i].Name == name)
					return i;
			return -1;
		}

		/// <summary>
		/// Indicates whether the specified button <paramref name="button"/> is in the collection.
		/// </summary>
		public bool Contains(RibbonButton button)
		{
			return List.Contains(button);
		}

		#region Internal methods
        internal bool ContainsItem(IRibbonItem item)
        {
            return List.Contains(item);
        }
		#endregion

		#region The Add method
		/// <summary>
		/// Adds a button to the collection.
		/// </summary>
		public RibbonButton Add(string text)
		{
			RibbonButton b = new RibbonButton(text);
			List.Add(b);
			return b;
		}
		#endregion
	}

    #region RibbonQatItemCollection

	/// <summary>
	/// Represents a collection of <see cref="RibbonItem"/> objects on left pane and bottom panel of the <see cref="RibbonQat"/>.
	/// </summary>
	[ListBindable(false)]
	public class RibbonQatItemCollection : RibbonItemCollection
	{
		#region Fields

		private RibbonQat _owner;
		private PropertyDescriptor _itemsProperty, _linksProperty;
        private RibbonQatLinkCollection _links;
		private ArrayList _oldItems;
        private bool _updateStateOnClear;
		private bool _isSyncing;
        private bool _isBound;

		#endregion

		#region ctors

		/// <summary>
		/// Creates new instance of the <see cref="RibbonItemCollection"/> object.
		/// </summary>
		/// <inheritdoc/>
		internal RibbonQatItemCollection(IRibbonItem owner, ItemListType type)
			: base(owner, type)
		{
			// The base Owner must be a RibbonQat, or this cast throws InvalidCastException.
			_owner = (RibbonQat)Owner;
		}

		#endregion ctors

		#region Internal properties

        internal bool SuppressSync
        {
            get { return _isSyncing; }
            set { _isSyncing = value; }
        }

        internal bool HoldingItems
        {
            get { return _isBound; }
            set { _isBound = value; }
        }

        #endregion Internal properties

        #region The Contains method
        /// <summary>
		/// Indicates whether the specified group <paramref name="group"/> in the collection.
		/// </summary>
		public bool Contains(RibbonGroup group)
		{
			return IndexOf(group) >= 0;
		}

		#endregion

		#region The IndexOf method
		/// <summary>
		/// Searches for the specified group <paramref name="group"/> and returns the zero-based index of the first occurrence.
		/// </summary>
		public int IndexOf(RibbonGroup group)
		{
			// Groups are matched by shared State, not by reference, so another RibbonGroup with
			// the same state counts as present. Entries that are not group buttons are skipped.
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
			{
				var btn = list[i] as RibbonQatGroupButton;
				if (btn != null && btn.InnerGroup.State == group.State)
					return i;
			}

			return -1;
		}

		#endregion

		#region The Add method
		/// <summary>
		/// Adds a group button to the collection.
		/// </summary>
		public RibbonQatGroupButton Add(RibbonGroup group)
		{
			RibbonQatGroupButton gb = new RibbonQatGroupButton(group);
			this.List.Add(gb);
			return gb;
		}

		#endregion

		#region The Insert method
        /// <summary>
        /// Inserts a group into the collection at the specified position.
        /// </summary>
		public void Insert(int index, RibbonGroup group)
		{
			List.Insert(index, new RibbonQatGroupButton(group));
		}
		#endregion

		#region The Remove method
        /// <summary>
        /// Removes the specified group from the collection.
        /// </summary>
		public void Remove(RibbonGroup group)
		{
            int index = IndexOf(group);
			if (index >= 0)
			{
				RemoveAt(index);
			}
		}

		#endregion

		#region Internal methods
        /// <summary>
        /// Clears and disposes the items without touching the links or QatItemsHolder. Both flags
        /// are restored to their previous values afterwards.
        /// </summary>
        internal void NotifyParentVisibleUpdated()
        {
            bool wasSyncing = SuppressSync, wasHolding = HoldingItems;
            SuppressSync = true;
            HoldingItems = true;
            ClearAndDisposeItemsDirect();
            SuppressSync = wasSyncing;
            HoldingItems = wasHolding;
        }

        internal override void RefreshOwnerState()
        {
            if (ListType == ItemListType.LeftPaneItems)
                _owner.UpdateQatItemsVisibility(false);
            base.RefreshOwnerState();
        }

		internal override void AssignRibbonControl(IRibbonControl control)
		{
			_itemsProperty = TypeDescriptor.GetProperties(control)["QatItemsHolder"];

			if (ListType == ItemListType.LeftPaneItems)
			{
				_linksProperty = TypeDescriptor.GetProperties(_owner)["ItemLinks"];
				_links = _owner.ItemLinks;
			}
			else
			{
				_linksProperty = TypeDescriptor.GetProperties(_owner)["HotItemLinks"];
				_links = _owner.HotItemLinks;
			}

			base.AssignRibbonControl(control);
		}

		/// <summary>
		/// Decides which object is actually stored. A group button is stored as given. During
		/// initialization, or when the item already has an owner, an unshared copy is stored. If
		/// the item is the only sync element of its shared item and items are not being held, the
		/// original is first registered in the ribbon's QatItemsHolder and the QAT gets a copy.
		/// Returns null when the designer refuses the change.
		/// </summary>
		internal override object CloneIfOwned(object value)
		{
			RibbonItem item;
			if (value is RibbonQatGroupButton)
			{
				// Adding item to the QAT via Ribbon.QatItems view
				return value;
			}
			
			item = (RibbonItem)value;

			if (((IRibbonItem)_owner).Initializing || ((IRibbonItem)item).Owner != null)
				return item.GetUnsharedItem();

			if (!HoldingItems && item.SharedItem.SyncElements.Count == 1)
			{
				IRibbonClientDesigner designer = ((IRibbonControl)_owner.Ribbon).ClientDesigner;
				// Without a designer the holder is updated directly. While a designer undo is in
				// progress the holder is left untouched.
				if (designer == null)
					_owner.Ribbon.QatItemsHolder.Add(item);
                else if (!designer.UndoInProgress)
				{
					if (!designer.Changing(_owner.Ribbon, _itemsProperty))
						return null;
					_owner.Ribbon.QatItemsHolder.Add(item);
					designer.Changed(_owner.Ribbon, _itemsProperty);
				}

				return item.GetUnsharedItem();
			}

			return item;
		}

		/// <summary>
		/// Applies only to the left pane, and only when the ribbon is built and not initializing.
		/// _updateStateOnClear records that BeginUpdate ran, so EndChange issues exactly one
		/// matching EndUpdate.
		/// </summary>
		internal override void BeginChange()
		{
			if (ListType != ItemListType.LeftPaneItems) return;

			C1Ribbon ribbon = _owner.Ribbon;
			
			if (ribbon != null && !ribbon.Initializing && ribbon.IsRootCreated())
			{
				ribbon.Root.OnDpiChanged();
				ribbon.BeginUpdate();
				_updateStateOnClear = true;
			}
		}

		internal override void EndChange()
		{
			if (!_updateStateOnClear) return;

			_updateStateOnClear = false;
			_owner.Ribbon.EndUpdate();
		}
        /// <inheritdoc/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveItemFromQat(RibbonItem item)
        {
        }
        /// <summary>
        /// Keeps the links collection parallel to this one, index for index. The link stored is the
        /// first synced component whose owner is neither null nor part of the QAT.
        /// </summary>
        internal override void OnItemAttached(int index, RibbonItem item)
		{
            if (_isSyncing) return;
			Component component = null;

			// Find sync element
			if (item is RibbonQatGroupButton)
			{
				foreach (XRibbonGroup xGroup in ((RibbonQatGroupButton)item).InnerGroup.State.Groups)
				{
					IRibbonItem owner = xGroup.RibbonItem.Owner;
					if (owner == null || owner is RibbonQatGroupButton) continue;
					component = (Component)xGroup.RibbonItem;
					break;
				}
			}
			else
			{
				foreach (XRibbonElement elem in item.SharedItem.SyncElements)
				{
					IRibbonItem owner = elem.RibbonItem.Owner;
					if (owner == null || owner is RibbonQat) continue;
					component = (Component)elem.RibbonItem;
					break;
				}
			}

			// Insert sync element into links collection
			IRibbonClientDesigner designer = null;
			if (_owner.RibbonControl != null)
				designer = _owner.RibbonControl.ClientDesigner;
			// SuppressEvents stops the link insert from being echoed back into this collection
			// through RibbonQatLinkCollection.OnInsertComplete. The previous value is restored,
			// not false, so nested syncs keep the outer state.
			bool isSyncingSaved = _links.SuppressEvents;
			_links.SuppressEvents = true;
			if (designer == null)
				_links.Insert(index, component);
			else
			{
				// If the designer refuses the link change, the already attached item is disposed
				// and nothing is inserted, so the two lists stay the same length.
				if (!designer.Changing(_owner, _linksProperty))
				{
					item.Dispose();
					_links.SuppressEvents = isSyncingSaved;
					return;
				}

				_links.Insert(index, component);
				designer.Changed(_owner, _linksProperty);
			}
			_links.SuppressEvents = isSyncingSaved;

			_owner.FireItemsChanged(new QatItemsChangedEventArgs(QatItemAction.ItemAdded, component));
		}

		/// <summary>
		/// Mirrors a removal into the links at the same index unless a sync is already in progress.
		/// ItemRemoved is raised only when a matching component is found.
		/// </summary>
		internal override void OnItemDetaching(int index, RibbonItem item)
		{
			IRibbonClientDesigner designer = null;
			if (_owner.RibbonControl != null)
				designer = _owner.RibbonControl.ClientDesigner;
            if (!_isSyncing)
            {
                bool isSyncingSaved = _links.SuppressEvents;
                _links.SuppressEvents = true;
                if (designer == null)
					_links.RemoveAt(index);
				else
				{
					if (!designer.Changing(_owner, _linksProperty))
					{
                        _links.SuppressEvents = isSyncingSaved;
                        return;
					}
					_links.RemoveAt(index);
					designer.Changed(_owner, _linksProperty);
				}
                _links.SuppressEvents = isSyncingSaved;

				Component component = null;

				// Find sync element
				if (item is RibbonQatGroupButton)
				{
					foreach (XRibbonGroup xGroup in ((RibbonQatGroupButton)item).InnerGroup.State.Groups)
					{
						IRibbonItem owner = xGroup.RibbonItem.Owner;
						if (owner == null || owner is RibbonQatGroupButton) continue;
						component = (Component)xGroup.RibbonItem;
						break;
					}
				}
				else
				{
					foreach (XRibbonElement elem in item.SharedItem.SyncElements)
					{
						IRibbonItem owner = elem.RibbonItem.Owner;
						if (owner == null || owner is RibbonQat) continue;
						component = (Component)elem.RibbonItem;
						break;
					}
				}

				if (component != null)
					_owner.FireItemsChanged(new QatItemsChangedEventArgs(QatItemAction.ItemRemoved, component));
            }

			// Removing item from the ribbon's QAT items holder
			if (!HoldingItems && !(item is RibbonQatGroupButton))
			{
				bool found = false;
				RibbonItem remove = null;
				// found becomes true when some element lives outside the ribbon control. remove
				// ends up as the last element owned by the ribbon control.
				foreach (XRibbonElement elem in item.SharedItem.SyncElements)
				{
					IRibbonItem iri = elem.RibbonItem;
					if (iri == item) continue;
					if (iri.Owner == _owner.RibbonControl)
						remove = (RibbonItem)iri;
					else
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					if (remove != null)
					{
						RibbonItemCollection col = _owner.Ribbon.QatItemsHolder;

						if (designer == null)
						{
							// HoldQatItems is set only for the duration of Remove, on both the
							// designer and the non-designer path.
							col.HoldQatItems = true;
							col.Remove(remove);
							col.HoldQatItems = false;
						}
						else
						{
							if (!designer.Changing(_owner.Ribbon, _itemsProperty))
								return;

							col.HoldQatItems = true;
							col.Remove(remove);
							col.HoldQatItems = false;

							designer.Changed(_owner.Ribbon, _itemsProperty);
						}
						remove.Dispose();
					}
				}
			}
		}
		#endregion

		#region Events

        /// <summary>
        /// Performs additional custom processes after removing an item from the mutable RibbonItem array.
        /// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			((RibbonItem)value).Dispose();
		}

        /// <summary>
        /// Performs additional custom processes when setting the value to the RibbonItem array.
        /// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);

			// The old item is disposed only when it was actually replaced. Assigning the same item
			// to its own slot must not dispose the item that is still in the list.
			if (oldValue != newValue)
				((RibbonItem)oldValue).Dispose();
		}

        /// <summary>
        /// Performs additional custom processes when clearing the mutable ItemCollectionBase array.
        /// </summary>
		protected override void OnClear()
		{
			// The items are snapshotted because the base clear empties InnerList, while disposal
			// waits for OnClearComplete. Under SuppressSync the items are detached first.
			if (InnerList.Count > 0)
			{
				_oldItems = (ArrayList)InnerList.Clone();
				if (SuppressSync)
				{
					for (int i = 0; i < _oldItems.Count; i++)
						((RibbonItem)_oldItems[i]).Detach();
				}
			}
			base.OnClear();
		}

        /// <summary>
        /// Performs additional custom processes after clearing the mutable ItemCollectionBase array.
        /// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();

			if (_oldItems != null)
			{
				ArrayList items = _oldItems;
				// The snapshot is dropped before disposing, so a later OnClearComplete cannot
				// dispose the same items twice.
				_oldItems = null;
				for (int i = 0; i < items.Count; i++)
					((RibbonItem)items[i]).Dispose();
			}
		}
        #endregion

        #region RibbonItemCollection Methods
        /// <summary>
        /// QAT items are never added to a container here.
        /// </summary>
        internal override void AddToContainer(RibbonItem item)
        {
        }
        #endregion
    }

    #endregion RibbonQatItemCollection

    #region RibbonQatLinkCollection

    /// <summary>
    /// Represents a collection of <see cref="Component"/> objects on the left pane of the <see cref="RibbonQat"/>.
    /// </summary>
    public class RibbonQatLinkCollection : CollectionBase
    {
        #region Fields

        private RibbonQat _owner;
        private ItemListType _type;
        private bool _isSyncing;

        #endregion

        #region ctors
        internal RibbonQatLinkCollection(RibbonQat owner, ItemListType type)
        {
            _owner = owner;
            _type = type;
        }
        #endregion ctors

        #region Properties

        /// <summary>
        /// Gets or sets the Component at the specified <paramref name="index"/> location.
        /// </summary>
        public Component this[int index]
        {
            get
            {
                // Reading goes through InnerList, but writing goes through List, so OnValidate and
                // OnSetComplete still run.
                return (Component)InnerList[index];
            }
            set
            {
                List[index] = value;
            }
        }

        #endregion Properties

        #region Internal properties

        internal bool SuppressEvents
        {
            get { return _isSyncing; }
            set { _isSyncing = value; }
        }

        #endregion Internal properties

        #region Internal methods

        internal void ClearLinks()
        {
            // Clears InnerList directly, so OnClear does not run and the item collection is not
            // touched.
            InnerList.Clear();
        }

        #endregion Internal methods

        #region Add method

        /// <summary>
        /// Adds a Component to the collection.
        /// </summary>
        public int Add(Component item)
        {
            return List.Add(item);
        }

        #endregion Add method

        #region Insert method

        /// <summary>
        /// Inserts a <paramref name="item"/> into the collection at the specified index.
        /// </summary>
        public void Insert(int index, Component item)
        {
            List.Insert(index, item);
        }

        #endregion Insert method

        #region Sort method

        /// <summary>
        /// Sorts the collection using the specified <paramref name="comparer"/>.
        /// </summary>
        public void Sort(IComparer comparer)
        {
            // Sorting goes straight to InnerList, so no hook runs and the item collection is not
            // reordered.
            InnerList.Sort(comparer);
        }

        #endregion Sort method

        #region IRibbonItemCollection Members

		/// <inheritdoc/>
		protected override void OnValidate(object value)
        {
			// Any value that is not an IRibbonItem, including null, is rejected with
			// ArgumentNullException. A value of the wrong item type for this list is rejected with
			// ArgumentException.
			IRibbonItem v = value as IRibbonItem;
			if (v == null)
				throw new ArgumentNullException("value");
			if (!_owner.IsValidItem(v, _type))
				throw new ArgumentException(string.Format(global::C1.Win.Ribbon.Localization.Strings.MiscStrings.CollectionCantContainType, value.GetType().ToString()), "value");
        }

        /// <inheritdoc/>
        protected override void OnInsertComplete(int index, object value)
        {
            if (!_isSyncing)
            {
                RibbonQatItemCollection items = GetQatItemCollection();
                bool isSyncingSaved = items.SuppressSync;
                items.SuppressSync = true;
                // A group cannot sit in the item list directly, so it is wrapped in a group button
                // there while the link keeps the group itself.
                if (value is RibbonGroup)
                    value = new RibbonQatGroupButton((RibbonGroup)value);
                ((IList)items).Insert(index, value);
                items.SuppressSync = isSyncingSaved;
            }
        }

        /// <inheritdoc/>
        protected override void OnRemoveComplete(int index, object value)
        {
            if (!_isSyncing)
            {
                RibbonQatItemCollection items = GetQatItemCollection();
                bool isSyncingSaved = items.SuppressSync;
                items.SuppressSync = true;
                ((IList)items).RemoveAt(index);
                items.SuppressSync = isSyncingSaved;
            }
        }

        /// <inheritdoc/>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            if (!_isSyncing)
            {
                RibbonQatItemCollection items = GetQatItemCollection();
                bool isSyncingSaved = items.SuppressSync;
                items.SuppressSync = true;
                if (newValue is RibbonGroup)
                    newValue = new RibbonQatGroupButton((RibbonGroup)newValue);
                ((IList)items)[index] = newValue;
                items.SuppressSync = isSyncingSaved;
            }
        }

        /// <inheritdoc/>
        protected override void OnClear()
        {
            if (!_isSyncing)
            {
                RibbonQatItemCollection items = GetQatItemCollection();
                bool isSyncingSaved = items.SuppressSync;
                // HoldingItems is also set, so clearing the items does not remove their copies
                // from QatItemsHolder.
                bool boundSaved = items.HoldingItems;
                items.SuppressSync = true;
                items.HoldingItems = true;
                ((IList)items).Clear();
                items.SuppressSync = isSyncingSaved;
                items.HoldingItems = boundSaved;
            }
        }

        #endregion IRibbonItemCollection Members

        #region Methods

        private RibbonQatItemCollection GetQatItemCollection()
        {
            // Any other list type yields null, so the sync hooks only work for LeftPaneItems or
            // ExtraItems unless SuppressEvents is set.
            switch (_type)
            {
                case ItemListType.LeftPaneItems:
                    return _owner.Items;

                case ItemListType.ExtraItems:
                    return _owner.MenuItems;

                default:
                    return null;
            }
        }
        #endregion Methods
    }
    #endregion RibbonQatLinkCollection

    #region RibbonTabCollection

    /// <summary>
	/// Represents a collection of ribbon <see cref="RibbonTab"/> controls.
	/// </summary>
	[Editor("C1.Win.Ribbon.Design.RibbonTabCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class RibbonTabCollection : CollectionBase
	{
		private IRibbonItem _owner;
		private bool _isRibbonType;

		#region ctor
		internal RibbonTabCollection(IRibbonItem owner)
		{
			_owner = owner;
			// Decided once here. It selects where TabElements lives: the ribbon's tab panel, or
			// the border of a contextual tab group.
			_isRibbonType = owner is C1Ribbon;
		}
		#endregion ctor

		#region Internal Properties
		/// <summary>
		/// Gets a reference to the owner of this collection.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1Ribbon Ribbon
		{
			get { return (C1Ribbon)_owner.RibbonControl; }
		}

		internal RibbonContextualTabGroup OwnerTabGroup
		{
			// Valid only when the owner is a contextual tab group. For a ribbon owner this cast
			// throws.
			get { return (RibbonContextualTabGroup)_owner; }	// only called for contextual tab group
		}

		internal ElementList TabElements
		{
			get
			{
				if (_isRibbonType)
					return Ribbon.KeyTipOverlay.TabPanel.Children;

				RibbonContextualTabGroup tabGroup = _owner as RibbonContextualTabGroup;
				// Null for any owner that is neither a ribbon nor a contextual tab group.
				return tabGroup == null ? null : tabGroup.XTabGroup.TabBorder.Children;
			}
		}

		/// <summary>
		/// Used on serialization mechanism to avoid recursion.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HoldQatItems { get; set; }
		#endregion Internal properties

		#region Internal methods

		internal void SetRibbonControl(IRibbonControl control)
		{
			ArrayList innerList = InnerList;
			for (int i = 0; i < innerList.Count; i++)
				((IRibbonItem)innerList[i]).RibbonControl = control;
		}

		internal void NotifyParentVisibleUpdated()
		{
			ArrayList innerList = InnerList;
			for (int i = 0; i < innerList.Count; i++)
				((IRibbonItem)innerList[i]).OnParentVisibleUpdated();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Used on serialization mechanism to avoid recursion.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ArrayList GetInnerList()
		{
			return InnerList;
		}
		#endregion

		#region this[] indexers
		/// <summary>
		/// Gets or sets the <see cref="RibbonTab"/> in the RibbonTabCollection at the specified index.
		/// </summary>
		public RibbonTab this[int index]
		{
			get
			{
				return (RibbonTab)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="RibbonTab"/> in the RibbonTabCollection with the specified name.
		/// </summary>
		public RibbonTab this[string name]
		{
			get
			{
				return (RibbonTab)List[IndexOf(name)];
			}
		}
		#endregion this[] indexers

		#region The Contains method
		/// <summary>
		/// Indicates whether the specified <see cref="RibbonTab"/> is in the collection.
		/// </summary>
		/// <remarks>Deprecated
		/// <para>This is deprecated. Use 'Contains(RibbonTab tab)' method if you are working with Tab objects.</para>
		/// </remarks>
		public bool Contains(string name)
		{
			return IndexOf(name) > -1;
		}
		#endregion

		#region The IndexOf method
		/// <summary>
		/// Gets the index of specified <see cref="RibbonTab"/>.
		/// </summary>
		/// <remarks>Deprecated
		/// <para>This is deprecated. Use 'IndexOf(RibbonTab tab)' method if you are working with Tab objects.</para>
		/// </remarks>
		public int IndexOf(string name)
		{
			for (int i = 0; i < this.Count; i++)
				if (this[i].Name == name)
					return i;
			return -1;
		}
		#endregion

		#region The Add methods
		/// <summary>
		/// Adds a tab to the collection.
		/// </summary>
		public int Add(RibbonTab tab)
		{
			return List.Add(tab);
		}

		/// <summary>
		/// Adds new tab since it does take a string text argument.
		/// </summary>
		/// <remarks>Deprecated
		/// <para>This is deprecated. Use 'Add(RibbonTab tab)' method instead.</para>
		/// </remarks>
		public RibbonTab Add(string text)
		{
			RibbonTab tab = new RibbonTab(text);
			List.Add(tab);
			return tab;
		}
		#endregion

		#region The IndexOf method
		/// <summary>
		/// Gets the index of specified <see cref="RibbonTab"/>.
		/// </summary>
		public int IndexOf(RibbonTab tab)
		{
			return List.IndexOf(tab);
		}

		#endregion

		#region The Insert method
		/// <summary>
		/// Inserts a tab.
		/// </summary>
		public void Insert(int index, RibbonTab tab)
		{
			List.Insert(index, tab);
		}

		#endregion

		#region The Removal methods

		/// <summary>
		/// Removes a tab.
		/// </summary>
		public void Remove(RibbonTab tab)
		{
			List.Remove(tab);
		}

		/// <summary>
		/// Indicates whether the specified <see cref="RibbonTab"/> is in the collection.
		/// </summary>
		public bool Contains(RibbonTab tab)
		{
			return List.Contains(tab);
		}

		/// <summary>
		/// Removes all the <see cref="RibbonTab"/>s from the <see cref="RibbonTabCollection"/> and disposes of them.
		/// </summary>
		public void ClearAndDisposeTabs()
		{
			// Works from a snapshot. Groups are released before Clear, and tabs are disposed only
			// after Clear, so OnClearComplete can still read each tab's XRibbonTab and owner.
			if (Count > 0)
			{
				ArrayList items = (ArrayList)InnerList.Clone();

				for (int i = 0; i < items.Count; i++)
					((RibbonTab)items[i]).ReleaseGroups();

				Clear();

				for (int i = 0; i < items.Count; i++)
					((RibbonTab)items[i]).Dispose();
			}
		}
		#endregion

		#region events

		/// <inheritdoc/>
		protected override void OnValidate(object value)
		{
			if (!(value is RibbonTab))
				throw new ArgumentException(global::C1.Win.Ribbon.Localization.Strings.MiscStrings.TabNotDeriveFromRibbonTab, "tab");
		}

		/// <inheritdoc/>
		protected override void OnInsertComplete(int index, object value)
		{
			// The owner is set before the element is inserted. TabElements must stay parallel to
			// this collection, so index means the same position in both.
			RibbonTab tab = (RibbonTab)value;
			((IRibbonItem)tab).SetOwner(_owner, this);

			XRibbonTab xTab = tab.XRibbonTab;
			TabElements.Insert(index, xTab);

			// RibbonTab added from collection editor is checked even if it's visible
			if (!HoldQatItems)
				xTab.Checked = false;

			// While initializing, layout, state and site fixups are skipped.
			if (_owner.Initializing) return;

			C1Ribbon ribbon = Ribbon;
			ribbon.Root.UpdateCachedMeasurements();
			ribbon.UpdateState(true, true);
			FixupTab_Site(tab);

			// A newly visible tab becomes selected only if no tab is selected yet. For a
			// contextual group, the group must be visible too.
			if (!HoldQatItems && tab.Visible)
				if (_isRibbonType || OwnerTabGroup.Visible)
					if (ribbon.SelectedTab == null)
						ribbon.SelectFirstVisibleTab(null);
		}

		/// <inheritdoc/>
		protected override void OnRemoveComplete(int index, object value)
		{
			RibbonTab tab = (RibbonTab)value;
			// QAT cleanup is skipped while items are held or while initializing.
			if (!HoldQatItems && !_owner.Initializing)
				RibbonUtil.RemoveFromQat(Ribbon.Qat, tab);
			((IRibbonItem)tab).SetOwner(null, null);
			TabElements.Remove(tab.XRibbonTab);

			if (_owner.Initializing) return;

			Ribbon.Root.UpdateCachedMeasurements();
			// The first argument is true only when the last tab has just been removed.
			Ribbon.UpdateState(Count == 0, true);
		}

		/// <inheritdoc/>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			RibbonTab oldTab = (RibbonTab)oldValue;
			if (!HoldQatItems && !_owner.Initializing)
				RibbonUtil.RemoveFromQat(Ribbon.Qat, oldTab);
			((IRibbonItem)oldTab).SetOwner(null, null);

			RibbonTab newTab = (RibbonTab)newValue;
			((IRibbonItem)newTab).SetOwner(_owner, this);
			XRibbonTab xTab = newTab.XRibbonTab;
			TabElements[index] = xTab;

			if (_owner.Initializing) return;

			C1Ribbon ribbon = Ribbon;
			ribbon.Root.UpdateCachedMeasurements();
			ribbon.UpdateState(true, true);
			FixupTab_Site(newTab);
		}

		/// <inheritdoc/>
		protected override void OnClearComplete()
		{
			// Walks TabElements because CollectionBase has already emptied InnerList by the time
			// OnClearComplete runs.
			ArrayList xTabs = TabElements;
			for (int i = 0; i < xTabs.Count; i++)
			{
				RibbonTab tab = (RibbonTab)((XRibbonTab)xTabs[i]).RibbonItem;

				if (!HoldQatItems && !_owner.Initializing)
					RibbonUtil.RemoveFromQat(Ribbon.Qat, tab);

				((IRibbonItem)tab).SetOwner(null, null);
			}
			xTabs.Clear();

			if (_owner.Initializing) return;

			Ribbon.Root.UpdateCachedMeasurements();
			Ribbon.UpdateState(true, true);
		}

		/// <summary>
		/// Sites a tab in the ribbon's container under a unique name derived from its ID. Does
		/// nothing if the tab is already sited, while initializing, or when there is no container.
		/// </summary>
		private void FixupTab_Site (RibbonTab tab)
		{
			if (tab.Site != null || _owner.Initializing) return;

			System.ComponentModel.IContainer cont = Ribbon.Container;
			if (cont == null) return;

			cont.Add (tab, UiHelper.MakeUniqueComponentName (cont, tab.ID));
		}

        #endregion events
    }

	#endregion RibbonTabCollection

	#region RibbonTabGroupCollection

	/// <summary>
	/// Represents a collection of <see cref="RibbonContextualTabGroup"/> objects.
	/// </summary>
	[Editor("C1.Win.Ribbon.Design.RibbonTabGroupCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class RibbonTabGroupCollection : CollectionBase
	{
		/// <inheritdoc/>
		internal RibbonTabGroupCollection(C1Ribbon ribbon)
		{
			Ribbon = ribbon;
		}

		#region Internal properties
		/// <summary>
		/// Gets a reference to C1Ribbon control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1Ribbon Ribbon { get; }

		internal ElementList TabGroupElements
		{
			// Contextual group elements sit at the same indexes as the groups in this collection.
			get { return Ribbon.PopupLayer.Children; }
		}

		internal ElementList SeparatorElements
		{
			get { return Ribbon.KeyTipOverlay.Children; }
		}

		/// <summary>
		/// Used on serialization mechanism to avoid recursion.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HoldQatItems { get; set; }
		#endregion Internal properties

		#region Methods
		/// <summary>
		/// Used on serialization mechanism to avoid recursion.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ArrayList GetInnerList()
		{
			return InnerList;
		}
		#endregion

		#region this[] indexers
		/// <summary>
		/// Gets or sets provided <see cref="RibbonContextualTabGroup"/> in this collection.
		/// </summary>
		public RibbonContextualTabGroup this[int index]
		{
			get
			{
				return (RibbonContextualTabGroup)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Gets or sets specified <see cref="RibbonContextualTabGroup"/> in this collection.
		/// </summary>
		public RibbonContextualTabGroup this[string name]
		{
			get
			{
				return (RibbonContextualTabGroup)List[IndexOf(name)];
			}
		}
		#endregion

		#region The Contains method
		/// <summary>
		/// Determines if this collection contains a <see cref="RibbonContextualTabGroup"/> with specified index.
		/// </summary>
		/// <remarks>Deprecated
		/// <para>This is deprecated. Use 'Contains(RibbonContextualTabGroup tabGroup)' method if you are working with TabGroup objects.</para>
		/// </remarks>
		public bool Contains(string name)
		{
			return IndexOf(name) > -1;
		}
		#endregion

		#region The IndexOf method
		/// <summary>
		/// Determines if this collection contains a <see cref="RibbonContextualTabGroup"/> with specified index.
		/// </summary>
		/// <remarks>Deprecated
		/// <para>This is deprecated. Use 'IndexOf(RibbonContextualTabGroup tabGroup)' method if you are working with TabGroup objects.</para>
		/// </remarks>
		public int IndexOf(string name)
		{
			for (int i = 0; i < this.Count; i++)
				if (this[i].Name == name)
					return i;
			return -1;
		}
		#endregion

		#region The Add methods
		/// <summary>
		/// Adds provided <see cref="RibbonContextualTabGroup"/> to this collection.
		/// </summary>
		public int Add(RibbonContextualTabGroup tabGroup)
		{
			return List.Add(tabGroup);
		}

		/// <summary>
		/// Adds new <see cref="RibbonContextualTabGroup"/> to this collection with a string text argument.
		/// </summary>
		/// <remarks>Deprecated
		/// <para>This is deprecated. Use 'Add(RibbonContextualTabGroup tabGroup)' method instead.</para>
		/// </remarks>
		public RibbonContextualTabGroup Add(string text)
		{
			RibbonContextualTabGroup tab = new RibbonContextualTabGroup(text);
			List.Add(tab);
			return tab;
		}
		#endregion

		#region The IndexOf method
		/// <summary>
		/// Determines the index of a <see cref="RibbonContextualTabGroup"/> in the collection.
		/// </summary>
		public int IndexOf(RibbonContextualTabGroup tabGroup)
		{
			return List.IndexOf(tabGroup);
		}
		#endregion

		#region The Insert method
		/// <summary>
		/// Inserts the provided <see cref="RibbonContextualTabGroup"/> into index position in this collection.
		/// </summary>
		public void Insert(int index, RibbonContextualTabGroup tabGroup)
		{
			List.Insert(index, tabGroup);
		}
		#endregion

		#region The Removal methods
		/// <summary>
		/// Removes provided <see cref="RibbonContextualTabGroup"/> from this collection.
		/// </summary>
		public void Remove(RibbonContextualTabGroup tabGroup)
		{
			List.Remove(tabGroup);
		}

		/// <summary>
		/// Determines if a provided <see cref="RibbonContextualTabGroup"/> is in this collection.
		/// </summary>
		public bool Contains(RibbonContextualTabGroup tabGroup)
		{
			return List.Contains(tabGroup);
		}

		/// <summary>
		/// Removes/disposes all <see cref="RibbonContextualTabGroup"/>s from this collection.
		/// </summary>
		public void ClearAndDisposeTabGroups()
		{
			if (Count > 0)
			{
				// NotifyRemove runs on a snapshot before Clear. Dispose runs only after Clear, so
				// OnClearComplete still sees live groups.
				ArrayList items = (ArrayList)InnerList.Clone();

				for (int i = 0; i < items.Count; i++)
					((RibbonContextualTabGroup)items[i]).NotifyRemove();

				Clear();

				for (int i = 0; i < items.Count; i++)
					((RibbonContextualTabGroup)items[i]).Dispose();
			}
		}
		#endregion

		#region events

		/// <inheritdoc/>
		protected override void OnValidate(object value)
		{
			if (!(value is RibbonContextualTabGroup))
				throw new ArgumentException("Contextual tab group does not derive from 'RibbonContextualTabGroup'.", "tabGroup");
		}

		/// <inheritdoc/>
		protected override void OnInsertComplete(int index, object value)
		{
			// The tabs are unchecked before the group gets its owner and its elements are
			// inserted.
			RibbonContextualTabGroup tabGroup = (RibbonContextualTabGroup)value;

			// RibbonTab added from collection editor is checked even if it's visible
			foreach (object tab in tabGroup.Tabs)
				((RibbonTab)tab).XRibbonTab.Checked = false;

			((IRibbonItem)tabGroup).SetOwner(Ribbon, this);

			XRibbonContextualTabGroup xContextualGroup = tabGroup.XTabGroup;
			TabGroupElements.Insert(index, xContextualGroup);

			// Slot 0 of SeparatorElements holds another element, so the border of group i always
			// lives at i + 1. With two groups, the borders sit at 1 and 2.
			SeparatorElements.Insert(index + 1, xContextualGroup.TabBorder);

			if (Ribbon.Initializing) return;

			Ribbon.Root.UpdateCachedMeasurements();
			Ribbon.UpdateState(true, true);
			FixupContextualTabGroup_Site(tabGroup);
		}

		/// <inheritdoc/>
		protected override void OnRemoveComplete(int index, object value)
		{
			RibbonContextualTabGroup tabGroup = (RibbonContextualTabGroup)value;

			if (!HoldQatItems)
				RibbonUtil.RemoveFromQat(Ribbon.Qat, tabGroup);
			((IRibbonItem)tabGroup).SetOwner(null, null);

			TabGroupElements.RemoveAt(index);
			// Removes the border at the same offset of one used on insert.
			SeparatorElements.RemoveAt(index + 1);

			// RibbonTab added from collection editor is checked even if it's visible
			foreach (object tab in tabGroup.Tabs)
				((RibbonTab)tab).XRibbonTab.Checked = false;

			if (Ribbon.Initializing) return;

			Ribbon.Root.UpdateCachedMeasurements();
			Ribbon.UpdateState(false, true);
		}

		/// <inheritdoc/>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			RibbonContextualTabGroup oldTabGroup = ((RibbonContextualTabGroup)oldValue);

			if (!HoldQatItems)
				RibbonUtil.RemoveFromQat(Ribbon.Qat, oldTabGroup);
			((IRibbonItem)oldTabGroup).SetOwner(null, null);

			// RibbonTab added from collection editor is checked even if it's visible
			foreach (object tab in oldTabGroup.Tabs)
				((RibbonTab)tab).XRibbonTab.Checked = false;

			RibbonContextualTabGroup newContextualTabGroup = ((RibbonContextualTabGroup)newValue);

			// RibbonTab added from collection editor is checked even if it's visible
			foreach (object tab in newContextualTabGroup.Tabs)
				((RibbonTab)tab).XRibbonTab.Checked = false;

			((IRibbonItem)newContextualTabGroup).SetOwner(Ribbon, this);

			XRibbonContextualTabGroup xContextualGroup = newContextualTabGroup.XTabGroup;
			TabGroupElements[index] = xContextualGroup;

			SeparatorElements[index + 1] = xContextualGroup.TabBorder;

			if (Ribbon.Initializing) return;

			Ribbon.Root.UpdateCachedMeasurements();
			Ribbon.UpdateState(true, true);
			FixupContextualTabGroup_Site(newContextualTabGroup);
		}

		/// <inheritdoc/>
		protected override void OnClearComplete()
		{
			foreach (XRibbonContextualTabGroup xCtxtGroup in (ArrayList)TabGroupElements)
			{
				RibbonContextualTabGroup contextualGroup = (RibbonContextualTabGroup)xCtxtGroup.RibbonItem;

				if (!HoldQatItems)
					RibbonUtil.RemoveFromQat(Ribbon.Qat, contextualGroup);

				xCtxtGroup.RibbonItem.SetOwner(null, null);

				// RibbonTab added from collection editor is checked even if it's visible
				foreach (object tab in contextualGroup.Tabs)
					((RibbonTab)tab).XRibbonTab.Checked = false;
			}
			TabGroupElements.Clear();

			// Element 0 is kept across the clear, which preserves the index + 1 layout for groups
			// inserted later.
			Element mainPanel = SeparatorElements[0];
			SeparatorElements.Clear();
			SeparatorElements.Add(mainPanel);

			if (Ribbon.Initializing) return;

			Ribbon.Root.UpdateCachedMeasurements();
			Ribbon.UpdateState(false, true);
		}

		private void FixupContextualTabGroup_Site(RibbonContextualTabGroup xCtxtGroup)
		{
			if (xCtxtGroup.Site != null || Ribbon.Initializing) return; // also see the tab fixup

			System.ComponentModel.IContainer cont = Ribbon.Container;
			if (cont == null) return;

			cont.Add(xCtxtGroup, UiHelper.MakeUniqueComponentName(cont, xCtxtGroup.ID));
		}
		#endregion events
	}

	#endregion RibbonTabGroupCollection
}
