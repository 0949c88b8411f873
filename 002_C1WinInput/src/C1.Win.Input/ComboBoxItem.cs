using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Input
{
    /// <summary>
    /// An item of a <see cref="C1ComboBox"/>: the text it shows, the value it stands for and its image.
    /// </summary>
    [ToolboxItem(false)]
    public class ComboBoxItem
    {
        private string _displayText;

        /// <summary>Creates an item.</summary>
        public ComboBoxItem()
        {
        }

        /// <summary>Creates an item of a combo box, which gives it its image list.</summary>
        public ComboBoxItem(C1ComboBox owner)
        {
            Owner = owner;
        }

        internal C1ComboBox Owner { get; set; }

        /// <summary>Gets or sets the text shown for the item; when not set, the text of its <see cref="Value"/>.</summary>
        public string DisplayText
        {
            get => _displayText ?? Value?.ToString();
            set => _displayText = value;
        }

        /// <summary>Gets or sets the value the item stands for.</summary>
        public object Value { get; set; }

        /// <summary>Gets or sets the data source object the item was made from.</summary>
        [Browsable(false)]
        public object DataSourceItem { get; set; }

        /// <summary>Gets or sets the icon shown before the text.</summary>
        [DefaultValue(null)]
        public C1Icon Icon { get; set; }

        /// <summary>Gets or sets the index of the item's image in the combo box's <see cref="C1ComboBox.ItemsImageList"/>.</summary>
        [DefaultValue(-1)]
        public int ImageIndex { get; set; } = -1;

        /// <summary>Gets or sets the key of the item's image in the combo box's <see cref="C1ComboBox.ItemsImageList"/>.</summary>
        [DefaultValue("")]
        public string ImageKey { get; set; } = string.Empty;

        /// <summary>Gets the image list of the combo box that holds the item.</summary>
        [Browsable(false)]
        public ImageList ImageList => Owner?.ItemsImageList;

        /// <summary>Gets the text that typed text is matched against.</summary>
        internal string SearchText => DisplayText ?? string.Empty;

        /// <summary>Gets whether the item is a scroll button of the list rather than an item of it.</summary>
        internal bool IsScrollButtonItem { get; set; }

        /// <inheritdoc />
        public override string ToString() => DisplayText ?? string.Empty;
    }

    /// <summary>
    /// The items of a <see cref="C1ComboBox"/>; tells of each change unless <see cref="AllowNotifyCollectionChanged"/> is off.
    /// </summary>
    public class ComboBoxItemCollection : Collection<ComboBoxItem>, INotifyCollectionChanged
    {
        private readonly C1ComboBox _owner;
        private bool _allowNotify = true;

        internal ComboBoxItemCollection(C1ComboBox owner)
        {
            _owner = owner;
        }

        /// <summary>Occurs when items are added, removed or replaced.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Gets or sets whether changes are told; turning it back on tells one reset for all changes made meanwhile.
        /// </summary>
        [Browsable(false)]
        public bool AllowNotifyCollectionChanged
        {
            get => _allowNotify;
            set
            {
                if (_allowNotify == value)
                    return;
                _allowNotify = value;
                if (value)
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, ComboBoxItem item)
        {
            item.Owner = _owner;
            base.InsertItem(index, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        /// <inheritdoc />
        protected override void RemoveItem(int index)
        {
            ComboBoxItem item = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        /// <inheritdoc />
        protected override void SetItem(int index, ComboBoxItem item)
        {
            ComboBoxItem old = this[index];
            item.Owner = _owner;
            base.SetItem(index, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, old, index));
        }

        /// <inheritdoc />
        protected override void ClearItems()
        {
            base.ClearItems();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_allowNotify)
                CollectionChanged?.Invoke(this, e);
        }
    }
}
