/*
 * Describes a 40-channel DPS board with a reduced capability set: four modes and the single 4000
 * mA range, both handed to the base Initialize.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixvotor.Core.Common;
using Ixvotor.Core.HardWare.Implementation;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.Dps;

namespace Ixvotor.Core.Hardware.Implementation
{
    public class DpsHardware_40 : DpsHardwareBase, IDpsHardware
    {
        #region 构造方法
        public DpsHardware_40(RangeDouble forceRange, bool highVoltageMode, bool dpsTTRMode)
        {
            int channelNumber = 40;
            List<DpsMode> dpsModes = new List<DpsMode>()
            {
                DpsMode.FVMI,
                DpsMode.FIMV,
                DpsMode.FVML,
                DpsMode.FIML,
            };

            // 4000 mA is the only current range offered on this board.
            List<DpsIRange> dpsIRanges = new List<DpsIRange>()
            {
                DpsIRange.IR4000mA,
            };

            Initialize(dpsModes, dpsIRanges, forceRange, channelNumber, highVoltageMode, dpsTTRMode);
        }
        #endregion
    }
}
