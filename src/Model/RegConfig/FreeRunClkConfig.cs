/*
 * Packs the four free-running clock tap counts into a 32-bit register image, one byte each, and
 * returns its bytes reversed from host order. On a little-endian host the last-packed field,
 * ClkFreeChangeTaps1, therefore comes first.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// 自由时钟配置
    /// </summary>
    public sealed class FreeRunClkConfig : IRegConfig
    {
        private ushort clkFreeReturnTaps0 = 9;
        /// <summary>
        ///  自由时钟在第1cycle对齐时需要移动的delay数
        /// </summary>
        public ushort ClkFreeReturnTaps0 { get => clkFreeReturnTaps0; set => clkFreeReturnTaps0 = value; }

        private ushort clkFreeChangeTaps0 = 96;
        /// <summary>
        /// 第16cycle读时钟相位移动时需要move的delay数
        /// </summary>
        public ushort ClkFreeChangeTaps0 { get => clkFreeChangeTaps0; set => clkFreeChangeTaps0 = value; }

        private ushort clkFreeReturnTaps1;
        /// <summary>
        /// 自由时钟在第24cycle对齐时需要移动的delay数
        /// </summary>
        public ushort ClkFreeReturnTaps1 { get => clkFreeReturnTaps1; set => clkFreeReturnTaps1 = value; }

        private ushort clkFreeChangeTaps1 = 96;
        /// <summary>
        /// 第19cycle读时钟相位移动时需要move的delay数
        /// </summary>
        public ushort ClkFreeChangeTaps1 { get => clkFreeChangeTaps1; set => clkFreeChangeTaps1 = value; }

        public FreeRunClkConfig() { }

        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            // Byte position follows the order of these calls, not the cycle numbers in the
            // property comments: ReturnTaps0, ChangeTaps0, ReturnTaps1 and ChangeTaps1 take the
            // bytes from bit 0 upward. Values above 255 are cut to their low byte.
            BitVector32.Section i1 = BitVector32.CreateSection(255);
            bitVector32[i1] = ClkFreeReturnTaps0;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(255, i1);
            bitVector32[i2] = ClkFreeChangeTaps0;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(255, i2);
            bitVector32[i3] = ClkFreeReturnTaps1;//assign
            BitVector32.Section i4 = BitVector32.CreateSection(255, i3);
            bitVector32[i4] = ClkFreeChangeTaps1;//assign
            // The defaults 9, 96, 0 and 96 give 0x60006009, which a little-endian host returns as
            // 60 00 60 09.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            Array.Reverse(bits);
            return bits;
        }
    }
}
