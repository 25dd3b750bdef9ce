/*
 * Describes a 64-channel DPS board. The constructor lists eight modes and six current ranges and
 * passes them, with the force range and the two mode flags, to the base Initialize.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixvotor.Core.Common;
using Ixvotor.Core.HardWare.Implementation;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.Dps;

namespace Ixvotor.Core.Hardware.Implementation
{
    public class DpsHardware_64 : DpsHardwareBase, IDpsHardware
    {
        #region 构造方法
        public DpsHardware_64(RangeDouble forceRange, bool highVoltageMode, bool dpsTTRMode)
        {
            int channelNumber = 64;
            List<DpsMode> dpsModes = new List<DpsMode>()
            {
                 DpsMode.FVMI,
                DpsMode.FIMV,
                DpsMode.FVMV,
                DpsMode.FVML,
                DpsMode.FIML,
                DpsMode.FVSI,
                DpsMode.FVDG,
                DpsMode.FVDD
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

            // The mode and range lists match the 32-channel board, so only the channel count of 64
            // differs.
            Initialize(dpsModes, dpsIRanges, forceRange, channelNumber, highVoltageMode, dpsTTRMode);
        }
        #endregion
    }
}
