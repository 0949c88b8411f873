using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Design;

using C1.Util.Licensing;
using C1.Win.Input.Base;
using C1.Win.Input.Localization;
using C1.Win.Input.Base.Views;
using C1.Win.Input.UIAutomation;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Framework;

namespace C1.Win.Input
{
    /// <summary>
    /// Represents a Windows combobox control.
    /// </summary>
    [C1Description("C1ComboBox", "Represents a Windows combobox control.")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1ComboBox), "C1ComboBox.png")]
    [Designer("C1.Win.Input.Design.C1ComboBoxDesigner")]
    public class C1ComboBox : C1DropDownEditorBase, IComboBox, IDropDownEditorBase, IDropDownControlBase, ComboBoxOwner, IAutoCompleteHost, IInputEditor, IEmbeddedEditor, IItemValueSource, ElementOwner
    {
        private ImageList _imgList;
        private object _dataSource;
        private BindingSource _bindingSource;
        private ComboBoxItem _selectedItem;
        private readonly IDropDownEditorViewBase _dropDownView;
        private readonly ComboTextBox _comboTextBox;
        private IComboDropDown _dropDownForm;
        private string _itemsDisplayMember = string.Empty;
        private string _itemsValueMember = string.Empty;
        private int _selectedIndex = -1;
        private int _maxDropDownItems;
        private List<ComboBoxItem> _newItems = new List<ComboBoxItem>();
        private AutoCompleteMode _autoCompleteMode;
        private bool _useHistorySuggestions;
        private AutoCompleteStringCollection _autoComplete;
        private AutoCompleteStringCollection _autoCompleteCustomSource;
        private readonly SuggestController _suggestController;
        private readonly KeySearch _keySearch;

        /// <summary>
        /// Gets or sets the height of an item in the C1ComboBox control.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1ComboBox.ItemHeight", "The height of an item in the C1ComboBox control.")]
        [DefaultValue(-1)]
        public int ItemHeight { get; set; } = -1;

        /// <summary>
        /// Gets or sets the pattern to build HTML representation of C1ComboBox control items.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1ComboBox.HtmlPattern", "The pattern to build HTML representation of C1ComboBox control items.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("<div>{Text}</div>")]
        public string HtmlPattern { get; set; } = "<div>{Text}</div>";

        /// <summary>
        /// Gets or sets the value indicating that the C1ComboBox.Value property
        /// should be translated to the Text property using the ComboBoxItem.DisplayText property.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1ComboBox.TranslateValue", "The value indicating that the C1ComboBox.Value property should be translated to the Text property using the ComboBoxItem.DisplayText property.")]
        [DefaultValue(true)]
        public bool TranslateValue { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1ComboBox"/> class.
        /// </summary>
        public C1ComboBox()
            : base(new ComboBoxStylesSource())
        {
            ProviderInfo.RegisterControlAndProductForLicensing(typeof(C1ComboBox), this);

            Items = new ComboBoxItemCollection(this);

            Items.CollectionChanged += OnItemsCollectionChanged;

            _dropDownView = new DropDownEditorView(null);

            InitilizeView(_dropDownView);

            // HostedTextBox must be a ComboTextBox once the view is initialised, or this cast
            // throws.
            _comboTextBox = (ComboTextBox)HostedTextBox;

            // _dropDownForm is still null here, so ApplyStyle skips its drop-down steps.
            ApplyStyle();

            // The SelectedIndex setter and OnTextChanged call into _suggestController, so nothing
            // may change the selection or text before this point.
            _suggestController = new SuggestController(this);
            _keySearch = new KeySearch(this);
        }

        /// <summary>
        /// Gets a collection representing the items contained in this C1ComboBox control.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1ComboBox.Items", "The collection of the items contained in this C1ComboBox control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboBoxItemCollection Items { get; }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="C1ComboBox"/>
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return at once, so the handlers are detached and _keySearch is
            // disposed only once.
            if (IsDisposed)
            {
                return;
            }
            if (disposing)
            {
                Items.CollectionChanged -= OnItemsCollectionChanged;

                _keySearch.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnAutoCompleteCustomSourceChanged(object sender, CollectionChangeEventArgs e)
        {
            GetAutoCompleteItems();
        }

        private void OnDropDownForm_TooltipShowing(object sender, ItemTooltipShowingEventArgs e)
        {
            OnTooltipShowing(e);
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    // A Reset always clears the selection, and so does a removal whose range
                    // covers the selected index. For example, with index 5 selected, removing 2
                    // items at index 4 drops positions 4 and 5, so the selection is cleared.
                    if (e.Action == NotifyCollectionChangedAction.Reset || _selectedIndex == e.OldStartingIndex
                        || (e.OldItems != null && _selectedIndex >= e.OldStartingIndex && _selectedIndex < e.OldItems.Count + e.OldStartingIndex))
                    {
                        SelectedIndex = -1;
                    }
                    else if (e.OldItems != null && _selectedIndex > e.OldStartingIndex)
                    {
                        // The removed block lies wholly before the selection, so the index shifts
                        // down by the number removed. For example, with index 5 selected, removing
                        // 2 items at index 1 leaves the same item at index 3.
                        SelectedIndex = _selectedIndex - e.OldItems.Count;
                    }
                    // The history list is built from the items' display texts, so it is rebuilt
                    // after every change to Items, removals included.
                    SetActiveAutoComeleteSource();
                    break;
                default:
                    SetActiveAutoComeleteSource();
                    break;
            }
        }

        private void OnBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Any change in the bound list rebuilds all items from scratch.
            SetItemsDataSource(_bindingSource);
        }

        private void OnBindingSource_PositionChanged(object sender, EventArgs e)
        {
        }

        private void OnImageList_Disposed(object sender, EventArgs e)
        {
            // A disposed image list is dropped, which also detaches this handler.
            ItemsImageList = null;
        }

        /// <summary>
        /// Gets or sets the C1ComboBox styles.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1ComboBox.Styles", "The C1ComboBox styles.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public C1.Win.Input.Styles.ComboBoxStyles Styles
        {
            get
            {
                return ThemeProvider.CurrentTheme as C1.Win.Input.Styles.ComboBoxStyles;
            }
            set
            {
                // The setter copies the given values into the current theme rather than replacing
                // it. The getter returns null when the current theme is not ComboBoxStyles.
                if (ThemeProvider.CurrentTheme != value)
                {
                    ThemeProvider.CurrentTheme.Copy(value);
                }
            }
        }

        /// <summary>
        /// Sets the values for properties of the C1DropDownEditorBase instance.
        /// </summary>
        /// <remarks>
        /// Called by Visual Studio when you create a control using the aspx markup. 
        /// This method sets the values for properties of the control.
        /// </remarks>
        /// <param name="value">The initial value of the control.</param>
        /// <param name="attrs">A dictionary of property values to set.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Initialize(object value, System.Collections.IDictionary attrs)
        {
            // The border is always reset before the given attributes are applied. Only the listed
            // keys are read, and each value must have the exact type being cast to.
            this.Styles.Border = C1.Framework.Thickness.Empty;
            if (attrs.Contains("BackColor"))
            {
                this.Styles.Default.BackColor = (System.Drawing.Color)attrs["BackColor"];
            }
            if (attrs.Contains("ForeColor"))
            {
                this.Styles.Default.ForeColor = (System.Drawing.Color)attrs["ForeColor"];
            }
            if (attrs.Contains("Font"))
            {
                this.Styles.Font = (System.Drawing.Font)attrs["Font"];
            }
            if (attrs.Contains("TranslateValue"))
            {
                this.TranslateValue = (bool)attrs["TranslateValue"];
            }
            base.Initialize(value, attrs);
        }

        BaseStyle IInputEditor.GetStyles()
        {
            return this.Styles;
        }

        /// <summary>
        /// Gets or sets the search method used in auto-suggest mode.
        /// </summary>
        /// <remarks>
        /// This property is relevant if the editor has an <see cref="C1.Win.Input.C1ComboBox.Items"/> collection
        /// or the editor is bound to data that contains string values.
        /// <br>The search mode applies if history suggestions are enabled; that is, if the AutoCompleteSource is set to CustomSource.</br>
        /// </remarks>
        [DefaultValue(AutoSuggestMode.Default)]
        [C1Category("Behavior")]
        [C1Description("C1ComboBox.AutoSuggestMode", "The search method used in auto-suggest mode.")]
        public AutoSuggestMode AutoSuggestMode { get; set; }

        /// <summary>
        /// Gets or sets the ImageList to get the images to display in the combobox items.
        /// </summary>
        /// <remarks>
        /// ItemsImageList lets you associate an ImageList to the C1ComboBox control and use its images for the items within this combo box.
        /// This property can only be set via code, it is not available in the Properties Window.
        /// </remarks>
        [C1Category("Appearance")]
        [C1Description("C1ComboBox.ItemsImageList", "The ImageList to get the images to display in the combobox items.")]
        [DefaultValue(null)]
        public ImageList ItemsImageList
        {
            get { return _imgList; }
            set
            {
                if (_imgList != value)
                {
                    if (_imgList != null)
                    {
                        // The handler moves to the new list, so disposing a list that is no longer
                        // assigned has no effect here.
                        _imgList.Disposed -= OnImageList_Disposed;
                    }

                    _imgList = value;

                    if (_imgList != null)
                    {
                        _imgList.Disposed += OnImageList_Disposed;
                    }
                }
            }
        }

        /// <summary>
        /// This is the designer's serialization check; an empty collection is not written out.
        /// </summary>
        protected bool ShouldSerializeItems()
        {
            return Items.Count > 0;
        }

        protected void ResetItems()
        {
            Items.Clear();
        }

        /// <summary>
        /// Gets or sets the data source for items of this C1ComboBox control.
        /// If you specify a DataSource, the control binds to the data source that you specify and
        /// automatically populates the items of this C1ComboBox control with the data from the assigned data source.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1ComboBox.ItemsDataSource", "The data source for items of this C1ComboBox control.")]
        [AttributeProvider(typeof(IListSource))]
        [DefaultValue(null)]
        public object ItemsDataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource != value)
                {
                    _dataSource = value;

                    SetItemsDataSource(_dataSource);
                }
            }
        }

        /// <summary>
        /// Gets or sets the property to display items for this C1ComboBox control.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1ComboBox.ItemsDisplayMember", "The property to display items for this C1ComboBox control.")]
        [DefaultValue("")]
        public string ItemsDisplayMember
        {
            get { return _itemsDisplayMember; }
            set
            {
                if (_itemsDisplayMember != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        _itemsDisplayMember = string.Empty;
                    }
                    else
                    {
                        _itemsDisplayMember = value;
                    }

                    SetItemsDataSource(_dataSource);
                }
            }
        }

        /// <summary>
        /// Gets or sets the path of the property to use as the actual value for the items in the C1ComboBox control.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1ComboBox.ItemsValueMember", "The path of the property to use as the actual value for the items in the C1ComboBox control.")]
        [DefaultValue("")]
        public string ItemsValueMember
        {
            get { return _itemsValueMember; }
            set
            {
                if (_itemsValueMember != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        _itemsValueMember = string.Empty;
                    }
                    else
                    {
                        _itemsValueMember = value;
                    }
                }
                // This rebinds on every assignment, even when the member is unchanged, so
                // assigning the same name refreshes the items.
                SetItemsDataSource(_dataSource);
            }
        }

        /// <summary>
        /// Gets or sets the C1ComboBox item that is selected.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ComboBoxItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;

                    // get equal item from collection and select it in dropdown form.
                    if (IsDroppedDownWithHistory && _selectedItem != null)
                    {
                        // In history mode the form shows the items in _newItems, which are
                        // separate instances, so the match is made by display text and is null
                        // when no history entry has that text.
                        _dropDownForm.SelectedItem = _newItems.FirstOrDefault(x => x.DisplayText == _selectedItem.DisplayText);
                    }
                    else if (DroppedDown)
                    {
                        _dropDownForm.SelectedItem = _selectedItem;
                    }

                    SpinItem();

                    UpdateIcon();

                    OnSelectedItemChanged(EventArgs.Empty);
                }

                // This runs even when the item is unchanged, so the index always follows the item.
                // An item that is not in Items gives -1, which then clears _selectedItem again,
                // after SelectedItemChanged has already fired.
                SelectedIndex = Items.IndexOf(_selectedItem);
            }
        }

        /// <summary>
        /// Gets or sets the value of the selected item.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedValue
        {
            get { return SelectedItem?.Value; }
            set
            {
                // The match is by reference or by Equals, so a null value matches an item whose
                // Value is null. If nothing matches, the setter throws and the selection is left
                // unchanged.
                var item = Items.FirstOrDefault(x => x.Value == value || (x.Value != null && x.Value.Equals(value)));
                if (item == null)
                {
                    throw new ArgumentOutOfRangeException(Strings.ExceptionMessages.ValueNotFoundInItems);
                }

                SelectedItem = item;
            }
        }

        /// <summary>
        /// Gets or sets the zero-based index of the currently selected item in the C1ComboBox control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;

                    if (_selectedIndex == -1)
                    {
                        // The field is cleared directly, so clearing through the index raises
                        // SelectedIndexChanged but not SelectedItemChanged, and it leaves the icon
                        // and text box default text as they were.
                        _selectedItem = null;
                    }
                    else
                    {
                        // _selectedIndex is assigned first, so the SelectedItem setter's trailing
                        // SelectedIndex assignment usually finds the same value and stops. It only
                        // recurses once if the same item instance also sits earlier in Items, and
                        // then IndexOf moves the index to that earlier position.
                        SelectedItem = Items[_selectedIndex];
                    }

                    OnSelectedIndexChanged(EventArgs.Empty);

                    _suggestController.NotifySelectedIndexChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the spinner moves to the first item when
        /// it reaches the last, or to the last when it reaches the first.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1ComboBox.AllowSpinLoop", "Determines whether the spinner moves to the first item when it reaches the last, or to the last when it reaches the first.")]
        [DefaultValue(false)]
        public bool AllowSpinLoop { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of items to be shown in the drop-down portion of the C1ComboBox.
        /// </summary>
        /// <value>
        /// The maximum number of items to be shown in the drop-down portion. The default is 0.
        /// This property controls how many item drop down when the C1ComboBox is displayed, but does not limit the number of item in your collection.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1ComboBox.MaxDropDownItems", "The maximum number of items to be shown in the drop-down portion of the C1ComboBox.")]
        [DefaultValue(0)]
        public int MaxDropDownItems
        {
            get { return _maxDropDownItems; }
            set
            {
                // Only 0 to 100 are accepted; 0 is the default.
                if (value < 0 || value > 100)
                {
                    throw new System.ArgumentOutOfRangeException("MaxDropDownItems", string.Format(Strings.ExceptionMessages.WrongMaxDropDownItems, value));
                }

                _maxDropDownItems = value;
            }
        }

        /// <summary>
        /// Gets or sets the C1ComboBox item mode.
        /// </summary>
        /// <remarks>
        /// This property specifies a display mode for C1ComboBox items. Set to <see cref="ComboBoxItemMode.HtmlPattern" />
        /// to display items in HTML format defined through the <see cref="HtmlPattern" /> property.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("C1ComboBox.ItemMode", "The C1ComboBox item mode.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(ComboBoxItemMode.Default)]
        public ComboBoxItemMode ItemMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the C1ComboBox displays
        /// a tooltip for the highlighted drop-down list item or not.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1ComboBox.ShowTooltip", "Indicates whether the C1ComboBox displays a tooltip for the highlighted drop-down list item or not.")]
        [DefaultValue(false)]
        public bool ShowTooltip { get; set; }

        /// <summary>
        /// Specifies data source to fill in items of this C1ComboBox control. 
        /// </summary>
        /// <param name="dataSource">The data source for items of this C1ComboBox control.</param>
        /// <param name="selectedIndex">The value specifying item index to select.</param>
        public void SetItemsDataSource(object dataSource, int selectedIndex = -1)
        {
            // Handlers stay attached only to a BindingSource, and only while it is the current
            // source. Passing the same BindingSource again keeps the existing hookup. Any other
            // kind of source detaches the old one.
            if (dataSource != _bindingSource)
            {
                // if the source is changing, turn off events
                if (_bindingSource != null)
                {
                    _bindingSource.ListChanged -= OnBindingSource_ListChanged;
                    _bindingSource.PositionChanged -= OnBindingSource_PositionChanged;
                }

                BindingSource bs = dataSource as BindingSource;
                if (bs != null)
                {
                    // plug in the binding source
                    _bindingSource = bs;
                    _bindingSource.ListChanged += OnBindingSource_ListChanged;
                    _bindingSource.PositionChanged += OnBindingSource_PositionChanged;
                }
                else
                {
                    _bindingSource = null;
                }
            }

            if (dataSource == null)
            {
                SetItemsFromList(null);
                return;
            }

            Type t = dataSource as Type;

            // A Type is only treated as a source when it is an enum. Its values become the items.
            if ((t != null) && t.IsEnum)
            {
                // we are handling Enum here
                SetItemsFromList(System.Enum.GetValues(t));
                return;
            }

            // The checks run in order: IList, then IListSource, then any IEnumerable. A string is
            // an IEnumerable, so it yields one item per character. An object that is none of these
            // leaves Items unchanged.
            IList list = dataSource as IList;
            if (list != null)
            {
                SetItemsFromList(list);
            }
            else
            {
                IListSource src = dataSource as IListSource;
                if (src != null)
                {
                    SetItemsFromList(src.GetList());
                }
                else
                {
                    IEnumerable ie = dataSource as IEnumerable;
                    if (ie != null)
                    {
                        SetItemsFromList(ie);
                    }
                }
            }
        }

        #region IDropDownControl implementation (incl. events)

        /// <summary>
        /// Occurs before a tooltip is displayed for a highlighted drop-down list item.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1ComboBox.TooltipShowing", "Occurs before a tooltip is displayed for a highlighted drop-down list item.")]
        public event EventHandler<ItemTooltipShowingEventArgs> TooltipShowing;

        /// <summary>
        /// Raises the <see cref="TooltipShowing"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ItemTooltipShowingEventArgs"/> that contains the event data.</param>
        protected virtual void OnTooltipShowing(ItemTooltipShowingEventArgs e)
        {
            if (TooltipShowing != null)
            {
                TooltipShowing(this, e);
            }
        }

        #endregion

        #region Property Changed

        /// <summary>
        /// Occurs when the <see cref="SelectedItem" /> property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1ComboBox.SelectedItemChanged", "Occurs when the SelectedItem property changes.")]
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Raises the <see cref="SelectedItemChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnSelectedItemChanged(EventArgs e)
        {
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, e);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="SelectedIndex" /> property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1ComboBox.SelectedIndexChanged", "Occurs when the SelectedIndex property changes.")]
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Raises the <see cref="SelectedIndexChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
        }

        #endregion

        #region Implementing IComboBoxForm

        bool ComboBoxOwner.IsRightToLeft
        {
            get { return RightToLeft == RightToLeft.Yes; }
        }

        string ComboBoxOwner.StyleIndices()
        {
            if (ItemMode == ComboBoxItemMode.HtmlPattern)
            {
                // The pattern is turned into a format string. For example, "<div>{Text}</div>"
                // becomes "<div>{0}</div>".
                return HtmlPattern.Replace("{Text}", "{0}");
            }

            return "{0}";
        }

        List<ComboBoxItem> ComboBoxOwner.GetNewFormItems()
        {
            // The history items are used only while suggesting with a custom source; see
            // GetSuggestionItems.
            return GetSuggestionItems(_suggestController.IsSuggesting,
                AutoCompleteSource == AutoCompleteSource.CustomSource);
        }
       
        bool IAutoCompleteHost.IsImeCharComposition => EditorCore2.IsImeCharComposition;

        int IAutoCompleteHost.TotalItemsCount
        {
            get
            {
                if (AutoCompleteSource != AutoCompleteSource.CustomSource)
                {
                    return Items.Count;
                }

                // In history mode the getter reports HistoryList, so this counts Items, not the
                // custom source.
                return AutoCompleteCustomSource.Count;
            }
        }

        bool IAutoCompleteHost.HideSelection
        {
            get => HostedTextBox.HideSelection;
            set => HostedTextBox.HideSelection = value;
        }

        int IAutoCompleteHost.GetHighlightedIndex()
        {
            return _dropDownForm.IndexOfHighlighted();
        }

        void IAutoCompleteHost.SetItems(AutoSuggestMode suggestMode, string text)
        {
            // Suggestions can start before the list has ever opened, so the form is created on
            // demand.
            if (_dropDownForm == null)
            {
                CreateDropDownForm();
            }
            _dropDownForm.FilterItems(suggestMode, text);
        }

        string IAutoCompleteHost.GetDisplayText(int index)
        {
            if (AutoCompleteSource == AutoCompleteSource.CustomSource)
            {
                // This uses the same source choice as TotalItemsCount, so an index valid for one
                // is valid for the other.
                return AutoCompleteCustomSource[index];
            }

            return Items[index].SearchText;
        }

        void IAutoCompleteHost.SetText(string text)
        {
            _comboTextBox.SetText(text);
        }

        bool IItemValueSource.HasItemValue
        {
            get
            {
                if (SelectedItem != null && _comboTextBox.IsCurrentValue(SelectedItem.Value))
                {
                    return true;
                }

                // Outside the selected item, the current value counts only when it is not null or
                // DBNull and some item's Value equals it.
                return !ValueHelpers.IsNullOrDbNull(Value) && Items.FirstOrDefault(x => Value.Equals(x.Value)) != null;
            }
        }

        string IItemValueSource.GetItemDisplayText()
        {
            if (SelectedItem != null && _comboTextBox.IsCurrentValue(SelectedItem.Value))
            {
                return SelectedItem.DisplayText;
            }

            if (!ValueHelpers.IsNullOrDbNull(Value))
            {
                return Items.FirstOrDefault(x => Value.Equals(x.Value))?.DisplayText;
            }

            return string.Empty;
        }

        SuggestController IItemValueSource.SuggestController
        {
            get { return _suggestController; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets or sets a custom StringCollection to use when the AutoCompleteSource property is set to CustomSource.
        /// </summary>
        [C1Description("C1TextBox.AutoCompleteCustomSource", "A custom StringCollection to use when the AutoCompleteSource property is set to CustomSource.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design.Core", typeof(UITypeEditor))]
        public override AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                // The collection is created on first read and hooked at once, so later edits to it
                // keep _newItems in step.
                if (_autoCompleteCustomSource == null)
                {
                    _autoCompleteCustomSource = new AutoCompleteStringCollection();
                    _autoCompleteCustomSource.CollectionChanged += OnAutoCompleteCustomSourceChanged;
                }

                return _autoCompleteCustomSource;
            }
            set
            {
                if (_autoCompleteCustomSource != value)
                {
                    if (_autoCompleteCustomSource != null)
                    {
                        _autoCompleteCustomSource.CollectionChanged -= OnAutoCompleteCustomSourceChanged;
                    }

                    _autoCompleteCustomSource = value;
                    // _newItems is rebuilt from the new collection before its change handler is
                    // attached, so it reflects the assigned contents at once.
                    GetAutoCompleteItems();

                    if (_autoCompleteCustomSource != null)
                    {
                        _autoCompleteCustomSource.CollectionChanged += OnAutoCompleteCustomSourceChanged;
                    }

                    SetActiveAutoComeleteSource();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value specifying the source of complete strings used for automatic completion.
        /// </summary>
        [C1Description("C1TextBox.AutoCompleteSource", "Specifies the source of complete strings used for automatic completion.")]
        [DefaultValue(AutoCompleteSource.ListItems)]
        public override AutoCompleteSource AutoCompleteSource
        {
            get
            {
                // HistoryList is never stored in the base property. The base holds CustomSource
                // plus this flag, and the getter reports HistoryList, so comparisons with
                // CustomSource are false in history mode.
                if (_useHistorySuggestions)
                {
                    return AutoCompleteSource.HistoryList;
                }

                return base.AutoCompleteSource;
            }
            set
            {
                if (value == AutoCompleteSource.HistoryList)
                {
                    _useHistorySuggestions = true;
                    base.AutoCompleteSource = AutoCompleteSource.CustomSource;
                }
                else
                {
                    _useHistorySuggestions = false;
                    base.AutoCompleteSource = value;
                }

                SetActiveAutoComeleteSource();
            }
        }

        /// <summary>
        /// Gets or sets an option that controls how automatic completion works for the control.
        /// </summary>
        [C1Description("C1DropDownTextControlBase.AutoCompleteMode", "An option that controls how automatic completion works for the control.")]
        [DefaultValue(AutoCompleteMode.None)]
        public override AutoCompleteMode AutoCompleteMode
        {
            get { return _autoCompleteMode; }
            set
            {
                _autoCompleteMode = value;

                // The base is always kept at None. Suggestions come from _suggestController and
                // the drop-down form, and the requested mode is only stored here.
                base.AutoCompleteMode = AutoCompleteMode.None;
            }
        }

        /// <summary>
        /// Lefts the DropDown form.
        /// </summary>
        protected override void DestroyForm()
        {
            if (_dropDownForm != null)
            {
                _dropDownForm.TooltipShowing -= OnDropDownForm_TooltipShowing;
            }

            base.DestroyForm();
        }

        /// <summary>
        /// Handles initialization of DropDown form after user clicks on DropDown button.
        /// </summary>
        protected override void DropDownClicked()
        {
            // In DropDownList mode the button click is ignored here. Opening is done in OnClick
            // instead, so a click anywhere on the control opens the list.
            if (DropDownStyle != C1.Win.Input.DropDownStyle.DropDownList)
            {
                base.DropDownClicked();
            }
        }

        /// <summary>
        /// Handles event that occurs when DropDown control is shown.
        /// </summary>
        /// <param name="e">Contains event data.</param>
        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);

            if (!_suggestController.IsSuggesting)
            {
                // The current selection is kept on opening only if it still matches the text;
                // otherwise it is cleared. This is skipped while suggesting, so filtering is not
                // undone.
                if (!(SelectedIndex > -1 && IsItemAlreadyEqualsToText()))
                {
                    SelectedIndex = -1;
                }

                _dropDownForm.SelectedItem = SelectedItem;

                if (SelectedItem != null)
                {
                    // This scrolls the selected item into view in the opened list.
                    _dropDownForm.ShowItem(SelectedItem);
                }
            }
        }

        /// <summary>
        /// Handles end of user interaction with editor.
        /// </summary>
        /// <param name="clickedElement">Element that was clicked by user.</param>
        protected override void OnPostChanges(C1.Framework.Element clickedElement)
        {
            var itemElement = clickedElement as ComboBoxItemElement;

            if (itemElement != null)
            {
                ApplyItem(itemElement.GetComboBoxItem());
                EditorCore2.UpdateSelection();
            }
        }

        /// <summary>
        /// Preprocess DD from opening
        /// </summary>
        protected override void DropDownFormOpening()
        {
            // With no items the base opening step is skipped, so an empty list is never shown.
            if (Items.Count > 0)
            {
                _dropDownForm.RefreshItems();
                base.DropDownFormOpening();
            }
        }

        /// <summary>
        /// Creates the DropDown form.
        /// </summary>
        /// <returns>DropDown form.</returns>
        protected override IDropDownForm CreateDropDownForm()
        {
            _dropDownForm = new ComboBoxDropDownForm(this, this, this);
            _dropDownForm.TooltipShowing += OnDropDownForm_TooltipShowing;

            return _dropDownForm;
        }

        internal ComboBoxDropDownForm DropDownFormInstance
        {
            get { return _dropDownForm as ComboBoxDropDownForm; }
        }

        /// <summary>
        /// Gets icon for current items list item.
        /// </summary>
        protected override void UpdateIcon()
        {
            if (SelectedItem != null)
            {
                if (ItemMode == ComboBoxItemMode.Html || ItemMode == ComboBoxItemMode.HtmlPattern)
                {
                    // In HTML modes the item image comes from the drop-down form, so the form is
                    // created on demand even while closed.
                    if (_dropDownForm == null)
                    {
                        CreateDropDownForm();
                    }
                    var img = _dropDownForm.GetItemImage(_selectedItem);
                    if (img != null)
                    {
                        // When no image is produced, the previous icon is left in place.
                        _dropDownView.Icon = new C1BitmapIcon() { Size = DefaultIconSize, Source = img };
                    }
                }
                else
                {
                    _dropDownView.Icon = SelectedItem.Icon;
                }
            }
            else
            {
                base.UpdateIcon();
            }
        }

        /// <summary>
        /// Raises the TextChanged event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            // Text that no longer matches an item clears the selection. The check itself selects a
            // matching item when there is one.
            if (TranslateValue && !IsItemAlreadyEqualsToText())
            {
                SelectedIndex = -1;
            }

            base.OnTextChanged(e);

            // VSI 75366 - C1ComboBox, in case dd-list is opened and item selected,
            // a blank is printed in "SelectedItem.DisplayText" after deleting text in TextBoxPart."
            if (!_suggestController.IsSuggesting && DroppedDown && SelectedIndex > -1)
            {
                if (SelectedItem?.DisplayText?.ToString() != Text)
                {
                    // While the list is open, text that differs from the selected item's display
                    // text removes the highlight from the form, but SelectedIndex is left as it
                    // is.
                    _dropDownForm.SelectedItem = null;
                }
            }

            _suggestController.NotifyTextChanged();
        }

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);

            // After a value change, the selection is kept only if the text still matches an item,
            // and never altered while suggesting.
            if (!_suggestController.IsSuggesting && !(SelectedIndex > -1 && IsItemAlreadyEqualsToText()))
            {
                SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        /// <param name="e">Instance of EventArgs.</param>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            if (DropDownStyle == Input.DropDownStyle.DropDownList)
            {
                // The base is called directly to bypass the DropDownList check in the override
                // above.
                base.DropDownClicked();
            }
        }

        /// <summary>
        /// Raises the MouseWheel event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            var args = e as HandledMouseEventArgs;

            if (args != null)
            {
                // A wheel event already marked handled, for example by the base, is left alone.
                if (args.Handled)
                {
                    return;
                }
            }

            // The wheel steps through items only while the list is closed and the text box is
            // editable. Wheel up moves to the previous item, like the Up key.
            if (!HostedTextBox.ReadOnly && !DroppedDown)
            {
                if (e.Delta > 0)
                {
                    if (MovePrevItem())
                    {
                        if (args != null)
                        {
                            args.Handled = true;
                        }
                    }
                }
                else
                {
                    if (MoveNextItem())
                    {
                        if (args != null)
                        {
                            args.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the KeyDown event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // When an earlier handler has already dealt with the key, the combo's own handling is
            // skipped, but the base still sees the key.
            if (e.Handled)
            {
                base.OnKeyDown(e);
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Escape restores the text from the selected item before the list closes.
                    if (SelectedItem != null)
                    {
                        SpinItem();
                    }
                    if (DroppedDown)
                    {
                        DroppedDown = false;
                        e.Handled = true;
                    }
                    break;

                case Keys.Enter:
                    if (DroppedDown)
                    {
                        // Enter commits only when a row is highlighted, but it always closes the
                        // list and consumes the key.
                        if (_dropDownForm.SelectedItem != null)
                        {
                            ApplyItem(_dropDownForm.SelectedItem);
                        }
                        DroppedDown = false;
                        e.Handled = true;
                    }
                    break;

                case Keys.F4:
                    if (DroppedDown)
                    {
                        // F4 while open commits the highlighted row. A null highlight clears the
                        // selection through ApplyItem.
                        ApplyItem(_dropDownForm.SelectedItem);
                    }
                    DroppedDown = !DroppedDown;

                    if (!DroppedDown && SelectedItem != null)
                    {
                        SpinItem();
                    }
                    e.Handled = true;
                    break;

                case Keys.Down:
                    e.Handled = MoveNextItem();
                    break;

                case Keys.PageDown:
                    e.Handled = MoveNextPageItem();
                    break;

                case Keys.Up:
                    e.Handled = MovePrevItem();
                    break;

                case Keys.PageUp:
                    e.Handled = MovePrevPageItem();
                    break;

                default:
                    // In DropDownList mode, any other key opens the list and jumps to the item
                    // KeySearch matches. The key counts as handled only if an item was found.
                    if (DropDownStyle == Input.DropDownStyle.DropDownList)
                    {
                        if (!DroppedDown)
                        {
                            DroppedDown = true;
                        }
                        e.Handled = MoveToMatchingItem(e.KeyCode);
                    }
                    break;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raises the DropDownClosed event.
        /// </summary>
        /// <param name="e">An EventArgs that provides information about the event.</param>
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);

            _suggestController.NotifyDropDownClosed();
        }

        protected override void ApplyStyle()
        {
            // Items are reloaded before the base restyles, and the new theme and DPI are pushed to
            // the form afterwards. Both steps are skipped while no form exists.
            _dropDownForm?.ReloadItems();

            base.ApplyStyle();

            if (AutoSize)
            {
                // With AutoSize the height follows the preferred size after every style change.
                Height = GetPreferredSize(Size).Height;
            }

            _dropDownForm?.ApplyStyleAndRefresh(ThemeProvider.CurrentTheme, DeviceDpi);
        }
        #endregion

        #region Private members

        private bool IsDroppedDownWithHistory
        {
            get
            {
                return _suggestController.IsSuggesting
                       && AutoCompleteSource == AutoCompleteSource.CustomSource
                       && DroppedDown;
            }
        }

        internal List<ComboBoxItem> GetSuggestionItems(bool changeCasing, bool useHistorySuggestions)
        {
            // When both flags are set, the live _newItems list is returned itself, not a copy.
            // With only the first flag set, a copy sorted by DisplayText is returned; otherwise a
            // copy in collection order.
            if (changeCasing & useHistorySuggestions)
            {
                return _newItems;
            }
            if (changeCasing)
            {
                return Items
                    .OrderBy(item => item.DisplayText)
                    .ToList();
            }

            return Items.ToList();
        }

        internal void ApplyItem(ComboBoxItem item)
        {
            // An ordinary item is applied through Text, and OnTextChanged then finds and selects
            // the matching item. A null item or a scroll-button item goes straight to
            // SelectedItem, so null clears the selection.
            if (item != null && !item.IsScrollButtonItem)
            {
                Text = item.DisplayText;
            }
            else
            {
                SelectedItem = item;
            }
        }

        private void SpinItem()
        {
            // This writes the selected value, or null when there is none, as the text box default
            // text, which restores the shown text to the selection.
            _comboTextBox.SetDefaultText(_selectedItem?.Value);
        }

        private bool IsItemAlreadyEqualsToText()
        {
            // The search starts at the current selection, so when several items share a text, the
            // one at or after the current selection wins. Skip(-1) behaves like Skip(0), so with
            // no selection the whole list is searched. This check also selects the match, so
            // callers that only test for equality still change SelectedItem.
            var itemAlreadyEquals = Items.Skip(SelectedIndex)
                .FirstOrDefault(x => ItemEquals(x, Text));

            if (itemAlreadyEquals != null)
            {
                SelectedItem = itemAlreadyEquals;
                return true;
            }
            // The second pass over the whole list covers matches before the current selection.
            // With index 0 or -1 the first pass already saw every item.
            if (SelectedIndex > 0)
            {
                itemAlreadyEquals = Items.FirstOrDefault(x => ItemEquals(x, Text));

                if (itemAlreadyEquals != null)
                {
                    SelectedItem = itemAlreadyEquals;
                    return true;
                }
            }

            return false;
        }

        // equal items search in text
        private bool ItemEquals(ComboBoxItem item, string text)
        {
            // tfs 74288 C1ComboBox, it's impossible to select items from the list.
            string x = TranslateValue ? item.DisplayText : item.Value?.ToString();

            return !string.IsNullOrEmpty(x) && x.Equals(text, StringComparison.InvariantCultureIgnoreCase);
        }

        // get selected item in dd form.
        private int GetDropDownSelectedItem()
        {
            if (!DroppedDown)
            {
                return SelectedIndex;
            }

            // While the list is open, positions refer to the visible, possibly filtered rows of
            // the form. GetDropDownItem maps them back to indices in Items.
            return _dropDownForm.IndexOfHighlighted();
        }

        // get items count in dd form.
        private int GetDropDownItemsCount()
        {
            if (!DroppedDown)
            {
                return Items.Count;
            }

            return _dropDownForm.CountVisibleItems();
        }

        // get item from dd form
        private int GetDropDownItem(int index)
        {
            if (!DroppedDown)
            {
                return index;
            }

            var formItem = _dropDownForm.GetVisibleItemAt(index);

            if (IsDroppedDownWithHistory)
            {
                // In history mode the visible rows are history entries. They are mapped to Items
                // by display text, and an entry with no matching item gives -1.
                formItem = Items.FirstOrDefault(x => x.DisplayText == formItem.DisplayText);
            }

            if (formItem == null)
            {
                return -1;
            }

            return Items.IndexOf(formItem);
        }

        private bool MoveToMatchingItem(Keys key)
        {
            var x = _keySearch.GetMatchingItem(key);
            if (x != null)
            {
                SelectedItem = x;
                return true;
            }

            return false;
        }

        private bool MoveNextItem()
        {
            bool res = false;

            // With no selection but some typed text, Down first tries to select the item whose
            // text matches, and selects the text box content if one is found.
            if (SelectedIndex == -1 && Text != "")
            {
                res = IsItemAlreadyEqualsToText();

                if (res)
                {
                    SelectAll();
                }
            }

            // explicitly used DD's selected item index
            if (!res)
            {
                // From no selection (-1), this moves to index 0. Going past the last item wraps to
                // the first only with AllowSpinLoop, and never when the list is empty. The key
                // counts as handled even when nothing moves.
                var index = GetDropDownSelectedItem() + 1;
                var itemsCount = GetDropDownItemsCount();

                if (index >= 0 && index < itemsCount)
                {
                    SelectedIndex = GetDropDownItem(index);
                }
                else if (AllowSpinLoop && index > 0)
                {
                    SelectedIndex = GetDropDownItem(0);
                }

                res = true;
            }

            return res;
        }

        private bool MoveNextPageItem()
        {
            // The page size is fixed at 22 items. For example, at index 30 of 40 items, 30 + 22 =
            // 52 is out of range, so the selection clamps to the last item, 39.
            const int pageCount = 22;
            var index = GetDropDownSelectedItem() + pageCount;
            var itemsCount = GetDropDownItemsCount();

            if (index >= 0 && index < itemsCount)
            {
                SelectedIndex = GetDropDownItem(index);
            }
            else if (itemsCount > 0)
            {
                SelectedIndex = GetDropDownItem(itemsCount - 1);
            }
            return true;
        }

        private bool MovePrevItem()
        {
            bool res = false;

            if (SelectedIndex == -1 && Text != "")
            {
                res = IsItemAlreadyEqualsToText();

                if (res)
                {
                    SelectAll();
                }
            }
            // explicitly used DD's selected item index
            if (!res)
            {
                var index = GetDropDownSelectedItem();
                var itemsCount = GetDropDownItemsCount();
                // Up with no selection jumps to the last item. From index 0, nextIndex becomes -1,
                // which wraps only with AllowSpinLoop.
                var nextIndex = index == -1 ? itemsCount - 1 : index - 1;

                if (nextIndex >= 0 && nextIndex < itemsCount)
                {
                    SelectedIndex = GetDropDownItem(nextIndex);
                }
                else if (AllowSpinLoop && nextIndex == -1)
                {
                    SelectedIndex = GetDropDownItem(itemsCount - 1);
                }

                res = true;
            }

            return res;
        }

        private bool MovePrevPageItem()
        {
            const int pageCount = 22;
            // PageUp clamps to the first item. From index 10, 10 - 22 = -12, so index 0 is
            // selected; this also applies with no selection.
            int index = GetDropDownSelectedItem() - pageCount;
            int itemsCount = GetDropDownItemsCount();

            if (index >= 0 && index < itemsCount)
            {
                SelectedIndex = GetDropDownItem(index);
            }
            else if (itemsCount > 0)
            {
                SelectedIndex = GetDropDownItem(0);
            }
            return true;
        }

        private void SetItemsFromList(IEnumerable list)
        {
            // Notification is switched off for the clear and the whole refill, and switched back
            // on at the end, so OnItemsCollectionChanged is not expected to run for each added
            // item.
            Items.AllowNotifyCollectionChanged = false;

            Items.Clear();

            if (list != null)
            {
                // Determine Display Property
                var pd = string.IsNullOrEmpty(ItemsDisplayMember) ? ItemsValueMember : ItemsDisplayMember;

                foreach (var dataItem in list)
                {
                    var lbi = new ComboBoxItem(this)
                    {
                        DisplayText = ObjectConversions.GetColumnOrPropertyValue(dataItem, pd)?.ToString(),
                        Value = ObjectConversions.GetColumnOrPropertyValue(dataItem, ItemsValueMember),
                        DataSourceItem = dataItem,
                    };

                    Items.Add(lbi);
                }
            }

            Items.AllowNotifyCollectionChanged = true;
        }

        private void SetActiveAutoComeleteSource()
        {
            // History mode feeds the base a private collection of item display texts, rebuilt on
            // every call. All other modes hand the base the user's custom source, which may be
            // null.
            if (AutoCompleteSource == AutoCompleteSource.HistoryList)
            {
                if (_autoComplete == null)
                {
                    _autoComplete = new AutoCompleteStringCollection();
                }

                _autoComplete.Clear();

                if (Items.Count > 0)
                {
                    _autoComplete.AddRange(
                        Items.Select(x => x.DisplayText).ToArray()
                        );
                }

                base.AutoCompleteCustomSource = _autoComplete;
            }
            else
            {
                base.AutoCompleteCustomSource = _autoCompleteCustomSource;
            }
        }

        private void GetAutoCompleteItems()
        {
            if (_autoCompleteCustomSource == null)
            {
                // With no custom source the history items are emptied in place.
                _newItems.Clear();
            }
            else
            {
                // The list is replaced, not filled in place, so any list taken earlier from
                // GetSuggestionItems keeps the old entries. Each string becomes an item with only
                // Value set.
                _newItems = _autoCompleteCustomSource.Cast<string>()
                .Select(x => new ComboBoxItem { Value  = x })
                .ToList();
            }
        }
        internal override bool SupportsUia
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Automation Peer
        protected override UiaControl CreateUiaControl()
        {
            return new DropDownEditorProvider(this);
        }
        #endregion
    }
}
