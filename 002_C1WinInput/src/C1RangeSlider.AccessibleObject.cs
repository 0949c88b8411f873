/*
 * Gives accessibility clients a slider-role object for the range slider, with a fixed default name
 * and child elements taken from the slider's Model.
 */
using System.Windows.Forms;
using C1.Framework.Accessibility;
using C1.Win.Input;

/// <summary>
/// The AccessibleObject class.
/// </summary>
internal class RangeSliderAccessibleObject : C1ControlAccessibleObject
{
    private readonly IAccessibleElementsHolder _accessibleElementsHolder;

    public RangeSliderAccessibleObject(C1RangeSlider owner)
        : base(owner)
    {
        // The Model reference is captured once here, so a later replacement of the owner's Model
        // is not seen.
        _accessibleElementsHolder = owner.Model;
    }

    #region ** overrides

    protected override string DefaultName { get { return "Range slider"; } }

    public override AccessibleRole Role
    {
        get { return AccessibleRole.Slider; }
    }
    
    public override IAccessibleElementsHolder ElementsHolder { get { return _accessibleElementsHolder; } }
    #endregion ** overrides
}
