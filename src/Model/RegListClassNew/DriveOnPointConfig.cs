/*
 * Builds the drive-on point command with header 0E E6 22. Its layout matches the compare-edge
 * command: a two-byte big-endian channel count, then one channel byte and one point byte for each
 * entry, sorted by channel.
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
    /// Holds one point (0-7) per channel (0-255); the channel limit matches the single byte the
    /// channel is sent as.
    /// </summary>
    public class DriveOnPointConfig
    {
        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        //帧头
        private byte[] CmdHead = new byte[] { 0x0E, 0xE6, 0x22 };


        /// <summary>
        /// The count goes out as a signed 16-bit value, two bytes long.
        /// </summary>
        private short ChannelCount => (short)_pointDic?.Count;


        private ConcurrentDictionary<ushort, ushort> _pointDic = new ConcurrentDictionary<ushort, ushort>();
        /// <summary>
        /// 设置点位Dic
        /// </summary>
        /// <param name="phaseDic"></param>
        /// <returns></returns>
        public DriveOnPointConfig SetPointDic(ConcurrentDictionary<ushort, ushort> phaseDic)
        {
            //如果为NULL,则构造空对象
            if (phaseDic == null)
            {
                _pointDic = new ConcurrentDictionary<ushort, ushort>();
                return this;
            }
            foreach (var item in phaseDic)
            {
                ValidateChannel(item.Key);
                ValidatePoint(item.Value);
            }


            // Adopts the checked dictionary by reference, so entries added to it later skip the
            // range checks.
            _pointDic = phaseDic;

            return this;
        }
        public DriveOnPointConfig SetOnePoint(ushort channel, ushort point)
        {
            // A point of 8 is treated as 7 before validation.
            if (point == 8)
                point = 7;

            ValidateChannel(channel);
            ValidatePoint(point);

            // An existing channel is overwritten and a new one is added, so the last call for a
            // channel wins.
            if (_pointDic.ContainsKey(channel))
            {
                _pointDic[channel] = point;
            }
            else
            {
                _pointDic.TryAdd(channel, point);
            }

            return this;
        }

        bool ValidateChannel(ushort channel)
        {
            if (channel < 0 || channel > 255)
                throw new ArgumentOutOfRangeException($"channel should in range[0-255]");
            return true;
        }
        bool ValidatePoint(ushort point)
        {
            if (point < 0 || point > 7)
                throw new ArgumentOutOfRangeException($"point  should in range[0-7]");
            return true;
        }
        public byte[] GetCmd()
        {
            var cmd = new List<byte>();
            cmd.AddRange(CmdHead);

            cmd.AddRange(BitConverter.GetBytes(ChannelCount).Reverse());//Quantiy

            // Sorting after ToList makes the frame independent of insertion order; the frame is 5
            // bytes plus 2 per channel.
            foreach (var item in _pointDic.ToList().OrderBy(x => x.Key))
            {
                cmd.Add((byte)item.Key);//Channelno
                cmd.Add((byte)item.Value);//Point
                logger.Debug($"DriveOnPointConfig: Channel:{item.Key},Phase:{item.Value}");
            }
            logger.Debug($"DriveOnPointConfig: Cmd:{HexHelper.ByteArrayToString(cmd.ToArray())}");
            return cmd.ToArray();
        }
    }
}
