/*
 * Packs the main, free and onor clock tap totals and the SCK vector into a 32-bit register image,
 * one byte each in that order from bit 0, and returns the bytes reversed from host order.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// 系统时钟配置
    /// </summary>
    public sealed class SystemClkConfig : IRegConfig
    {
        /// <summary>
        /// Clock_main 齿数, 根据通过IDELAY控制后输出时钟的相位确定
        /// </summary>
        private ushort totalTapsOfClockMain = 4;
        public ushort TotalTapsOfClockMain { get => totalTapsOfClockMain; set => totalTapsOfClockMain = value; }

        /// <summary>
        /// Clock_free0,1满格齿数，由g_free_p1控制，一般来说和g_main_p1保持一致
        /// </summary>
        private ushort totalTapsOfClockFree = 4;
        public ushort TotalTapsOfClockFree { get => totalTapsOfClockFree; set => totalTapsOfClockFree = value; }

        /// <summary>
        /// Clock_onor
        /// </summary>
        private ushort totalTapsOfClockOnor = 1;
        public ushort TotalTapsOfClockOnor { get => totalTapsOfClockOnor; set => totalTapsOfClockOnor = value; }

        /// <summary>
        /// SCK矢量配置
        /// </summary>
        private ushort sckP8Vector = 85;
        /// <summary>
        /// The default 85 is binary 01010101 and is packed unchanged into bits 24-31.
        /// </summary>
        public ushort SckP8Vector { get => sckP8Vector; set => sckP8Vector = value; }

        public SystemClkConfig() { }

        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            // Each field is 8 bits wide, so totals above 255 keep only their low byte, and the
            // setters do no check.
            BitVector32.Section i1 = BitVector32.CreateSection(255);
            bitVector32[i1] = TotalTapsOfClockMain;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(255, i1);
            bitVector32[i2] = TotalTapsOfClockFree;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(255, i2);
            bitVector32[i3] = TotalTapsOfClockOnor;//assign
            BitVector32.Section i4 = BitVector32.CreateSection(255, i3);
            bitVector32[i4] = SckP8Vector;//assign
            // The defaults 4, 4, 1 and 85 give 0x55010404, which a little-endian host returns as
            // 55 01 04 04.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            Array.Reverse(bits);
            return bits;
        }
    }
}
