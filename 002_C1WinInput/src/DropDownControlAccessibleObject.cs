/*
 * Accessible object for drop-down controls that reports the Pane role and a fixed default name,
 * and takes its elements from the owner's DropDownView.
 */
using System.Windows.Forms;
using C1.Framework.Accessibility;
using C1.Win.Input.Base;

/// <summary>
/// The accessible object of drop-down controls.
/// </summary>
internal class DropDownControlAccessibleObject : C1ControlAccessibleObject
{
    private readonly IAccessibleElementsHolder _accessibleElementsHolder;

    public DropDownControlAccessibleObject(C1DropDownControlBase owner)
        : base(owner)
    {
        // The DropDownView reference is captured once at construction.
        _accessibleElementsHolder = owner.DropDownView;
    }

    protected override string DefaultName { get { return "DropDownControl"; } }

    public override AccessibleRole Role
    {
        get { return AccessibleRole.Pane; }
    }

    public override IAccessibleElementsHolder ElementsHolder { get { return _accessibleElementsHolder; } }
}
