/*
 * Builds the byte command frames for a PPMU analog board's signal generator and data collection
 * features, without sending them. Each public method copies a fixed three-byte header, appends the
 * channel converted from 1-based to a 0-based byte, then appends any parameters. The collection
 * start command first caps the sample count against the sample interval through SetSampleCount.
 * The class keeps no state between calls beyond its constants and logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixvotor.Core.Common;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.Ppmu;

namespace Ixvotor.Core.Hardware.Implementation.PPMU
{
    public class PpmuAnalogHardware : IPpmuAnalogHardware
    {
        #region 信号产生器

        /// <summary>
        ///获取设置信号产生器命令
        /// </summary>
        /// <param name="signalType">产生信号类型</param>
        /// <param name="frequency">电压频率</param>
        /// <param name="amplitude">幅值</param>
        /// <param name="offset">偏移量</param>
        /// <param name="dutyRatio">占空比</param>
        /// <param name="channel">通道号</param>
        /// <returns></returns>
        public List<byte> GetStartSignalGenneratorConfigCmd(SignalType signalType, double frequency, double amplitude, double offset, double dutyRatio, int channel)
        {
            //命令
            List<byte> commandList = new List<byte>(START_SIGNAL_GENERATOR_CMD_HEAD);
            //通道号
            commandList.Add((byte)(channel - 1));
            // Only the square wave keeps its duty ratio; sawtooth and triangle send a duty ratio
            // of 0.
            switch (signalType)
            {
                case SignalType.Sawtooth:
                    commandList.Add(0x01);
                    dutyRatio = 0;
                    break;
                case SignalType.Square:
                    commandList.Add(0x02);
                    break;
                case SignalType.Triangle:
                    commandList.Add(0x03);
                    dutyRatio = 0;
                    break;
            }
            //频率
            int frequencyValue = (int)frequency;
            //幅值
            int amplitudeValue = (int)(amplitude * VOLTAGE_V_TO_MV_GAIN);
            //偏移量
            int offsetValue = (int)(offset * VOLTAGE_V_TO_MV_GAIN);
            //占空比
            int dutyRatioValue = (int)(dutyRatio * DUTY_RATIO_GAIN);
            //换成大端格式字节数组
            commandList.AddRange(BitConverter.GetBytes(frequencyValue).Reverse());
            // Each value is a 4-byte int reversed into big-endian order, e.g. amplitude 1.5 V
            // becomes 1500 mV, sent as 00 00 05 DC. Frequency is truncated to a whole number, not
            // rounded.
            commandList.AddRange(BitConverter.GetBytes(amplitudeValue).Reverse());
            commandList.AddRange(BitConverter.GetBytes(offsetValue).Reverse());
            commandList.AddRange(BitConverter.GetBytes(dutyRatioValue).Reverse());
            // For the three listed signal types the frame is 24 bytes: header 3, channel 1, type
            // 1, and four 4-byte values.
            return commandList;
        }

        /// <summary>
        /// 获取停止信号产生器命令
        /// </summary>
        /// <param name="channel">通道号</param>
        /// <returns></returns>
        public List<byte> GetStopSignalGenneratorCmd(int channel)
        {
            // Stopping needs only the header and the 0-based channel byte.
            return new List<byte>(STOP_SIGNAL_GENERATOR_CMD_HEAD) { (byte)(channel - 1) };

        }
        #endregion


        #region 采集数据
        /// <summary>
        /// 获取启动数据采集命令
        /// </summary>
        /// <param name="channel">通道号</param>
        /// <param name="sampleCount">采样个数</param>
        /// <param name="sampleInterval">采样间隔</param>
        /// <returns></returns>
        public List<byte> GetStartFigureCollectionCmd(int channel, int sampleCount, int sampleInterval)
        {
            logger.Debug($"SetSampleCount before: sampleCount={sampleCount} sampleInterval={sampleInterval}");
            List<byte> commandList = new List<byte>(START_FIGURE_COLLECTION_CMD_HEAD);
            // Only the count is capped here; the interval written below is still the caller's
            // value.
            sampleCount=SetSampleCount(sampleCount,sampleInterval);
            logger.Debug($"SetSampleCount after: sampleCount={sampleCount} sampleInterval={sampleInterval}");
            // The channel takes one byte, and the count and interval take two bytes each.
            commandList.AddRange(FunctionHandler.GetBytesByIndex(channel - 1, CHANNEL_VALUE_BYTE));
            commandList.AddRange(FunctionHandler.GetBytesByIndex(sampleCount, SAMPLE_BYTE));
            commandList.AddRange(FunctionHandler.GetBytesByIndex(sampleInterval,SAMPLE_BYTE));
            return commandList;
        }

        /// <summary>
        /// 获取采集数据统计值命令
        /// </summary>
        /// <param name="channel">通道号</param>
        /// <returns></returns>
        public List<byte> GetFigureCollectionStatisticCmd(int channel)
        {
            return new List<byte>(READ_FIGURE_COLLECTION_STATICTIS_CMD_HEAD) { (byte)(channel - 1) };
        }

        /// <summary>
        /// 获取采集数据值命令
        /// </summary>
        /// <param name="channel">通道号</param>
        /// <param name="groupId">组数</param>
        /// <returns></returns>
        public List<byte> GetFigureCollectionValueCmd(int channel, int groupId)
        {
            // The group id is appended as a single byte after the channel, so it wraps above 255.
            return new List<byte>(READ_FIGURE_COLLECTION_RESULT_CMD_HEAD) { (byte)(channel - 1), (byte)groupId };
        }

        /// <summary>
        /// Clamps the interval into 1..4096, then limits the count so that count times interval
        /// stays within 4096. For example, interval 10 with count 1000 gives 4096 / 10 = 409, so
        /// 409 is returned. An interval of 0 or below is raised to 1, which allows up to 4096
        /// samples.
        /// </summary>
        private int SetSampleCount(int sampleCount, int sampleInterval)
        {
            if(!_SampleIntervalRange.IsInRange(sampleInterval))
            {
                sampleInterval = sampleInterval < _SampleIntervalRange.Min ? _SampleIntervalRange.Min : _SampleIntervalRange.Max;
            }            
            // Integer division rounds down, so interval 3 allows 1365 samples.
            int maxSampleCount = _MaxSampleRange.Max /sampleInterval;
            return sampleCount < maxSampleCount ? sampleCount : maxSampleCount;
        }
        #endregion


        private const int SAMPLE_BYTE = 2;

        private const int CHANNEL_VALUE_BYTE = 1;


        /// <summary>
        /// Converts volts to millivolts before the values are packed as integers.
        /// </summary>
        private const int VOLTAGE_V_TO_MV_GAIN = 1000;

        /// <summary>
        /// A duty ratio given as a fraction, such as 0.25, is sent as 2500.
        /// </summary>
        private const int DUTY_RATIO_GAIN = 10000;

        /// <summary>
        /// All headers share the same first byte; the second byte separates generator commands from
        /// collection commands, and the third byte selects the operation.
        /// </summary>
        private readonly byte[] START_SIGNAL_GENERATOR_CMD_HEAD = { 0x0E, 0x44, 0x01 };
        private readonly byte[] STOP_SIGNAL_GENERATOR_CMD_HEAD = { 0x0E, 0x44, 0x02 };

        private readonly byte[] START_FIGURE_COLLECTION_CMD_HEAD = { 0x0E, 0x45, 0x01 };
        private readonly byte[] READ_FIGURE_COLLECTION_STATICTIS_CMD_HEAD = { 0x0E, 0x45, 0x02 };
        private readonly byte[] READ_FIGURE_COLLECTION_RESULT_CMD_HEAD = { 0x0E, 0x45, 0x03 };

        /// <summary>
        /// Only Max of this range is read, as the total budget of samples times interval.
        /// </summary>
        private RangeInt _MaxSampleRange = new RangeInt() { Min = 1, Max = 4096 };
        private RangeInt _SampleIntervalRange = new RangeInt() { Min = 1, Max = 4096 };


        /// <summary>
        /// Logs the sample count before and after capping so that adjusted requests can be traced.
        /// </summary>
        protected static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
