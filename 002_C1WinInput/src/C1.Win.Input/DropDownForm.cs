using C1.Win.Accessibility;
using C1.Win.Input.Base;
using C1.Win.Input.Styles;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input
{
    /// <summary>
    /// To implement dropdown form we have to derive it from the <see cref="DropDownFormBase"/>
    /// </summary>
    public class DropDownForm : DropDownFormBase
    {
        private readonly C1DropDownControlBase _dropDownOwner;
        private Color _borderColor;

        #region ** constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DropDownForm"/>
        /// </summary>
        /// <param name="dropDownOwner">The <see cref="C1DropDownControlBase"/> control that has a dropframe</param>
        public DropDownForm(C1DropDownControlBase dropDownOwner) :
            base(dropDownOwner)
        {
            _dropDownOwner = dropDownOwner;
            // KeyPreview lets OnKeyDown see F4 even while the hosted control has focus.
            Focusable = true;
            KeyPreview = true;
            Name = "DropDownForm";
        }
        #endregion

        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Control and its child controls and optionally releases the managed 
        /// resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The provider is created on first use, so it may still be null here.
            if (disposing)
                _uiaProvider?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies a style to the <see cref="DropDownForm"/> and its child controls.
        /// </summary>
        /// <param name="style">An instance of the <see cref="BaseStyle"/> class
        /// defining a style.</param>
        /// <param name="dpi">Dpi</param>
        public override void ApplyStyle(BaseStyle style, int dpi)
        {
            // The style must implement IDropDownStyles<DropDownStyle>. Otherwise _style is null
            // and the next line throws.
            var _style = style as IDropDownStyles<C1.Win.Input.Styles.DropDownStyle>;
            BackColor = _style.DropDown.BackColor;
            // This color is kept for the border that OnPaint draws.
            _borderColor = _style.DropDown.BorderColor;
            Corners = _style.DropDown.Corners;
        }

        #region ** private/protected
        /// <summary>
        /// Determines the size of the drop-down content.
        /// </summary>
        /// <returns>The size of the drop-down content.</returns>
        protected override Size GetContentSize()
        {
            // Without a control the default size is used. With one, the control's size is used. A
            // DropDownWidth other than -1 overrides the width in both cases. For example, a
            // 150x200 control with DropDownWidth 300 gives 300x200.
            var size = DefaultSizes.DropDownFormSize;
            if (Control == null)
            {
                if (_dropDownOwner.DropDownWidth != -1)
                    size.Width = _dropDownOwner.DropDownWidth;
                return size;
            }
            size = Control.Size;
            if (_dropDownOwner.DropDownWidth != -1)
                size.Width = _dropDownOwner.DropDownWidth;
            return size;
        }

        /// <summary>
        /// Paints the background of the content window.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle rect = ClientRectangle;
            // A one-pixel pen covers Width+1 columns and Height+1 rows, so both are shrunk by one.
            // For example, a 200x100 client gives a 199x99 rectangle that spans pixels 0 to 199
            // and 0 to 99.
            rect.Width -= 1;
            rect.Height -= 1;

            using (var p = new Pen(_borderColor, 1))
                e.Graphics.DrawRectangle(p, rect);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // F4 closes the drop-down unless it was already handled. It is marked handled before
            // the base call runs.
            if (!e.Handled && e.KeyCode == Keys.F4)
            {
                _dropDownOwner.DroppedDown = false;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">The event.</param>
        protected override void WndProc(ref Message m)
        {
            // See remarks for WM_GETOBJECT: https://learn.microsoft.com/en-us/windows/win32/winauto/wm-getobject
            if (m.Msg == WinConstants.WM_GETOBJECT && (int)m.LParam == UiaCoreProviderApi.UiaRootObjectId && !DesignMode)
                m.Result = AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, UiaElement);
            else
                base.WndProc(ref m);
        }

        private DropDownFormProvider _uiaProvider;
        internal DropDownFormProvider UiaProvider
        {
            get
            {
                // The provider is created once, but Initialize runs on every access. Its owner is
                // null unless the owning control is a C1DropDownControl.
                if (_uiaProvider == null)
                    _uiaProvider = new DropDownFormProvider(this, _dropDownOwner as C1DropDownControl);
                _uiaProvider.Initialize();
                return _uiaProvider;
            }
        }

        #region ** UIA

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IRawElementProviderSimple UiaElement => UiaProvider;

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // No accessible object is created. Accessibility comes from the UIA provider that
            // WndProc returns for WM_GETOBJECT.
            return null;
        }
        #endregion
        #endregion ** private/protected
    }
}
