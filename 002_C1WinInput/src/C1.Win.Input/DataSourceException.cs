/*
 * Exception that carries, besides a message and inner exception, the object that raised the
 * failing event and the value involved. Only the internal constructor fills these two fields, so
 * instances built through any public constructor or the serialization constructor report null for
 * Sender and Value.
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
    public class DataSourceException : ApplicationException
    {
        /// <summary>
        /// Sender and value are stored as given, without checks, so either may be null.
        /// </summary>
        internal DataSourceException(object sender, object value, string message, Exception innerException)
            : base(message, innerException)
        {
            _sender = sender;
            _value = value;
        }

        /// <summary>
        /// Hidden from the editor; leaves Sender and Value null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSourceException()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSourceException(string message)
            : base(message)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSourceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Only base exception state is read from info; Sender and Value stay null after
        /// deserialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected DataSourceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        object _sender;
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
