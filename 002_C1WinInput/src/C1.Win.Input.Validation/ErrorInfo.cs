using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.SuperTooltip;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
	/// <summary>
  /// Controls some error settings for controls.
	/// </summary>
  [TypeConverter(typeof(GenericExpandableConverter))]
  public class ErrorInfo
	{
    #region Private members
    private bool beepOnErr = false, showError = true;
    private System.Type dataType = typeof(String);
    private string strError = "", strErrorCaption = "";
    private object valueOnError = DBNull.Value;
    private bool canLoseFocus;
    ErrorAction errorAction = ErrorAction.None;
    private readonly Control owner;
    private readonly IInputHost inputHost;
    private readonly ErrorProviderHolder providerHolder = new ErrorProviderHolder();
    #endregion
    /// <summary>
    /// Initializes a new instance of the ErrorInfo class.
    /// </summary>
    internal ErrorInfo(Control owner)
    {
      this.owner = owner;
      this.inputHost = (IInputHost)owner;
    }

    #region Public properties
    /// <summary>
    /// Indicates whether the control beeps signaling an error. 
    /// </summary>
    [C1Description("ErrorInfo.BeepOnError", "Indicates whether the control beeps signaling an error.")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool BeepOnError
    {
      get { return this.beepOnErr; }
      set { this.beepOnErr = value; }
    }

    /// <summary>
    /// Indicates whether the standard error message will be shown.
    /// </summary>
    [C1Description("ErrorInfo.ShowErrorMessage", "Indicates whether the standard error message will be shown.")]
    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool ShowErrorMessage
    {
      get { return this.showError; }
      set { this.showError = value; }
    }

    /// <summary>
    /// Error message shown in the standard message box and/or in the exception.
    /// </summary>
    [C1Description("ErrorInfo.ErrorMessage", "Error message shown in the standard message box and/or in the exception.")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string ErrorMessage
    {
      get { return this.strError; }
      set { this.strError = (value == null ? "" : value); }
    }

    /// <summary>
    /// The text to display in the title bar of the error message box.
    /// </summary>
    [C1Description("ErrorInfo.ErrorMessageCaption", "The text to display in the title bar of the error message box.")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string ErrorMessageCaption
    {
      get { return this.strErrorCaption; }
      set { this.strErrorCaption = (value == null ? "" : value); }
    }

    /// <summary>
    /// Enumerated value that determines what action is performed on the control value when an error occurs.
    /// </summary>
    [C1Description("ErrorInfo.ErrorAction", "Enumerated value that determines what action is performed on the control value when an error occurs.")]
    [DefaultValue(ErrorAction.None)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public ErrorAction ErrorAction
    {
      get { return this.errorAction; }
      set { this.errorAction = value; }
    }

    /// <summary>
    /// Determines whether or not the control is allowed to lose focus after the error. Works only if
    /// the <see cref="ErrorAction"/> is set to SetValueOnError or ResetValue.
    /// </summary>
    [C1Description("ErrorInfo.CanLoseFocus", "Determines whether or not the control is allowed to lose focus after the error. Works only if the ErrorAction is set to SetValueOnError or ResetValue.")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool CanLoseFocus
    {
      get { return this.canLoseFocus; }
      set { this.canLoseFocus = value; }
    }

    /// <summary>
    /// The value used to reset the control if <see cref="ErrorAction"/> = SetValueOnError.
    /// </summary>
    [C1Description("ErrorInfo.ValueOnError", "The value used to reset the control if ErrorAction = SetValueOnError.")]
    [TypeConverter(typeof(MultitypeValueConverter))]
    [Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(System.Drawing.Design.UITypeEditor))]
    [RefreshProperties(RefreshProperties.Repaint)]
    public object ValueOnError
    {
      get { return this.valueOnError; }
      set
      {
        if (value != this.valueOnError)
        {
          if (ValueHelpers.IsNullOrDbNull(value))
            this.valueOnError = DBNull.Value;
          else
          {
            if (value.GetType().Equals(this.dataType) || this.dataType.Equals(typeof(object)))
              this.valueOnError = value;
            else
              this.valueOnError = ObjectConversions.ConvertTo(value, this.dataType, this.inputHost.CultureInfo);
          }
        }
      }
    }

    protected bool ShouldSerializeValueOnError()
    {
      return !ValueHelpers.IsNullOrDbNull(this.valueOnError);
    }

    /// <summary>
    /// The boolean property used to set ValueOnError to DbNull (only necessary at design time).
    /// </summary>
    [C1Description("ErrorInfo.ValueOnErrorIsDbNull", "The boolean property used to set ValueOnError to DbNull (only necessary at design time).")]
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool ValueOnErrorIsDbNull
    {
      get { return ValueHelpers.IsNullOrDbNull(this.valueOnError); }
      set { if (value) this.valueOnError = DBNull.Value; }
    }

    /// <summary>
    /// ErrorProvider object used to indicate error state of the control.
    /// </summary>
    [C1Description("ErrorInfo.ErrorProvider", "ErrorProvider object used to indicate error state of the control.")]
    [DefaultValue(null)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public ErrorProvider ErrorProvider
    {
      get { return this.ProviderHolder.GetErrorProvider(this.owner); }
      set { this.ProviderHolder.SetErrorProvider(value); }
    }

    /// <summary>
    /// C1SuperErrorProvider object used to indicate error state of the control.
    /// </summary>
    [C1Description("ErrorInfo.SuperErrorProvider", "C1SuperErrorProvider object used to indicate error state of the control.")]
    [DefaultValue(null)]
    public ISuperErrorProvider C1SuperErrorProvider
    {
      get { return this.ProviderHolder.GetSuperErrorProvider(this.owner); }
      set { this.ProviderHolder.SetSuperErrorProvider(value); }
    }

    /// <summary>
    /// Inner exception.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Exception InnerException
    {
      get;
      internal set;
    } = null;
    #endregion
    #region Internal methods, properties
    internal ErrorProviderHolder ProviderHolder
    {
      get { return this.providerHolder; }
    }
    #endregion
    #region Public methods
    /// <summary>
    /// Resets the error info to its defaults.
    /// </summary>
    public void Reset()
    {
      this.beepOnErr = false;
      this.showError = true;
      this.strError = "";
      this.strErrorCaption = "";
      this.ErrorAction = ErrorAction.None;
      this.canLoseFocus = false;
      this.valueOnError = DBNull.Value;
      this.ErrorProvider = null;
    }
    #endregion
    #region Implementation methods
    internal void ApplyDataType(System.Type ct)
    {
      if (ct != this.dataType)
      {
        if (!ValueHelpers.IsNullOrDbNull(this.valueOnError) && !ct.Equals(typeof(object)))
        {
          try
          {
            this.valueOnError = ObjectConversions.ConvertTo(this.valueOnError, ct, this.inputHost.CultureInfo);
          }
          catch (System.Exception)
          {
            this.valueOnError = DBNull.Value;
            MessageBox.Show(Strings.ExceptionMessages.ValueOnErrorSetToDbNull, Strings.ExceptionMessages.ValueOnErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
        this.dataType = ct;
      }
    }
    internal ErrorInfo CreateCopy()
    {
      ErrorInfo ei = new ErrorInfo(this.owner);
      ei.BeepOnError = this.BeepOnError;
      ei.ShowErrorMessage = this.ShowErrorMessage;
      ei.ErrorMessage = this.strError;
      ei.ErrorMessageCaption = this.strErrorCaption;
      ei.ErrorAction = this.ErrorAction;
      ei.CanLoseFocus = this.CanLoseFocus;
      ei.valueOnError = this.valueOnError;
      ei.ErrorProvider = this.ErrorProvider;
      ei.DataType = this.DataType;
      return ei;
    }
    #endregion

    /// <summary>
    /// You can use it to get the data type the control currently processes with in masked mode.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.Type DataType
    {
      get { return this.dataType; }
      private set { this.dataType = value; }
    }
  }
}
