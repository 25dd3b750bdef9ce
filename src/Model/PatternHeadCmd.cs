/*
 * Packs a PatternHead into eight big-endian bytes. GetBytes puts cycle_num (bits 0-15), cycle_cfg,
 * pattern_rate and misc_cfg (4 bits each) into the low 28 bits of a BitVector32.
 * GetVectorDataBytes then appends the 8-bit cpld_index and the 28-bit repeat_num.
 */
using System;
using System.Collections.Specialized;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Model
{
    public struct PatternHeadCmd
    {
       

        /// <summary>
        /// Field widths in bits, which sum to the 64 bits of the result.
        /// </summary>
        public enum PatternHeadCmd_MAP
        {
            MISC_CFG_BITS = 4,
            PATTERN_RATE_BITS = 4,
            CYCLE_CFG_BITS = 4,
            CYCLE_NUM_BITS = 16,
            CPLD_INDEX_BITS = 8,
            REPEAT_NUM_BITS = 28
        }

        public byte[] GetBytes(PatternHead patternHead)
        {
            BitVector32 bitVector32 = new BitVector32(0);

            // 2^16/256 - 1 = 255 makes an 8-bit section, so cycle_num is stored as a low byte and
            // a high byte; values above 65535 lose bits.
            BitVector32.Section section1 = BitVector32.CreateSection((short) (Math.Pow(2, (double) PatternHeadCmd_MAP.CYCLE_NUM_BITS)/256 - 1));
            bitVector32[section1] = patternHead.cycle_num%256;

            BitVector32.Section section2 =
                BitVector32.CreateSection((short) (Math.Pow(2, (double) PatternHeadCmd_MAP.CYCLE_NUM_BITS)/256 - 1), section1);
            bitVector32[section2] = patternHead.cycle_num/256;

            BitVector32.Section section3 =
                BitVector32.CreateSection((short) (Math.Pow(2, (double) PatternHeadCmd_MAP.CYCLE_CFG_BITS) - 1), section2);
            bitVector32[section3] = (int) patternHead.cycle_cfg;

            BitVector32.Section section4 =
                BitVector32.CreateSection((short) (Math.Pow(2, (double) PatternHeadCmd_MAP.PATTERN_RATE_BITS) - 1), section3);
            bitVector32[section4] = (int) patternHead.pattern_rate;

            BitVector32.Section section5 =
                BitVector32.CreateSection((short) (Math.Pow(2, (double) PatternHeadCmd_MAP.MISC_CFG_BITS) - 1), section4);
            bitVector32[section5] = (int) patternHead.misc_cfg;

            return GetVectorDataBytes(bitVector32.Data, patternHead.cpld_index, patternHead.repeat_num);

        }

        private byte[] GetVectorDataBytes(int high, ushort mid, int low)
        {
            byte[] data = new byte[8];
            data[0] = (byte) (high >> 20);
            data[1] = (byte) (high >> 12);
            data[2] = (byte) (high >> 4);

            // The low nibble of high goes to the top of byte 3. mid and low stay in their fields
            // only if cpld_index < 256 and 0 <= repeat_num < 2^28; otherwise they overlap the
            // neighbouring nibble.
            data[3] = (byte) ((high << 28) >> 24);
            data[3] = (byte) (data[3] | (mid >> 4));
            data[4] = (byte) (mid << 4);
            data[4] = (byte) (data[4] | (low >> 24));
            data[5] = (byte) ((uint) low >> 16);
            data[6] = (byte) ((uint) low >> 8);

            // high 0x3211234, mid 0x56 and low 0x789ABCD give 32 11 23 45 67 89 AB CD.
            data[7] = (byte) low;
            return data;
        }
    }
}
