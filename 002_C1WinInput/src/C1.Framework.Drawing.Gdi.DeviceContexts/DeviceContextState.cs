namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
	/// <summary>
	/// Represents the previous state of a device context.
	/// </summary>
	public sealed class DeviceContextState
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceContextState"/> class.
		/// </summary>
		/// <param name="value">The saved state of the device context.</param>
		internal DeviceContextState(int value)
		{
			StateId = value;
		}

		/// <summary>
		/// Only code in this assembly can create or read this value, so callers can only pass it
		/// back.
		/// </summary>
		internal readonly int StateId;
	}
}
