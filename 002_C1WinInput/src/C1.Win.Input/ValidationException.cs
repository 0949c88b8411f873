/*
 * Exception for a failed validation that records the sender, an ErrorReason, the original text and
 * the value that failed. Only the internal constructor sets all four; every public constructor and
 * the serialization constructor sets Reason to ErrorReason.None and leaves Sender, Text and Value
 * null.
 */
using System;
using C1.Win.Input.Validation;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace C1.Win.Input
{
    /// <summary>
    /// Provides data for the <see cref="C1TextBox.ValidationError">ValidationError</see> event.
    /// </summary>
    [Serializable]
    public class ValidationException : ApplicationException
    {
        /// <summary>
        /// Arguments are stored unchanged; message and inner exception go to ApplicationException.
        /// </summary>
        internal ValidationException(object sender, ErrorReason reason, string text, object value, string message, Exception innerException)
            : base(message, innerException)
        {
            _sender = sender;
            _reason = reason;
            _text = text;
            _value = value;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ValidationException()
        {
            // Reason is set explicitly so it reads None whenever no reason was supplied.
            _reason = ErrorReason.None;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ValidationException(string message)
            : base(message)
        {
            _reason = ErrorReason.None;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ValidationException(string message, Exception innerException)
            : base(message, innerException)
        {
            _reason = ErrorReason.None;
        }

        /// <summary>
        /// Only base exception state is restored from info; none of the four fields is read from
        /// it, so Reason comes back as None.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _reason = ErrorReason.None;
        }

        object _sender;
        ErrorReason _reason;
        /// <summary>
        /// Kept apart from _value so both the raw input and the failing value can be reported.
        /// </summary>
        string _text;
        object _value;

        /// <summary>
        /// Gets the sender of the event causing this exception.
        /// </summary>
        public object Sender
        {
            get
            {
                return _sender;
            }
        }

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
    }
}
