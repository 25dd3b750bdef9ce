/*
 * Builds the 6-byte clock commands: header 0x0E 0xA0, an operation byte and a 3-byte frequency.
 * Clock_ConfigSetCmd checks the frequency against 10000 to 200000 Hz, encodes it into the CmdParam
 * field and returns the Set command. Clock_ConfigInitCmd returns the Init command with whatever
 * CmdParam holds, which is three zero bytes until a Set command has been built on the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    /// _ATE_SOC64BASE_ACTIONS_LIST_TIMECONFIG
    /// </summary>
    public class Clock_Config
    {
        /// <summary>
        /// Values of the operation byte that follows the header.
        /// </summary>
        private enum op_type
        {
            Init = 0x01,
            Set = 0x02
        }
        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private byte[] CmdHead = { 0x0E, 0xA0 };

        private byte[] CmdParam = new byte[3];

        /// <summary>
        /// 时钟频率上限 Hz
        /// </summary>
        private int maxHz = 200000;
        /// <summary>
        /// 时钟频率下限 Hz
        /// </summary>
        private int minHz = 10000;

        public byte[] Clock_ConfigSetCmd(int hz)
        {
            logger.Debug($"Cock_ConfigSetCmd hz:{hz}");
            // Out-of-range values throw a plain Exception before CmdParam is touched, so the
            // previous frequency is kept for later Init commands.
            if (hz > maxHz || hz < minHz)
            {
                throw new Exception($"Set Cock Config Error:hz:{hz},limit[{minHz}-{maxHz}] ");
            }

            // On a little-endian machine GetBytes gives the low byte first, Reverse puts the high
            // byte first and Skip(1) drops the top byte, which is zero within the allowed range.
            // For example, 100000 = 0x000186A0 becomes 01 86 A0.
            CmdParam = BitConverter.GetBytes(hz).Reverse().Skip(1).ToArray();

            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            cmdList.Add((byte)op_type.Set);
            cmdList.AddRange(CmdParam);
            logger.Debug("Cock_ConfigSetCmd Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));
            return cmdList.ToArray();
        }

        public byte[] Clock_ConfigInitCmd()
        {
            logger.Debug("Cock_ConfigInitCmd");
            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            cmdList.Add((byte)op_type.Init);
            // Reuses the frequency bytes left by the last successful Set call on this instance.
            cmdList.AddRange(CmdParam);
            logger.Debug("Cock_ConfigInitCmd Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));
            return cmdList.ToArray();
        }

    }
}
