/*
 * Shows a single icon that reflects a three-way check state, with settable icons for the checked,
 * unchecked and indeterminate states and library icons as fallbacks. Each icon setter reruns
 * SetCheckState with the stored state, so a newly assigned icon appears at once. SetCheckState is
 * the only place the state changes, and Checked is derived from it.
 */
using C1.Framework;
using C1.Win.Input.Base;
using System.Windows.Forms;

internal class CheckBoxIconElement : CheckBoxBase, CheckBoxStateBase, IAppearanceHost, IPressableElement, IImageTextContent, IDisposableElement
{
    private CheckState _checkState;
    private C1Icon _icon,
                   _offIcon,
                   _onIcon;

    /// <summary>
    /// Before any state is set, the library check icon is shown at the default icon size.
    /// </summary>
    public CheckBoxIconElement()
    {
        C1Icon defaultIcon = IconLibrary.CheckBoxIcon;
        defaultIcon.Size = DefaultSizes.CheckBoxIconSize;
        SetIcon(defaultIcon);
    }

    /// <summary>
    /// Gets or sets the icon for checked state.
    /// </summary>
    public C1Icon CheckedIcon
    {
        get { return _icon; }
        set
        {
            if (_icon != value)
            {
                _icon = value;
                SetCheckState(_checkState);
            }
        }
    }

    /// <summary>
    /// Gets or sets the icon for off state (unchecked).
    /// </summary>
    public C1Icon UncheckedIcon
    {
        get { return _offIcon; }
        set
        {
            if (_offIcon != value)
            {
                _offIcon = value;
                SetCheckState(_checkState);
            }
        }
    }

    /// <summary>
    /// Gets or sets the icon for indeterminate state.
    /// </summary>
    public C1Icon IndeterminateIcon
    {
        get { return _onIcon; }
        set
        {
            if (_onIcon != value)
            {
                _onIcon = value;
                SetCheckState(_checkState);
            }
        }
    }

    /// <summary>
    /// Sets the check state of the check box.
    /// </summary>
    public void SetCheckState(CheckState state)
    {
        // The checked icon is the starting value; the switch replaces it only for Indeterminate
        // and Unchecked, so Checked keeps it.
        C1Icon ico = this.CheckedIcon ?? IconLibrary.CheckBoxIcon;
        switch (state)
        {
            case CheckState.Indeterminate:
                ico = IndeterminateIcon ?? IconLibrary.CheckBoxIndeterminateIcon;
                break;
            case CheckState.Unchecked:
                ico = UncheckedIcon ?? IconLibrary.CheckBoxEmptyIcon;
                break;
        }

        // An icon with an empty size gets the default size, which is assigned on the icon instance
        // itself, including a user-supplied one.
        if (ico.Size.IsEmpty)
        {
            ico.Size = DefaultSizes.CheckBoxIconSize;
        }

        SetIcon(ico);
        // The state is stored after the icon is set, then the element is invalidated so it
        // repaints with the new icon.
        _checkState = state;
        this.Invalidate();
    }

    protected override bool Checked
    {
        // Both Checked and Indeterminate count as checked; only Unchecked returns false.
        get { return _checkState != CheckState.Unchecked; }
    }

    bool IPressableElement.IsPressed
    {
        get { return IsPressed; }
        set { IsPressed = value; }
    }

    bool IPressableElement.IsHot
    {
        get { return IsHot; }
        set { IsHot = value; }
    }

    void IPressableElement.Invalidate()
    {
        Invalidate();
    }
}
