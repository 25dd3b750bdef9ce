/*
 * Sets up a PPMU driver that reads nothing: it still passes a PPMU_256HarewareRegParser to the
 * base, but reports a data length of 0 and an empty read command.
 */
using static Ixvotor.Core.Hardware.Implementation.PPMU.PpmuEnums;
using Ixvotor.Core.Common;
using System.Collections.Generic;

namespace Ixvotor.Core.Hardware.Implementation.PPMU
{
    public class PpmuHardware_None : PpmuHardwareBase
    {
        /// <summary>
        ///  PpmuHardware_None 硬件驱动构造方法
        /// </summary>
        /// <param name="channelRange">channel 范围</param>
        /// <param name="forceRange">电压电流 范围</param>
        public PpmuHardware_None(RangeDouble forceRange, RangeInt channelRange, bool isHighVoltage, bool ppmuTTRMode) : base(forceRange, channelRange, isHighVoltage, ppmuTTRMode, new PPMU_256HarewareRegParser())
        {
        }

        protected override int GetMaxDataLength()
        {
            return 0;
        }

        public override List<byte> GetPPMUReadCmd()
        {
            // Returns an empty list, matching the zero length from GetMaxDataLength.
            return new List<byte>();
        }
    }
}
