/*
 * Holds at most one standard ErrorProvider and one super error provider for a control. The setters
 * only store references. Each getter first hands the control's parent container to any stored
 * provider that lacks one. SetError then routes a message to whichever provider is present.
 */
using C1.Win.SuperTooltip;
using System.Windows.Forms;

internal class ErrorProviderHolder
{
  #region Fields
  System.Windows.Forms.ErrorProvider _errProvider = null;
  C1.Win.SuperTooltip.ISuperErrorProvider _superErrProvider = null;
  #endregion

  #region Public methods
  internal System.Windows.Forms.ErrorProvider GetErrorProvider(System.Windows.Forms.Control c)
  {
    setProviderContainer(c);
    return _errProvider;
  }
  internal void SetErrorProvider(System.Windows.Forms.ErrorProvider value)
  {
    _errProvider = value;
  }
  internal C1.Win.SuperTooltip.ISuperErrorProvider GetSuperErrorProvider(System.Windows.Forms.Control c)
  {
    setProviderContainer(c);
    return _superErrProvider;
  }
  internal void SetSuperErrorProvider(C1.Win.SuperTooltip.ISuperErrorProvider value)
  {
    _superErrProvider = value;
  }
  internal bool HasProvider
  {
    get { return _errProvider != null || _superErrProvider != null; }
  }
  /// <summary>
  /// The standard provider takes precedence: when both are set, the super provider receives
  /// nothing, and when neither is set the call does nothing.
  /// </summary>
  internal void SetError(System.Windows.Forms.Control c, string s)
  {
    if (_errProvider != null)
    {
      _errProvider.SetError(c, s);
    }
    else
      if (_superErrProvider != null)
      _superErrProvider.SetError(c, s);
  }
  private void setProviderContainer(System.Windows.Forms.Control c)
  {
    ProviderContainer = ControlExtensions.GetParentContainer(c);
  }
  private System.Windows.Forms.ContainerControl ProviderContainer
  {
    set
    {
      // A standard provider gets the container control only while its Container is null, and a
      // super provider only while its ContainerControl is null, so an existing assignment is kept
      // on every later get.
      if (_errProvider != null && _errProvider.Container == null)
        _errProvider.ContainerControl = value;
      if (_superErrProvider != null && _superErrProvider.ContainerControl == null)
        _superErrProvider.ContainerControl = value;
    }
  }
  #endregion
}
