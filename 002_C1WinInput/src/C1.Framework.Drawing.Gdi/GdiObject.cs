using System;
using C1.Framework.Drawing.Gdi;
using Microsoft.Win32.SafeHandles;
using System.Drawing;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Abstract class as base of C1.Framework.Drawing.Gdi's Font, Pen, Brush and Region
	/// </summary>
	public abstract class GdiObject : MarshalByRefObject, IDisposable, ICloneable
	{
		private IntPtr _handle = IntPtr.Zero;

		/// <summary>
		/// Simple constructor
		/// </summary>
		public GdiObject()
			: base()
		{ }

		/// <summary>
		/// The underlying handle to the Gdi object
		/// </summary>
		public virtual IntPtr Handle
		{
			get
			{
				return _handle;
			}
			protected set
			{
				// Assigning the handle already held returns early, so that handle is not deleted
				// while still stored.
				if (_handle == value) return;
				// The object owns the handle it holds, so a new handle deletes the old one first.
				// If that delete fails, the exception leaves the old handle in place.
				if (_handle != IntPtr.Zero)
				{
					if (!NativeMethods.DeleteObject(_handle))
					{
						throw new SystemErrorException();
					}
				}
				_handle = value;
			}
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~GdiObject()
		{
			Dispose(false);
		}

		#region IDisposable member

		/// <summary>
		/// Explicity release the native handle
		/// </summary>
		public void Dispose()
		{
			// Finalization is suppressed before releasing, so if Dispose(true) throws the
			// finalizer will not try again.
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		/// <summary>
		/// virtual Dtispose method
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_handle != IntPtr.Zero)
			{
				// On the finalizer path a failed delete is ignored, because throwing there would
				// end the process.
				if (!NativeMethods.DeleteObject(_handle) && disposing)
				{
					throw new SystemErrorException();
				}
				// Clearing the handle makes a second Dispose do nothing.
				_handle = IntPtr.Zero;
			}
		}
		#endregion

		#region ICloneable member

		/// <summary>
		/// Create a copy of the class
		/// </summary>
		/// <returns>cloned instance</returns>
		public abstract object Clone();

		#endregion
	}

	/// <summary>
	/// Class used to create a C1.Framework.Drawing.GdiObject by existing instance handles.
	/// </summary>
	public sealed class RawGdiObject : GdiObject
	{
		/// <summary>
		/// Construct using the specified handle
		/// </summary>
		public RawGdiObject(IntPtr handle)
			: base()
		{
			// The handle stays the caller's: the empty Dispose and the suppressed finalizer mean
			// this wrapper never deletes it.
			this.Handle = handle;
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Release the handle
		/// </summary>
		protected override void Dispose(bool disposing)
		{ }

		/// <summary>
		/// Simple clone
		/// </summary>
		public override object Clone()
		{
			// The copy holds the same handle value, and neither copy deletes it.
			return this.MemberwiseClone();
		}
	}
}
