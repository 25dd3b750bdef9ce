/*
 * Builds the compare-edge point command. A dictionary maps each channel to a point from 0 to 7;
 * SetPointDic fills it whole and SetOnePoint fills it one entry at a time. GetCmd writes a
 * three-byte header, a two-byte count and then one channel/point byte pair per entry, in ascending
 * channel order.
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
    /// 第1/2比较灵敏通道，设置比较沿通道,该类型设置了SE或SEW模式， 需要单独设置比较沿点
    /// </summary>
    public class CompareEdgeConfig
    {
        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        //帧头
        private byte[] CmdHead = new byte[] { 0x0E, 0xE6, 0x14 };


        private short ChannelCount => (short)_pointDic?.Count;


        /// <summary>
        /// Keyed by channel, so each channel appears only once in the frame.
        /// </summary>
        private ConcurrentDictionary<ushort, ushort> _pointDic = new ConcurrentDictionary<ushort, ushort>();
        /// <summary>
        /// 设置点位Dic
        /// </summary>
        /// <param name="phaseDic"></param>
        /// <returns></returns>
        public CompareEdgeConfig SetPointDic(ConcurrentDictionary<ushort, ushort> phaseDic)
        {
            //如果为NULL,则构造空对象
            if (phaseDic == null)
            {
                // A null argument clears every point rather than keeping the old ones.
                _pointDic = new ConcurrentDictionary<ushort, ushort>();
                return this;
            }
            // Every entry is checked before the swap, so a bad entry throws and leaves the current
            // dictionary in place.
            foreach (var item in phaseDic)
            {
                ValidateChannel(item.Key);
                ValidatePoint(item.Value);
            }


            // The caller's dictionary itself is kept, so entries the caller adds later reach
            // GetCmd without being checked.
            _pointDic = phaseDic;

            return this;
        }
        public CompareEdgeConfig SetOnePoint(ushort channel, ushort point)
        {
            // 8 is folded to 7 before the check, so 8 is accepted while 9 and above throw.
            if (point == 8)
                point = 7;

            ValidateChannel(channel);
            ValidatePoint(point);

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

            // A ToList snapshot sorted by key fixes the order. For example, {3:5, 1:2} gives 0E E6
            // 14 00 02 01 02 03 05.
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
