/*
 * Lays out and draws the shared frame of an input editor. The frame is a two-row, seven-column
 * grid that holds an icon panel, a floating placeholder label above the editor element a subclass
 * supplies, and optional up/down, drop-down, modal and custom buttons. Changes to ButtonsSettings
 * arrive as PropertyChanged names of the form Group_Field and go to UpdateUpDownButton or
 * UpdateCustomModalDropButtons, which set button and column visibility, DPI-scaled width, enabled
 * state or icon. ApplyStyle creates five named state styles per button, and GetActualStyle and
 * UpdateStyle choose among them for any style name ending in Button. Holding the left mouse button
 * on an up or down element starts a timer that keeps raising UpDownButtonClick at shrinking
 * intervals until release, while Layout sizes the placeholder row and Render adds a
 * state-dependent underline.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input.Base.Views
{
    /// <summary>
    /// Contains controls painting on C1 Editor controls: C1TextBox, C1MaskedEdit, C1CurrencyEdit, C1NumericEdit, C1DateEdit.
    /// Painting rather than one for usual C1 Input controls painting as inheritance from InputPanel
    /// </summary>
    public abstract class InputEditorViewBase : InputPanel, IInputEditorViewBase, IAccessibleElementsHolder
    {
        #region Constants

        /// <summary>
        /// Repeat timing for held up/down buttons, in milliseconds of the Windows Forms timer. A
        /// left press starts the timer at UpDownButtonDelay, so the first repeated step arrives
        /// only after that delay; the tick handler then switches to UpDownButtonFirstInterval.
        /// </summary>
        private const int UpDownButtonDelay = 330;
        private const int UpDownButtonInterval = 1;
        private const int UpDownButtonFirstInterval = 100;

        /// <summary>
        /// Tick-count thresholds for the repeat counter. When it reaches SpeedUpCounter the
        /// interval drops to SpeedUpInterval, and when it reaches DelayChangeCounter it drops to
        /// DefaultTimerInterval. Once the counter passes DelayChangeCounter the interval no longer
        /// changes.
        /// </summary>
        private const int SpeedUpCounter = 15;
        private const int SpeedUpInterval = 30;
        private const int DelayChangeCounter = 125;

        /// <summary>
        /// Final and fastest repeat interval, reached after DelayChangeCounter ticks.
        /// </summary>
        private const int DefaultTimerInterval = 10;
        private const int MinTextSelectionTimerInterval = 300;

        #endregion

        #region Fields

        /// <summary>
        /// Main icon, shown ahead of ExtraIcons in the icon panel. When it is null only the extra
        /// icons, if any, appear, and the icon column is hidden if there are none.
        /// </summary>
        private C1.Framework.C1Icon _icon;
        private VerticalAlignment _verticalAlignment;
        private HorizontalAlignment _horizontalAlignment;
        /// <summary>
        /// Last value given to ImageAlign; the setter compares against it so that an unchanged
        /// value does not touch the icon panel style.
        /// </summary>
        private System.Drawing.ContentAlignment _contentAlIgnment;

        /// <summary>
        /// External enable flag set by ChangeEnabledButtonState. A button is enabled only when both
        /// this flag and the Enabled value of its own setting are true.
        /// </summary>
        private bool _isButtonEnable = true;

        /// <summary>
        /// Layout grid with two rows: row 0 holds the floating placeholder and row 1 the editor.
        /// Its seven columns are 0 left up/down button, 1 icons, 2 placeholder and editor, 3 right
        /// up/down button or mini pair, 4 drop-down, 5 modal, 6 custom. Cells are addressed as
        /// [row, column], and every cell outside column 2 spans both rows.
        /// </summary>
        private readonly GridPanel _gridPanel;

        /// <summary>
        /// Obtained once from GetEditorElement during construction and placed in the editor cell;
        /// the alignment setters write into its Style.
        /// </summary>
        private readonly IInputEditorElement _editorElement;

        /// <summary>
        /// Side-by-side up/down buttons. At most one pair is visible at a time, left up with right
        /// down or right up with left down, or else the mini panel; UpdateUpDownButton chooses from
        /// the alignment setting.
        /// </summary>
        private readonly IconButton _leftUpButton;
        private readonly IconButton _rightUpButton;
        private readonly IconButton _leftDownButton;
        private readonly IconButton _rightDownButton;
        /// <summary>
        /// Drop-down button in column 4; its clicks raise DropDownButtonClick.
        /// </summary>
        private readonly IconButton _commonButton;

        private readonly IconButton _modalButton;
        private readonly IconButton _customButton;

        /// <summary>
        /// Stacked up/down pair used for the Mini alignment, placed in column 3.
        /// </summary>
        private readonly UpDownButtonPanel _miniButton;

        /// <summary>
        /// Label in the top row of the text column; Layout decides both its visibility and its
        /// text.
        /// </summary>
        private readonly TextElement _floatingPlaceholder;

        private bool _isFloatingPlaceHolderEnabled;

        /// <summary>
        /// Number of repeat ticks since the current press began. ResetUpDownButtonsCounterTimer
        /// sets it back to zero, and the tick handler uses it to step the timer interval down.
        /// </summary>
        private int _upDownButtonCounter;

        private Timer _upDownButtonsCounterTimer;

        /// <summary>
        /// Underline settings copied from the last applied style. This stays null until ApplyStyle
        /// runs, and while it is null Render draws no underline.
        /// </summary>
        private UnderlineStyle _underline;

        private string _placeHolder;
        #endregion

        #region Abstraction Methods

        /// <summary>
        /// Subclasses must provide the editor element
        /// </summary>
        /// <returns>Element for painting the textbox</returns>
        protected abstract IInputEditorElement GetEditorElement();


        #endregion

        #region Init

        /// <summary>
        /// Creates the instance of InputEditorViewBase and fills layout
        /// </summary>
        protected InputEditorViewBase(ButtonsSettings buttonsSettings = null)
        {
            HitTestable = true;
            // Whenever the extra icons collection changes, the icons panel is rebuilt.
            ExtraIcons.CollectionChanged += (s, e) => this._SetIcons();
            // The repeat timer is created stopped. It starts only from a left mouse press on an up
            // or down element, and its first tick comes after UpDownButtonDelay.
            this._upDownButtonsCounterTimer = new Timer();
            this._upDownButtonsCounterTimer.Interval = UpDownButtonDelay;
            this._upDownButtonsCounterTimer.Tick += this.OnUpDownButtonsCounterThickEvent;

            // The grid is added as a fill child before its rows and columns are built. The row and
            // column indexes created below are the ones that UpdateUpDownButton,
            // UpdateCustomModalDropButtons, Layout and the accessibility list depend on.
            GridPanel gridPanel = new GridPanel();
            this.AddChild(gridPanel, DockStyle.Fill);
            this._gridPanel = gridPanel;

            // fill rows and columns
            gridPanel.Rows.Add();
            (gridPanel.Rows[0] as GridRow).AutoHeight = false;
            
            // The second row hosts the editor. The first row is fixed-height here, and the private
            // FloatingPlaceholderEnabled setter later resizes it.
            gridPanel.Rows.Add();
            
            gridPanel.Columns.Add(); // Using columns, because RowSpan available only for GridCell, not for GridRow
            // Each button column starts hidden and 16 wide. UpDownButtonSizeChanged later replaces
            // the width with a DPI-scaled button width, and the button settings set the
            // visibility.
            gridPanel.Columns[0].Width = 16;
            gridPanel.Columns[0].Visible = false;

            gridPanel.Columns.Add();
            // The icon column starts hidden. _SetIcons shows it when any icon exists, and Layout
            // sets its width to the laid-out width of the icon panel.
            gridPanel.Columns[1].Width = -1;
            gridPanel.Columns[1].Visible = false;

            // Column 2 keeps its defaults and is never hidden; it holds the placeholder above the
            // editor.
            gridPanel.Columns.Add();

            gridPanel.Columns.Add();
            gridPanel.Columns[3].Width = 16;
            gridPanel.Columns[3].Visible = false;

            gridPanel.Columns.Add();
            gridPanel.Columns[4].Width = 16;
            gridPanel.Columns[4].Visible = false;

            gridPanel.Columns.Add();
            gridPanel.Columns[5].Width = 16;
            gridPanel.Columns[5].Visible = false;

            gridPanel.Columns.Add();
            gridPanel.Columns[6].Width = 16;
            gridPanel.Columns[6].Visible = false;

            // IconPanel is created before ImageAlign is assigned just below, because that setter
            // writes to IconPanel.Style. The alignment field starts at the enum default, which
            // differs from MiddleCenter, so that first assignment is not skipped.
            this.IconPanel = new RowPanel { Style = new Style() };

            // fill icon cell
            this.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // The icon cell spans both rows, so the icons use the full height beside the
            // placeholder row and the editor row.
            GridCell iconCell = gridPanel[0, 1];
            iconCell.Element = this.IconPanel;
            iconCell.RowSpan = 2;

            // fill floating placeholder
            this._floatingPlaceholder = new TextElement();
            // The placeholder sits in row 0 of the text column, directly above the editor cell.
            gridPanel[0, 2].Element = this._floatingPlaceholder;

            // fill editor cell
            this._editorElement = this.GetEditorElement();
            // GetEditorElement is a virtual call made from this base constructor, so it runs
            // before the derived class's constructor body. An override may rely only on state that
            // is ready at that point.
            gridPanel[1, 2].Element = this._editorElement.GetElement();
            
            // The arrow icons are used by the mini panel; the side-by-side buttons get the
            // plus/minus icons created further below.
            var upIcon = IconLibrary.ArrowUpIcon;
            upIcon.Size = DefaultSizes.ButtonsSizeUpDown;
            var downIcon = IconLibrary.ArrowDownIcon;
            downIcon.Size = DefaultSizes.ButtonsSizeUpDown;

            // A null argument gets a settings object whose four constructor flags are all false.
            // The view subscribes to PropertyChanged, so later edits to these settings reach the
            // buttons through OnButtonsSettingChanged.
            this.ButtonsSettings = buttonsSettings;
            if (this.ButtonsSettings == null)
            {
                this.ButtonsSettings = new ButtonsSettings(false, false, false, false);
            }

            this.ButtonsSettings.PropertyChanged += this.OnButtonsSettingChanged;

            // The drop-down, modal and custom buttons are put into their cells here, before
            // OnUpDownButtonSettingChanged runs at the end. That order matters because width and
            // visibility updates find each button's column from its parent row.
            var downButton = new IconButton(downIcon) { PanelName = "DropDown button" };
            this._commonButton = downButton;
            this._commonButton.Click += this.OnDropDownButtonClick;
            GridCell dropDownCell = gridPanel[0, 4];
            dropDownCell.Element = this._commonButton;
            dropDownCell.RowSpan = 2;

            var modalIcon = IconLibrary.MoreIcon;
            modalIcon.Size = DefaultSizes.ButtonsSizeModal;
            
            this._modalButton = new IconButton(modalIcon) { PanelName = "Modal button" };
            this._modalButton.Click += this.OnModalButtonClick;
            GridCell modalCell = gridPanel[0, 5];
            modalCell.Element = this._modalButton;
            modalCell.RowSpan = 2;

            // The custom button starts with the modal button's icon, which also becomes its
            // default, so ChangeIcon(null) restores that icon.
            this._customButton = new IconButton(modalIcon) {PanelName = "Custom button"};
            this._customButton.Click += this.OnCustomButtonClick;
            GridCell customCell = gridPanel[0, 6];
            customCell.Element = this._customButton;
            customCell.RowSpan = 2;

            // The mini panel halves and the four side-by-side buttons share the same handlers.
            // MouseDown starts the repeat timer, and Click resets it and raises one step: +1 for
            // up, -1 for down. None of these elements is placed in the grid here;
            // UpdateUpDownButton puts the chosen ones into columns 0 and 3.
            this._miniButton = new UpDownButtonPanel(upIcon, downIcon);
            this._miniButton.PrimaryPanel.MouseDown += this.OnUpDownButtonDown;
            this._miniButton.PrimaryPanel.Click += this.OnUpButtonClick;
            this._miniButton.SecondaryPanel.MouseDown += this.OnDownUpDownButtonDown;
            this._miniButton.SecondaryPanel.Click += this.OnDownButtonClick;

            var upSymbol = IconLibrary.PlusIcon;
            upSymbol.Size = DefaultSizes.ButtonsSizeSideBySide;
            var downSymbol = IconLibrary.MinusIcon;
            downSymbol.Size = DefaultSizes.ButtonsSizeSideBySide;
            // Both up buttons share one plus icon object, and both down buttons share one minus
            // icon object.
            var upButton = new IconButton(upSymbol) { PanelName = "Up button" };
            this._leftUpButton = upButton;
            this._leftUpButton.MouseDown += this.OnUpDownButtonDown;
            this._leftUpButton.Click += this.OnUpButtonClick;

            var downSymbolButton = new IconButton(downSymbol) { PanelName = "Down button" };
            this._rightDownButton = downSymbolButton;
            this._rightDownButton.MouseDown += this.OnDownUpDownButtonDown;
            this._rightDownButton.Click += this.OnDownButtonClick;

            var upMicroUpButton = new IconButton(upSymbol) { PanelName = "Up button" };
            this._rightUpButton = upMicroUpButton;
            this._rightUpButton.MouseDown += this.OnUpDownButtonDown;
            this._rightUpButton.Click += this.OnUpButtonClick;

            var downMicroSymbolButton = new IconButton(downSymbol) { PanelName = "Down button" };
            this._leftDownButton = downMicroSymbolButton;
            this._leftDownButton.MouseDown += this.OnDownUpDownButtonDown;
            this._leftDownButton.Click += this.OnDownButtonClick;

            // Applies the current settings once. It sets visibility for every button, places the
            // up/down buttons for the chosen alignment, and then sets DPI-scaled widths for the
            // buttons and their columns.
            this.OnUpDownButtonSettingChanged();
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing">
        /// Indicates whether or not the object is being disposed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // A second call to Dispose returns at once.
            if (this.IsDisposed)
            {
                return;
            }
            // With disposing true, the children and styles of the icon panel, the mini panel and
            // this view are disposed. The repeat timer is then stopped, unhooked from its tick
            // handler and disposed, all before the base class finishes.
            if (disposing)
            {
                ElementExtensions.DisposeChildren(this.IconPanel);
                this.IconPanel.Style?.Dispose();

                foreach (Element child in this._miniButton.Children)
                {
                    ElementExtensions.DisposeChildren(child);
                    child.Style?.Dispose();
                }
        
                foreach(Element child in this.Children)
                {
                    ElementExtensions.DisposeChildren(child);
                    child.Style?.Dispose();
                }
                
                this.Style?.Dispose();
                ElementExtensions.DisposeChildren(this);

                if (this._upDownButtonsCounterTimer != null)
                {
                    this._upDownButtonsCounterTimer.Stop();
                    this._upDownButtonsCounterTimer.Tick -= this.OnUpDownButtonsCounterThickEvent;
                    this._upDownButtonsCounterTimer.Dispose();
                }
            }
            base.Dispose(disposing);
        }
      
        #endregion Init

        #region Properties

        /// <summary>
        /// Gets the editor element.
        /// </summary>
        public IInputEditorElement EditorElement
        {
            get { return this._editorElement; }
        }

        /// <summary>
        /// Row panel created in the constructor that holds one IconElement per non-null icon;
        /// _SetIcons rebuilds it.
        /// </summary>
        protected StackPanel IconPanel { get; }

        /// <summary>
        /// Gets or sets PlaceHolder value.
        /// </summary>
        public string PlaceHolder
        {
            get
            {
                return this._placeHolder;
            }

            set
            {
                // A new value marks the view dirty only when the floating placeholder is enabled,
                // because otherwise Layout does not read this text.
                if (this._placeHolder != value)
                {
                    this._placeHolder = value;
                    if (this.FloatingPlaceHolderEnabled)
                    {
                        this.SetDirty();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return this._horizontalAlignment;
            }

            set
            {
                if (this._horizontalAlignment != value)
                {
                    // The WinForms value is stored and translated onto the editor's framework
                    // style: Left to Near, Right to Far, Center to Center. ApplyStyle then pushes
                    // the change to the element.
                    this._horizontalAlignment = value;

                    C1.Framework.Style style = this._editorElement.Style;
                    switch (value)
                    {
                        case HorizontalAlignment.Left:
                            style.HorizontalAlignment = Alignment.Near;
                            break;
                        case HorizontalAlignment.Right:
                            style.HorizontalAlignment = Alignment.Far;
                            break;
                        case HorizontalAlignment.Center:
                            style.HorizontalAlignment = Alignment.Center;
                            break;
                    }

                    this._editorElement.ApplyStyle();
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get
            {
                return this._verticalAlignment;
            }

            set
            {
                if (this._verticalAlignment != value)
                {
                    // Same translation for the vertical axis: Top to Near, Bottom to Far, Center
                    // to Center, followed by ApplyStyle on the editor element.
                    this._verticalAlignment = value;

                    C1.Framework.Style style = this._editorElement.Style;
                    switch (value)
                    {
                        case VerticalAlignment.Top:
                            style.VerticalAlignment = Alignment.Near;
                            break;
                        case VerticalAlignment.Bottom:
                            style.VerticalAlignment = Alignment.Far;
                            break;
                        case VerticalAlignment.Center:
                            style.VerticalAlignment = Alignment.Center;
                            break;
                    }

                    this._editorElement.ApplyStyle();
                }
            }
        }

        /// <summary>
        /// Gets or sets the icon we show within the box.
        /// </summary>
        public C1.Framework.C1Icon Icon
        {
            get { return this._icon; }

            set
            {
                if (this._icon != value)
                {
                    // Setting a different icon, null included, rebuilds the whole icon panel
                    // together with ExtraIcons.
                    this._icon = value;
                    this._SetIcons();
                }
            }
        }

        /// <summary>
        /// Gets or sets the icon alignment.
        /// </summary>
        public System.Drawing.ContentAlignment ImageAlign
        {
            get { return this._contentAlIgnment; }

            set
            {
                if (this._contentAlIgnment == value)
                {
                    return;
                }

                // The alignment is written into the icon panel's own style, so it governs how that
                // panel's content is aligned within it.
                this._contentAlIgnment = value;
                StyleExtensions.SetContentAlignment(this.IconPanel.Style, value);
            }
        }

        /// <summary>
        /// Gets or sets the settings for the buttons.
        /// </summary>
        public ButtonsSettings ButtonsSettings { get; }

        #region FloatingPlaceHolder

        /// <summary>
        /// Gets or sets a value indicating whether the FloatingPlaceHolder feature is enabled
        /// </summary>
        public bool FloatingPlaceHolderEnabled
        {
            get
            {
                return this._isFloatingPlaceHolderEnabled;
            }

            set
            {
                if (this._isFloatingPlaceHolderEnabled != value)
                {
                    // Turning the feature off hides the label at once. In both directions SetDirty
                    // makes the next Layout resize the top row.
                    this._isFloatingPlaceHolderEnabled = value;
                    if (!this._isFloatingPlaceHolderEnabled)
                    {
                        this._floatingPlaceholder.Visible = false;
                    }

                    this.SetDirty();
                }
            }
        }
        #endregion FloatingPlaceHolder

        /// <summary>
        /// Gets the additional icons shown in the icon panel.
        /// </summary>
        public ObservableCollection<C1.Framework.C1Icon> ExtraIcons { get; } = new ObservableCollection<C1.Framework.C1Icon>();
        #endregion Properties

        #region Up Down Buttons

        /// <summary>
        /// Occurs when up/down button was clicked.
        /// </summary>
        public event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;

        /// <summary>
        /// Occurs when modal button was clicked.
        /// </summary>
        public event EventHandler ModalButtonClick;

        /// <summary>
        /// Occurs when custom button was clicked.
        /// </summary>
        public event EventHandler CustomButtonClick;

        /// <summary>
        /// Occurs when down button was clicked.
        /// </summary>
        public event EventHandler DropDownButtonClick;
        /// <summary>
        /// Exposes the mini panel to other code in the same assembly.
        /// </summary>
        internal UpDownButtonPanel UpDownPanel => this._miniButton;
        #endregion Up Down Buttons

        /// <summary>
        /// Gets the element that represents this view.
        /// </summary>
        public Element GetElement()
        {
            // Returns the view itself; there is no separate wrapper element.
            return this;
        }

        /// <summary>
        /// Creates a new style with dynamic updating.
        /// </summary>
        /// <param name="itemStyle">
        /// </param>
        /// <param name="target">
        /// </param>
        /// <param name="styleName">
        /// Name of new style
        /// </param>
        /// <param name="vConst">
        /// An exclusive constant in this case is at least the height of the border
        /// </param>
        private void InitUpDnMiniBtnStyle(
            ItemStyle itemStyle,
            IconButton target,
            string styleName,
            Thickness vConst)
        {
            #region Style default
            // The button's own style is created only on the first call, with centered content and
            // a DPI-scaled border taken from vConst. Later calls keep that border and only refresh
            // margins and corners from the item style.
            if (target.Style == null)
            {
                target.Style = new C1.Framework.Style(target) { Name = styleName };
                target.Style.HorizontalAlignment = Alignment.Center;
                target.Style.VerticalAlignment = Alignment.Center;
                target.Style.Border = this.ScaleToDeviceDPI(vConst);
            }

            Style buttonStyle = target.Style;
            buttonStyle.Margins = itemStyle.Margins;
            buttonStyle.Corners = itemStyle.Corners;

            // default
            Style defaultStyle = this.CreateStyle(styleName + "Default");
            // Five state styles are created, named styleName plus Default, Hot, Pressed,
            // HotPressed or Disabled, which is the set GetActualStyle looks up. Each takes the
            // theme values for its state but copies the button's border thickness, so the
            // thickness stays the same in every state.
            itemStyle.Default.ApplyToStyle(defaultStyle);
            defaultStyle.Border = buttonStyle.Border;

            // hot
            Style hotStyle = this.CreateStyle(styleName + "Hot");
            itemStyle.Hot.ApplyToStyle(hotStyle);
            hotStyle.Border = buttonStyle.Border;

            // pressed
            Style pressedStyle = this.CreateStyle(styleName + "Pressed");
            itemStyle.Pressed.ApplyToStyle(pressedStyle);
            pressedStyle.Border = buttonStyle.Border;

            // HotPressed
            Style hotPressedStyle = this.CreateStyle(styleName + "HotPressed");
            itemStyle.HotPressed.ApplyToStyle(hotPressedStyle);
            hotPressedStyle.Border = buttonStyle.Border;

            // Disabled
            Style disabledStyle = this.CreateStyle(styleName + "Disabled");
            itemStyle.Disabled.ApplyToStyle(disabledStyle);
            disabledStyle.Border = buttonStyle.Border;
            #endregion Style default
        }

        /// <summary>
        /// The incoming style is used as InputEditorStyles for the font, border, corners, padding,
        /// button item style and underline. The TextBoxStyles cast is optional and only supplies
        /// the placeholder color.
        /// </summary>
        public override void ApplyStyle(BaseStyle style)
        {
            base.ApplyStyle(style);

            InputEditorStyles stl = style as InputEditorStyles;

            // fill main panel
            this.Style.Name = "InputEditor";
            this.Style.Font = stl.Font;
            // Update border/corners
            this.Style.Border = stl.Border;
            this.Style.Corners = stl.Corners;

            var textBoxStyle = style as TextBoxStyles;

            #region Set floating placeholder style
            if (this._floatingPlaceholder.Style == null)
            {
                this._floatingPlaceholder.Style = new Style { Name = "LabelElement" };
            }

            // The label uses the disabled text color of a TextBoxStyles theme, or
            // SystemColors.GrayText when there is none. It takes only the left and right padding,
            // adding nothing vertically to its height.
            this._floatingPlaceholder.Style.ForeColor = textBoxStyle?.Disabled?.ForeColor ?? SystemColors.GrayText;
            this._floatingPlaceholder.Style.Padding = new Thickness(stl.Padding.Left, 0, stl.Padding.Right, 0);

            // Set Editor style
            if (this.EditorElement.Style == null)
            {
                this.EditorElement.Style = new Style { Name = "ContentElement" };
            }
            #endregion Set floating placeholder style

            // Every style name passed here ends in "Button", which routes these elements through
            // the state-based branches of GetActualStyle and UpdateStyle. The side-by-side buttons
            // get no border, while the mini halves and the drop-down, modal and custom buttons get
            // a one-unit border on some sides.
            this.InitUpDnMiniBtnStyle(stl.Button, this._leftUpButton, "UpLeftButton", new Thickness(0));
            this.InitUpDnMiniBtnStyle(stl.Button, this._rightUpButton, "UpRightButton", new Thickness(0));
            this.InitUpDnMiniBtnStyle(stl.Button, this._miniButton.PrimaryPanel, "UpButton", new Thickness(1, 0, 0, 1));
            this.InitUpDnMiniBtnStyle(stl.Button, this._leftDownButton, "DownLeftButton", new Thickness(0));
            this.InitUpDnMiniBtnStyle(stl.Button, this._rightDownButton, "DownRightButton", new Thickness(0));
            this.InitUpDnMiniBtnStyle(stl.Button, this._miniButton.SecondaryPanel, "DownButton", new Thickness(1, 1, 0, 0));

            this.InitUpDnMiniBtnStyle(stl.Button, this._commonButton, "DropDownButton", new Thickness(1, 0, 0, 0));
            this.InitUpDnMiniBtnStyle(stl.Button, this._modalButton, "ModalButton", new Thickness(1, 0, 0, 0));
            this.InitUpDnMiniBtnStyle(stl.Button, this._customButton, "CustomButton", new Thickness(1, 0, 0, 0));

            // Kept for Render, which picks one of its state entries on every paint.
            this._underline = stl.Underline;
            
            // Running the private setter again resizes the top row to the height of the newly
            // applied font.
            if (FloatingPlaceHolderEnabled)
            {
                this.FloatingPlaceholderEnabled = true;
            }
        }

        /// <summary>
        /// For names ending in "Button" the state style is chosen by priority. Disabled, of either
        /// the view or the element, comes first, then hot and pressed, then pressed, then hot, and
        /// otherwise default. For example, pressing the upper mini half while the cursor is over it
        /// yields "UpButtonHotPressed". All other names go to the base class.
        /// </summary>
        protected override Style GetActualStyle(string name, Element targetElement)
        {
            if (name.EndsWith("Button"))
            {
                Style style = this.GetStyle(name + "Default");
                if (!this.IsEnabled || !targetElement.IsEnabled)
                {
                    style = this.GetStyle(name + "Disabled");
                }
                else if (targetElement.IsHot && targetElement.IsPressed)
                {
                    style = this.GetStyle(name + "HotPressed");
                }
                else if (targetElement.IsPressed)
                {
                    style = this.GetStyle(name + "Pressed");
                }
                else if (targetElement.IsHot)
                {
                    style = this.GetStyle(name + "Hot");
                }
                return style;
            }
            else
            {
                return base.GetActualStyle(name, targetElement);
            }
        }

        /// <summary>
        /// Private counterpart of FloatingPlaceHolderEnabled, with different casing, that only
        /// sizes the top grid row. When on, the row has a fixed height equal to the font height;
        /// when off, it is auto-height with its height set to zero. The row-count check returns
        /// early on a grid without rows.
        /// </summary>
        private bool FloatingPlaceholderEnabled
        {
            set
            {
                if (this._gridPanel.Rows.Count == 0)
                {
                    return;
                }

                if (value)
                {
                    (this._gridPanel.Rows[0] as GridRow).AutoHeight = false;
                    this._gridPanel.Rows[0].Height = this.Style.Font.Height;
                }
                else
                {
                    (this._gridPanel.Rows[0] as GridRow).AutoHeight = true;
                    this._gridPanel.Rows[0].Height = 0;
                }
            }
        }

        /// <summary>
        /// Button dynamic styles take the back brush, fore color and border brush from the state
        /// style that GetActualStyle picks. The border width becomes 0 when that style's border
        /// color is transparent. All other names go to the base class.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
        {
            if (ds.Name.EndsWith("Button"))
            {
                Style style = this.GetActualStyle(ds.Name, targetElement);

                ds.BackBrushProvider = style.BackBrushProvider;
                ds.ForeColor = style.ForeColor;
                ds.Border = style.BorderColor == Color.Transparent ? 0 : style.Border;
                ds.BorderBrush = style.BorderBrush;
                return true;
            }
            else
            {
                return base.UpdateStyle(ds, targetElement);
            }
        }

        /// <summary>
        /// Invalidates so the underline can be repainted in its focused state. With the floating
        /// placeholder on, it also marks the view dirty, because Layout derives the label text from
        /// focus.
        /// </summary>
        public override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
            if (this.FloatingPlaceHolderEnabled)
            {
                this.SetDirty();
            }
        }

        /// <summary>
        /// Mirrors OnGotFocus, so that losing focus repaints the underline and recomputes the label
        /// text.
        /// </summary>
        public override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
            if (this.FloatingPlaceHolderEnabled)
            {
                this.SetDirty();
            }
        }

        /// <summary>
        /// When dirty, the icon panel is laid out first so that column 1 can take its measured
        /// width before the grid itself is laid out.
        /// </summary>
        public override void Layout(Graphics g)
        {
            if (this.IsDirty)
            {
                this.IconPanel.Layout(g);
                this._gridPanel.Columns[1].Width = this.IconPanel.Width;
            }

            // Without the feature, or with an empty placeholder, the top row collapses and the
            // label is hidden. The chained assignment gives both the same value, and a single
            // layout pass follows.
            if (!this.FloatingPlaceHolderEnabled || string.IsNullOrEmpty(this.PlaceHolder))
            {
                this.FloatingPlaceholderEnabled = this._floatingPlaceholder.Visible = false;
                base.Layout(g);
            }
            else
            {
                // Otherwise layout runs in three steps. First the row is expanded and laid out so
                // the editor gets real bounds. Next the code tests whether those bounds still fit
                // the font height inflated by the editor style. Finally the row and label
                // visibility are set from that test and layout runs again.
                this.FloatingPlaceholderEnabled = this._floatingPlaceholder.Visible = true;
                base.Layout(g);

                // check that the editor leaves room for the floating placeholder
                bool isVisible = this._editorElement.Style.InflateHeight(this.Style.Font.Height) <= this._editorElement.Bounds.Height;

                // The label shows the placeholder only when the host is focused or holds non-blank
                // text; otherwise its text is null and the top row stays empty. Text made only of
                // whitespace counts as empty because of Trim.
                bool hasText = this.HostControl.Focused || !string.IsNullOrEmpty(this.HostControl.Text?.Trim());
                // update visibility
                this.FloatingPlaceholderEnabled = this._floatingPlaceholder.Visible = isVisible;
                this._floatingPlaceholder.Text = hasText ? this.PlaceHolder : null;
                
                base.Layout(g);
            }
        }
        
        /// <summary>
        /// After a DPI change, the button widths and their column widths are recomputed from the
        /// unscaled setting widths.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            this.UpDownButtonSizeChanged();
        }

        /// <summary>
        /// The underline is drawn after the base rendering, so it lies on top. Its state is chosen
        /// by priority: disabled, then read-only host, then focused view or host, then hot, and
        /// otherwise default.
        /// </summary>
        public override void Render(Graphics g, Rectangle r)
        {
            base.Render(g, r);
   
            if (this._underline == null)
            {
                return;
            }

            // Don't draw the underline when system is in High Contrast mode.
            if (SystemInformation.HighContrast)
            {
                return;
            }

            // determine the state
            StateUnderlineStyle s = this._underline.Default;

            if (!this.IsEnabled)
            {
                s = this._underline.Disabled;
            }
            else if (this.HostControl is ITextBoxBase textBoxBase && textBoxBase.ReadOnly)
            {
                s = this._underline.Readonly;
            }
            else if (this.Focused || (this.HostControl != null && this.HostControl.Focused))
            {
                s = this._underline.Focused;
            }
            else if (this.IsHot)
            {
                s = this._underline.Hot;
            }

            // get the width
            int width = this.ScaleToDeviceDPI(s.Width);
            // A width that scales to zero or less draws nothing.
            if (width <= 0)
            {
                return;
            }

            // get the color
            Color color = s.Color;
            // Nothing is drawn for the Transparent color or for any color whose alpha is zero.
            if (color == Color.Transparent || color.A == 0)
            {
                return;
            }

            // get the rect and exit if not visible
            int indent = this.ScaleToDeviceDPI(s.Indent);
            // For example, with Height 24, a scaled width of 2, an indent of 3 and Width 100, the
            // rectangle sits at x 3, y 22 and is 94 wide and 2 high along the bottom edge. Nothing
            // is drawn when it misses the clip rectangle r.
            Rectangle rect = new Rectangle(
                                indent,
                                this.Height - width,
                                this.Width - (indent * 2),
                                width);
            if (!r.IntersectsWith(rect))
            {
                return;
            }

            // render the underline on the bottom after everything
            using (var b = new SolidBrush(color))
            {
                g.FillRectangle(b, rect);
            }
        }
        #region Private Methods
        /// <summary>
        /// A method for adding icons to the icons buff panel.
        /// </summary>
        /// <param name="icon">Icon we need to add to the panel</param>
        private void _AddIcon(C1.Framework.C1Icon icon)
        {
            // Skips null icons and icons for which IconElement.CreateElement returns null, so the
            // panel holds only real elements.
            if (icon != null)
            {
                // extraIcon can be null
                C1.Framework.IconElement e = IconElement.CreateElement(icon);
                if (e != null)
                {
                    this.IconPanel.Children.Add(e);
                }
            }
        }

        /// <summary>
        /// Sets property Icon and ExtraIcons.
        /// Show the iconPanel
        /// </summary>
        private void _SetIcons()
        {
            // Rebuilds from scratch: the panel is cleared, the main icon goes first, then the
            // extra icons in collection order. ToList iterates a copy of the collection. Column 1
            // is shown whenever the main icon or any extra icon exists, even if no element was
            // created for it.
            this.IconPanel.Children.Clear();
            this._AddIcon(this.Icon);
            this.ExtraIcons.ToList().ForEach(this._AddIcon);
            this._gridPanel.Columns[1].Visible = this._icon != null || this.ExtraIcons.Count > 0;
        }

        
        #region UpDownCustomModalButton

        /// <summary>
        /// Sets visibility for all three single buttons and for the up/down group, then widths. It
        /// runs at construction, and its placement of the up/down elements depends on the alignment
        /// setting.
        /// </summary>
        private void OnUpDownButtonSettingChanged()
        {
            this.UpdateCustomModalDropButtons("Visible", this._commonButton, this.ButtonsSettings.DropDownButton);
            this.UpdateCustomModalDropButtons("Visible", this._modalButton, this.ButtonsSettings.ModalButton);
            this.UpdateCustomModalDropButtons("Visible", this._customButton, this.ButtonsSettings.CustomButton);
            this.UpdateUpDownButton("Visible");
            this.UpDownButtonSizeChanged();
        }

        /// <summary>
        /// Recomputes DPI-scaled widths for every button and its column; it also runs after each
        /// DPI change.
        /// </summary>
        private void UpDownButtonSizeChanged()
        {
            this.UpdateCustomModalDropButtons("Width", this._commonButton, this.ButtonsSettings.DropDownButton);
            this.UpdateCustomModalDropButtons("Width", this._modalButton, this.ButtonsSettings.ModalButton);
            this.UpdateCustomModalDropButtons("Width", this._customButton, this.ButtonsSettings.CustomButton);
            this.UpdateUpDownButton("Width");
        }

        /// <summary>
        /// fieldName is the part after the underscore of a settings property name; only Width,
        /// Visible, Enabled and Icon are handled, and any other name does nothing. For Width and
        /// Visible, the column index is the button's position among the children of its parent
        /// GridRow, and that grid column gets the same width or visibility. Enabled also requires
        /// _isButtonEnable, and an Icon of null restores the button's default icon.
        /// </summary>
        private void UpdateCustomModalDropButtons(string fieldName, IconButton button, ButtonSettings settings)
        {
            int index;
            switch (fieldName)
            {
                case "Width":
                    button.Width = this.ScaleToDeviceDPI(settings.Width);
                    index = (button.Parent as GridRow).Children.IndexOf(button);
                    this._gridPanel.Columns[index].Width = button.Width;
                    break;

                case "Visible":
                    button.Visible = settings.Visible;
                    index = (button.Parent as GridRow).Children.IndexOf(button);
                    this._gridPanel.Columns[index].Visible = settings.Visible;
                    break;

                case "Enabled":
                    button.Enabled = settings.Enabled && this._isButtonEnable;
                    break;

                case "Icon":
                    button.ChangeIcon(settings.Icon);
                    break;
            }
        }

        private void UpdateUpDownButton(string fieldName)
        {
            var settings = this.ButtonsSettings.UpDownButton;
            switch (fieldName)
            {
                // All six up/down elements get the same scaled width, and columns 0 and 3 take it
                // too, whichever alignment is active.
                case "Width":
                    this._rightUpButton.Width = this.ScaleToDeviceDPI(settings.Width);
                    this._leftUpButton.Width = this.ScaleToDeviceDPI(settings.Width);
                    this._miniButton.PrimaryPanel.Width = this.ScaleToDeviceDPI(settings.Width);
                    this._miniButton.SecondaryPanel.Width = this.ScaleToDeviceDPI(settings.Width);
                    this._rightDownButton.Width = this.ScaleToDeviceDPI(settings.Width);
                    this._leftDownButton.Width = this.ScaleToDeviceDPI(settings.Width);
                    this._gridPanel.Columns[0].Width = this._leftDownButton.Width;
                    this._gridPanel.Columns[3].Width = this._leftDownButton.Width;
                    break;

                case "Visible":
                case "Alignment":
                    // "Visible" and "Alignment" both rebuild the placement. Every up/down element
                    // and both side columns are hidden first, so switching alignment never leaves
                    // the previous arrangement showing. When the group is invisible, the method
                    // stops here.
                    this._rightUpButton.Visible = false;
                    this._leftUpButton.Visible = false;
                    this._miniButton.Visible = false;
                    this._rightDownButton.Visible = false;
                    this._leftDownButton.Visible = false;

                    this._gridPanel.Columns[0].Visible = false;
                    this._gridPanel.Columns[3].Visible = false;
                    if (!settings.Visible)
                    {
                        return;
                    }

                    // Set up buttons
                    if (settings.Alignment == UpDownButtonAlignment.UpRightDownLeft)
                    {
                        // UpRightDownLeft puts the up button in column 3 and the down button in
                        // column 0.
                        this._rightUpButton.Visible = true;
                        this._gridPanel.Columns[3].Visible = true;
                        GridCell rightUpCell = this._gridPanel[0, 3];
                        rightUpCell.Element = this._rightUpButton;
                        rightUpCell.RowSpan = 2;

                        this._leftDownButton.Visible = true;
                        this._gridPanel.Columns[0].Visible = true;
                        GridCell leftDownCell = this._gridPanel[0, 0];
                        leftDownCell.Element = this._leftDownButton;
                        leftDownCell.RowSpan = 2;
                    }

                    if (settings.Alignment == UpDownButtonAlignment.UpLeftDownRight)
                    {
                        // UpLeftDownRight is the mirror arrangement: up in column 0 and down in
                        // column 3.
                        this._leftUpButton.Visible = true;
                        this._gridPanel.Columns[0].Visible = true;
                        GridCell leftUpCell = this._gridPanel[0, 0];
                        leftUpCell.Element = this._leftUpButton;
                        leftUpCell.RowSpan = 2;

                        this._rightDownButton.Visible = true;
                        this._gridPanel.Columns[3].Visible = true;
                        GridCell rightDownCell = this._gridPanel[0, 3];
                        rightDownCell.Element = this._rightDownButton;
                        rightDownCell.RowSpan = 2;
                    }

                    if (settings.Alignment == UpDownButtonAlignment.Mini)
                    {
                        // Mini uses only column 3 for the stacked pair, so column 0 stays hidden.
                        this._miniButton.Visible = true;
                        this._gridPanel.Columns[3].Visible = true;
                        GridCell miniCell = this._gridPanel[0, 3];
                        miniCell.Element = this._miniButton;
                        miniCell.RowSpan = 2;
                    }

                    break;

                case "Enabled":
                    // Enabled, DownIcon and UpIcon are applied to every variant of each direction,
                    // not just the visible one, so the values survive a later alignment change.
                    this._rightUpButton.Enabled = settings.Enabled && this._isButtonEnable;
                    this._leftUpButton.Enabled = settings.Enabled && this._isButtonEnable;
                    this._miniButton.Enabled = settings.Enabled && this._isButtonEnable;
                    this._rightDownButton.Enabled = settings.Enabled && this._isButtonEnable;
                    this._leftDownButton.Enabled = settings.Enabled && this._isButtonEnable;
                    break;

                case "DownIcon":
                    this._rightDownButton.ChangeIcon(settings.DownIcon);
                    this._leftDownButton.ChangeIcon(settings.DownIcon);
                    this._miniButton.SecondaryPanel.ChangeIcon(settings.DownIcon);
                    break;

                case "UpIcon":
                    this._rightUpButton.ChangeIcon(settings.UpIcon);
                    this._leftUpButton.ChangeIcon(settings.UpIcon);
                    this._miniButton.PrimaryPanel.ChangeIcon(settings.UpIcon);
                    break;
            }
        }

        #region Events

        /// <summary>
        /// Changes the enabled state of the buttons,
        /// used for disabling buttons by other controls
        /// </summary>
        /// <param name="isEnabled">
        /// Enabled flag
        /// </param>
        public void ChangeEnabledButtonState(bool isEnabled)
        {
            // The flag is stored before the updates because each "Enabled" branch reads it.
            // Passing false disables every button, while passing true re-enables only those whose
            // settings allow it.
            this._isButtonEnable = isEnabled;
            this.UpdateUpDownButton("Enabled");
            this.UpdateCustomModalDropButtons(
                "Enabled", 
                this._commonButton, 
                this.ButtonsSettings.DropDownButton);
            this.UpdateCustomModalDropButtons(
                "Enabled", 
                this._modalButton, 
                this.ButtonsSettings.ModalButton);
            this.UpdateCustomModalDropButtons(
                "Enabled", 
                this._customButton, 
                this.ButtonsSettings.CustomButton);
        }

        /// <summary>
        /// On each tick the code works out which direction is still held. If any up element is
        /// pressed it raises +1, otherwise if any down element is pressed it raises -1, and
        /// otherwise the mouse was released, so the timer is reset. A disabled view also resets the
        /// timer, so holding stops once the view is disabled.
        /// </summary>
        private void OnUpDownButtonsCounterThickEvent(object sender, EventArgs e)
        {
            if (!this.Enabled)
            {
                this.ResetUpDownButtonsCounterTimer();
                return;
            }

            if (RightMouseButtonUp())
            {
                this.UpDownButtonClick?.Invoke(this, new UpDownButtonClickEventArgs(1, false));
            }
            else if (RightMouseButtonDown())
            {
                this.UpDownButtonClick?.Invoke(this, new UpDownButtonClickEventArgs(-1, false));
            }
            else
            {
                this.ResetUpDownButtonsCounterTimer();
                return;
            }

            // Past DelayChangeCounter the interval stays fixed and the counter stops growing, but
            // steps are still raised on every tick.
            if (this._upDownButtonCounter > DelayChangeCounter)
            {
                return;
            }

            // Traced: the first tick arrives after 330 ms and sets the interval to 100, tick 15
            // sets it to 30, and tick 125 sets it to 10. So about 1.7 seconds into the hold, steps
            // go from ten per second to roughly thirty per second, and after about five seconds
            // they reach the fastest rate.
            this._upDownButtonCounter++;
            if (this._upDownButtonCounter == 1)
            {
                this._upDownButtonsCounterTimer.Interval = UpDownButtonFirstInterval;
                return;
            }

            if (this._upDownButtonCounter == SpeedUpCounter)
            {
                this._upDownButtonsCounterTimer.Interval = SpeedUpInterval;
                return;
            }

            if (this._upDownButtonCounter == DelayChangeCounter)
            {
                this._upDownButtonsCounterTimer.Interval = DefaultTimerInterval;
            }
        }

        private void OnButtonsSettingChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are expected as "Group_Field". The group picks the button and the
            // field picks the update; for example, "Modal_Visible" calls
            // UpdateCustomModalDropButtons with "Visible" for the modal button. Groups other than
            // UpDown, DropDown, Modal and Custom are ignored.
            string[] splitRes = e.PropertyName.Split('_');
            string eventName = splitRes[0];

            switch (eventName)
            {
                case "UpDown":
                    this.UpdateUpDownButton(splitRes[1]);
                    break;

                case "DropDown":
                    this.UpdateCustomModalDropButtons(
                        splitRes[1], 
                        this._commonButton, 
                        this.ButtonsSettings.DropDownButton);
                    break;

                case "Modal":
                    this.UpdateCustomModalDropButtons(
                        splitRes[1], 
                        this._modalButton, 
                        this.ButtonsSettings.ModalButton);
                    break;

                case "Custom":
                    this.UpdateCustomModalDropButtons(
                        splitRes[1], 
                        this._customButton, 
                        this.ButtonsSettings.CustomButton);
                    break;
            }
        }

        private void OnDownButtonClick(object sender, EventArgs e)
        {
            // A click stops any repeat and resets the counter before raising its own single -1
            // step.
            this.ResetUpDownButtonsCounterTimer();
            this.UpDownButtonClick?.Invoke(this, new UpDownButtonClickEventArgs(-1, false));
        }

        private void OnUpButtonClick(object sender, EventArgs e)
        {
            // Same as the down click, with a +1 step.
            this.ResetUpDownButtonsCounterTimer();
            this.UpDownButtonClick?.Invoke(this, new UpDownButtonClickEventArgs(1, false));
        }

        private void OnDownUpDownButtonDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts the timer. The sender is not needed, because each tick
            // finds the held direction by itself.
            if (e.Button == MouseButtons.Left)
            {
                this._upDownButtonsCounterTimer.Start();
            }
        }

        private void OnUpDownButtonDown(object sender, MouseEventArgs e)
        {
            // Same as the down handler; both start the same timer.
            if (e.Button == MouseButtons.Left)
            {
                this._upDownButtonsCounterTimer.Start();
            }
        }

        private void OnModalButtonClick(object sender, EventArgs e)
        {
            // Raised with this view as sender, passing the button's event arguments through.
            this.ModalButtonClick?.Invoke(this, e);
        }

        private void OnCustomButtonClick(object sender, EventArgs e)
        {
            this.CustomButtonClick?.Invoke(this, e);
        }

        private void OnDropDownButtonClick(object sender, EventArgs e)
        {
            this.DropDownButtonClick?.Invoke(this, e);
        }

        private bool RightMouseButtonUp()
        {
            // True when any of the three up elements is pressed, enabled and visible. Hidden
            // elements that belong to other alignments therefore never count.
            return this.IsButtonPressed(this._miniButton.PrimaryPanel) || 
                this.IsButtonPressed(this._rightUpButton) || 
                this.IsButtonPressed(this._leftUpButton);
        }

        private bool RightMouseButtonDown()
        {
            // Same test for the three down elements.
            return this.IsButtonPressed(this._miniButton.SecondaryPanel) || 
                   this.IsButtonPressed(this._rightDownButton) || 
                   this.IsButtonPressed(this._leftDownButton);
        }

        private bool IsButtonPressed(IconButton upButton)
        {
            // A pressed element counts only while it is also enabled and visible.
            return upButton.IsPressed && upButton.IsEnabled && upButton.IsVisible;
        }

        internal void ResetUpDownButtonsCounterTimer()
        {
            // Returns to the initial state: stopped, interval back to UpDownButtonDelay and
            // counter at zero, so the next press again waits the full delay. It can also be called
            // from elsewhere in the assembly.
            this._upDownButtonsCounterTimer.Stop();
            this._upDownButtonsCounterTimer.Interval = UpDownButtonDelay;
            this._upDownButtonCounter = 0;
        }
        #endregion Events
        #endregion
        #endregion
        #region Accessibility
        /// <summary>
        /// Gets a list of objects that implements <see cref="IAccessibleElement"/> that are contained in this holder
        /// </summary>
        /// <returns></returns>
        List<IAccessibleElement> IAccessibleElementsHolder.GetAccessibleElements()
        {
            // Collects the visible children that implement IAccessibleElement, children of row 1
            // before children of row 0. Hidden buttons and hidden cells are left out.
            List<IAccessibleElement> accessibleElements = new List<IAccessibleElement>();
            foreach (Element child in _gridPanel.Rows[1].Children)
            {
                IAccessibleElement accessibleElement = child as IAccessibleElement;
                if (accessibleElement != null && child.Visible)
                {
                    accessibleElements.Add(accessibleElement);
                }
            }
            foreach (Element child in _gridPanel.Rows[0].Children)
            {
                IAccessibleElement accessibleElement = child as IAccessibleElement;
                if (accessibleElement != null && child.Visible)
                {
                    accessibleElements.Add(accessibleElement);
                }
            }
            return accessibleElements;
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// Button element that shows a single icon.
        /// </summary>
        internal class IconButton : ButtonElementBase
        {
            /// <summary>
            /// Icon given at construction; ChangeIcon(null) falls back to it. The parameterless
            /// constructor leaves it null.
            /// </summary>
            private readonly C1.Framework.C1Icon _defaultIcon;

            /// <summary>
            /// Invoked when a mouse button is pressed over the button.
            /// </summary>
            public MouseEventHandler MouseDown;

            public IconButton()
            {
            }

            /// <summary>
            /// Adds the element created for the icon as the button's only child.
            /// </summary>
            public IconButton(C1.Framework.C1Icon icon) : this()
            {
                this._defaultIcon = icon;
                this.Children.Add(IconElement.CreateElement(icon));
            }

            /// <summary>
            /// Replaces the shown icon; a null icon restores the default one.
            /// </summary>
            /// <param name="icon">Icon to show</param>
            public void ChangeIcon(C1.Framework.C1Icon icon)
            {
                // Children are cleared first, so the old icon is removed even when no new element
                // can be created.
                this.Children.Clear();
                if (icon == null)
                {
                    icon = this._defaultIcon;
                }

                IconElement iconElement = IconElement.CreateElement(icon);
                if (iconElement != null)
                {
                    this.Children.Add(iconElement);
                }
            }

            /// <summary>
            /// The override has an empty body and does not call the base method, so a double-click
            /// does nothing here.
            /// </summary>
            public override void OnDoubleClick(EventArgs e)
            {
            }

            /// <summary>
            /// Base handling runs first, then the external MouseDown delegate, which the view uses
            /// to start the repeat timer.
            /// </summary>
            public override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                this.MouseDown?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Panel with an up button above a down button.
        /// </summary>
        internal class UpDownButtonPanel : GridPanel
        {
            private readonly IconButton _primaryPanel;
            private readonly IconButton _secondaryPanel;

            /// <summary>
            /// One column with two fixed-height rows: the up button is in the top cell and the down
            /// button in the bottom cell.
            /// </summary>
            public UpDownButtonPanel(C1.Framework.C1Icon upIcon, C1.Framework.C1Icon downIcon)
            {
                var upButton = new IconButton(upIcon) { PanelName = "Up button" };
                this._primaryPanel = upButton;
                var downButton = new IconButton(downIcon) { PanelName = "Down button" };
                this._secondaryPanel = downButton;

                this.Columns.Add();
                this.Rows.Add();
                (this.Rows[0] as GridRow).AutoHeight = false;
                this.Rows.Add();
                (this.Rows[1] as GridRow).AutoHeight = false;
                this[0, 0].Element = this.PrimaryPanel;
                this[1, 0].Element = this.SecondaryPanel;
            }

            /// <summary>
            /// Gets the up button.
            /// </summary>
            public IconButton PrimaryPanel
            {
                get { return this._primaryPanel; }
            }

            /// <summary>
            /// Gets the down button.
            /// </summary>
            public IconButton SecondaryPanel
            {
                get { return this._secondaryPanel; }
            }
        }

        #endregion
    }
}
