/*
 * Turns a themed button into a standard WinForms button that a form can use as its accept or
 * cancel button. Clicks are raised by this code rather than by Control, because the constructor
 * turns off the standard click styles. They come from left mouse release over a pressed element,
 * from Escape when the button is the form's CancelButton, from PerformClick and from mnemonics.
 * Each route goes through OnClick, which copies DialogResult to the owning form before raising
 * Click. Auto-sizing follows the base layout and also honours AutoSizeMode.GrowOnly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Input.Localization;
using C1.Win.Input.UIAutomation;
using C1.Win.Themes;

namespace C1.Win.Input.Base
{
    /// <summary>
    /// Base class for button controls that support inheritance. 
    /// </summary>
    [ToolboxItem(false)]
    public abstract class C1ButtonControl : C1ButtonBase, IDialogButton, IButtonControl
    {
        /// <summary>
        /// Size last returned by the auto-size branch of GetPreferredSize. When it still equals the
        /// control's Size and the element is not dirty, the stored element size is returned without
        /// a new layout. This field is kept apart from the base class's private cache of the same
        /// name.
        /// </summary>
        private Size cachedSize = Size.Empty;

        protected C1ButtonControl(BaseThemeProvider provider) : base(provider)
        {
            // Runs after the base constructor has set StandardClick on, and switches it off again
            // so Control does not raise Click on its own. OnMouseUp and the key handlers raise it
            // instead, which avoids a double Click per mouse press.
            SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, false);
        }

        #region DialogResult

        [C1Category("Behavior"), C1Description("C1ButtonControl.DialogResult", "A value that is returned to the parent form when the button is clicked.")]
        [DefaultValue(DialogResult.None)]
        public DialogResult DialogResult
        {
            get;
            set;
        }

        #endregion

        #region NotifyDefault

        /// <summary>
        /// Called through IButtonControl when the form makes this its default button or stops doing
        /// so; IsDefault maps the flag onto the element's focus rectangle.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            IsDefault = value;
        }

        #endregion
        #region PerformClick

        public void PerformClick()
        {
            // A disabled, hidden or otherwise unselectable button ignores programmatic clicks.
            if (CanSelect)
            {
                OnClick(EventArgs.Empty);
            }
        }

        #endregion
        #region ToString

        public override string ToString()
        {
            return base.ToString() + ", Text: " + Text;
        }

        #endregion

        #region ProcessMnemonic

        protected override bool ProcessMnemonic(char charCode)
        {
            // IsMnemonic matches charCode against the character that follows an ampersand in Text.
            // For example, with Text "&Save", pressing Alt+S clicks the button and reports the key
            // as handled.
            if (UseMnemonic && CanSelectCore() && IsMnemonic(charCode, Text))
            {
                PerformClick();
                return true;
            }
            return base.ProcessMnemonic(charCode);
        }

        #endregion

        #region OnClick

        protected override void OnClick(EventArgs e)
        {
            // The DialogResult is copied before Click handlers run, so a handler can still change
            // Form.DialogResult. With DialogResult.None the form's own value is set to None.
            Form form = FindForm();
            if (form != null)
                form.DialogResult = DialogResult;

            base.OnClick(e);
        }

        #endregion
        #region OnMouseUp

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // This check must come before base.OnMouseUp, because the base handler clears
            // IsPressed. A release with the left button only counts as a click if the press began
            // on the element and it is still pressed.
            if (e.Button == MouseButtons.Left && ButtonElement.IsPressed)
            {
                OnClick(e);
                OnMouseClick(e);
            }

            base.OnMouseUp(e);
        }

        #endregion
        #region OnKeyUp

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Form form = FindForm();
            // Escape clicks only the form's CancelButton. Marking the key handled stops the base
            // handler from treating it as a plain release of the button.
            if (e.KeyCode == Keys.Escape && !e.Handled && form != null && form.CancelButton == this)
            {
                OnClick(EventArgs.Empty);
                ButtonElement.IsPressed = false;
                e.Handled = true;
            }

            base.OnKeyUp(e);
        }

        #endregion
        #region GetPreferredSize

        public override Size GetPreferredSize(Size proposedSize)
        {
            if (AutoSize)
            {
                // Cache hit: nothing has dirtied the element since the last pass and nobody has
                // resized the control since then.
                if (!Element.IsDirty && cachedSize.Equals(Size))
                    return Element.Size;

                // calculate size
                Element.Size = MinimumSize;
                // First layout pass runs at the fixed MinimumSize with fresh style. The second
                // pass turns on AutoWidth and AutoHeight so the element fits its content.
                ApplyStyle();
                Element.SetDirty(true, false);
                Element.Layout();
                Element.AutoHeight = Element.AutoWidth = true;
                Element.SetDirty(true, false);
                Element.Layout();

                // GrowOnly never lets the result fall below the current size. For example, a
                // 100x30 control whose content needs 80x23 is laid out again at 100x30, and a
                // 60x40 control needing 80x23 gets 80x40.
                if (AutoSizeMode == AutoSizeMode.GrowOnly)
                {
                    if (Size.Width > Element.Width || Size.Height > Element.Height)
                    {
                        Element.Height = Math.Max(Element.Height, Size.Height);
                        Element.Width = Math.Max(Element.Width, Size.Width);
                        Element.SetDirty(true, false);
                        Element.Layout();
                    }
                }

                // Storing the result makes the next call hit the cache once the control has been
                // resized to it.
                cachedSize = Element.Size;
                return cachedSize;
            }
            else
                return base.GetPreferredSize(proposedSize);
        }

        #endregion

        private bool CanSelectCore()
        {
            if (!Enabled || !Visible) { return false; }

            for (Control p = Parent; p != null; p = p.Parent)
            {
                if (!Enabled || !Visible) { return false; }
            }
            return true;
        }

        #region AutoSizeMode

        [C1Category("Layout"), C1Description("C1ButtonControl.AutoSizeMode", "The mode by which the button automatically resizes itself.")]
        [DefaultValue(AutoSizeMode.GrowOnly)]
        public AutoSizeMode AutoSizeMode
        {
            get { return GetAutoSizeMode(); }
            set
            {
                if (GetAutoSizeMode() != value)
                {
                    // Shrinking is only possible if a new layout runs, so the element is marked
                    // dirty to defeat the size cache before layout is requested.
                    if (value == AutoSizeMode.GrowAndShrink)
                    {
                        Element?.SetDirty();
                    }
                    SetAutoSizeMode(value);
                    PerformLayout(this, "AutoSize");
                }
            }
        }

        #endregion

        #region DoubleClick

        /// <summary>
        /// Forwarded unchanged to Control.DoubleClick and hidden from the property grid.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
        public new event EventHandler DoubleClick
        {
            add { base.DoubleClick += value; }
            remove { base.DoubleClick -= value; }
        }
        #endregion
        #region MouseDoubleClick

        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
        public new event MouseEventHandler MouseDoubleClick
        {
            add { base.MouseDoubleClick += value; }
            remove { base.MouseDoubleClick -= value; }
        }
        #endregion

        /// <summary>
        /// The provider built here is what C1InputControl.UiaElement hands to UI Automation
        /// clients.
        /// </summary>
        protected override UiaControl CreateUiaControl()
        {
            return new ButtonBaseProvider(this);
        }
    }
}
