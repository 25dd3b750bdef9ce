/*
 * Packs four 8-bit delay settings into one 32-bit register image, with the first property in the
 * lowest byte, and returns it byte-reversed from host order. Nothing is kept between calls, so
 * each GetBytes reflects the current properties.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// 延迟寄存器配置
    /// </summary>
    public sealed class DelayTimingConfig : IRegConfig
    {
        /// <summary>
        /// 方向改变需要延迟的us数
        /// </summary>
        private ushort cyclesCountToUsInPattern = 99;
        public ushort CyclesCountToUsInPattern { get => cyclesCountToUsInPattern; set => cyclesCountToUsInPattern = value; }

        private ushort reserved2;
        public ushort Reserved2 { get => reserved2; set => reserved2 = value; }

        private ushort cyclesCountToUsInOnorCtrl = 12;
        public ushort CyclesCountToUsInOnorCtrl { get => cyclesCountToUsInOnorCtrl; set => cyclesCountToUsInOnorCtrl = value; }

        private ushort reserved4;
        public ushort Reserved4 { get => reserved4; set => reserved4 = value; }

        public DelayTimingConfig() { }

        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            // Each section is 8 bits wide, so a setting above 255 keeps only its low byte when
            // assigned, and the setters do not check this.
            BitVector32.Section i1 = BitVector32.CreateSection(255);
            bitVector32[i1] = CyclesCountToUsInPattern;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(255, i1);
            bitVector32[i2] = Reserved2;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(255, i2);
            bitVector32[i3] = CyclesCountToUsInOnorCtrl;//assign
            BitVector32.Section i4 = BitVector32.CreateSection(255, i3);
            bitVector32[i4] = Reserved4;//assign
            // The defaults 99 and 12 give 99 | 12<<16 = 0x000C0063, which a little-endian host
            // returns as 00 0C 00 63.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            Array.Reverse(bits);
            return bits;
        }
    }
}
