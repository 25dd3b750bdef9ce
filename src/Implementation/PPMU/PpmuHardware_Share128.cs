/*
 * Sets up a PPMU driver using PPMUOriginHarewareRegParser. It reads through the _32_VAL2128
 * address and expects a fixed 128-byte reply whatever the channel range.
 */
using static Ixvotor.Core.Hardware.Implementation.PPMU.PpmuEnums;
using Ixvotor.Core.Common;
using System.Collections.Generic;

namespace Ixvotor.Core.Hardware.Implementation.PPMU
{
    public class PpmuHardware_Share128 : PpmuHardwareBase
    {
        /// <summary>
        /// This fixed reply length, independent of ChannelRange, is what GetMaxDataLength returns.
        /// </summary>
        private const int PPMU_SHARE_READ_DATA_LENGTH = 128;

        /// <summary>
        ///  原PPMU寄存器128硬件驱动构造方法
        /// </summary>
        /// <param name="channelRange">channel 范围</param>
        /// <param name="forceRange">电压电流 范围</param>
        public PpmuHardware_Share128(RangeDouble forceRange, RangeInt channelRange, bool isHighVoltage, bool ppmuTTRMode) : base(forceRange, channelRange, isHighVoltage, ppmuTTRMode, new PPMUOriginHarewareRegParser())
        {
        }

        public override List<byte> GetPPMUReadCmd()
        {
            // The first byte is the PPMU read command and the second is the register address to
            // read.
            return new List<byte> { (byte)IOCommand.ReadPPMU, (byte)PPMUReadAddr._32_VAL2128 };
        }

        protected override int GetMaxDataLength()
        {
            //16*4*2个=128个字节 _32_VAL2128 寄存器读出来的就是128个长度
            return PPMU_SHARE_READ_DATA_LENGTH;
        }
    }
}
