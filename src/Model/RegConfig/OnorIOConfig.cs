/*
 * Packs the sampling adjustments for the even and odd onor groups into one 32-bit register image.
 * GetBytes fills the low 16 bits with the even group and the high 16 bits with the odd group. Each
 * group is a 3-bit bit-slip, a 5-bit SI delay, a 5-bit DQS delay and a 3-bit OSR shift. The bytes
 * are then returned reversed from host order. Setters accept any ushort, and a value wider than
 * its field keeps only its low bits, so 9 in a 3-bit field becomes 1.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// I/O模块配置
    /// </summary>
    public sealed class OnorIOConfig : IRegConfig
    {
        /// <summary>
        /// FPGA通过移动3个二进制SOC同步输出序列来准确采样偶数onor数据所需的③②①列的移位大小
        /// </summary>
        private ushort bitsLipTapsForOnor02468ace;
        public ushort BitsLipTapsForOnor02468ace { get => bitsLipTapsForOnor02468ace; set => bitsLipTapsForOnor02468ace = value; }

        /// <summary>
        /// SI数据发生变化时需要延迟的taps数，用于微调SI数据在被采样端的眼图位置
        /// </summary>
        private ushort siIdelaye2TapsForOnor02468ace;
        public ushort SiIdelaye2TapsForOnor02468ace { get => siIdelaye2TapsForOnor02468ace; set => siIdelaye2TapsForOnor02468ace = value; }

        /// <summary>
        /// CLK-DQS-SCLK发生变化时需要延迟的taps数，用于微调CLK-DQS-SCLK在被采样端的眼图位置
        /// </summary>
        private ushort dqsIdelaye2ForOnor02468ace;
        public ushort DqsIdelaye2ForOnor02468ace { get => dqsIdelaye2ForOnor02468ace; set => dqsIdelaye2ForOnor02468ace = value; }

        /// <summary>
        /// 额外独立移动的OSR移位的大小
        /// </summary>
        private ushort osrShiftTapsForOnor02468ace = 1;
        /// <summary>
        /// Defaults to 1, as does the odd-group counterpart, while every other field in this class
        /// starts at 0.
        /// </summary>
        public ushort OsrShiftTapsForOnor02468ace { get => osrShiftTapsForOnor02468ace; set => osrShiftTapsForOnor02468ace = value; }

        /// <summary>
        /// FPGA通过移动3个二进制SOC同步输出序列来准确采样奇数onor数据所需的③②①列的移位大小
        /// </summary>
        private ushort bitsLipTapsForOnor13579bdf;
        public ushort BitsLipTapsForOnor13579bdf { get => bitsLipTapsForOnor13579bdf; set => bitsLipTapsForOnor13579bdf = value; }

        /// <summary>
        /// SI数据发生变化时需要延迟的taps数，用于微调SI数据在被采样端的眼图位置
        /// </summary>
        private ushort siIdelaye2TapsForOnor13579bdf;
        public ushort SiIdelaye2TapsForOnor13579bdf { get => siIdelaye2TapsForOnor13579bdf; set => siIdelaye2TapsForOnor13579bdf = value; }

        /// <summary>
        /// CLK-DQS-SCLK发生变化时需要延迟的taps数，用于微调CLK-DQS-SCLK在被采样端的眼图位置
        /// </summary>
        private ushort dqsIdelaye2ForOnor13579bdf;
        public ushort DqsIdelaye2ForOnor13579bdf { get => dqsIdelaye2ForOnor13579bdf; set => dqsIdelaye2ForOnor13579bdf = value; }

        /// <summary>
        /// 额外独立移动的OSR移位的大小
        /// </summary>
        private ushort osrShiftTapsForOnor13579bdf = 1;
        public ushort OsrShiftTapsForOnor13579bdf { get => osrShiftTapsForOnor13579bdf; set => osrShiftTapsForOnor13579bdf = value; }

        public OnorIOConfig() { }

        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            // The even group takes bit-slip at bits 0-2, SI delay at bits 3-7, DQS delay at bits
            // 8-12 and OSR shift at bits 13-15. The 5-bit delays hold 0 to 31.
            BitVector32.Section i1 = BitVector32.CreateSection(7);
            bitVector32[i1] = BitsLipTapsForOnor02468ace;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(31, i1);
            bitVector32[i2] = SiIdelaye2TapsForOnor02468ace;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(31, i2);
            bitVector32[i3] = DqsIdelaye2ForOnor02468ace;//assign
            BitVector32.Section i4 = BitVector32.CreateSection(7, i3);
            bitVector32[i4] = OsrShiftTapsForOnor02468ace;//assign
            // The odd group repeats the same widths from bit 16: bit-slip at 16-18, SI at 19-23,
            // DQS at 24-28 and OSR shift at 29-31.
            BitVector32.Section i5 = BitVector32.CreateSection(7, i4);
            bitVector32[i5] = BitsLipTapsForOnor13579bdf;//assign
            BitVector32.Section i6 = BitVector32.CreateSection(31, i5);
            bitVector32[i6] = SiIdelaye2TapsForOnor13579bdf;//assign
            BitVector32.Section i7 = BitVector32.CreateSection(31, i6);
            bitVector32[i7] = DqsIdelaye2ForOnor13579bdf;//assign
            BitVector32.Section i8 = BitVector32.CreateSection(7, i7);
            bitVector32[i8] = OsrShiftTapsForOnor13579bdf;//assign
            // With the defaults only the two OSR shifts of 1 are set, at bits 13 and 29. That
            // gives 0x20002000, which a little-endian host returns as 20 00 20 00.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            Array.Reverse(bits);
            return bits;
        }
    }
}
