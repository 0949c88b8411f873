using System;

namespace C1.Framework
{
    /// <summary>
    /// Provides methods that can help validating enum values.
    /// </summary>
    /// <remarks>
    ///   Adjacent ranges of values are often represented using an enum type.  If the valid value
    ///   of such an enum type can combine and use as bit flags, the enum type must be marked as
    ///   "Flags" attribute and use the roles of power of two to define the values.  Since those
    ///   enum values are some sort of bit flags, some validity rules should be defined as below:
    ///   1. Need a "None" enum with value zero that can be used for indicating no value is selected;
    ///   2. Cannot have any bit on that is outside the valid bit flag range, this is the normal
    ///      constraint that is checked by "IsValid" method.
    /// </remarks>
    public static class EnumHelper
    {
        /// <summary>
        /// Counts the set bits by clearing the lowest one on each pass, so the loop runs once per
        /// on bit. For example, 0b1011 takes three passes and returns 3; zero returns 0.
        /// </summary>
        private static int GetTotalOfOnBits(uint value)
        {
            int totalNumberOfOnBits = 0;
            while (value > 0)
            {
                // Subtracting one flips the lowest set bit and the zeros below it, so the AND
                // clears just that bit: 12 (1100) & 11 (1011) = 8 (1000).
                value &= value - 1;
                totalNumberOfOnBits++;
            }

            return totalNumberOfOnBits;
        }

        /// <summary>
        /// Determine whether a number is within a continuous enum value range.
        /// </summary>
        /// <param name="enumValue"> the number in integer format. </param>
        /// <param name="minValueOfEnum"> the minimum value of an enum type. </param>
        /// <param name="maxValueOfEnum"> the maximum value of an enum type. </param>
        public static bool IsValid(int enumValue, int minValueOfEnum, int maxValueOfEnum)
        {
            // Both bounds are inclusive; if min is greater than max, every value fails.
            return (enumValue >= minValueOfEnum) && (enumValue <= maxValueOfEnum);
        }

        /// <summary>
        /// Determine whether a number is a valid composition of bit flags of an enum type.
        /// </summary>
        /// <param name="enumValue"> the number in integer format. </param>
        /// <param name="minValueOfEnum"> the minimum value of an enum type. </param>
        /// <param name="maxValueOfEnum"> the maximum value of an enum type. </param>
        /// <param name="maxNumberOfBitsOn"> the number of possible bits that can be on for a flag value. </param>
        public static bool IsValid(int enumValue, int minValueOfEnum, int maxValueOfEnum, int maxNumberOfBitsOn)
        {
            bool isValid = (enumValue >= minValueOfEnum) && (enumValue <= maxValueOfEnum);
            // The cast reinterprets negative values rather than rejecting them, so -1 counts as 32
            // on bits and fails any smaller limit.
            int totalNumberOfOnBits = GetTotalOfOnBits((uint)enumValue);
            isValid = isValid && (totalNumberOfOnBits <= maxNumberOfBitsOn);

            return isValid;
        }
    }
}
