/*
 * Checks that all bits of a flag are set in an enum value; a null value returns false, an
 * undefined flag throws.
 */
using System;

static class EnumFlagHelper
{
	public static bool IsFlagSet(Enum type, Enum value)
	{
		if (type == null)
		{
		    return false;
		}
		
		if (value == null)
		{
		    throw new ArgumentNullException("value");
		}
		
		if (!Enum.IsDefined(type.GetType(), value))
		{
		    throw new ArgumentException(string.Format("Enumeration type mismatch.  The flag is of type '{0}', was expecting '{1}'.", value.GetType(), type.GetType()));
		}

		UInt64 flagBits = Convert.ToUInt64(value);
		// Example: value 5, flag 4 gives 5 & 4 = 4, so true.
		return (Convert.ToUInt64(type) & flagBits) == flagBits;
	}
}
