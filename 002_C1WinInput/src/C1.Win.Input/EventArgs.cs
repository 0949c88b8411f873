using System;
using System.ComponentModel;

using C1.Win.Input.Validation;
using C1.Win.SuperTooltip;

namespace C1.Win.Input
{
    /// <summary>
    /// Provides data for the <see cref="C1DateEdit.ParsingDate"/> 
    /// and <see cref="C1TextBox.ParsingText">ParsingText</see> event.
    /// </summary>
    public class ParseEventArgs : EventArgs
    {
        /// <summary>
        /// cService is read only by the Value setter, for its culture when a non-matching value is
        /// converted.
        /// </summary>
        internal ParseEventArgs(string text, Type destinationType, object value, ErrorInfo errorInfo, ParseInfo parseInfo, ITypedValueEditor cService)
        {
            _text = text;
            _destinationType = destinationType;
            _value = value;

            _errorInfo = errorInfo;
            _parseInfo = parseInfo;

            _cService = cService;
        }

        private string _text;
        private Type _destinationType;
        private object _value;
        
        private ErrorInfo _errorInfo;
        private ParseInfo _parseInfo;

        /// <summary>
        /// Parsing counts as succeeded unless a handler sets this to false.
        /// </summary>
        bool _succeeded = true;

        private ITypedValueEditor _cService;

        /// <summary>
        /// Gets original text from <see cref="C1.Win.Input.C1TextBox"/> and <see cref="C1DateEdit"/>.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// Gets type of converting object which can be <see cref="C1DateTimeExt"/> and <see cref="C1DateEdit"/>.
        /// </summary>
        public Type DestinationType
        {
            get
            {
                return _destinationType;
            }
        }

        /// <summary>
        /// Gets or sets the object that is delivered to <see cref="C1TextBox.Text"/> and <see cref="C1DateEdit.DateTimeValue"/>.
        /// </summary>
        /// <remarks>
		/// This property should be set to <see cref="DBNull.Value"/> or <see langword="null"/> to indicate <see cref="C1TextBox.EmptyAsNull"/> and <see cref="C1DateEdit.EmptyAsNull"/> is true.
        /// </remarks>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Reference comparison on object: a boxed value equal to the stored one is still
                // reassigned and converted again.
                if (value != _value)
                {
                    // Null and DBNull are both stored as DBNull.Value, so after any set the getter
                    // never returns null.
                    if (!ValueHelpers.IsNullOrDbNull(value))
                    {
                        // Only an exact type match is kept as is, so a derived type is converted
                        // too; a DestinationType of object accepts any value unchanged.
                        if (value.GetType().Equals(DestinationType) || DestinationType.Equals(typeof(object)))
                            _value = value;
                        else
                            _value = ObjectConversions.ConvertTo(value, DestinationType, _cService.CultureInfo);
                    }
                    else
                        _value = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether gets parsing succeeded.
        /// </summary>
        public bool Succeeded
        {
            get
            {
                return _succeeded;
            }
            set
            {
                _succeeded = value;
            }
        }

        /// <summary>
        /// Gets the information about error.
        /// </summary>
        public ErrorInfo ErrorInfo
        {
            get
            {
                return _errorInfo;
            }
        }

        /// <summary>
        /// Gets the information about parsing result.
        /// </summary>
        public ParseInfo ParseInfo
        {
            get
            {
                return _parseInfo;
            }
        }
    }
    /// <summary>
    /// Provides data for the <see cref="C1TextBox.PreValidation">PreValidation</see> event.
    /// </summary>
    public class PreValidationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PreValidationEventArgs"/> class with the specified parameters.
        /// </summary>
        /// <param name="text">Gets the original text from <see cref="C1TextBox"/>.</param>
        /// <param name="preValidation">Gets the kinds of invalid object.</param>
        /// <param name="errorInfo">Gets the information about error.</param>
        public PreValidationEventArgs(string text, PreValidation preValidation, ErrorInfo errorInfo)
        {
            _text = text;
            _preValidation = preValidation;
            _errorInfo = errorInfo;
        }

        private string _text;
        private PreValidation _preValidation;

        /// <summary>
        /// Pre-validation counts as succeeded unless a handler sets this to false.
        /// </summary>
        bool _succeeded = true;

        private ErrorInfo _errorInfo;

        /// <summary>
        /// Gets the original text from <see cref="C1TextBox"/>.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// Gets the kinds of invalid object.
        /// </summary>
        public PreValidation PreValidation
        {
            get
            {
                return _preValidation;
            }
        }

        /// <summary>
        /// Gets or sets whether gets pre-validation succeeded.
        /// </summary>
        public bool Succeeded
        {
            get
            {
                return _succeeded;
            }
            set
            {
                _succeeded = value;
            }
        }

        /// <summary>
        /// Gets the information about error.
        /// </summary>
        public ErrorInfo ErrorInfo
        {
            get
            {
                return _errorInfo;
            }
        }
    }

    /// <summary>
    /// Occurs when <see cref="C1TextBox.PostValidation">PostValidation</see> fails.
    /// </summary>
    public class PostValidationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PostValidationEventArgs"/> class with specified parameters.
        /// </summary>
        /// <param name="value">Gets or sets the value which will validated.</param>
        /// <param name="postValidation">Gets the kinds of invalid object.</param>
        /// <param name="errorInfo">Gets the information about error.</param>
        public PostValidationEventArgs(object value, PostValidation postValidation, ErrorInfo errorInfo)
        {
            // Value is read-only on these args; handlers can only report failure through
            // Succeeded.
            _value = value;
            _postValidation = postValidation;
            _errorInfo = errorInfo;
        }

        private object _value;
        private PostValidation _postValidation;

        /// <summary>
        /// Post-validation counts as succeeded unless a handler sets this to false.
        /// </summary>
        bool _succeeded = true;

        private ErrorInfo _errorInfo;

        /// <summary>
        /// Gets the value which will be validated.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Gets the kinds of invalid object.
        /// </summary>
        public PostValidation PostValidation
        {
            get
            {
                return _postValidation;
            }
        }

        /// <summary>
        /// Gets or sets whether gets post-validation succeeded.
        /// </summary>
        public bool Succeeded
        {
            get
            {
                return _succeeded;
            }
            set
            {
                _succeeded = value;
            }
        }

        /// <summary>
        /// Gets the information about error.
        /// </summary>
        public ErrorInfo ErrorInfo
        {
            get
            {
                return _errorInfo;
            }
        }
    }
    /// <summary>
    /// Provides data for the <see cref="C1TextBox.ValidationError">ValidationError</see> event.
    /// </summary>
    public class ValidationErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Every property is read-only; handlers can inspect the error but not change it.
        /// </summary>
        internal ValidationErrorEventArgs(ErrorReason reason, string text, object value, ErrorInfo errorInfo)
        {
            _text = text;
            _value = value;
            _reason = reason;
            _errorInfo = errorInfo;
        }

        private ErrorReason _reason;
        private string _text;
        private object _value;
        private ErrorInfo _errorInfo;

        /// <summary>
        /// Gets the reason causing validation error.
        /// </summary>
        public ErrorReason Reason
        {
            get
            {
                return _reason;
            }
        }

        /// <summary>
        /// Gets the original text from <see cref="C1TextBox"/>.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// Gets the value which validation failed.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Gets the information about error.
        /// </summary>
        public ErrorInfo ErrorInfo
        {
            get
            {
                return _errorInfo;
            }
        }
    }

    /// <summary>
    /// Occurs when <see cref="C1TextBox.ShowingTooltipText"/> and <see cref="C1TextBox.RequestTimeZoneDisplayText"/> method is called.
    /// </summary>
    public class TooltipShowingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Derives from CancelEventArgs so a handler can suppress the tooltip; ToolTip is writable
        /// to replace the text. Value defaults to null.
        /// </summary>
        internal TooltipShowingEventArgs(string name, string tipText, object value = null)
        {
            _name = name;
            _toolTip = tipText;
            _value = value;
        }

        object _value;
        string _toolTip;
        string _name;

        /// <summary>
        /// Gets value causing tooltip displaying.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Gets or sets the tooltip text being showing.
        /// </summary>
        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                _toolTip = value;
            }
        }

        /// <summary>
        /// Gets the name of member causing tooltip displaying.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }
    }

    /// <summary>
    /// Provides data for the events such as <see cref="C1DoubleEdit.ButtonClick"/> and ButtonClick.
    /// </summary>
    public class UpDownButtonClickEventArgs : HandledEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpDownButtonClickEventArgs"/> class
        /// with specified values of indicating whether to increment or decrement the SpinValue and some other data.
        /// </summary>
        /// <param name="handled">Specifies that the upOrDownArrows clicking event has been handled.</param>
        /// <param name="delta">Specifies whether to increment or decrement the SpinValue.</param>
        public UpDownButtonClickEventArgs(int delta, bool handled = false)
            : base(handled)
        {
            // Delta is fixed here; Handled starts as the handled argument, false by default.
            _delta = delta;
        }

        int _delta;

        /// <summary>
        /// Gets a value indicating whether to increment or decrement the SpinValue.
        /// </summary>
        public int Delta
        {
            get
            {
                return _delta;
            }
        }
    }
}
