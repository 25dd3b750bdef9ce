using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    ///  _ATE_SOC64BASE_ACTIONS_LIST_PHASE_SYNC
    /// </summary>
    public class Phase_Sync_Config
    {
        private enum op_type
        {
            Set = 0x01,
            Active = 0x02,
        }
        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private byte[] CmdHead = { 0x0E, 0xA2 };
        /// <summary>
        /// The parameter is 4 bytes. Both operations write only the last byte, so each call
        /// overwrites the value the other one wrote.
        /// </summary>
        private byte[] CmdParam = new byte[4];

        /// <summary>
        /// Accepts 0 to 32, and the value is sent as a single byte.
        /// </summary>
        public byte[] Phase_Sync_ConfigSetCmd(int freqDot)
        {
            logger.Debug($"Phase_Sync_ConfigSetCmd freqDot:{freqDot}");
            if (freqDot > 32 || freqDot < 0)
            {
                throw new Exception("freqDot should between 1 to 32");
            }
            CmdParam[3] = (byte)freqDot;
            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            cmdList.Add((byte)op_type.Set);
            cmdList.AddRange(CmdParam);
            logger.Debug("Phase_Sync_ConfigSetCmd Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));
            return cmdList.ToArray();
        }

        public byte[] Phase_Sync_ConfigActiveCmd(bool active)
        {
            logger.Debug($"Phase_Sync_ConfigActiveCmd active:{active}");
            // Writes 1 for true and 0 for false, because BitConverter encodes a bool as one byte.
            CmdParam[3] = BitConverter.GetBytes(active)[0];

            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            cmdList.Add((byte)op_type.Active);
            cmdList.AddRange(CmdParam);
            logger.Debug("Phase_Sync_ConfigActiveCmd Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));
            return cmdList.ToArray();
        }
    }
}
