using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using C1.Util.Licensing;
using C1.Win.Input.Localization;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.Input.UIAutomation;

namespace C1.Win.Input
{
    /// <summary>
    /// The <see cref="C1CheckBox"/> represents the Windows checkbox control.
    /// </summary>
    [C1Description("C1CheckBox", "Represents a Windows checkbox control.")]
    [DefaultProperty("Checked")]
    [DefaultEvent("CheckedChanged")]
    [DefaultBindingProperty("CheckState")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [ToolboxItemAttribute(true)]
    [ToolboxBitmap(typeof(C1CheckBox), "C1CheckBox.png")]
    [Designer("C1.Win.Input.Design.C1CheckBoxDesigner")]
    public class C1CheckBox : Base.C1ButtonBase, IValueBindable
    {
        #region Private Members

        /// <summary>
        /// _checkState is the single source of truth. Checked is derived from it, and _checkBox
        /// only mirrors it for drawing.
        /// </summary>
        private CheckState _checkState;
        private CheckBoxStateBase _checkBox;

        private string _dataMember = "";

        private object _dataSource;
        /// <summary>
        /// The initial value is boolean false, which matches the default DataType of bool and the
        /// default Unchecked state.
        /// </summary>
        private object _controlValue = false;
        /// <summary>
        /// This is the last value assigned through Value. DataType uses it to restore the original
        /// value when switching back to its type.
        /// </summary>
        private object _controlValueCache;
        /// <summary>
        /// _valueBound and _updating break the loop between CheckState and Value. _valueBound stops
        /// Value from re-deriving CheckState while CheckState pushes into Value. _updating stops
        /// CheckState from writing Value while RefreshValue sets it.
        /// </summary>
        private bool _valueBound;
        private bool _updating;
        private bool _disableOnNoData = true;

        private TranslateValues _config;
        private Type _dataType = typeof(bool);

        #endregion
        #region ** Properties

        #region AutoCheck
        /// <summary>
        /// Gets or sets a value indicating whether the Checked or CheckState value and the appearance of the
        /// <see cref="C1CheckBox"/> automatically changes when the <see cref="C1CheckBox"/> is clicked.
        /// </summary>
        /// <remarks>When AutoCheck is true, the Checked value toggles between false and true when the user clicks <b>C1CheckBox</b>. 
        /// When AutoCheck is false, the Checked property does not automatically toggle when the user clicks the control. 
        /// AutoCheck is true by default.</remarks>
        [C1Category("Behavior")]
        [C1Description("C1CheckBox.AutoCheck", "A value indicating whether the Checked or CheckState values and the C1CheckBox's appearance are automatically changed when the C1CheckBox is clicked.")]
        [DefaultValue(true)]
        public bool AutoCheck { get; set; } = true;

#endregion AutoCheck

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1CheckBox"/> class.
        /// </summary>
        public C1CheckBox() : base(new CheckBoxControlOptions())
        {
            ProviderInfo.b(typeof(C1CheckBox), this);
            // Standard click handling is turned off. OnMouseUp raises Click and MouseClick itself,
            // and only for a left-button release while the element is pressed.
            SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, false);
            SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
            // _checkBox is only assigned inside the ButtonElement getter, so it must already have
            // been created through that getter before this line runs.
            _checkBox.SetCheckState(this.CheckState);
            this.Appearance = Appearance.Normal;
            this.CheckAlign = ContentAlignment.MiddleLeft;
            this.TextAlign = ContentAlignment.MiddleLeft;
            // Watching the bindings collection lets the control pick up a "Value" binding added
            // directly through DataBindings, not only through DataSource and DataMember.
            DataBindings.CollectionChanged += OnDataBindingsCollectionChanged;
        }
        #endregion

        #region Styles
        /// <summary>
        /// Gets or sets the style properties for the <see cref="C1CheckBox"/> class.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1CheckBox.Styles", "The C1CheckBox styles.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBoxStyles Styles
        {
            get { return ThemeProvider.CurrentTheme as CheckBoxStyles; }
            set
            {
                // The incoming style's settings are copied into the current theme object rather
                // than replacing it.
                if (!ReferenceEquals(ThemeProvider.CurrentTheme, value))  // prevent recursion
                    ThemeProvider.CurrentTheme.Copy(value);
            }
        }
        #endregion

        #region ** Methods
        /// <summary>
        /// Toggles the <see cref="CheckState"/> of the <see cref="C1CheckBox"/>
        /// when AutoCheck property is True.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnClick(EventArgs e)
        {
            // The click cycle is Unchecked to Checked, then Checked to Indeterminate when
            // ThreeState is on and to Unchecked otherwise. Indeterminate always goes to Unchecked.
            // Indeterminate is reachable by clicking only with ThreeState, but the CheckState
            // property accepts it regardless.
            if (AutoCheck)
            {
                switch (CheckState)
                {
                    case CheckState.Unchecked:
                        CheckState = CheckState.Checked;
                        break;
                    case CheckState.Checked:
                        if (ThreeState)
                        {
                            CheckState = CheckState.Indeterminate;
                        }
                        else
                        {
                            CheckState = CheckState.Unchecked;
                        }
                        break;
                    default:
                        CheckState = CheckState.Unchecked;
                        break;
                }
            }
            // The base Click is raised after the state change, so Click handlers see the new
            // state.
            base.OnClick(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // base.OnMouseUp runs after this check so that IsPressed still reflects the press
            // being released.
            if (e.Button == MouseButtons.Left && this.ButtonElement.IsPressed)
            {
                this.OnClick(e);
                this.OnMouseClick(e);
            }
            base.OnMouseUp(e);
        }
        #endregion
        #region Properties
        #region ThreeState

        [C1Category("Appearance")]
        [C1Description("C1CheckBox.ThreeState", "A value indicating whether the C1CheckBox will allow three check states rather than two.")]
        [DefaultValue(false)]
        public bool ThreeState
        {
            get;
            set;
        }
        #endregion // End of	Properties
        #endregion
        #region  Properties
        [C1Category("Appearance")]
        [C1Description("C1CheckBox.CheckState", "The state of the C1CheckBox.")]
        [DefaultValue(CheckState.Unchecked)]
        public CheckState CheckState
        {
            get { return _checkState; }
            set
            {
                if (_checkState != value)
                {
                    // Checked is read before the assignment because it is derived from
                    // _checkState. Indeterminate counts as checked, so moving from Checked to
                    // Indeterminate raises only CheckStateChanged.
                    bool oldValue = Checked;
                    _checkState = value;
                    _checkBox.SetCheckState(value);

                    if (oldValue != Checked)
                    {
                        // CheckedChanged is always raised before CheckStateChanged.
                        OnCheckedChanged(EventArgs.Empty);
                    }
                    OnCheckStateChanged(EventArgs.Empty);

                    // When the change comes from RefreshValue, Value already holds the source
                    // value and is not overwritten. Otherwise Value is updated, and _valueBound
                    // stops Value from feeding back into CheckState.
                    if (!_updating)
                    {
                        _valueBound = true;
                        this.Value = TranslateValues.ToValue(CheckState, DataType);
                        _valueBound = false;
                    }
                }
            }
        }

        #region Checked

        [C1Category("Appearance")]
        [C1Description("C1CheckBox.Checked", "A value indicating whether the C1CheckBox is in the checked state.")]
        [DefaultValue(false)]
        public bool Checked
        {
            // Indeterminate reports true here.
            get { return _checkState != CheckState.Unchecked; }
            set
            {
                // Setting true while Indeterminate changes nothing, because Checked is already
                // true.
                if (value != Checked)
                {
                    CheckState = value ? CheckState.Checked : CheckState.Unchecked;
                }
            }
        }
        #endregion

        #region CheckAlign
        /// <summary>
        /// Gets or sets the horizontal and vertical alignment of the check mark on a C1CheckBox control.
        /// </summary>
        /// <value>One of the <see cref="ContentAlignment"/> values.</value>
        [C1Category("Appearance")]
        [C1Description("C1CheckBox.CheckAlign", "The horizontal and vertical alignment of the check mark on a C1CheckBox control.")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment CheckAlign
        {
            get { return _checkBox.CheckAlign; }

            set
            {
                _checkBox.CheckAlign = value;
            }
        }
        #endregion

        #region TextAlign

        /// <summary>
        /// Gets or sets the alignment of the text on the button control.
        /// </summary>
        /// <value>One of the <see cref="ContentAlignment"/> values.</value>
        [C1Category("Appearance")]
        [C1Description("C1ButtonBase.TextAlign", "The alignment of the text on the button control.")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public override ContentAlignment TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }
        #endregion

        #region Appearance

        [C1Category("Appearance")]
        [C1Description("C1CheckBox.Appearance", "A value that determines the appearance of a C1CheckBox control.")]
        [DefaultValue(Appearance.Normal)]
        public Appearance Appearance
        {
            get { return _checkBox.Appearance; }
            set
            {
                if (_checkBox.Appearance != value)
                {
                    _checkBox.Appearance = value;
                    // The style is reapplied before AppearanceChanged fires, so handlers see the
                    // restyled control.
                    this.ApplyStyle();
                    OnAppearanceChanged(EventArgs.Empty);
                }
            }
        }
        #endregion
        #endregion

        #region IValueBindable Members and Events
        /// <summary>
        /// Gest or sets the data source object to which the control is bound.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1CheckBox.DataSource", "The data source object to which the control is bound.")]
        [DefaultValue(null)]
        [TypeConverter(typeof(DataSourceConverter))]
        [MergableProperty(false)]
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (!Equals(value, _dataSource))
                {
                    try
                    {
                        // A failed binding still records the source but drops the member, which
                        // leaves the control unbound.
                        SetDataBinding(value, _dataMember);

                        if (value == null)
                        {
                            _dataMember = "";
                        }
                    }
                    catch (Exception)
                    {
                        _dataSource = value;
                        _dataMember = "";
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the member of the data source object to which the control is bound when it is bound to members.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1CheckBox.DataMember", "The member of the data source object to which the control is bound.")]
        [DefaultValue("")]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        [MergableProperty(false)]
        public string DataMember
        {
            get
            {
                return _dataMember;
            }

            set
            {

                // Without a source, the member is only stored. It is used when DataSource is later
                // set.
                if (_dataSource == null)
                {
                    _dataMember = value;
                }
                else
                {
                    string oldMember = _dataMember;
                    try
                    {
                        SetDataBinding(_dataSource, value);
                    }
                    catch (Exception)
                    {
                        // On failure the previous member is rebound. An exception from that second
                        // attempt is not caught here.
                        SetDataBinding(_dataSource, oldMember);
                    }
                }
            }
        }

        #region DataType

        /// <summary>
        /// Gets the type of the underlying datasource value bound to the control.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1CheckBox.DataType", "The type of the Value property.")]
        [TypeConverter(typeof(DataTypeConverter))]
        [DefaultValue(typeof(bool))]
        public Type DataType
        {
            get { return _dataType; }
            set
            {
                if (value != _dataType)
                {
                    // If the cached value has the target type, it is restored instead of
                    // converting the current value. For example, after Value = 2 (int), switching
                    // DataType to bool converts the value to true, and switching back to int
                    // restores 2 rather than 1.
                    if (_controlValueCache != null && value.Equals(_controlValueCache.GetType()))
                    {
                        _controlValue = _controlValueCache;
                    }

                    // DBNull values, and any value when the type is object, are kept unconverted.
                    // Other values are converted with the invariant culture, and a failed
                    // conversion throws before _dataType changes.
                    if (!ValueHelpers.IsNullOrDbNull(_controlValue) && !value.Equals(typeof(object)))
                    {
                        _controlValue = ObjectConversions.ConvertTo(_controlValue, value, CultureInfo.InvariantCulture);
                    }

                    _dataType = value;
                }
            }
        }

        #endregion // End of	DataType


        /// <summary>
        /// Gets or sets a value indicating whether the control should be dissabled when it is bound to empty data source.
        /// </summary>
        /// <remarks>This property was added to avoid problems when control working with the detail data
        /// of the Master-Detail binding. Could cause problems if control disabled when parent <b>CurrencyManager.Count=0</b>
        /// but enabled again when master CurrencyManager gains focus. Setting <b>DisableOnNoData</b> property to <b>false</b>
        /// prevents control from disabling and enabling again on <b>Enter()</b>.</remarks>
        [C1Category("Behavior")]
        [C1Description("C1CheckBox.DisableOnNoData", "The checkbox should be disabled when it is bound to an empty data source, i.e. CurrencyManager.Count = 0.")]
        [DefaultValue(true)]
        public bool DisableOnNoData
        {
            get { return _disableOnNoData; }
            set
            {
                if (_disableOnNoData != value)
                {
                    _disableOnNoData = value;

                    // The enabled state is re-evaluated only at run time and while the control is
                    // visible.
                    if (Visible && !DesignMode)
                    {
                        FindBindingManager();
                    }
                }
            }
        }

        #region Value

        /// <summary>
        /// Gets or sets the value of the visual information contained in the control.
        /// The value has the current DataType.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1CheckBox.Value", "The current DataType representation of the visual information contained in the control.")]
        [Bindable(true)]
        [DefaultValue(false)]
        [Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(MultitypeValueConverter))]
        public object Value
        {
            get { return _controlValue; }
            set
            {
                // Equals handles null on either side. ValueChanged fires only on a real change,
                // and the cache follows every accepted value.
                if (!Equals(_controlValue, value))
                {
                    _controlValue = value;
                    _controlValueCache = value;
                    OnValueChanged(EventArgs.Empty);
                }

                // CheckState is re-derived even when the value did not change, unless the call
                // comes from the CheckState setter itself.
                if (!_valueBound)
                {
                    RefreshValue();
                }
            }
        }
        #endregion

        #region TranslateValues

        /// <summary>
        /// Gets or sets the various options on data translation behavior relative to checkbox <see cref="CheckState"/>.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1CheckBox.TranslateValues", "The options for translating between the value of the Value property and the checkbox states.")]
        [MergableProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TranslateValues TranslateValues
        {
            get
            {
                // The translator is created once, on first read, and subscribed once. Any later
                // change to its settings re-derives CheckState from Value.
                if (_config == null)
                {
                    _config = new TranslateValues();
                    _config.PropertyChanged += OnConfigChange;
                }
                return _config;
            }
        }

        #endregion // End of	TranslateValues

        #endregion End of		IValueBindable

        /// <summary>
        /// Gets or sets an icon that is displayed when C1CheckBox is checked.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.Framework.C1Icon CheckedIcon
        {
            get { return _checkBox.CheckedIcon; }
            set 
            { 
                if (_checkBox.CheckedIcon != value)
                {
                    _checkBox.CheckedIcon = value;
                    // Icons can differ in size, so the preferred size is recalculated.
                    UpdateAutoSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets an icon that is displayed when C1CheckBox is unchecked.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.Framework.C1Icon UncheckedIcon
        {
            get { return _checkBox.UncheckedIcon; }
            set
            {
                if (_checkBox.UncheckedIcon != value)
                {
                    _checkBox.UncheckedIcon = value;
                    UpdateAutoSize();
                }
            }
        }


        /// <summary>
        /// Gets or sets an icon that is displayed when C1CheckBox state is indeterminate.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.Framework.C1Icon IndeterminateIcon
        {
            get { return _checkBox.IndeterminateIcon; }
            set
            {
                if (_checkBox.IndeterminateIcon != value)
                {
                    _checkBox.IndeterminateIcon = value;
                    UpdateAutoSize();
                }
            }
        }
        #endregion          // End of		Properties
        #region ** Events

        #region CheckedChanged

        #region C1Description
        /// <summary>
        /// Occurs when the <see cref="Checked"/> property value changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1CheckBox.CheckedChanged", "Occurs when the value of the Checked property changes.")]
        #endregion
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Raises the <see cref="E:CheckedChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if (CheckedChanged != null)
                CheckedChanged(this, e);
        }
        #endregion	// End of		CheckedChanged

        #region CheckStateChanged

        #region C1Description
        /// <summary>
        /// Occurs when the <see cref="CheckState"/> property value changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1CheckBox.CheckStateChanged", "Occurs when the value of the CheckState property changes.")]
        #endregion
        public event EventHandler CheckStateChanged;

        /// <summary>
        /// Raises the <see cref="E:CheckStateChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnCheckStateChanged(EventArgs e)
        {
            if (CheckStateChanged != null)
                CheckStateChanged(this, e);
        }
        #endregion	// End of		CheckStateChanged

        #region AppearanceChanged

        #region C1Description
        /// <summary>
        /// Occurs on the appearance value change.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1CheckBox.AppearanceChanged", "Occurs when the value of the Appearance property changes.")]
        #endregion
        public event EventHandler AppearanceChanged;

        /// <summary>
        /// Raises the <see cref="AppearanceChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnAppearanceChanged(EventArgs e)
        {
            if (AppearanceChanged != null)
                AppearanceChanged(this, e);
        }
        #endregion	// End of		AppearanceChanged

        #region PropertyChanged

        #region C1Description
        /// <summary>
        /// Occurs when the <see cref="Value"/> property value changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1CheckBox.ValueChanged", "Occurs when the Value property changes.")]
        #endregion
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
        #endregion	// End of		PropertyChanged

        #endregion // End of		Events

        #region ** Private Methods

        private void OnPositionChanged(object sender, EventArgs e)
        {
            FindBindingManager();
        }

        private void OnItemChanged(object sender, ItemChangedEventArgs e)
        {
            FindBindingManager();
        }

        #region OnDataBindingsCollectionChanged

        private void OnDataBindingsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Removed bindings are unhooked using the same CurrencyManager/PositionChanged split
            // as AttachBindEvents, so no handler stays attached to a manager the control no longer
            // uses.
            if (e.Action == CollectionChangeAction.Remove)
            {
                var tb = e.Element as Binding;
                if (tb != null)
                {
                    BindingManagerBase dataManager = tb.BindingManagerBase;
                    if (!DesignMode && dataManager != null)
                    {
                        var cm = dataManager as CurrencyManager;
                        if (cm != null)
                        {
                            cm.ItemChanged -= OnItemChanged;
                        }
                        else
                        {
                            dataManager.PositionChanged -= OnPositionChanged;
                        }
                    }
                }
            }

            // Only the "Value" binding matters here. A change to any other binding returns early,
            // while a null element, meaning a whole-collection change, is processed.
            Binding binding = DataBindings["Value"];
            if (binding != null)
            {
                if (e.Element != null && !e.Element.Equals(binding))
                {
                    return;
                }

                // DataSource and DataMember are taken from the binding, so they stay in step with
                // bindings added directly through DataBindings.
                _dataSource = binding.DataSource;
                _dataMember = binding.BindingMemberInfo.BindingMember;
                BindingManagerBase manager = FindBindingManager();
                if (manager != null && !DesignMode)
                {
                    AttachBindEvents(manager);
                }
            }
            else
            {
                // Without a Value binding the member is cleared, but the stored data source is
                // kept.
                _dataMember = "";
            }
        }

        #endregion // End of OnDataBindingsCollectionChanged

        private void OnConfigChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RefreshValue();
        }
        private void AttachBindEvents(BindingManagerBase binder)
        {
            var manager = binder as CurrencyManager;
            if (manager != null)
            {
                // Removing before adding keeps exactly one subscription, however often the binding
                // is re-attached.
                manager.ItemChanged -= OnItemChanged;
                manager.ItemChanged += OnItemChanged;
            }
            else
            {
                binder.PositionChanged -= OnPositionChanged;
                binder.PositionChanged += OnPositionChanged;
            }
        }
        private void RefreshValue()
        {
            // try/finally guarantees the flag is cleared even if translation or a CheckState
            // handler throws. A stuck flag would stop every later CheckState change from reaching
            // Value.
            _updating = true;
            try
            {
                CheckState = TranslateValues.ToCheckState(_controlValue, ThreeState);
            }
            finally
            {
                _updating = false;
            }
        }
        private BindingManagerBase FindBindingManager()
        {
            Binding bindingInfo = DataBindings["Value"];
            if (bindingInfo != null)
            {
                BindingManagerBase mgr = bindingInfo.BindingManagerBase;
                if (mgr != null)
                {
                    bool enabled = Enabled;
                    // "No data" means an empty list or no current row (Position -1). At design
                    // time the control is never disabled.
                    bool noData = _disableOnNoData && (mgr.Count == 0 || mgr.Position == -1) && !DesignMode;

                    if (noData)
                    {
                        if (enabled)
                        {
                            // The flag records that this code disabled the control. Only a control
                            // disabled here is re-enabled, so one disabled by other code stays
                            // disabled.
                            _disabledByMe = true;
                            Enabled = false;
                        }
                    }
                    else if (!enabled && _disabledByMe)
                    {
                        _disabledByMe = false;
                        Enabled = true;
                    }

                    return mgr;
                }
            }

            return null;
        }
        private void SetDataBinding(object dataSource, string dataMember)
        {
            // Any existing Value binding is always removed first, so at most one exists.
            Binding binding = DataBindings["Value"];
            if (binding != null)
            {
                DataBindings.Remove(binding);
            }
            // A binding is created only with a non-null, non-DBNull source and a non-empty member.
            // In that branch _dataSource is filled in by the CollectionChanged handler when Add
            // raises that event.
            if (!ValueHelpers.IsNullOrDbNull(dataSource) && !String.IsNullOrEmpty(dataMember))
            {
                DataBindings.Add(new Binding("Value", dataSource, dataMember));
                FindBindingManager();
            }
            else
            {
                _dataSource = dataSource;
            }
        }

        private bool _disabledByMe;

    #endregion		// End of		Private Methods

        #region Properties
        internal override IPressableElement ButtonElement
        {
            get
            {
                if (_checkBox == null)
                {
                    _checkBox = new CheckBoxIconElement();
                }
                return _checkBox;
            }
        }

        /// <summary>
        /// Gets the default Size for a <see cref="C1CheckBox"/>.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return DefaultSizes.CheckBoxSize;
            }
        }
        #endregion

        #region ** Overriden object override methods
        /// <summary>
        /// Returns a string that represents the control and its check state.
        /// </summary>
        /// <returns>A string that represents the control.</returns>
        public override string ToString()
        {
            // The state is written as its numeric value, for example ", CheckState: 1" for
            // Checked.
            return base.ToString() + ", CheckState: " + ((int)CheckState).ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region ** IMnemonic
        protected override bool ProcessMnemonic(char charCode)
        {
            // Click is raised only if focus was actually taken. The mnemonic counts as handled
            // either way.
            if (UseMnemonic && IsMnemonic(charCode, this.Text) && this.CanSelect)
            {
                if (this.Focus())
                {
                    this.OnClick(EventArgs.Empty);
                }
                return true;
            }

            return false;
        }
        #endregion
        #region ** Theme Support
        /// <summary>
        /// Changes theme for this and all the child controls with the same theme.
        /// </summary>
        /// <param name="newTheme">Theme object</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ThemeChanged(object newTheme)
        {
            base.ThemeChanged(newTheme);
            // With no theme, the current icons are left unchanged.
            if (newTheme == null)
            {
                return;
            }
            ThemeIconLookup themedIcons = new ThemeIconLookup(newTheme);
            // Theme keys look like "C1Input\C1CheckBox\CheckedIcon". A missing key leaves that
            // icon as it is, and a value that is not a C1Icon sets the icon to null.
            string prefix = "C1Input\\C1CheckBox\\";
            string key = prefix + "CheckedIcon";

            if (themedIcons.HasValue(key))
                CheckedIcon = themedIcons.GetC1Icon(key) as C1.Framework.C1Icon;

            key = prefix + "UncheckedIcon";

            if (themedIcons.HasValue(key))
                UncheckedIcon = themedIcons.GetC1Icon(key) as C1.Framework.C1Icon;

            key = prefix + "IndeterminateIcon";

            if (themedIcons.HasValue(key))
                IndeterminateIcon = themedIcons.GetC1Icon(key) as C1.Framework.C1Icon;            
        }
        #endregion

        #region ** Hide Events
        /// <summary>
        /// DoubleClick is hidden from the designer and property grid but still forwards to the base
        /// event.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        new public event System.EventHandler DoubleClick
        {
            add
            {
                base.DoubleClick += value;
            }
            remove
            {
                base.DoubleClick -= value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        new public event System.Windows.Forms.MouseEventHandler MouseDoubleClick
        {
            add
            {
                base.MouseDoubleClick += value;
            }
            remove
            {
                base.MouseDoubleClick -= value;
            }
        }
        #endregion

        #region UIA

        /// <summary>
        /// UI Automation sees this control through CheckBoxProvider.
        /// </summary>
        protected override UiaControl CreateUiaControl()
        {
            return new CheckBoxProvider(this);
        }

        #endregion

    }
}
