/*
 * Holds six delay settings and packs them into one 32-bit register image for the interface chip.
 * GetBytes lays the fields out from the least significant bit upward as 5, 5, 6, 5, 5 and 6 bits,
 * filling all 32 bits, and returns the four bytes reversed from BitConverter's host order. The
 * setters do no range checks, so a value wider than its field loses its upper bits when packed.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// 接口芯片通用配置
    /// </summary>
    public sealed class AteSoc64CpxConfig : IRegConfig
    {
        /// <summary>
        /// 此变量需要根据PCB走线情况进行调整
        /// </summary>
        private ushort idelaye2TapForVolx;
        public ushort Idelaye2TapForVolx { get => idelaye2TapForVolx; set => idelaye2TapForVolx = value; }

        private ushort coarseInputDelayForVolx = 6;
        public ushort CoarseInputDelayForVolx { get => coarseInputDelayForVolx; set => coarseInputDelayForVolx = value; }

        private ushort reserved4;
        public ushort Reserved4 { get => reserved4; set => reserved4 = value; }

        private ushort idelaye2TapForVohx;
        public ushort Idelaye2TapForVohx { get => idelaye2TapForVohx; set => idelaye2TapForVohx = value; }

        private ushort coarseInputDelayForVohx = 6;
        public ushort CoarseInputDelayForVohx { get => coarseInputDelayForVohx; set => coarseInputDelayForVohx = value; }

        private ushort reserved1;
        public ushort Reserved1 { get => reserved1; set => reserved1 = value; }

        public AteSoc64CpxConfig() { }

        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            // Sections chain upward from bit 0: the Volx tap takes bits 0-4, the Volx coarse delay
            // bits 5-9, Reserved4 bits 10-15, the Vohx tap bits 16-20, the Vohx coarse delay bits
            // 21-25 and Reserved1 bits 26-31.
            BitVector32.Section i1 = BitVector32.CreateSection(31);
            bitVector32[i1] = Idelaye2TapForVolx;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(31, i1);
            bitVector32[i2] = CoarseInputDelayForVolx;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(63, i2);
            bitVector32[i3] = Reserved4;//assign
            BitVector32.Section i4 = BitVector32.CreateSection(31, i3);
            bitVector32[i4] = Idelaye2TapForVohx;//assign
            BitVector32.Section i5 = BitVector32.CreateSection(31, i4);
            bitVector32[i5] = CoarseInputDelayForVohx;//assign
            BitVector32.Section i6 = BitVector32.CreateSection(63, i5);
            bitVector32[i6] = Reserved1;//assign
            // With the defaults only the two coarse delays of 6 are set, so 6<<5 plus 6<<21 gives
            // 0x00C000C0, which a little-endian host returns as 00 C0 00 C0.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            Array.Reverse(bits);
            return bits;
        }
    }
}
