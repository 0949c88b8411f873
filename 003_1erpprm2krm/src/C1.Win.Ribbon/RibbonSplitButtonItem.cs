using System;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Settings of a <see cref="RibbonSplitButton"/> kept in sync between its copies: text, pressed state,
    /// shortcut, the button part's enabled state, the drop-down's size limits, and the Click/PressedChanged handlers.
    /// </summary>
    internal class RibbonSplitButtonItem : RibbonItemSettings
    {
        private string _text = string.Empty;
        private Keys _shortcutKeys = Keys.None;
        private ItemSize _preferredSize = ItemSize.Auto;
        private bool _buttonEnabled = true;
        private bool _toggleOnClick;
        private bool _pressed;

        /// <summary>Click handlers.</summary>
        internal EventHandler ClickHandler;

        /// <summary>PressedChanged handlers.</summary>
        internal EventHandler PressedChangedHandler;

        /// <summary>ShowInMore: whether the item may move to the More drop-down of the simplified ribbon.</summary>
        internal bool ShowInMore = true;

        /// <summary>LargeItemDropDownWidth.</summary>
        internal int LargeItemDropDownWidth;

        /// <summary>MaxDropDownItems.</summary>
        internal int MaxDropDownItems;

        /// <summary>GripHandleVisible.</summary>
        internal bool GripHandleVisible;

        internal RibbonSplitButtonItem(XRibbonSplitButton firstElement)
            : base(firstElement)
        {
        }

        internal override void ApplyTo(XRibbonElement element)
        {
            // This copies the current shared state onto a copy of the button. The element must be
            // an XRibbonSplitButton.
            XRibbonSplitButton button = (XRibbonSplitButton)element;
            button.Text = _text;
            button.IsChecked = _pressed;
            button.IsToggleMode = _toggleOnClick;
            button.SizeMode = _preferredSize;
            button.ButtonPanel.Enabled = _buttonEnabled;
            base.ApplyTo(element);
        }

        /// <summary>
        /// The icons shown while the button is pressed.
        /// </summary>
        internal IconSet CheckedImage { get; } = new IconSet();

        internal string Text
        {
            get { return _text; }
            set
            {
                // Null is stored as an empty string, so setting null over an empty text changes
                // nothing and updates no copy.
                value = value ?? string.Empty;
                if (_text != value)
                {
                    _text = value;
                    foreach (XRibbonSplitButton el in SyncElements)
                        el.Text = value;
                }
            }
        }

        /// <summary>ShortcutKeys.</summary>
        internal Keys ShortcutKeys
        {
            get { return _shortcutKeys; }
            // This is a plain store. Validation and registration with the ribbon control happen in
            // RibbonSplitButton.ShortcutKeys.
            set { _shortcutKeys = value; }
        }

        /// <summary>PreferredItemSize.</summary>
        internal ItemSize PreferredItemSize
        {
            get { return _preferredSize; }
            set
            {
                if (_preferredSize != value)
                {
                    _preferredSize = value;
                    foreach (XRibbonSplitButton el in SyncElements)
                        el.SizeMode = value;
                    // Of these settings, only the item size change calls UpdateControls after the
                    // copies are updated.
                    UpdateControls();
                }
            }
        }

        /// <summary>ButtonEnabled: whether the button part can be clicked.</summary>
        internal bool ButtonEnabled
        {
            get { return _buttonEnabled; }
            set
            {
                if (_buttonEnabled != value)
                {
                    _buttonEnabled = value;
                    foreach (XRibbonSplitButton el in SyncElements)
                        el.ButtonPanel.Enabled = value;
                }
            }
        }

        /// <summary>ToggleOnClick: whether a click on the button part toggles the pressed state.</summary>
        internal bool ToggleOnClick
        {
            get { return _toggleOnClick; }
            set
            {
                // Unlike the other setters, this one pushes to every copy even when the value is
                // unchanged.
                _toggleOnClick = value;
                foreach (XRibbonSplitButton el in SyncElements)
                    el.IsToggleMode = value;
            }
        }

        /// <summary>Pressed.</summary>
        internal bool Pressed
        {
            get { return _pressed; }
            set
            {
                if (_pressed != value)
                {
                    // No event is raised here. RibbonSplitButton.Pressed raises PressedChanged
                    // after this setter.
                    _pressed = value;
                    foreach (XRibbonSplitButton el in SyncElements)
                        el.IsChecked = value;
                }
            }
        }
    }
}
