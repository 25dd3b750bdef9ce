/*
 * Describes a 32-channel DPS board. The constructor lists its eight supported modes and six
 * current ranges. It passes them, with the force range and the high-voltage and TTR flags, to the
 * base Initialize.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixvotor.Core.Common;
using Ixvotor.Core.HardWare.Implementation;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.Dps;

namespace Ixvotor.Core.Hardware.Implementation
{
    public class DpsHardware_32 : DpsHardwareBase, IDpsHardware
    {
        #region 构造方法
        public DpsHardware_32(RangeDouble forceRange, bool highVoltageMode, bool dpsTTRMode)
        {
            int channelNumber = 32;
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

            // Initialize is the only setup step. It receives both capability lists, the channel
            // count and the constructor arguments as given.
            Initialize(dpsModes, dpsIRanges, forceRange, channelNumber, highVoltageMode, dpsTTRMode);
        }
        #endregion
    }
}
