/*
 * Builds the edge format command, in which each channel has its own EdgeFormatInfo with a level, a
 * mode and two percentages. Infos are collected into a dictionary, either all at once or one at a
 * time, and each is checked by Validate. GetCmd then writes the header, a four-byte period and a
 * two-byte count. Seven bytes per channel follow, in ascending key order, with multi-byte fields
 * most significant byte first.
 */
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    /// 电平信号格式,边缘信号
    /// </summary>
    public class EdgeFormatConfig
    {
        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        //帧头
        private byte[] CmdHead = new byte[] { 0x0E, 0xE6, 0x21 };

        private short ChannelCount => (short)_edgeFormatInfoDic?.Count;


        /// <summary>
        /// Keyed by channel, so a channel has at most one entry. GetCmd sorts by key but writes
        /// each info's own Channel.
        /// </summary>
        private ConcurrentDictionary<ushort, EdgeFormatInfo> _edgeFormatInfoDic = new ConcurrentDictionary<ushort, EdgeFormatInfo>();
        /// <summary>
        /// Defaults to 40 and is sent as four bytes ahead of the count.
        /// </summary>
        private int _preiod = 40;


        /// <summary>
        /// 电平信号数据 
        /// </summary>
        public class EdgeFormatInfo
        {
            /// <summary>
            /// True selects RH and is sent as byte 1; false is sent as 0.
            /// </summary>
            internal bool IsRH = true;

            internal ushort Channel { get; set; }
            internal ushort DriveDataPercentage { get; set; }
            internal ushort DriveReturnPercentage { get; set; }
            public EdgeChannelMode EdgeChannelMode = EdgeChannelMode.duty_cycle;

            /// <summary>
            /// Channel must fit in the single byte it is sent as, and neither percentage may exceed
            /// 10000.
            /// </summary>
            public void Validate()
            {
                if (Channel < 0 || Channel > 255)
                    throw new ArgumentOutOfRangeException($"Channel should in range[0-255]");
                if (DriveDataPercentage > 10000)
                    throw new ArgumentOutOfRangeException($"DriveDataPercentage should in range[0-10000]");
                if (DriveReturnPercentage > 10000)
                    throw new ArgumentOutOfRangeException($"DriveReturnPercentage should in range[0-10000]");
            }

            /// <summary>
            /// Channel is also the dictionary key used by SetOneEdgeFormatInfo, so set it before
            /// adding the info.
            /// </summary>
            public EdgeFormatInfo SetChannel(ushort channel)
            {
                Channel = channel;
                return this;
            }
            public EdgeFormatInfo SetRH()
            {
                IsRH = true;
                return this;
            }
            public EdgeFormatInfo SetRL()
            {
                IsRH = false;
                return this;
            }
            public EdgeFormatInfo SetEdgeChannelModeL(EdgeChannelMode edgeChannelMode)
            {
                EdgeChannelMode = edgeChannelMode;

                return this;
            }
            public EdgeFormatInfo SetEdgeDriveDataPercentage(ushort driveDataPercentage)
            {
                DriveDataPercentage = driveDataPercentage;

                return this;
            }
            public EdgeFormatInfo SetEdgeDriveReturnPercentage(ushort driveReturnPercentage)
            {
                DriveReturnPercentage = driveReturnPercentage;

                return this;
            }
        }

        /// <summary>
        /// 设置多通道边缘格式信息
        /// </summary>
        /// <param name="phaseDic"></param>
        /// <returns></returns>
        public EdgeFormatConfig SetEdgeFormatConfigDic(ConcurrentDictionary<ushort, EdgeFormatInfo> phaseDic)
        {
            //如果为空则生成空对象
            if (phaseDic == null)
            {
                _edgeFormatInfoDic = new ConcurrentDictionary<ushort, EdgeFormatInfo>();
                return this;
            }
            foreach (var item in phaseDic)
            {
                // Only the values are validated. A key that differs from its info's Channel is
                // accepted and only affects the order.
                item.Value.Validate();
            }

            // The caller's dictionary is kept by reference, so entries added to it later bypass
            // Validate.
            _edgeFormatInfoDic = phaseDic;

            return this;
        }

        /// <summary>
        /// 设置单一边缘格式信息
        /// </summary>
        /// <param name="edgeFormatInfo"></param>
        /// <returns></returns>
        public EdgeFormatConfig SetOneEdgeFormatInfo(EdgeFormatInfo edgeFormatInfo)
        {
            // Validation runs first, so a bad info throws before the dictionary changes.
            edgeFormatInfo.Validate();
            // A second info for the same channel replaces the first.
            if (_edgeFormatInfoDic.ContainsKey(edgeFormatInfo.Channel))
            {
                _edgeFormatInfoDic[edgeFormatInfo.Channel] = edgeFormatInfo;
            }
            else
            {
                _edgeFormatInfoDic.TryAdd(edgeFormatInfo.Channel, edgeFormatInfo);
            }

            return this;
        }

        /// <summary>
        /// 设置周期
        /// </summary>
        /// <param name="peiod"></param>
        /// <returns></returns>
        public EdgeFormatConfig SetPeriod(int peiod)
        {
            _preiod = peiod;
            return this;
        }
        public byte[] GetCmd()
        {
            var cmd = new List<byte>();
            cmd.AddRange(CmdHead);

            // Both numbers are reversed into most-significant-first order, so period 40 is written
            // as 00 00 00 28.
            cmd.AddRange(BitConverter.GetBytes(_preiod).Reverse());
            cmd.AddRange(BitConverter.GetBytes(ChannelCount).Reverse());
            foreach (var item in _edgeFormatInfoDic.ToList().OrderBy(x => x.Key))
            {
                // Per channel: channel, level and mode bytes, then two bytes each for the data and
                // return percentages. For example, 2500 is sent as 09 C4.
                cmd.Add((byte)item.Value.Channel);
                cmd.Add(BitConverter.GetBytes(item.Value.IsRH)[0]);
                cmd.Add((byte)item.Value.EdgeChannelMode);
                cmd.AddRange(BitConverter.GetBytes(item.Value.DriveDataPercentage).Reverse());
                cmd.AddRange(BitConverter.GetBytes(item.Value.DriveReturnPercentage).Reverse());
            }

            logger.Debug($"EdgeFormatConfig: Cmd:{HexHelper.ByteArrayToString(cmd.ToArray())}");

            return cmd.ToArray();
        }

        public enum EdgeChannelMode
        {
            duty_cycle = 0,
            keep_alive = 1,
            user_percentage_duty = 2,
        }
    }
}
