/*
 * Converts between 1-based numbers and bit positions in 32- and 64-bit fields, where number n maps
 * to bit n-1, so the list {1, 3} packs to 0b101 and unpacks back to 1 and 3. BuildBitFieldFromList
 * and NumberToBitNumber pack numbers into bits. The FillListFromBitNumbers overloads append the
 * number of every set bit to a list the caller supplies. BitNumberToNumber reports only the lowest
 * set bit. All members are static and share no state.
 */
using System;
using System.Collections.Generic;

namespace GarteTia
{
    internal class BitFieldConverter
    {
        #region Static Member

        /// <summary>
        /// Sets one bit per list entry with OR, so a duplicate sets the same bit once and an empty
        /// list yields 0; for example {2, 4} gives 0b1010 = 10.
        /// </summary>
        public static long BuildBitFieldFromList(List<long> numberList)
        {
            long bitField = 0L;

            foreach (long number in numberList)
            {
                // Convert to 0-based, take 1 => 0b...01, times 2 ^ 0b...01 => 0b...10 ...
                bitField |= (1L << ((int)(number - 1L)));
            }

            return bitField;
        }

        public static void FillListFromBitNumbers(List<long> numberList, int bitfield, long startOffset = 0L)
        {
            long curNum = 1L;
            uint bitmask = 0x00000001;

            // Bits are scanned from lowest to highest, so numbers are appended in ascending order,
            // and the list is not cleared first; bitfield 0b1010 with startOffset 10 appends 12
            // and 14.
            for (int iBit = 0; iBit < 32; iBit++)
            {

                if ((bitfield & bitmask) == bitmask)
                    numberList.Add(curNum + startOffset);

                curNum++;
                bitmask <<= 1;

            }
        }

        public static void FillListFromBitNumbers(List<long> numberList, uint bitfield, long startOffset = 0L)
        {
            long curNum = 1L;
            uint bitmask = 0x00000001;

            for (int iBit = 0; iBit < 32; iBit++)
            {

                if ((bitfield & bitmask) == bitmask)
                    numberList.Add(curNum + startOffset);

                curNum++;
                bitmask <<= 1;

            }
        }

        public static void FillListFromBitNumbers(List<long> numberList, uint bitfield, int startAtPos = 0, long startOffset = 0L)
        {
            long curNum = 1L;
            uint bitmask = 0x00000001;

            for (int iBit = 0; iBit < 32; iBit++)
            {
                // Bits below startAtPos are skipped, but numbering still follows bit position, so
                // bitfield 0b111 with startAtPos 2 appends only 3.
                if ((iBit >= startAtPos) && ((bitfield & bitmask) == bitmask))
                    numberList.Add(curNum + startOffset);

                curNum++;
                bitmask <<= 1;

            }
        }

        public static void FillListFromBitNumbers(List<long> numberList, long bitfield, long startOffset = 0L)
        {
            long curNum = 1L;
            long bitmask = 0x0000000000000001L;

            for (int iBit = 0; iBit < 64; iBit++)
            {

                if ((bitfield & bitmask) == bitmask)
                    numberList.Add(curNum + startOffset);

                curNum++;
                bitmask <<= 1;

            }
        }

        public static void FillListFromBitNumbers(List<long> numberList, ulong bitfield, long startOffset = 0L)
        {
            long curNum = 1L;
            ulong bitmask = 0x0000000000000001;

            for (int iBit = 0; iBit < 64; iBit++)
            {

                if ((bitfield & bitmask) == bitmask)
                    numberList.Add(curNum + startOffset);

                curNum++;
                bitmask <<= 1;

            }
        }

        /// <summary>
        /// Returns the 1-based position of the lowest set bit, or 0 when no bit is set; 0b0110
        /// gives 2 because the loop returns at the first match.
        /// </summary>
        public static long BitNumberToNumber(uint bitField)
        {
            long curNum = 1;
            uint bitmask = 0x00000001;

            for (int iBit = 0; iBit < 32; iBit++)
            {

                if ((bitField & bitmask) == bitmask)
                    return curNum;

                curNum++;
                bitmask <<= 1;

            }

            return 0;
        }

        public static long BitNumberToNumber(ulong bitField)
        {
            long curNum = 1;
            ulong bitmask = 0x0000000000000001;

            for (int iBit = 0; iBit < 64; iBit++)
            {

                if ((bitField & bitmask) == bitmask)
                    return curNum;

                curNum++;
                bitmask <<= 1;

            }

            return 0;
        }

        /// <summary>
        /// Works as the inverse of BitNumberToNumber for a single bit: 4 gives 1L &lt;&lt; 3 = 8.
        /// </summary>
        public static long NumberToBitNumber(long number)
        {
            return 1L << ((int)number - 1);
        }

        #endregion
    }
}
