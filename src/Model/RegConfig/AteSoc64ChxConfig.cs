/*
 * Encodes one channel configuration register as four big-endian bytes. GetBytes packs the ten
 * ushort properties into consecutive BitVector32 sections, starting with the first property at bit
 * 0, and then reverses the bytes. The properties only hold values; the first time a value is
 * limited is when GetBytes masks it to its field width.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    public sealed class AteSoc64ChxConfig : IRegConfig
    {
        /// <summary>
        /// A 5-bit field at bits 0-4 that holds 0-31; larger values keep only their low 5 bits.
        /// </summary>
        private ushort idelaye2Tap;
        /// <summary>
        /// Bits 5-9, also 0-31.
        /// </summary>
        private ushort odelaye2Tap;
        /// <summary>
        /// The default 8 sits at bits 10-14 and contributes 0x2000.
        /// </summary>
        private ushort inputCoarseDelays = 8;
        /// <summary>
        /// Bits 15-19.
        /// </summary>
        private ushort outputCoarseDelays;
        private ushort reserved;
        /// <summary>
        /// Together with the next two fields, a single bit at 25, 26 and 27. Only bit 0 of each
        /// value is kept, so 2 encodes as 0.
        /// </summary>
        private ushort highSpeedWfmPatSel;
        private ushort lowSpeedWfmEnb;
        private ushort lowSpeedWfmRhRz;
        /// <summary>
        /// Three bits at 28-30, range 0-7.
        /// </summary>
        private ushort lowSpeedWfmChangeReturnSel;
        /// <summary>
        /// The default 1 sets bit 31, so the default register is negative as an int.
        /// </summary>
        private ushort channelInitialDir = 1;

        /// <summary>
        /// scl 延时
        /// </summary>
        public ushort Idelaye2Tap
        {
            get { return idelaye2Tap; }
            set { idelaye2Tap = value; }
        }
        /// <summary>
        /// sda接收延时
        /// </summary>
        public ushort Odelaye2Tap
        {
            get { return odelaye2Tap; }
            set { odelaye2Tap = value; }
        }

        public ushort InputCoarseDelays
        {
            get { return inputCoarseDelays; }
            set { inputCoarseDelays = value; }
        }

        public ushort OutputCoarseDelays
        {
            get { return outputCoarseDelays; }
            set { outputCoarseDelays = value; }
        }

        public ushort Reserved
        {
            get { return reserved; }
            set { reserved = value; }
        }

        public ushort HighSpeedWfmPatSel
        {
            get { return highSpeedWfmPatSel; }
            set { highSpeedWfmPatSel = value; }
        }

        public ushort LowSpeedWfmEnb
        {
            get { return lowSpeedWfmEnb; }
            set { lowSpeedWfmEnb = value; }
        }

        public ushort LowSpeedWfmRhRz
        {
            get { return lowSpeedWfmRhRz; }
            set { lowSpeedWfmRhRz = value; }
        }

        public ushort LowSpeedWfmChangeReturnSel
        {
            get { return lowSpeedWfmChangeReturnSel; }
            set { lowSpeedWfmChangeReturnSel = value; }
        }

        public ushort ChannelInitialDir
        {
            get { return channelInitialDir; }
            set { channelInitialDir = value; }
        }

        public byte[] GetBytes()
        {
            // Each section is chained to the previous one, so its offset is the sum of the widths
            // before it; reordering these lines moves the fields.
            BitVector32 regData = new BitVector32(0);

            // Layout from bit 0: four 5-bit delays (0-19), 5-bit reserved (20-24), three 1-bit
            // flags (25-27), a 3-bit select (28-30), then a 1-bit direction (31).
            BitVector32.Section section1 =
                BitVector32.CreateSection((short)(Math.Pow(2, 5) - 1));
            // The setter masks the value, so an Idelaye2Tap of 40 is stored as 40 & 31 = 8.
            regData[section1] = Idelaye2Tap;

            BitVector32.Section section2 =
                BitVector32.CreateSection((short)(Math.Pow(2, 5) - 1), section1);
            regData[section2] = Odelaye2Tap;

            BitVector32.Section section3 = BitVector32.CreateSection((short)(Math.Pow(2, 5) - 1), section2);
            regData[section3] = InputCoarseDelays;

            BitVector32.Section section4 = BitVector32.CreateSection((short)(Math.Pow(2, 5) - 1), section3);
            regData[section4] = OutputCoarseDelays;

            //reserved
            BitVector32.Section section5 = BitVector32.CreateSection((short)(Math.Pow(2, 5) - 1), section4);
            // Reserved is masked to 5 bits, so larger values lose high bits.
            regData[section5] = Reserved;

            BitVector32.Section section6 = BitVector32.CreateSection((short)(Math.Pow(2, 1) - 1), section5);
            regData[section6] = HighSpeedWfmPatSel;

            BitVector32.Section section7 = BitVector32.CreateSection((short)(Math.Pow(2, 1) - 1), section6);
            regData[section7] = LowSpeedWfmEnb;

            BitVector32.Section section8 = BitVector32.CreateSection((short)(Math.Pow(2, 1) - 1), section7);
            regData[section8] = LowSpeedWfmRhRz;

            BitVector32.Section section9 = BitVector32.CreateSection((short)(Math.Pow(2, 3) - 1), section8);
            // A value of 9 is stored as 9 & 7 = 1.
            regData[section9] = LowSpeedWfmChangeReturnSel;

            // The direction occupies bit 31, the sign bit of Data.
            BitVector32.Section section10 = BitVector32.CreateSection((short)(Math.Pow(2, 1) - 1), section9);
            // CreateSection accepts this last 1-bit field because 31 + 1 reaches exactly 32 bits;
            // one more section would throw.
            regData[section10] = ChannelInitialDir;

            // Big-endian; the defaults (InputCoarseDelays 8, direction 1) give 80 00 20 00.
            byte[] cmdBytes = BitConverter.GetBytes(regData.Data);
            // The reversal gives big-endian on a little-endian host; Odelaye2Tap 1 alone gives 00
            // 00 00 20.
            Array.Reverse(cmdBytes);

            return cmdBytes;
        }

    }
}
