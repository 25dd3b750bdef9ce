/*
 * Builds the byte commands that set up AC timing on K7 FPGAs: per-channel drive and compare
 * delays, free-running clock taps, system clock taps, sync phase and the DDS frequency word. Each
 * register value is filled into a config object, serialised with GetBytes and wrapped into a write
 * command by the injected pattern hardware, whose GetCfgBytes, GetUnionK7Cmd and GetLindK7Cmd do
 * the framing. GetFPGABuffer drives the per-channel path: it encodes every pending CHx and CPx
 * entry, files the results into four 64-channel groups, then appends the merged free clock
 * commands. GetDDSConfigCmd separately returns the clock setup sequence as a list of commands in
 * send order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ixvotor.Core.Common;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Hardware.Model.RegConfig;
using Ixvotor.Core.Hardware.Model.RegListClassNew;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.FPGA;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Implementation
{
    public class ActimingHardware : IActimingHardware, IHardware
    {
        public const int FREQUENCY = 4; //应用于寄存器设置数据计算公式中的 DDS 工作频率
        public const int FREQUENCYClear = 0;
        /// <summary>
        /// Default divisor in the DDS count formula, and in ResultChx the divisor applied after
        /// halving Coefficient for the default input delay.
        /// </summary>
        private const int FREQUENCY_DOUBLING = 8;
        private readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
        private IPatternHardware _patternHardware;
        /// <summary>
        /// Channels per K7 group; 1-based channel numbers map to RegList slots and group indexes
        /// modulo this value.
        /// </summary>
        private const int DEFAULT_MAX_K7_CHANNEL_COUNT = 64;
        /// <summary>
        /// Width used by ResultCpx for its slot arithmetic; it starts at 64, equal to
        /// DEFAULT_MAX_K7_CHANNEL_COUNT, and no shown code changes it.
        /// </summary>
        private int K7_CHANNEL_COUNT = 64;

        public IFlowConfiguration FlowConfiguration { get; set; }

        /// <summary>
        /// The stored pattern hardware frames most commands here through GetCfgBytes and merges the
        /// group and clock commands in GetFPGABuffer.
        /// </summary>
        public ActimingHardware(IPatternHardware patternHardware)

        {
            _patternHardware = patternHardware;
        }
        /// <summary>
        /// 获取CHx结果寄存器数据字节
        /// </summary>
        /// <param name="fPGACHXInfo"></param>
        /// <returns></returns>
        public byte[] ResultChx(FPGACHXInfo fPGACHXInfo)
        {
            #region 得到drive on值 mc
            // Drive-on edge as a number, plus the channel's FpgaInfo.DriveOn offset when FpgaInfo
            // is present; the Open edge used for the compare delay gets no offset.
            var driverOn = fPGACHXInfo.DriverOn.EnumToDouble();
            var driverOff = fPGACHXInfo.Open.EnumToDouble();
            var fpagInfo = fPGACHXInfo.ChannelInfo.FpgaInfo;
            var no = fPGACHXInfo.ChannelInfo.No;
            if (fpagInfo != null)
            {
                driverOn += fpagInfo.DriveOn;
            }

            if (logger.IsDebugEnabled)
            {
                string fpgInfoDs = fpagInfo == null ? "NULL" : $"{fpagInfo.DriveOn}";

                logger.Debug($"channel {no} drive on {driverOn}, fpag {fpgInfoDs}");
            }
            #endregion

            //计算待配置在某个 K7 RegList 寄存器（对应C 通道）中的数据
            var regListTypeValue = no % DEFAULT_MAX_K7_CHANNEL_COUNT;
            // Maps the 1-based channel number to a slot 1..64 within its K7 group, with exact
            // multiples of 64 landing on 64: channel 65 gives 1 and RegListType 0, channel 128
            // gives 64 and RegListType 63.
            if (regListTypeValue == 0) regListTypeValue = DEFAULT_MAX_K7_CHANNEL_COUNT;
            var cmd = new RegCommand();
            var Config = new AteSoc64ChxConfig();
            cmd.IsWrite = true;
            // The command targets the K7 type that ResultK7Type returns for this channel number.
            cmd.K7Types = fPGACHXInfo.ResultK7Type(no);
            cmd.RegListTypes = (RegListType)(regListTypeValue - 1);

            Config.LowSpeedWfmChangeReturnSel = (ushort)fPGACHXInfo.TapsType;
            // Default input coarse delay is Coefficient halved, then divided by the doubling
            // factor (Coefficient 32 gives 32 / 2 / 8 = 2); it is replaced below when comparing on
            // a non-Vo Open edge.
            Config.InputCoarseDelays = (ushort)(fPGACHXInfo.Coefficient / 2 / FREQUENCY_DOUBLING);
            // A Vo drive-on edge leaves OutputCoarseDelays at the config's default.
            if (!fPGACHXInfo.DriverOn.Equals(NumberType.Vo))
            {
                Config.OutputCoarseDelays = fPGACHXInfo.GetOutputDelayValueResult(driverOn, fPGACHXInfo.Coefficient);
            }
            // The input delay follows the Open edge only in Compare mode; otherwise the
            // halved-Coefficient default stays.
            if (fPGACHXInfo.CompareMode.Equals(CompareMode.Compare))
            {
                if (!fPGACHXInfo.Open.Equals(NumberType.Vo))
                {
                    Config.InputCoarseDelays = fPGACHXInfo.GetIutputDelayValueResult(driverOff, fPGACHXInfo.Coefficient);
                }
            }

            // Waveform enable and return-to-zero bits are derived from the channel's format.
            Config.LowSpeedWfmEnb = fPGACHXInfo.ResultChxWfmEnb(fPGACHXInfo.Fmt);
            Config.LowSpeedWfmRhRz = fPGACHXInfo.ResultChxRhRz(fPGACHXInfo.Fmt);
            cmd.RegDataBytes = Config.GetBytes();
            // Serialised with a 32-bit register value length, as in every GetCfgBytes call in this
            // class.
            return _patternHardware.GetCfgBytes(cmd, (int)FpgaWriteRegValueLength.BIT32);
        }
        /// <summary>
        /// 获取CPx结果寄存器数据字节
        /// </summary>
        /// <param name="fPGACPXInfo"></param>
        /// <returns></returns>
        public byte[] ResultCpx(FPGACPXInfo fPGACPXInfo)
        {
            #region 得到drive on值 mc
            // Open feeds the high-compare (vohx) delay and Close the low-compare (volx) delay.
            var vohx = fPGACPXInfo.Open.EnumToDouble();
            var volx = fPGACPXInfo.Close.EnumToDouble();

            var no = fPGACPXInfo.ChannelInfo.No;
            #endregion

            //计算待配置在某个 K7 RegList 寄存器（对应C 通道）中的数据
            var regListTypeValue = no % K7_CHANNEL_COUNT;
            // Same 1..64 slot as in ResultChx, but the CPx registers sit after the 64 CHx ones, so
            // channel 1 gets RegListType 64 and channel 64 gets 127.
            if (regListTypeValue == 0) regListTypeValue = K7_CHANNEL_COUNT;
            var cmd = new RegCommand();
            var regConfig = new AteSoc64CpxConfig();
            cmd.IsWrite = true;
            cmd.K7Types = fPGACPXInfo.ResultK7Type(fPGACPXInfo.ChannelInfo.No);

            cmd.RegListTypes = (RegListType)(regListTypeValue + K7_CHANNEL_COUNT - 1);
            // Outside Compare mode both delays stay at the config defaults; inside it the
            // FpgaInfo.Compare offset, when present, shifts both edges before conversion, and a Vo
            // edge leaves its own delay unset.
            if (fPGACPXInfo.CompareMode.Equals(CompareMode.Compare))
            {
                if (fPGACPXInfo.ChannelInfo.FpgaInfo != null)
                {
                    vohx += fPGACPXInfo.ChannelInfo.FpgaInfo.Compare;
                    volx += fPGACPXInfo.ChannelInfo.FpgaInfo.Compare;
                }
                if (!fPGACPXInfo.Open.Equals(NumberType.Vo))
                    regConfig.CoarseInputDelayForVohx = fPGACPXInfo.GetIutputDelayValueResult(vohx, fPGACPXInfo.Coefficient);
                if (!fPGACPXInfo.Close.Equals(NumberType.Vo))
                    regConfig.CoarseInputDelayForVolx = fPGACPXInfo.GetIutputDelayValueResult(volx, fPGACPXInfo.Coefficient);
            }
            cmd.RegDataBytes = regConfig.GetBytes();
            return _patternHardware.GetCfgBytes(cmd, (int)FpgaWriteRegValueLength.BIT32);
        }

        /// <summary>
        /// 获取CPx结果寄存器数据字节
        /// </summary>
        /// <param name="fPGACPXInfoHigh"></param>
        /// <param name="fPGACPXInfoLow"></param>
        /// <returns></returns>
        public byte[] ResultCpx(FPGACPXInfo fPGACPXInfoHigh, FPGACPXInfo fPGACPXInfoLow)
        {
            // Always logs and throws an IxvotorException with code _70139 for the high/low CPx
            // form instead of returning bytes.
            var ixvotorException = new IxvotorException(Level.ERROR, Module.HARDWARE, "_70139", null, "ACTiming Cpx",(Module.INSTRUMENT));
            logger.Error(ixvotorException);
            throw ixvotorException;
        }

        /// <summary>
        /// 获取DRV结果寄存器数据字节
        /// </summary>
        /// <param name="fPGACHXInfo"></param>
        /// <returns></returns>
        public byte[] ResultDrv(FPGACHXInfo fPGACHXInfo1, FPGACHXInfo fPGACHXInfo2, FPGACHXInfo fPGACHXInfo3, FPGACHXInfo fPGACHXInfo4)
        {
            // The four-channel DRV form likewise always logs and throws the _70139
            // IxvotorException.
            var ixvotorException = new IxvotorException(Level.ERROR, Module.HARDWARE, "_70139", null, "ACTiming Drv", (Module.INSTRUMENT));
            logger.Error(ixvotorException);
            throw ixvotorException;
        }
        /// <summary>
        /// 获取 free clk 结果寄存器数据字节
        /// </summary>
        /// <param name="fPGACHXInfo"></param>
        /// <returns></returns>
        public byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type)
        {
            var driverReturn = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverReturn);
            var driverData = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverData);
            // The return edge has to be strictly later than the data edge, checked before the Zero
            // rewrite below; equal edges also throw.
            if (driverReturn <= driverData)
            {
                throw new ArgumentException($"Taps:{fPGACLKInfo.TapsType} Driver_Return({driverReturn}) !<= Driver_Data({driverData})");
            }

            var cmd = new RegCommand();
            var regConfig = new FreeRunClkConfig();
            cmd.K7Types = k7Type;
            // A Zero data edge is encoded as a change at the return edge and a return at 1.0:
            // Coefficient 40 with data Zero and return 0.5 gives change taps round(40 * 0.5) = 20
            // and return taps 40.
            if (fPGACLKInfo.DriverData.Equals(NumberType.Zero))
            {
                driverData = driverReturn;
                driverReturn = 1.0;
            }
            // Math.Round here rounds midpoints to even, so 2.5 taps become 2.
            ushort changeTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driverData);
            ushort returnTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driverReturn);
            // Each tap count has to fit in 8 bits; a larger value throws instead of being written
            // to the register.
            if (changeTaps <= 255 && returnTaps <= 255)
            {
                // This overload always writes tap pair 0 of ClkFreeChangTapsCfg, so every clock
                // encoded through it targets the same register pair.
                var regList = RegListType.ClkFreeChangTapsCfg;
                regConfig.ClkFreeChangeTaps0 = changeTaps;
                regConfig.ClkFreeReturnTaps0 = returnTaps;
                cmd.RegListTypes = regList;
                cmd.RegDataBytes = regConfig.GetBytes();
                return _patternHardware.GetCfgBytes(cmd, (int)FpgaWriteRegValueLength.BIT32);
            }
            else
            {
                throw new Exception(string.Format("位宽溢出 , coefficient={0} driverData={1} driverReturn={2}!", fPGACLKInfo.Coefficient, fPGACLKInfo.DriverData, fPGACLKInfo.DriverReturn));
            }
        }
        /// <summary>
        /// 获取 free clk 结果寄存器数据字节(驱动换向)
        /// </summary>
        /// <param name="fPGACHXInfo"></param>
        /// <returns></returns>
        public byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type, double driverValue, ParameterType parameterType)
        {
            var driverReturn = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverReturn);
            var driverData = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverData);

            // Int3 replaces the data edge and Int4 the return edge with driverValue; any other
            // parameter type keeps both configured edges.
            if (parameterType.Equals(ParameterType.Int3))
            {
                driverData = driverValue;
            }
            else if (parameterType.Equals(ParameterType.Int4))
            {
                driverReturn = driverValue;
            }

            // The ordering check runs on the edges after any override.
            if (driverReturn <= driverData)
            {
                throw new ArgumentException($"Taps:{fPGACLKInfo.TapsType} Driver_Return({driverReturn}) !<= Driver_Data({driverData})");
            }

            var cmd = new RegCommand();
            var regConfig = new FreeRunClkConfig();
            cmd.K7Types = k7Type;
            // An overridden data edge decides the Zero rule in place of the configured one.
            if (parameterType.Equals(ParameterType.Int3) ? driverValue == 0 : fPGACLKInfo.DriverData.Equals(NumberType.Zero))
            {
                driverData = driverReturn;
                driverReturn = 1.0;
            }
            ushort changeTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driverData);
            ushort returnTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driverReturn);
            if (changeTaps <= 255 && returnTaps <= 255)
            {
                var regList = RegListType.ClkFreeChangTapsCfg;
                regConfig.ClkFreeChangeTaps0 = changeTaps;
                regConfig.ClkFreeReturnTaps0 = returnTaps;
                cmd.RegListTypes = regList;
                cmd.RegDataBytes = regConfig.GetBytes();
                return _patternHardware.GetCfgBytes(cmd, (int)FpgaWriteRegValueLength.BIT32);
            }
            else
            {
                // The message reports the configured edges from fPGACLKInfo, not the override.
                throw new Exception(string.Format("位宽溢出 , coefficient={0} driverData={1} driverReturn={2}!", fPGACLKInfo.Coefficient, fPGACLKInfo.DriverData, fPGACLKInfo.DriverReturn));
            }
        }

        /// <summary>
        /// 获取锁相环 free clk 结果寄存器数据字节
        /// </summary>
        /// <param name="fPGACHXInfo"></param>
        /// <returns></returns>
        public byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type, double coefficientTaps2, NumberType numDataTaps2, NumberType numReturnTaps2)
        {
            //创建,创建一个 输入频率寄存器 to FPGA Memory Map
            var driverData = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverData);
            var driverReturn = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverReturn);
            var driver_On2 = NumberTypeHelper.EnumToDouble(numDataTaps2);
            var return_On2 = NumberTypeHelper.EnumToDouble(numReturnTaps2);
            // The second pair's edges and this clock's own edges must each have the return
            // strictly after the data edge.
            if (return_On2 <= driver_On2)
            {
                throw new ArgumentNullException($"Taps2: Driver_Return({return_On2}) !<= Driver_Data({driver_On2})");
            }
            if (driverReturn <= driverData)
            {
                throw new ArgumentNullException($"Taps3: Driver_Return({driverReturn}) !<= Driver_Data({driverData})");
            }

            var cmd = new RegCommand();
            var regConfig = new FreeRunClkConfig();
            cmd.K7Types = k7Type;
            if (fPGACLKInfo.DriverData.Equals(NumberType.Zero))
            {
                driverData = driverReturn;
                driverReturn = 1.0;
            }

            // The second pair follows the same Zero rule, keyed on its own data edge.
            if (numDataTaps2.Equals(NumberType.Zero))
            {
                driver_On2 = return_On2;
                return_On2 = 1.0;
            }
            ushort changeTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driverData);
            ushort returnTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driverReturn);
            // This clock fills taps 0 and the second pair taps 1.
            var changeTaps2 = (ushort)Math.Round(coefficientTaps2 * driver_On2);
            var returnTaps2 = (ushort)Math.Round(coefficientTaps2 * return_On2);
            // Both pairs' tap values are range-checked against 255.
            if (changeTaps <= 255 && returnTaps <= 255 && changeTaps2 <= 255 && returnTaps2 <= 255)
            {
                var regList = RegListType.ClkFreeChangTapsCfg;
                regConfig.ClkFreeChangeTaps0 = changeTaps;
                regConfig.ClkFreeReturnTaps0 = returnTaps;
                regConfig.ClkFreeChangeTaps1 = changeTaps2;
                regConfig.ClkFreeReturnTaps1 = returnTaps2;
                cmd.RegListTypes = regList;
                cmd.RegDataBytes = regConfig.GetBytes();
                return _patternHardware.GetCfgBytes(cmd, (int)FpgaWriteRegValueLength.BIT32);
            }
            else
            {
                throw new Exception(string.Format("位宽溢出 , coefficient={0} driverData={1} driverReturn={2}!", fPGACLKInfo.Coefficient, fPGACLKInfo.DriverData, fPGACLKInfo.DriverReturn));
            }
        }
        /// <summary>
        /// DDS计算公式 (1000 / period) * 1000 * sysNum / Frecency_Doubling
        /// </summary>
        /// <param name="period"></param>
        /// <returns> 四个字节 单位ps</returns>
        public List<List<byte>> GetDDSConfigCmd(double period, ushort sysNum, K7Type k7Type, bool addsys = false, int Frecency_Doubling = FREQUENCY_DOUBLING, double periodSigle = 66.66666666666667, int idelayToTap = 15)
        {
            //Send AC Timing
            var retList = new List<List<byte>>();
            // Command order is the DDS word first, then, when addsys is set, a system clock write
            // with zero taps and a sync phase write, and last the real system clock taps.
            retList.Add(this.AcTimingConfigCmd(period, sysNum, Frecency_Doubling));
            if (addsys)
            {
                retList.Add(GetSystemClkConfigCmd(0, k7Type).ToList());
                // Sync phase receives half of sysNum, which GetSlvSyncPhaseCfgCmd doubles back
                // before subtracting 3: sysNum 8 gives 4 and a phase of 5.
                retList.Add(GetSlvSyncPhaseCfgCmd((ushort)(sysNum / 2), k7Type).ToList());
            }
            retList.Add(GetSystemClkConfigCmd(sysNum, k7Type).ToList());
            return retList;
        }

        /// <summary>
        /// DDS计算公式 (1000 / period) * 1000 * sysNum * subsysNum / Frecency_Doubling
        /// </summary>
        /// <param name="period"></param>
        /// <returns> 四个字节 单位ps</returns>
        public List<List<byte>> GetDDSConfigCmd(double period, ushort sysNum, ushort subsysNum, K7Type k7Type, bool addsys = false, int Frecency_Doubling = FREQUENCY_DOUBLING, double SinglePeriod = 66.66666666666667, bool EnableL2FreqCoef = false)
        {
            //Send AC Timing
            var retList = new List<List<byte>>();
            // Same sequence as the other overload, but the DDS count also multiplies by subsysNum
            // and the final clock write uses subsysNum as the free clock taps.
            retList.Add(this.AcTimingConfigCmd(period, sysNum, subsysNum, Frecency_Doubling));
            if (addsys)
            {
                retList.Add(GetSystemClkConfigCmd(0, k7Type).ToList());
                retList.Add(GetSlvSyncPhaseCfgCmd((ushort)(sysNum / 2), k7Type).ToList());
            }
            retList.Add(GetSystemClkConfigCmd(sysNum, subsysNum, k7Type).ToList());
            return retList;
        }

        public LinkedList<byte[]> GetFPGABuffer(List<FPGACHXInfo> channelChxInfos, List<FPGACPXInfo> channelCpxInfos, List<FPGACLKInfo> fPGAClks, K7Type k7Type, double SinglePeriod = 66.66666666666667)
        {
            //步骤一：发送 V640 级联、 RegList 寄存器集<3.3.4 章 > K7 1-64 

            //64为单位的 LinkedList
            var linkedLists = new[] {
                new LinkedList<byte[]>(),
                new LinkedList<byte[]>(),
                new LinkedList<byte[]>(),
                new LinkedList<byte[]>()};
            //[K64][K1], [K128][K65],[K192][K129] [K256][K193] -> 合并K256~K1[K256][k191][K128][K64]
            var retlists = new LinkedList<byte[]>();
            // channelCpxInfos is indexed by the same i, so it must be at least as long as
            // channelChxInfos and line up with it entry for entry.
            var count = channelChxInfos.Count;
            for (int i = 0; i < count; i++)
            {
                // Only entries flagged IsSend are encoded, and the flag is cleared afterwards, so
                // a second call skips them until the flag is set again.
                if (channelChxInfos[i].IsSend)
                {
                    var chxBytes = this.ResultChx(channelChxInfos[i]);
                    UnionWithK7List(channelChxInfos, i, linkedLists, chxBytes);
                    channelChxInfos[i].IsSend = false;
                }
                if (channelCpxInfos[i].IsSend)
                {
                    var cpxBytes = this.ResultCpx(channelCpxInfos[i]);
                    // CPx bytes are filed under the channel number of the CHx entry at the same
                    // index, not the CPx entry's own number.
                    UnionWithK7List(channelChxInfos, i, linkedLists, cpxBytes);
                    channelCpxInfos[i].IsSend = false;
                }
            }

            // The pattern hardware merges the four group lists into the channel commands, which
            // come before all clock commands.
            var unionK7Cmds = _patternHardware.GetUnionK7Cmd(linkedLists);

            foreach (var item in unionK7Cmds)
            {
                retlists.AddLast(item);
            }

            #region 将 Free CLK 所有配置合并

            var clockCmds = new LinkedList<byte[]>();

            var clockCount = fPGAClks.Count;
            // One or two clocks are each encoded alone into tap pair 0; three clocks send clock 0
            // alone and pack clock 2 with clock 1's coefficient and edges as tap pair 1; zero or
            // more than three clocks add no clock commands.
            if (clockCount > 0 && clockCount < 3)
            {
                for (int i = 0; i < clockCount; i++)
                {
                    clockCmds.AddLast(this.ResultFreeClk(fPGAClks[i], k7Type));
                }

            }
            else if (clockCount == 3)
            {
                var preByte = this.ResultFreeClk(fPGAClks[0], k7Type);
                var bytRet = this.ResultFreeClk(fPGAClks[2], k7Type, fPGAClks[1].Coefficient, fPGAClks[1].DriverData, fPGAClks[1].DriverReturn);
                clockCmds.AddLast(preByte);

                clockCmds.AddLast(bytRet);
            }
            #endregion

            // The clock commands go through GetLindK7Cmd before being appended after the channel
            // commands.
            var lindK7Cmds = _patternHardware.GetLindK7Cmd(clockCmds);

            foreach (var item in lindK7Cmds)
            {
                retlists.AddLast(item);
            }

            // At trace level every outgoing command is dumped as hex.
            if (logger.IsTraceEnabled)
            {
                foreach (var item in retlists)
                {
                    if (logger.IsTraceEnabled)
                    {
                        logger.Trace(HexHelper.ByteToHexStr(item, true));
                    }
                }
            }
            return retlists;
        }

        private void UnionWithK7List(List<FPGACHXInfo> _channelChxInfos, int channelIndex, LinkedList<byte[]>[] linkedList, byte[] sendBytes)
        {
            var no = _channelChxInfos[channelIndex].ChannelInfo.No;
            // Maps 1-based channel numbers to group 0..3: channels 1..64 give 0 (64 % 64 == 0
            // gives 64 / 64 - 1 = 0), 65 gives 1, 256 gives 3; with four lists, channel numbers
            // must lie in 1..256.
            var k7Index = no % DEFAULT_MAX_K7_CHANNEL_COUNT == 0 ? no / DEFAULT_MAX_K7_CHANNEL_COUNT - 1 : no / DEFAULT_MAX_K7_CHANNEL_COUNT;
            linkedList[k7Index].AddLast(sendBytes);
        }

        public byte[] GetSystemClkConfigCmd(ushort sysNum, K7Type k7Type)
        {
            var cmd = new RegCommand();
            var Config = new SystemClkConfig();
            cmd.K7Types = k7Type;
            cmd.RegListTypes = RegListType.FreeRunClkCfg;
            // Main and free clock taps both take half of sysNum with integer division, so sysNum 9
            // gives 4; SckP8Vector is a fixed value.
            Config.TotalTapsOfClockMain = (ushort)(sysNum / 2);
            Config.TotalTapsOfClockFree = (ushort)(sysNum / 2);
            Config.SckP8Vector = 170;
            cmd.RegDataBytes = Config.GetBytes();
            return _patternHardware.GetCfgBytes(cmd, (int)FpgaWriteRegValueLength.BIT32);
        }

        public byte[] GetSystemClkConfigCmd(ushort sysNum, ushort subsysNum, K7Type k7Type)
        {
            var regCommand = new RegBaseConfigNew();
            var systemClkConfig = new SystemClkConfig();
            systemClkConfig.TotalTapsOfClockMain = (ushort)(sysNum / 2);
            // Unlike the two-argument form, free clock taps take subsysNum unhalved, and the
            // command is framed by RegBaseConfigNew with the V130 register code instead of
            // GetCfgBytes.
            systemClkConfig.TotalTapsOfClockFree = subsysNum;
            systemClkConfig.SckP8Vector = 170;

            regCommand.SeReg((ushort)RegListTypeV130Converter.RegListTypeToRegListTypeV130(RegListType.FreeRunClkCfg));
            regCommand.Setk7_mask(k7Type);
            regCommand.SetJointParaWithBytes(systemClkConfig.GetBytes());
            return regCommand.GetCmd();
        }


        public byte[] GetSlvSyncPhaseCfgCmd(ushort sysNum, K7Type StartK7Type)
        {
            var cmd = new RegCommand();
            var Config = new SlvSyncPhaseCfgBaseClass();
            cmd.K7Types = StartK7Type;
            cmd.RegListTypes = RegListType.SyncPhaseCfg;
            // Phase is twice sysNum minus 3, clamped to 2 when that is zero or negative: sysNum 4
            // gives 5, and sysNum 1 gives -1 and so 2. All three sync phase fields get the same
            // value.
            int syncPhase = sysNum * 2 - 3;
            int syncPhase2 = sysNum * 2 - 3;

            if (syncPhase <= 0)
            {
                syncPhase = 2;
                syncPhase2 = 2;
            }
            Config.SyncPhaseU2 = (ushort)syncPhase;
            Config.SyncPhaseU3 = (ushort)syncPhase2;
            Config.SyncPhaseU4 = (ushort)syncPhase2;
            cmd.RegDataBytes = Config.GetBytes();
            return _patternHardware.GetCfgBytes(cmd, (int)FpgaWriteRegValueLength.BIT32);
        }

        private List<byte> AcTimingConfigCmd(double period, ushort sysNum, int Frecency_Doubling = FREQUENCY_DOUBLING)
        {
            List<byte> retByte = new List<byte>();
            // period is a double, so 1000 / period is floating point and the product is truncated
            // to int: period 100, sysNum 8 and doubling 8 give 10 * 1000 * 8 / 8 = 10000.
            int count = (int)((1000 / period) * 1000 * sysNum / Frecency_Doubling);
            logger.Debug("DDS parameter = {0}", count);
            var cmd = new byte[] { 0x0E, 0X0C, 0X07, 0XD0 };
            // The last two template bytes are replaced by the count's high and low byte, 10000
            // giving 39 and 16; the first two template bytes are sent as they are.
            cmd[2] = (byte)(count / 256);
            cmd[3] = (byte)(count % 256);
            retByte.AddRange(cmd);
            return retByte;
        }

        private List<byte> AcTimingConfigCmd(double period, ushort sysNum, ushort subsysNum, int Frecency_Doubling = FREQUENCY_DOUBLING)
        {
            List<byte> retByte = new List<byte>();
            // Same encoding with subsysNum as an extra factor: period 100, sysNum 4, subsysNum 2
            // and doubling 8 give 10000 again.
            int count = (int)((1000 / period) * 1000 * sysNum * subsysNum / Frecency_Doubling);
            logger.Debug("DDS parameter = {0}", count);
            var cmd = new byte[] { 0x0E, 0X0C, 0X07, 0XD0 };
            cmd[2] = (byte)(count / 256);
            cmd[3] = (byte)(count % 256);
            retByte.AddRange(cmd);
            return retByte;
        }
    }
}
