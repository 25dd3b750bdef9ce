/*
 * Packs three 8-bit onor OSR sample-delay counts and a reserved byte into a 32-bit register image,
 * with the first property in the lowest byte, and returns it byte-reversed from host order. Counts
 * above 255 keep only their low byte.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// 采样寄存器配置
    /// </summary>
    public sealed class SampleConfigOsrOdr : IRegConfig
    {
        private ushort onorOsrRegSampleDelayCycles = 8;
        public ushort OnorOsrRegSampleDelayCycles { get => onorOsrRegSampleDelayCycles; set => onorOsrRegSampleDelayCycles = value; }

        private ushort onorOsrDatSampleDelayCycles = 40;
        public ushort OnorOsrDatSampleDelayCycles { get => onorOsrDatSampleDelayCycles; set => onorOsrDatSampleDelayCycles = value; }

        private ushort onorOsrPatSampleDelayCycles = 6;
        public ushort OnorOsrPatSampleDelayCycles { get => onorOsrPatSampleDelayCycles; set => onorOsrPatSampleDelayCycles = value; }

        private ushort reserved;
        public ushort Reserved { get => reserved; set => reserved = value; }

        public SampleConfigOsrOdr() { }

        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            BitVector32.Section i1 = BitVector32.CreateSection(255);
            bitVector32[i1] = OnorOsrRegSampleDelayCycles;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(255, i1);
            bitVector32[i2] = OnorOsrDatSampleDelayCycles;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(255, i2);
            bitVector32[i3] = OnorOsrPatSampleDelayCycles;//assign
            // The reserved byte fills bits 24-31 and is packed from Reserved, so anything stored
            // there reaches the register.
            BitVector32.Section i24 = BitVector32.CreateSection(255, i3);
            bitVector32[i24] = Reserved;//assign
            // The defaults 8, 40, 6 and 0 give 0x00062808, which a little-endian host returns as
            // 00 06 28 08.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            Array.Reverse(bits);
            return bits;
        }
    }
}
