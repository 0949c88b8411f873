using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Accessibility.Items
{
    /// <summary>A toggle button that tells UI Automation its accelerator key.</summary>
    public interface IUiaToggleButton : IToggleProvider
    {
        /// <summary>Gets the accelerator key (the key tip), or null.</summary>
        string AcceleratorKey { get; }
    }

    /// <summary>A split button: a button part that is invoked and a part that drops a list down.</summary>
    public interface IUiaSplitButton : IExpandCollapseProvider, IInvokeProvider
    {
    }

    /// <summary>A pane whose parts are its children.</summary>
    public class UiaPane : UiaItemContainer
    {
        /// <summary>Creates a pane for an element whose parts <paramref name="container"/> gives.</summary>
        public UiaPane(UiaItem parent, Element element, object container, ISupportUia owner, Control control, object provider, string name, string helpText)
            : base(parent, control, element, owner, container, name, helpText, provider)
        {
        }

        /// <summary>Creates a pane for a control drawn by an element (a root when <paramref name="parent"/> is null).</summary>
        public UiaPane(UiaItem parent, Control control, Element element, object container)
            : base(parent, control, element, null, container, null, null)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.Pane.Id;
    }

    /// <summary>A group (of a ribbon tab) whose items are its children.</summary>
    public class UiaGroup : UiaItemContainer
    {
        /// <summary>Creates the group.</summary>
        public UiaGroup(UiaItem parent, Element element, object container, string name, string helpText)
            : base(parent, null, element, null, container, name, helpText)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.Group.Id;
    }

    /// <summary>A tab item: selected through the provider's ISelectionItemProvider, its groups are its children.</summary>
    public class UiaTabItem : UiaItemContainer
    {
        /// <summary>Creates the tab item.</summary>
        public UiaTabItem(UiaItem parent, Element element, object container, object provider, string name, string helpText)
            : base(parent, null, element, null, container, name, helpText, provider)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.TabItem.Id;
    }

    /// <summary>A split button: invoked and expanded/collapsed through the provider's IUiaSplitButton; its two parts are its children.</summary>
    public class UiaSplitButton : UiaItemContainer
    {
        /// <summary>Creates the split button.</summary>
        public UiaSplitButton(UiaItem parent, Element element, object container, object provider, string name, string helpText)
            : base(parent, null, element, null, container, name, helpText, provider)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.SplitButton.Id;
    }

    /// <summary>A combo box: its value and drop-down come from the providers.</summary>
    public class UiaComboBox : UiaItemContainer
    {
        /// <summary>Creates the combo box.</summary>
        public UiaComboBox(UiaItem parent, Element element, object container, object provider, object provider2, string name, string helpText)
            : base(parent, null, element, null, container, name, helpText, provider, provider2)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.ComboBox.Id;
    }

    /// <summary>A spinner: its value comes from the provider (IRangeValueProvider or IValueProvider).</summary>
    public class UiaSpinner : UiaItemContainer
    {
        /// <summary>Creates the spinner.</summary>
        public UiaSpinner(UiaItem parent, Element element, object container, object provider, string name, string helpText)
            : base(parent, null, element, null, container, name, helpText, provider)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.Spinner.Id;
    }

    /// <summary>A list (of a drop-down): its selection comes from the providers, its entries are its children.</summary>
    public class UiaList : UiaItemContainer
    {
        /// <summary>Creates the list shown in a control.</summary>
        public UiaList(UiaItem parent, Control control, ISupportUia owner, object container, object provider, string name, object provider2)
            : base(parent, control, null, owner, container, name, null, provider, provider2)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.List.Id;
    }

    /// <summary>An entry of a <see cref="UiaList"/>.</summary>
    public class UiaListItem : UiaItemContainer
    {
        /// <summary>Creates the list entry.</summary>
        public UiaListItem(UiaItem parent, Element element, object container, object provider, string name, string helpText, object provider2)
            : base(parent, null, element, null, container, name, helpText, provider, provider2)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.ListItem.Id;
    }

    /// <summary>A button, invoked through the provider's IInvokeProvider.</summary>
    public class UiaButton : UiaItem
    {
        /// <summary>Creates the button.</summary>
        public UiaButton(UiaItem parent, Element element, object provider, string name, string helpText)
            : base(parent, null, element, null, name, helpText, provider)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.Button.Id;
    }

    /// <summary>A toggle button, toggled through the provider's IToggleProvider; its accelerator key is the provider's <see cref="IUiaToggleButton.AcceleratorKey"/>.</summary>
    public class UiaToggleButton : UiaItem
    {
        readonly IUiaToggleButton _toggle;

        /// <summary>Creates the toggle button.</summary>
        public UiaToggleButton(UiaItem parent, Element element, object provider, string name, string helpText)
            : base(parent, null, element, null, name, helpText, provider)
        {
            // Stays null when the provider does not implement IUiaToggleButton. The toggle pattern
            // still comes from the provider through GetPatternProvider.
            _toggle = provider as IUiaToggleButton;
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.Button.Id;

        /// <inheritdoc/>
        public override object GetPropertyValue(int propertyId)
        {
            // Only answered when the provider can give the key. Otherwise the base returns null
            // and UI Automation uses its own default.
            if (propertyId == AutomationElementIdentifiers.AcceleratorKeyProperty.Id && _toggle != null)
                return _toggle.AcceleratorKey;
            return base.GetPropertyValue(propertyId);
        }
    }

    /// <summary>A check box, toggled through the provider's IToggleProvider.</summary>
    public class UiaCheckBox : UiaItem
    {
        /// <summary>Creates the check box.</summary>
        public UiaCheckBox(UiaItem parent, Element element, object provider, string name, string helpText)
            : base(parent, null, element, null, name, helpText, provider)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.CheckBox.Id;
    }

    /// <summary>A text (label).</summary>
    public class UiaText : UiaItem
    {
        /// <summary>Creates the text.</summary>
        public UiaText(UiaItem parent, Element element, string name, string helpText)
            : base(parent, null, element, null, name, helpText)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.Text.Id;
    }

    /// <summary>An edit box: its value is the text of its control (read-only when the text box is).</summary>
    public class UiaEdit : UiaItem, IValueProvider
    {
        /// <summary>Creates the edit box for a text control.</summary>
        public UiaEdit(UiaItem parent, ISupportUia owner, Control control, string name, object provider)
            : base(parent, control, null, owner, name, null, provider)
        {
        }

        /// <inheritdoc/>
        protected override int UiaControlType => ControlType.Edit.Id;

        /// <summary>
        /// UiaEdit implements IValueProvider itself, so GetPatternProvider returns the item before
        /// any provider object. A TextBoxBase goes by its ReadOnly flag, so a disabled text box
        /// that is not read-only still counts as writable. Any other control is read-only when it
        /// is disabled. The control must not be null.
        /// </summary>
        bool IValueProvider.IsReadOnly => (Control as TextBoxBase)?.ReadOnly ?? !Control.Enabled;

        string IValueProvider.Value => Control.Text;

        void IValueProvider.SetValue(string value)
        {
            // Refusing here makes a client's write fail with the standard UI Automation exception
            // instead of changing a locked control.
            if (((IValueProvider)this).IsReadOnly)
                throw new ElementNotEnabledException();
            Control.Text = value;
        }
    }
}
