/*
 * Packs sixteen 2-bit SCK output delays, one per onor channel 0 to f, into a 32-bit register image
 * and returns its bytes reversed from host order. Every channel defaults to 2, and with no
 * explicit constructor a new instance already carries that pattern. Each field is only 2 bits
 * wide, so a delay can take 0 to 3. The setters do not check this, and higher values keep only
 * their low two bits, so 4 packs as 0 and 5 as 1.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    public sealed class PrbsConfig : IRegConfig
    {
        /// <summary>
        /// Channel 0 occupies bits 0-1, and each following property in declaration order takes the
        /// next two bits, up to channel f at bits 30-31.
        /// </summary>
        private ushort sckP8ToP2OutputDelayForOnor0 = 2;
        public ushort SckP8ToP2OutputDelayForOnor0 { get => sckP8ToP2OutputDelayForOnor0; set => sckP8ToP2OutputDelayForOnor0 = value; }

        private ushort sckP8ToP2OutputDelayForOnor1 = 2;
        public ushort SckP8ToP2OutputDelayForOnor1 { get => sckP8ToP2OutputDelayForOnor1; set => sckP8ToP2OutputDelayForOnor1 = value; }

        private ushort sckP8ToP2OutputDelayForOnor2 = 2;
        public ushort SckP8ToP2OutputDelayForOnor2 { get => sckP8ToP2OutputDelayForOnor2; set => sckP8ToP2OutputDelayForOnor2 = value; }

        private ushort sckP8ToP2OutputDelayForOnor3 = 2;
        public ushort SckP8ToP2OutputDelayForOnor3 { get => sckP8ToP2OutputDelayForOnor3; set => sckP8ToP2OutputDelayForOnor3 = value; }

        private ushort sckP8ToP2OutputDelayForOnor4 = 2;
        public ushort SckP8ToP2OutputDelayForOnor4 { get => sckP8ToP2OutputDelayForOnor4; set => sckP8ToP2OutputDelayForOnor4 = value; }

        private ushort sckP8ToP2OutputDelayForOnor5 = 2;
        public ushort SckP8ToP2OutputDelayForOnor5 { get => sckP8ToP2OutputDelayForOnor5; set => sckP8ToP2OutputDelayForOnor5 = value; }

        private ushort sckP8ToP2OutputDelayForOnor6 = 2;
        public ushort SckP8ToP2OutputDelayForOnor6 { get => sckP8ToP2OutputDelayForOnor6; set => sckP8ToP2OutputDelayForOnor6 = value; }

        private ushort sckP8ToP2OutputDelayForOnor7 = 2;
        public ushort SckP8ToP2OutputDelayForOnor7 { get => sckP8ToP2OutputDelayForOnor7; set => sckP8ToP2OutputDelayForOnor7 = value; }

        private ushort sckP8ToP2OutputDelayForOnor8 = 2;
        public ushort SckP8ToP2OutputDelayForOnor8 { get => sckP8ToP2OutputDelayForOnor8; set => sckP8ToP2OutputDelayForOnor8 = value; }

        private ushort sckP8ToP2OutputDelayForOnor9 = 2;
        public ushort SckP8ToP2OutputDelayForOnor9 { get => sckP8ToP2OutputDelayForOnor9; set => sckP8ToP2OutputDelayForOnor9 = value; }

        private ushort sckP8ToP2OutputDelayForOnora = 2;
        public ushort SckP8ToP2OutputDelayForOnora { get => sckP8ToP2OutputDelayForOnora; set => sckP8ToP2OutputDelayForOnora = value; }

        private ushort sckP8ToP2OutputDelayForOnorb = 2;
        public ushort SckP8ToP2OutputDelayForOnorb { get => sckP8ToP2OutputDelayForOnorb; set => sckP8ToP2OutputDelayForOnorb = value; }

        private ushort sckP8ToP2OutputDelayForOnorc = 2;
        public ushort SckP8ToP2OutputDelayForOnorc { get => sckP8ToP2OutputDelayForOnorc; set => sckP8ToP2OutputDelayForOnorc = value; }

        private ushort sckP8ToP2OutputDelayForOnord = 2;
        public ushort SckP8ToP2OutputDelayForOnord { get => sckP8ToP2OutputDelayForOnord; set => sckP8ToP2OutputDelayForOnord = value; }

        private ushort sckP8ToP2OutputDelayForOnore = 2;
        public ushort SckP8ToP2OutputDelayForOnore { get => sckP8ToP2OutputDelayForOnore; set => sckP8ToP2OutputDelayForOnore = value; }

        private ushort sckP8ToP2OutputDelayForOnorf = 2;
        public ushort SckP8ToP2OutputDelayForOnorf { get => sckP8ToP2OutputDelayForOnorf; set => sckP8ToP2OutputDelayForOnorf = value; }

        /// <summary>
        /// Builds a fresh vector on each call from the current property values, so it can be called
        /// any number of times and reflects later changes made through the setters.
        /// </summary>
        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            // CreateSection(3) reserves two bits, and the chain of sixteen such sections fills the
            // 32-bit vector exactly, leaving no room for another field.
            BitVector32.Section i1 = BitVector32.CreateSection(3);
            // The ushort converts implicitly to int here, and the indexer shifts it to the
            // section's offset and masks it to the section width.
            bitVector32[i1] = SckP8ToP2OutputDelayForOnor0;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(3, i1);
            bitVector32[i2] = SckP8ToP2OutputDelayForOnor1;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(3, i2);
            bitVector32[i3] = SckP8ToP2OutputDelayForOnor2;//assign
            BitVector32.Section i4 = BitVector32.CreateSection(3, i3);
            bitVector32[i4] = SckP8ToP2OutputDelayForOnor3;//assign
            BitVector32.Section i5 = BitVector32.CreateSection(3, i4);
            bitVector32[i5] = SckP8ToP2OutputDelayForOnor4;//assign
            BitVector32.Section i6 = BitVector32.CreateSection(3, i5);
            bitVector32[i6] = SckP8ToP2OutputDelayForOnor5;//assign
            BitVector32.Section i7 = BitVector32.CreateSection(3, i6);
            bitVector32[i7] = SckP8ToP2OutputDelayForOnor6;//assign
            BitVector32.Section i8 = BitVector32.CreateSection(3, i7);
            bitVector32[i8] = SckP8ToP2OutputDelayForOnor7;//assign
            BitVector32.Section i9 = BitVector32.CreateSection(3, i8);
            bitVector32[i9] = SckP8ToP2OutputDelayForOnor8;//assign
            BitVector32.Section i10 = BitVector32.CreateSection(3, i9);
            bitVector32[i10] = SckP8ToP2OutputDelayForOnor9;//assign
            BitVector32.Section i11 = BitVector32.CreateSection(3, i10);
            bitVector32[i11] = SckP8ToP2OutputDelayForOnora;//assign
            BitVector32.Section i12 = BitVector32.CreateSection(3, i11);
            bitVector32[i12] = SckP8ToP2OutputDelayForOnorb;//assign
            BitVector32.Section i13 = BitVector32.CreateSection(3, i12);
            bitVector32[i13] = SckP8ToP2OutputDelayForOnorc;//assign
            BitVector32.Section i14 = BitVector32.CreateSection(3, i13);
            bitVector32[i14] = SckP8ToP2OutputDelayForOnord;//assign
            BitVector32.Section i15 = BitVector32.CreateSection(3, i14);
            bitVector32[i15] = SckP8ToP2OutputDelayForOnore;//assign
            BitVector32.Section i16 = BitVector32.CreateSection(3, i15);
            // Channel f lands in the top two bits, so a value of 2 or 3 there sets bit 31 and
            // makes Data negative, which leaves the four bytes unaffected.
            bitVector32[i16] = SckP8ToP2OutputDelayForOnorf;//assign
            // With all sixteen defaults of 2 (binary 10) the vector is 0xAAAAAAAA, returned as AA
            // AA AA AA whatever the host byte order.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            // On a little-endian host this reversal puts the most significant byte first, the one
            // holding channels c to f.
            Array.Reverse(bits);
            return bits;
        }
    }
}
