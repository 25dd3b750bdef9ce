/*
 * Serialises numbers to big-endian byte sequences of a chosen width, and builds the six-byte
 * repeat-register payload from three two-byte fields.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// DC电平、DPS、PPMU 共用的字节处理
    /// </summary>
    public static class FunctionHandler
    {
        /// <summary>
        /// 数值按 byteCount 个字节输出，高字节在前
        /// </summary>
        public static IEnumerable<byte> GetBytesByIndex(this int value, int byteCount)
        {
            // Every int converts to double exactly, so sending it through the double overload
            // changes no value.
            return GetBytesByIndex((double)value, byteCount);
        }

        /// <summary>
        /// 小数向零截断后按 byteCount 个字节输出，高字节在前
        /// </summary>
        public static IEnumerable<byte> GetBytesByIndex(this double value, int byteCount)
        {
            // The cast truncates toward zero (2.9 gives 2, -2.9 gives -2); negatives come out in
            // two's complement, so -1 in 2 bytes is FF FF; high bytes beyond byteCount are
            // dropped, so 0x12345 in 2 bytes is 23 45.
            long number = (long)value;
            return Enumerable.Range(0, byteCount).Select(i => (byte)(number >> (8 * (byteCount - 1 - i)))).ToArray();
        }

        /// <summary>
        /// 重复寄存器：次数、延时/20、DAC值，各两个字节
        /// </summary>
        public static IEnumerable<byte> HandleRptReg(int repeatCount, int delayDiv20, double rptDac)
        {
            // (3, 5, 1000.7) gives 00 03 00 05 03 E8, because the fraction of the DAC value is
            // truncated.
            return repeatCount.GetBytesByIndex(2).Concat(delayDiv20.GetBytesByIndex(2)).Concat(rptDac.GetBytesByIndex(2)).ToArray();
        }
    }
}
