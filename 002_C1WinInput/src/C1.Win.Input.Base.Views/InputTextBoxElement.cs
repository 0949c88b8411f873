using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Base.Editors;

namespace C1.Win.Input.Base.Views
{
    /// <summary>
    /// Intended to use as element that allow user input some text.
    /// </summary>
    public class InputTextBoxElement : InputTextBoxElementBase<ITextBoxBaseView>, IInputTextBoxElement, IInputEditorElement
    {
        private readonly DropDownEditorCore _editor;
        private bool _isInitialRendering = true;
        
        /// <summary>
        /// Creates <see cref="InputTextBoxElement"/> class instance.
        /// </summary>
        /// <param name="owner"></param>
        public InputTextBoxElement(ITextBoxBaseView owner) :
            base(owner)
        {
            // The cast through object compiles for any type. It throws InvalidCastException at run
            // time if Control is not a DropDownEditorCore.
            _editor = (DropDownEditorCore)(object)Control;
        }

        /// <summary>
        /// Create control that will be used.
        /// </summary>
        /// <returns></returns>
        protected override TextBox CreateTextBoxControl()
        {
            return new InputTextEditor();
        }

        ///<inheritdoc/>
        public override void Render(Graphics g, Rectangle r)
        {
            base.Render(g, r);

            // ugly attempt to correct caret position
            if (_isInitialRendering && TextBox != null && TextBox.Visible)
            {
                // The flag is cleared first, so this runs only on the first render in which the
                // text box is visible.
                _isInitialRendering = false;
                // Puts the caret at the start with no selection, then syncs the editor's selection
                // state.
                TextBox.Select(0, 0);
                _editor.UpdateSelection();
			}
        }

        ///<inheritdoc/>
        public override void ApplyStyle()
        {
            // _editor is still null if this runs from the base constructor, before the assignment.
            if (Owner != null && _editor != null)
            {
                _editor.PlaceHolderColor = PlaceHolderColor;
            }
            base.ApplyStyle();
        }

        TextBox IInputTextBoxElement.TextBox
        {
            get { return TextBox; }
        }

        Style IInputEditorElement.Style {
            get {
                return base.Style;
            }
            set {
                base.Style = value;
            }
        }
    }
}
