/*
 * Builds the frame that tells the hardware which expected format an all-zero channel uses.
 * GetZeroDetails stores the channel and mode on the instance and returns it, so it must run before
 * GetCmd, which reads those fields. The instance keeps whichever values were given last.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    /// 全零模式：驱动开启、换值、回值都为0的通道，只给出期望的格式
    /// </summary>
    public class ExpectFormatConfig
    {
        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        //帧头
        private byte[] CmdHead = new byte[] { 0x0E, 0xE6, 0x24 };

        private ushort _channel;
        /// <summary>
        /// Until GetZeroDetails runs, GetCmd sends channel 0 in nrz mode.
        /// </summary>
        private ExpectFormatMode _expectFormatMode = ExpectFormatMode.nrz;

        /// <summary>
        /// 设置全零通道，通道号1-256
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="expectFormatMode"></param>
        /// <returns></returns>
        public ExpectFormatConfig GetZeroDetails(ushort channel, ExpectFormatMode expectFormatMode)
        {
            _channel = channel;
            _expectFormatMode = expectFormatMode;
            return this;
        }

        /// <summary>
        /// Frame: head, channel (2 bytes big-endian), mode (1 byte).
        /// </summary>
        public byte[] GetCmd()
        {
            var cmd = new List<byte>();
            cmd.AddRange(CmdHead);
            // Reversing the BitConverter output puts the high byte first on a little-endian host,
            // so channel 70 gives 00 46.
            cmd.AddRange(BitConverter.GetBytes(_channel).Reverse());
            // The mode goes out as its enum value, so return_high is sent as 1.
            cmd.Add((byte)_expectFormatMode);

            logger.Debug($"ExpectFormatConfig: Cmd:{HexHelper.ByteArrayToString(cmd.ToArray())}");

            return cmd.ToArray();
        }

        public enum ExpectFormatMode
        {
            nrz = 0,
            return_high = 1,
            return_low = 2,
        }
    }
}
