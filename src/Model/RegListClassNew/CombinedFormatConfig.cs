/*
 * Builds the combined edge-and-level format command. A period, one shared CombinedFormatInfo and a
 * list of channels are set through chained calls. GetCmd then serialises them after a fixed
 * three-byte header. Multi-byte numbers are written most significant byte first, so the frame is
 * 16 bytes plus one byte per channel. Nothing is sent here; callers take the returned array.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    /// 复合格式：边缘信号和电平信号   
    /// </summary>
    public class CombinedFormatConfig
    {
        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        //帧头
        private byte[] CmdHead = new byte[] { 0x0E, 0xE6, 0x23 };
        /// <summary>
        /// Kept in insertion order, duplicates included; each entry is sent as one byte after the
        /// count.
        /// </summary>
        private List<ushort> Channels = new List<ushort>();
        private ushort ChannelCount => (ushort)Channels?.Count();

        /// <summary>
        /// One info is shared by every channel in the list, unlike the per-channel dictionary in
        /// EdgeFormatConfig.
        /// </summary>
        private CombinedFormatInfo _combinedFormatInfo = new CombinedFormatInfo();
        /// <summary>
        /// Sent as a 4-byte value; stays 40 unless SetPeriod changes it.
        /// </summary>
        private int _preiod = 40;

        /// <summary>
        ///电平信号数据 
        /// </summary>
        public class CombinedFormatInfo
        {
            internal bool IsRH = true;
            internal ushort DriveDataPercentage { get; set; }
            internal ushort DriveReturnPercentage { get; set; }

            internal ushort Point = 0;

            public CombinedChannelMode EdgeChannelMode = CombinedChannelMode.duty_cycle;

            /// <summary>
            /// Only the two percentages are checked, each against 0-10000. GetCmd itself runs no
            /// check.
            /// </summary>
            public void Validate()
            {
                if (DriveDataPercentage > 10000)
                    throw new ArgumentOutOfRangeException($"DriveDataPercentage should in range[0-10000]");
                if (DriveReturnPercentage > 10000)
                    throw new ArgumentOutOfRangeException($"DriveReturnPercentage should in range[0-10000]");
            }

            /// <summary>
            /// A point of 8 is stored as 7; any other value is stored as given, with no range check
            /// here.
            /// </summary>
            public CombinedFormatInfo SetOnePoint(ushort point)
            {
                if (point == 8)
                    point = 7;
                Point = point;

                return this;
            }
            bool ValidatePoint(ushort point)
            {
                if (point < 0 || point > 7)
                    throw new ArgumentOutOfRangeException($"point  should in range[0-7]");
                return true;
            }
            public CombinedFormatInfo SetRH()
            {
                IsRH = true;
                return this;
            }
            public CombinedFormatInfo SetRL()
            {
                IsRH = false;
                return this;
            }
            public CombinedFormatInfo SetEdgeChannelModeL(CombinedChannelMode edgeChannelMode)
            {
                EdgeChannelMode = edgeChannelMode;

                return this;
            }
            public CombinedFormatInfo SetEdgeDriveDataPercentage(ushort driveDataPercentage)
            {
                DriveDataPercentage = driveDataPercentage;

                return this;
            }
            public CombinedFormatInfo SetEdgeDriveReturnPercentage(ushort driveReturnPercentage)
            {
                DriveReturnPercentage = driveReturnPercentage;

                return this;
            }
        }

        /// <summary>
        /// 设置通道
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public CombinedFormatConfig SetChannel(ushort channel)
        {
            // The limit is 255 because GetCmd writes each channel as a single byte.
            ValidateChannel(channel);
            // Adding the same channel twice sends it twice and counts it twice.
            Channels.Add(channel);
            return this;
        }
        private bool ValidateChannel(ushort channel)
        {
            if (channel < 0 || channel > 255)
                throw new ArgumentOutOfRangeException($"channel should in range[0-255]");
            return true;
        }



        /// <summary>
        /// 设置电平信号格式
        /// </summary>
        /// <param name="combinedFormatInfo"></param>
        /// <returns></returns>
        public CombinedFormatConfig SetCombinedFormat(CombinedFormatInfo combinedFormatInfo)
        {
            // The object is kept by reference, so later changes to it show up in GetCmd. Passing
            // null here makes GetCmd fail when it reads the fields.
            _combinedFormatInfo = combinedFormatInfo;
            return this;
        }

        /// <summary>
        /// 设置周期
        /// </summary>
        /// <param name="peiod"></param>
        /// <returns></returns>
        public CombinedFormatConfig SetPeriod(int peiod)
        {
            _preiod = peiod;
            return this;
        }

        public byte[] GetCmd()
        {
            var cmd = new List<byte>();
            cmd.AddRange(CmdHead);

            // BitConverter gives little-endian bytes on common hosts, and Reverse puts them most
            // significant first. For example, period 40 becomes 00 00 00 28.
            cmd.AddRange(BitConverter.GetBytes(_preiod).Reverse());
            // A bool converts to one byte: 1 for RH, 0 for RL.
            cmd.Add(BitConverter.GetBytes(_combinedFormatInfo.IsRH)[0]);
            // The mode is sent as its enum value: 0, 1 or 2.
            cmd.Add((byte)_combinedFormatInfo.EdgeChannelMode);
            cmd.AddRange(BitConverter.GetBytes(_combinedFormatInfo.DriveDataPercentage).Reverse());
            cmd.AddRange(BitConverter.GetBytes(_combinedFormatInfo.DriveReturnPercentage).Reverse());
            cmd.Add((byte)_combinedFormatInfo.Point);


            // ChannelCount is a ushort, so the count takes two bytes.
            cmd.AddRange(BitConverter.GetBytes(ChannelCount).Reverse());

            foreach (var channel in Channels)
            {
                cmd.Add((byte)channel);
            }

            logger.Debug($"CombinedFormatConfig: Cmd:{HexHelper.ByteArrayToString(cmd.ToArray())}");

            return cmd.ToArray();
        }


        public enum CombinedChannelMode
        {
            duty_cycle = 0,
            keep_alive = 1,
            user_percentage_duty = 2,
        }
    }
}
