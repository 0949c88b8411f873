using System;
using System.Runtime.InteropServices;

namespace C1.Framework
{
    /// <summary>
    /// Thrown for System Error.
    /// </summary>
    public class SystemErrorException : System.SystemException
    {
        /// <summary>
        /// Initializes a new instance of the SystemErrorException class.
        /// </summary>
        public SystemErrorException()
            : base(String.Concat("[", SystemErrorException.ErrorCode.ToString(), "]:", SystemErrorException.GetErrorDescription(SystemErrorException.ErrorCode)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the SystemErrorException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public SystemErrorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SystemErrorException class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference 
        /// (Nothing in Visual Basic) if no inner exception is specified.</param>
        public SystemErrorException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Get the Error Code.
        /// </summary>
        public static int ErrorCode
        {
            get
            {
                // This holds the last error from a P/Invoke that sets it, so it must be read
                // before any further such call overwrites it.
                return Marshal.GetLastWin32Error();
            }
        }

        /// <summary>
        /// Get the Error message for an Error Code.
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public static string GetErrorDescription(int errorCode)
        {
            // Starts as zero so that if no buffer gets allocated, PtrToStringAnsi returns null
            // instead of reading an arbitrary address.
            IntPtr msgPtr = IntPtr.Zero;
            // Get ErrorMessage Buffer by Error Code. (FORMAT_MESSAGE_ALLOCATE_BUFFER + FORMAT_MESSAGE_IGNORE_INSERTS + FORMAT_MESSAGE_FROM_SYSTEM)
            NativeMethods.FormatMessageA(0x1300, IntPtr.Zero, errorCode, 0, ref msgPtr, 0, IntPtr.Zero);
            // The text is copied into a managed string first, because the system-allocated buffer
            // is no longer usable once LocalFree releases it.
            string ret = Marshal.PtrToStringAnsi(msgPtr);

            // Free Error Msg Buffer.
            NativeMethods.LocalFree(msgPtr);
            return ret;
        }
    }
}
