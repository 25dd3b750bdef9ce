using System;
using System.Collections.Generic;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Common;
using NLog;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// Adds the level-shift VIH border command to the V2 level hardware.
    /// </summary>
    public class DcLevelTTRHardware: DcLevelHardwareV2
    {
        public const int START_INDEX_BYTE_COUNT = 4;
        public const int BYTE_COUNT = 2;
        public const int V_TO_MV = 1000;

        public readonly static List<Byte> CMD_HEAD = new List<Byte>() { 0x0E, 0x29, 0x10 };
        public readonly static List<Byte> LEVEL_SHIFT_VIH_BORDER_VALUE_HEAD = new List<Byte>() { 0x0E, 0x29, 0x11 };
        public readonly static List<Byte> START_CMD_HEAD = new List<Byte>() { 0x0E, 0xE5, 0x0A };
        public readonly static List<Byte> DEFAULT_START_TTR_CMD = new List<Byte>() { 0x0E, 0xE5, 0x0A, 0x00, 0x00, 0x00, 0xFF };

        public const int DEFAULT_START_INDEX = 0xFF;

        public DcLevelTTRHardware(RangeInt channelRange)
            : base(channelRange) 
        {
        }

        /// <summary>
        /// Border command layout is the three-byte head followed by the value in millivolts as two
        /// bytes. Example: 2.5 V gives 2500.
        /// </summary>
        public override List<byte> GetVIHLevelShiftBorderValueCmd(double value)
        {
            
            List<byte> point = new  List<byte>();
            point.AddRange(LEVEL_SHIFT_VIH_BORDER_VALUE_HEAD);
            point.AddRange(FunctionHandler.GetBytesByIndex(value * V_TO_MV, BYTE_COUNT));
            return point;
        }
    }
}
