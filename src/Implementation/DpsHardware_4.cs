/*
 * Describes a 4-channel DPS board. It has the same eight modes and six current ranges as the 32-
 * and 64-channel boards, all handed to the base Initialize.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixvotor.Core.Common;
using Ixvotor.Core.HardWare.Implementation;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.Dps;

namespace Ixvotor.Core.Hardware.Implementation
{
    public class DpsHardware_4 : DpsHardwareBase
    {
        #region 构造方法
        public DpsHardware_4(RangeDouble forceRange, bool highVoltageMode, bool dpsTTRMode)
        {
            int channelNumber = 4;
            List<DpsMode> dpsModes = new List<DpsMode>()
            {
                DpsMode.FVMI,
                DpsMode.FIMV,
                DpsMode.FVMV,
                DpsMode.FVML,
                DpsMode.FIML,
                DpsMode.FVSI,
                DpsMode.FVDG,
                DpsMode.FVDD,
            };

            List<DpsIRange> dpsIRanges = new List<DpsIRange>()
            {
                DpsIRange.IR9mA,
                DpsIRange.IR80mA,
                DpsIRange.IR500mA,
                DpsIRange.IR4000mA,
                DpsIRange.IR17000mA,
                DpsIRange.CRANGE,
            };

            // Only the channel count distinguishes this setup from the 32-channel board. The force
            // range and both flags pass through as given.
            Initialize(dpsModes, dpsIRanges, forceRange, channelNumber, highVoltageMode, dpsTTRMode);
        }
        #endregion
    }
}
