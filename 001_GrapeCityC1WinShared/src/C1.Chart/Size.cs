using System.Xml.Serialization;

namespace C1.Chart
{
	/// <summary>
	/// Specifies the element's size value
	/// </summary>
	public class ElementSize
	{
		/// <summary>
		/// Gets or sets the size type.
		/// </summary>
		[C1.Win.Chart.Localization.C1Description("ElementSize.SizeType", "Gets or sets the size type.")]
		public ElementSizeType SizeType { get; set; }

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		[C1.Win.Chart.Localization.C1Description("ElementSize.Value", "Gets or sets the value.")]
		public double Value { get; set; }

		#region override function

		/// <summary>
		/// Overridees the == equal function.
		/// </summary>
		public static bool operator ==(ElementSize size1, ElementSize size2)
		{
			// The reference check runs first, so two null operands compare equal.
			if (ReferenceEquals(size1, size2))
			{
				return true;
			}
			// Exactly one null operand gives false here, before any member is read.
			if (ReferenceEquals(size1, null) || ReferenceEquals(size2, null))
			{
				return false;
			}
			// Value is compared with double ==, so two sizes whose Value is NaN are never equal.
			if (size1.SizeType == size2.SizeType && size1.Value == size2.Value)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Overridees the != equal function .
		/// </summary>
		public static bool operator !=(ElementSize size1, ElementSize size2)
		{
			return !(size1 == size2);
		}

		/// <summary>
		/// Overridees the equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null obj fails the is test, so Equals(null) returns false.
			if (!(obj is ElementSize))
			{
				return false;
			}
			ElementSize size = (ElementSize)obj;
			return this == size;
		}

		/// <summary>
		/// Gets hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion override function
	}
}
