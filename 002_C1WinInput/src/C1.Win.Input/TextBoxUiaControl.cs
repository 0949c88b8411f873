/*
 * Exposes a C1TextBoxBase to UI Automation as an Edit control whose Value pattern reads and writes
 * the box's Text and reports its ReadOnly flag.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Win.Input.Base;
using C1.Win.Input.UIAutomation;

namespace C1.Win.Input
{
    /// <summary>
    /// The UI Automation provider of a text box control: an Edit whose value is its text.
    /// </summary>
    internal class TextBoxUiaControl : UiaControl, IValueProvider
    {
        private readonly C1TextBoxBase _textBox;

        internal TextBoxUiaControl(C1TextBoxBase textBox) : base(textBox)
        {
            _textBox = textBox;
        }

        public override object GetPatternProvider(int patternId)
        {
            // Only the Value pattern is offered; any other pattern id gets null.
            return patternId == ValuePatternIdentifiers.Pattern.Id ? this : null;
        }

        public override object GetPropertyValue(int propertyId)
        {
            // Only the control type is answered here; every other property comes from the base
            // provider.
            if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
                return ControlType.Edit.Id;
            return base.GetPropertyValue(propertyId);
        }

        /// <summary>
        /// Read on each query, so it follows later changes to ReadOnly.
        /// </summary>
        bool IValueProvider.IsReadOnly => _textBox.ReadOnly;

        string IValueProvider.Value => _textBox.Text;

        void IValueProvider.SetValue(string value)
        {
            _textBox.Text = value;
        }
    }
}
