/*
 * Exposes a combo box's drop-down form to UI Automation as a pane that offers no control patterns.
 * Its fragment root is the owning combo box's automation element, and its bounding rectangle is
 * the form's.
 */
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Win.Input.UIAutomation;

namespace C1.Win.Input
{
    /// <summary>
    /// The UI Automation provider of a combo box's drop-down form: a pane under the combo box.
    /// </summary>
    internal class ComboAutomation : UiaControl
    {
        private readonly ComboBoxDropDownForm _form;
        private readonly C1ComboBox _owner;

        internal ComboAutomation(ComboBoxDropDownForm form, C1ComboBox owner) : base(form)
        {
            _form = form;
            _owner = owner;
        }

        /// <summary>
        /// Returns null for every pattern id, so automation clients find no pattern on the pane
        /// itself.
        /// </summary>
        public override object GetPatternProvider(int patternId)
        {
            return null;
        }

        public override object GetPropertyValue(int propertyId)
        {
            // Only the control type is overridden; other property ids fall through to the base
            // provider.
            if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
                return ControlType.Pane.Id;
            return base.GetPropertyValue(propertyId);
        }

        /// <summary>
        /// This is null when the owner is null or its automation element is not a fragment root.
        /// </summary>
        public override IRawElementProviderFragmentRoot FragmentRoot => _owner?.UiaElement as IRawElementProviderFragmentRoot;

        public override System.Windows.Rect BoundingRectangle
        {
            get
            {
                Rectangle r = _form.Bounds;
                // The form's bounds are copied unchanged into the WPF rectangle type used by UI
                // Automation.
                return new System.Windows.Rect(r.X, r.Y, r.Width, r.Height);
            }
        }
    }
}
