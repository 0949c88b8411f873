using System;

namespace C1.Framework
{
    /// <summary>
    /// Provides methods to translate 64-bit and 32-bit integer numbers.
    /// </summary>
    /// <remarks>
    /// Word (2 Bytes), DWord (2 Words), QWord (2 DWords).
    /// </remarks>
    public sealed class NumberTranslator
    {
        /// <summary>
        /// Return the low word of a 32-bit value.
        /// </summary>
        public static UInt16 LowWord(UInt32 value)
        {
            // For 0x12345678 this gives 0x5678, and HighWord gives 0x1234.
            return (UInt16)(value & 0x0000FFFF);
        }

        /// <summary>
        /// Return the high word of a 32-bit value.
        /// </summary>
        public static UInt16 HighWord(UInt32 value)
        {
            return (UInt16)((value & 0xFFFF0000) >> 16);
        }

        /// <summary>
        /// Return the low word of a 32-bit value.
        /// </summary>
        public static Int16 LowWord(Int32 value)
        {
            // Going through UInt32 keeps the bit pattern, so the signed result can be negative: a
            // low half of 0xFFFF comes back as -1.
            return (Int16)(LowWord((UInt32)value));
        }

        /// <summary>
        /// Return the high word of a 32-bit value.
        /// </summary>
        public static Int16 HighWord(Int32 value)
        {
            return (Int16)(HighWord((UInt32)value));
        }

        /// <summary>
        /// Get the low word of an IntPtr number.
        /// </summary>
        /// <param name="intValue"></param>
        /// <returns></returns>
        public static Int16 LowWord(IntPtr intValue)
        {
            if (System.IntPtr.Size == 4)
            {
                return LowWord(intValue.ToInt32());
            }
            else
            {
                // On 64-bit processes only the lower 32 bits count; anything in the upper half is
                // dropped before the word is taken.
                return LowWord((Int32)(intValue.ToInt64() & 0xFFFFFFFF));
            }
        }

        /// <summary>
        /// Get the high word of an IntPtr number.
        /// </summary>
        /// <param name="intValue"></param>
        /// <returns></returns>
        public static Int16 HighWord(IntPtr intValue)
        {
            if (System.IntPtr.Size == 4)
            {
                return HighWord(intValue.ToInt32());
            }
            else
            {
                return HighWord((Int32)(intValue.ToInt64() & 0xFFFFFFFF));
            }
        }

        /// <summary>
        /// Make a 32-bit double word value from two words.
        /// </summary>
        /// <param name="lowWord"></param>
        /// <param name="highWord"></param>
        /// <returns></returns>
        public static UInt32 MakeDoubleWord(UInt16 lowWord, UInt16 highWord)
        {
            // The low word fills bits 0-15 and the high word bits 16-31: MakeDoubleWord(0x5678,
            // 0x1234) = 0x12345678.
            return lowWord | (((UInt32)highWord) << 16);
        }

        /// <summary>
        /// Make a 32-bit double word value from two words.
        /// </summary>
        /// <param name="lowWord"></param>
        /// <param name="highWord"></param>
        /// <returns></returns>
        public static Int32 MakeDoubleWord(Int16 lowWord, Int16 highWord)
        {
            // Signed words are reinterpreted, not sign-extended, before joining: (-1, 0) yields
            // 0x0000FFFF, which is 65535.
            return (Int32)(MakeDoubleWord((UInt16)lowWord, (UInt16)highWord));
        }
    }
}
