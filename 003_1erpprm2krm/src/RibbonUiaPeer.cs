/*
 * Exposes a C1Ribbon to UI Automation as a pane and builds automation peers for the ribbon's
 * items. CollectUiaItems walks an item collection, flattens nested containers into one list,
 * creates a peer for each recognized item type and stores that peer back on the item's UiaPeer.
 * The other members report the ribbon's screen bounds and native host provider, and make this peer
 * the root of its own fragment tree.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon;

internal class RibbonUiaPeer : UiaItemContainer
{
    // Fields
    private C1Ribbon _ribbon;

    // Properties
    protected override int UiaControlType
    {
        // Automation clients see the ribbon as a Pane, not as a custom control type.
        get { return ControlType.Pane.Id; }
    }

    // Constructors
    internal RibbonUiaPeer(C1Ribbon ribbon)
        : base(null, ribbon, ribbon, ribbon, null, null)
    {
        _ribbon = ribbon;
    }

    // Methods
    internal static List<UiaItem> CollectUiaItems(UiaItemContainer container, RibbonItemCollection items, List<UiaItem> result = null)
    {
        // Callers can omit the list; the recursive calls pass the same list along, so peers from
        // every nesting level end up in one flat result.
        if (result == null)
        {
            result = new List<UiaItem>();
        }
        foreach (RibbonItem item in items)
        {
            RibbonItemContainer itemContainer = item as RibbonItemContainer;
            // A container gets no peer of its own; its children are collected under the same
            // parent container at the same level as their siblings.
            if (itemContainer != null)
            {
                CollectUiaItems(container, itemContainer.Items, result);
                continue;
            }
            // The casts below are tried in a fixed order and the first match wins, so an item that
            // matches several types gets the earliest peer in the chain.
            UiaItem uiaItem = null;
            RibbonComboBox comboBox = item as RibbonComboBox;
            if (comboBox != null)
            {
                uiaItem = new UiaComboBox(container, comboBox._comboListHost, comboBox, comboBox, comboBox, null, null);
                comboBox.UiaPeer = uiaItem;
            }
            else
            {
                RibbonDatePicker datePicker = item as RibbonDatePicker;
                if (datePicker != null)
                {
                    // An empty or null Name falls back to the literal name "Calendar" for the date
                    // picker's peer.
                    uiaItem = new UiaComboBox(container, datePicker.CalendarElement, datePicker, datePicker, datePicker, !string.IsNullOrEmpty(datePicker.Name) ? datePicker.Name : "Calendar", null);
                    datePicker.UiaPeer = uiaItem;
                }
                else
                {
                    RibbonLabel label = item as RibbonLabel;
                    if (label != null)
                    {
                        uiaItem = new UiaText(container, label.XRibbonElement, null, null);
                        label.UiaPeer = uiaItem;
                    }
                    else
                    {
                        RibbonNumericBox numericBox = item as RibbonNumericBox;
                        if (numericBox != null)
                        {
                            // The spinner is named by Label, or by Name when Label is null or
                            // empty.
                            uiaItem = new UiaSpinner(container, numericBox.SpinEditorElement, numericBox, numericBox, string.IsNullOrEmpty(numericBox.Label) ? numericBox.Name : numericBox.Label, null);
                            numericBox.UiaPeer = uiaItem;
                        }
                        else
                        {
                            RibbonSplitButton splitButton = item as RibbonSplitButton;
                            if (splitButton != null)
                            {
                                uiaItem = new UiaSplitButton(container, splitButton.XRibbonSplitButton, splitButton, splitButton, null, null);
                                splitButton.UiaPeer = uiaItem;
                            }
                            else
                            {
                                RibbonToggleButton toggleButton = item as RibbonToggleButton;
                                if (toggleButton != null)
                                {
                                    uiaItem = new UiaToggleButton(container, toggleButton.XToggleButtonElement, toggleButton, null, null);
                                    toggleButton.UiaPeer = uiaItem;
                                }
                                else
                                {
                                    RibbonCheckBox checkBox = item as RibbonCheckBox;
                                    if (checkBox != null)
                                    {
                                        uiaItem = new UiaCheckBox(container, checkBox.XRibbonElement, checkBox, null, null);
                                        checkBox.UiaPeer = uiaItem;
                                    }
                                    else
                                    {
                                        RibbonButton button = item as RibbonButton;
                                        if (button != null)
                                        {
                                            uiaItem = new UiaButton(container, button.XRibbonButton, button, null, null);
                                            button.UiaPeer = uiaItem;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Items of types not handled above get no peer and are left out of the result.
            if (uiaItem != null)
            {
                result.Add(uiaItem);
            }
        }
        return result;
    }

    public override Rect BoundingRectangle
    {
        get
        {
            // Without a root control the peer reports an empty rectangle rather than a position.
            if (RootControl == null)
            {
                return Rect.Empty;
            }
            // The ribbon's Bounds are converted to screen coordinates and then to the double-based
            // Rect that UI Automation expects.
            return _ribbon.RectangleToScreen(_ribbon.Bounds).ToDouble();
        }
    }

    /// <summary>
    /// Returning this makes the ribbon peer the top of its fragment tree, so navigation from item
    /// peers ends here.
    /// </summary>
    public override IRawElementProviderFragmentRoot FragmentRoot
    {
        get { return this; }
    }

    public override IRawElementProviderSimple HostRawElementProvider
    {
        get
        {
            // A missing or disposed ribbon yields no host provider, so Handle is never read on a
            // disposed control.
            if (_ribbon == null || _ribbon.IsDisposed)
            {
                return null;
            }
            return AutomationInteropProvider.HostProviderFromHandle(_ribbon.Handle);
        }
    }

    public override object GetPropertyValue(int propertyId)
    {
        // Only ItemType is overridden here and reported as the TabItem control type id; every
        // other property comes from the base container.
        if (propertyId == AutomationElementIdentifiers.ItemTypeProperty.Id)
        {
            return ControlType.TabItem.Id;
        }
        return base.GetPropertyValue(propertyId);
    }

    public override int[] GetRuntimeId()
    {
        // Every instance returns the same single-element runtime id.
        return new int[] { 3 };
    }
}
