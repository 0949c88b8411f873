using System;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The part of a drop-down element that opens its drop-down (the arrow of a split button, the whole button
    /// of a menu or of a gallery in a menu): a stack of the element's image, text and arrow that is pressed
    /// while the drop-down is open, and asks its listeners for its tooltip.
    /// </summary>
    internal class ObjectModelPanel : StackPanel, IElementToolTipSource
    {
        private readonly XRibbonDropDownBase _owner;
        private bool _mouse;

        internal ObjectModelPanel(XRibbonDropDownBase owner)
        {
            _owner = owner;
            // Without this the panel would receive no mouse input.
            HitTestable = true;
        }

        /// <summary>Raised when the tooltip is shown; the handlers may change its text.</summary>
        public event EventHandler<ElementToolTipEventArgs> ToolTipRequested;

        /// <summary>Gets the tooltip: the owner's, as the listeners change it.</summary>
        public string ToolTipText
        {
            get
            {
                ElementToolTipEventArgs args = new ElementToolTipEventArgs(_owner.ToolTip);
                // The owner's tooltip is read again on every access, and each handler may replace
                // args.Text.
                ToolTipRequested?.Invoke(this, args);
                return args.Text;
            }
        }

        /// <summary>The left button toggles the drop-down.</summary>
        public override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && IsEnabled)
            {
                // This marks the left button as held, so OnKeyDown does not open the drop-down
                // again meanwhile.
                _mouse = true;
                IsPressed = true;
                if (_owner.IsDroppedDown)
                    _owner.CloseDropDown();
                else
                    _owner.ShowPopup();
            }
            else if (e.Button == MouseButtons.Right)
                _owner.OnMouseDownRClick(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _mouse = false;
            // The part stays pressed while the drop-down is open and is released once it closes.
            if (!_owner.IsDroppedDown)
                IsPressed = false;
            if (e.Button == MouseButtons.Right)
                _owner.ProcessRightButtonUp(e);
        }

        public override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Only an enabled panel becomes hot.
            IsHot = IsEnabled;
        }

        public override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            IsHot = false;
        }

        /// <summary>The hot and pressed states of the part are its owner's (as a button's part does for its button).</summary>
        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            // Only changes of the flag are forwarded to the owner.
            if (IsHot != ((oldFlags & ElementFlags.Hot) != 0))
            {
                _owner.IsHot = IsHot;
                _owner.OnHotStateChanged();
            }
            // The owner's pressed state is left alone while the drop-down is open.
            if (IsPressed != ((oldFlags & ElementFlags.Pressed) != 0) && !_owner.IsDroppedDown)
                _owner.IsPressed = IsPressed;
        }

        /// <summary>Space or Enter opens the drop-down.</summary>
        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // The Down key also opens the drop-down; keys are ignored while the left button is
            // held.
            if (!e.Handled && !_mouse && (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter || e.KeyCode == Keys.Down))
            {
                _owner.ShowPopup();
                e.Handled = true;
            }
        }
    }
}
