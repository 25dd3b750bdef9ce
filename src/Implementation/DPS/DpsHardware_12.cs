/*
 * Describes a DPS board with twelve channels: the constructor fixes the supported modes and
 * current ranges and hands them, with the caller's force range and mode flags, to the base
 * Initialize.
 */
using System.Collections.Generic;
using Ixvotor.Core.Common;
using Ixvotor.Core.HardWare.Implementation;
using Ixvotor.Core.Model.Dps;
using Ixvotor.Core.Model.Enums;

namespace Ixvotor.Core.Hardware.Implementation.DPS
{
    public class DpsHardware_12 : DpsHardwareBase
    {
        /// <summary>
        /// DPS硬件类构造方法
        /// </summary>
        /// <param name="forceRange">force 范围</param>
        public DpsHardware_12(RangeDouble forceRange, bool highVoltageMode, bool dpsTTRMode)
        {
            int dpsCount = 12;//默认12个
            List<DpsMode> dpsModes = new List<DpsMode>() { DpsMode.FV, DpsMode.FI, DpsMode.MV, DpsMode.MI, DpsMode.FZMV, DpsMode.FZMI, DpsMode.MTS, DpsMode.MHZ };

            // I60mA is absent from this list even though DpsHardwareRegParser handles it.
            List<DpsIRange> dpsIRanges = new List<DpsIRange>() { DpsIRange.I5uA, DpsIRange.I20uA, DpsIRange.I200uA, DpsIRange.I2mA, DpsIRange.I1A };
            Initialize(dpsModes, dpsIRanges, forceRange, dpsCount, highVoltageMode, dpsTTRMode);
        }
    }
}
