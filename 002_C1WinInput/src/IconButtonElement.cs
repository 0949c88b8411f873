/*
 * Implements a checkable button that shows one icon when down and another when up. The down state
 * is kept in _isDown and reported through Checked. UpdateIcon chooses between PrimaryIcon and
 * SecondaryIcon, falling back to the library radio-button icons when either is null. Setting
 * either icon re-runs UpdateIcon with the current state, so the shown icon follows at once.
 * GetChildBounds and IsEllipse shape the focus area around the first content child.
 */
using System;
using System.Drawing;
using C1.Framework;

/// <summary>
/// Encapsulates a checkable element that shows one icon when checked and another when unchecked.
/// </summary>
internal class IconButtonElement : CheckBoxBase, IIconHolder, IAppearanceHost, IPressableElement, IImageTextContent, IDisposableElement, IDisposable
{
  private C1Icon _icon;
  private C1Icon _iconDown;
  private bool _isDown = false;

  public IconButtonElement()
  {
    // Default icon
    C1Icon buttonIcon = IconLibrary.RadioButtonIcon;
    buttonIcon.Size = DefaultSizes.IconSize;
    SetIcon(buttonIcon);

  }

  #region Public Properties

  public C1Icon PrimaryIcon
  {
    get
    {
      return _icon;
    }
    set
    {
      if (_icon != value)
      {
        _icon = value;
        UpdateIcon(_isDown);
      }
    }
  }

  public C1Icon SecondaryIcon
  {
    get
    {
      return _iconDown;
    }
    set
    {
      if (_iconDown != value)
      {
        _iconDown = value;
        UpdateIcon(_isDown);
      }
    }
  }

  /// <summary>
  /// Down shows PrimaryIcon, or RadioButtonIcon when it is null. Up shows SecondaryIcon, or
  /// RadioButtonEmptyIcon when it is null. An icon with an empty size is given the default icon
  /// size on the icon object itself.
  /// </summary>
  public void UpdateIcon(bool isDown)
  {
    C1Icon icon;
    if (isDown == false)
    {
      icon = (SecondaryIcon == null) ? IconLibrary.RadioButtonEmptyIcon : SecondaryIcon;
    }
    else
    {
      icon = (PrimaryIcon == null) ? IconLibrary.RadioButtonIcon : PrimaryIcon;
    }

    if (icon.Size.IsEmpty)
    {
      icon.Size = DefaultSizes.IconSize;
    }

    SetIcon(icon);
    _isDown = isDown;

    this.Invalidate();
  }
  #endregion

  protected override bool Checked
  {
    get { return this._isDown; }
  }

  /// <summary>
  /// Returns the first content child's bounds relative to the root, grown by one DPI-scaled pixel
  /// on each side. It returns an empty rectangle when there is no content.
  /// </summary>
  protected override Rectangle GetChildBounds()
  {
    if (ContentPanel.HasChildren)
    {
      Rectangle r = ContentPanel.Children[0].GetBounds(this.Root, true, true);
      int delta = ScaleToDeviceDPI(1);
      r.Inflate(delta, delta);
      return r;
    }
    return System.Drawing.Rectangle.Empty;
  }

  /// <summary>
  /// The focus shape is an ellipse only when there is no text and the focus border is in use.
  /// </summary>
  protected override bool IsEllipse
  {
    get { return string.IsNullOrEmpty(Text) && UseFocusBorder; }
  }

  #region IPressableElement

  bool IPressableElement.IsPressed
  {
    get { return this.IsPressed; }
    set { this.IsPressed = value; }
  }

  bool IPressableElement.IsHot
  {
    get { return this.IsHot; }
    set { this.IsHot = value; }
  }

  void IPressableElement.Invalidate()
  {
    this.Invalidate();
  }
  #endregion IPressableElement
}
