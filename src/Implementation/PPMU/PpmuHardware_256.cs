/*
 * Sets up a PPMU driver built on PPMU_256HarewareRegParser. Its read command targets the _128_FI32
 * address, and its expected read length grows with the channel range.
 */
using static Ixvotor.Core.Hardware.Implementation.PPMU.PpmuEnums;
using Ixvotor.Core.Common;
using System.Collections.Generic;

namespace Ixvotor.Core.Hardware.Implementation.PPMU
{
    public class PpmuHardware_256 : PpmuHardwareBase
    {
        /// <summary>
        ///  PPMU_256 硬件驱动构造方法
        /// </summary>
        /// <param name="channelRange">channel 范围</param>
        /// <param name="forceRange">电压电流 范围</param>
        public PpmuHardware_256(RangeDouble forceRange, RangeInt channelRange, bool isHighVoltage, bool ppmuTTRMode) : base(forceRange, channelRange, isHighVoltage, ppmuTTRMode, new PPMU_256HarewareRegParser())
        {
        }

        protected override int GetMaxDataLength()
        {
            // Allows two bytes per channel up to ChannelRange.Max, so a maximum of 256 expects 512
            // bytes.
            return ChannelRange.Max * 2;
        }

        public override List<byte> GetPPMUReadCmd()
        {
            return new List<byte> { (byte)IOCommand.ReadPPMU, (byte)PPMUReadAddr._128_FI32 };
        }
    }
}
