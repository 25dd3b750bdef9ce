/*
 * Builds FPGA register command bytes for AC timing. It covers per-channel waveform (CHX) settings,
 * compare (CPX) settings for channel pairs, output-delay (DRV) settings for groups of four
 * channels, free-running clock taps, and the DDS, system-clock and sync-phase setup. GetFPGABuffer
 * is the main path: it walks the CHX and CPX lists, builds bytes only for entries whose IsSend or
 * IsDriverSend flag is set, then clears those flags. It sorts the bytes into one list per K7 board
 * by channel number, lets the pattern hardware merge those lists, and then appends the free-run
 * clock commands. GetDDSConfigCmd returns its commands in a fixed order: the DDS command first,
 * then optionally a zero system clock and a sync phase, then the real system clock.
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

namespace Ixvotor.Core.Hardware.Implementation.Actiming
{
    /// <summary>
    /// ActimingHardwareNew
    /// </summary>
    public class ActimingHardwareNew : IActimingHardware
    {
        public IFlowConfiguration FlowConfiguration { get; set; }
        readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 时钟的频率
        /// </summary>
        public const int FREQUENCY = 4;


        /// <summary>
        /// 时钟的频率
        /// </summary>
        public const int FREQUENCYClear = 0;

        /// <summary>
        ///  FPGA内部系统倍频倍频 MHz
        /// </summary>
        private const int FREQUENCY_DOUBLING = 8;

        /// <summary>
        /// PatternHardware
        /// </summary>
        private IPatternHardware _patternHardware;

        /// <summary>
        /// 默认一个K7板卡的CHX通道数量
        /// </summary>
        private const int DEFAULT_MAX_K7_CHANNEL_COUNT = 64;

        /// <summary>
        /// 创建 ActimingHardwareNew
        /// </summary>
        /// <param name="patternHardware"></param>
        public ActimingHardwareNew(IPatternHardware patternHardware)
        {
            // The pattern hardware wraps register commands into config bytes (GetCfgBytes) and
            // merges the per-board command lists (GetUnionK7Cmd, GetLindK7Cmd).
            this._patternHardware = patternHardware;
        }

        /// <summary>
        /// Turns the clock's data and return edges, as fractions of the period, into tap counts by
        /// multiplying them by Coefficient. For example, Coefficient 100 with edges 0.25 and 0.75
        /// gives data 25 and return 75. Only taps 0 of the free-run config are filled here.
        /// </summary>
        public byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type)
        {
            //占空比0 - 1
            double Driver_Return = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverReturn);
            double Driver_Data = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverData);

            // The order check runs before the zero-edge swap below, so a zero data edge still
            // needs a return edge above zero.
            if (Driver_Return <= Driver_Data)
            {
                throw new ArgumentException($"Taps:{fPGACLKInfo.TapsType} Driver_Return({Driver_Return}) !<= Driver_Data({Driver_Data})");
            }

            RegCommand regCommand = new RegCommand();
            FreeRunClkConfig freeRunClkConfig = new FreeRunClkConfig();
            regCommand.K7Types = k7Type;

            // With a zero data edge, the return edge becomes the change point and the return moves
            // to the full period. For example, return 0.5 with Coefficient 100 gives data 50 and
            // return 100.
            if (fPGACLKInfo.DriverData.Equals(NumberType.Zero))
            {
                Driver_Data = Driver_Return;
                Driver_Return = 1;
            }

            // Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5 becomes
            // 14.
            var data = (ushort)Math.Round(fPGACLKInfo.Coefficient * Driver_Data);
            var returns = (ushort)Math.Round(fPGACLKInfo.Coefficient * Driver_Return);

            // Both tap values must fit in 8 bits. For example, Coefficient 300 with a return of 1
            // gives 300, which fails this check and leads to the exception below.
            if (data <= 0xFF && returns <= 0xFF)                        //位宽是8位，不是8位的取整和小数部分分别配置
            {
                const RegListType registerList = RegListType.PinByPinLong;
                freeRunClkConfig.ClkFreeChangeTaps0 = data;
                freeRunClkConfig.ClkFreeReturnTaps0 = returns;

                regCommand.RegListTypes = registerList;
                regCommand.RegDataBytes = freeRunClkConfig.GetBytes();

                // The free-run config is sent as a PinByPinLong register write with 32-bit
                // register values.
                return _patternHardware.GetCfgBytes(regCommand, (int)FpgaWriteRegValueLength.BIT32);
            }

            throw new Exception($"位宽溢出 , coefficient={fPGACLKInfo.Coefficient} driverData={fPGACLKInfo.DriverData} driverReturn={fPGACLKInfo.DriverReturn}!");
        }

        /// <summary>
        /// Same as the two-argument overload, except that one edge can be replaced by driverValue.
        /// parameterType picks the edge; any other parameter type keeps both stored edges.
        /// </summary>
        public byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type, double driverValue, ParameterType parameterType)
        {
            //占空比0 - 1
            double Driver_Return = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverReturn);
            double Driver_Data = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverData);

            if (parameterType.Equals(ParameterType.DriverData))
            {
                Driver_Data = driverValue;
            }
            else if (parameterType.Equals(ParameterType.Driver_Return))
            {
                Driver_Return = driverValue;
            }

            // The order check runs on the edges after the override, so an overridden data edge
            // must still be below the return edge.
            if (Driver_Return <= Driver_Data)
            {
                throw new ArgumentException($"Taps:{fPGACLKInfo.TapsType} Driver_Return({Driver_Return}) !<= Driver_Data({Driver_Data})");
            }

            RegCommand regCommand = new RegCommand();
            FreeRunClkConfig freeRunClkConfig = new FreeRunClkConfig();
            regCommand.K7Types = k7Type;
            // An overridden data edge decides the zero-edge rule in place of the stored one.
            if (parameterType.Equals(ParameterType.DriverData) ? driverValue == 0 : fPGACLKInfo.DriverData.Equals(NumberType.Zero))
            {
                Driver_Data = Driver_Return;
                Driver_Return = 1d;
            }
            // Rounding and the 8-bit limit work as in the two-argument overload, using the edges
            // after the override.
            var data = (ushort)Math.Round(fPGACLKInfo.Coefficient * Driver_Data);
            var returns = (ushort)Math.Round(fPGACLKInfo.Coefficient * Driver_Return);

            if (data <= 0xFF && returns <= 0xFF)                        //位宽是8位，不是8位的取整和小数部分分别配置
            {
                const RegListType registerList = RegListType.PinByPinLong;
                freeRunClkConfig.ClkFreeChangeTaps0 = data;
                freeRunClkConfig.ClkFreeReturnTaps0 = returns;

                regCommand.RegListTypes = registerList;
                regCommand.RegDataBytes = freeRunClkConfig.GetBytes();

                return _patternHardware.GetCfgBytes(regCommand, (int)FpgaWriteRegValueLength.BIT32);
            }

            throw new Exception($"位宽溢出 , coefficient={fPGACLKInfo.Coefficient} driverData={fPGACLKInfo.DriverData} driverReturn={fPGACLKInfo.DriverReturn}!");
        }

        /// <summary>
        /// DRV
        /// </summary>
        /// <param name="fPGACHXInfo1"></param>
        /// <param name="fPGACHXInfo2"></param>
        /// <param name="fPGACHXInfo3"></param>
        /// <param name="fPGACHXInfo4"></param>
        /// <returns></returns>
        public byte[] ResultDrv(FPGACHXInfo fPGACHXInfo4,
                            FPGACHXInfo fPGACHXInfo3,
                            FPGACHXInfo fPGACHXInfo2,
                            FPGACHXInfo fPGACHXInfo1)
        {
            // The group takes its channel number from fPGACHXInfo4. GetFPGABuffer passes the
            // highest channel of the group there, while output delay 0 comes from fPGACHXInfo1,
            // the lowest channel.
            var ateSoc64DrvConfig = new AteSoc64DrvConfigNew();
            ateSoc64DrvConfig.SetChx((ushort)fPGACHXInfo4.ChannelInfo.No);
            // The debug lines compute the same delay values as the setters below; they run only at
            // Debug level, so they do not change the command.
            if (logger.IsDebugEnabled)
            {
                logger.Debug($" CHX NO{fPGACHXInfo1.ChannelInfo.No}DriverOn{fPGACHXInfo1.DriverOn }DriverOnValue{NumberTypeHelper.EnumToDouble(fPGACHXInfo1.DriverOn)}Coefficient{fPGACHXInfo1.Coefficient}Result:{fPGACHXInfo1.GetOutputDelayValueResult(NumberTypeHelper.EnumToDouble(fPGACHXInfo1.DriverOn), fPGACHXInfo1.Coefficient)}");
                logger.Debug($" CHX NO{fPGACHXInfo2.ChannelInfo.No}DriverOn{fPGACHXInfo2.DriverOn }DriverOnValue{NumberTypeHelper.EnumToDouble(fPGACHXInfo2.DriverOn)}Coefficient{fPGACHXInfo2.Coefficient}Result:{fPGACHXInfo2.GetOutputDelayValueResult(NumberTypeHelper.EnumToDouble(fPGACHXInfo2.DriverOn), fPGACHXInfo2.Coefficient)}");
                logger.Debug($" CHX NO{fPGACHXInfo3.ChannelInfo.No}DriverOn{fPGACHXInfo3.DriverOn }DriverOnValue{NumberTypeHelper.EnumToDouble(fPGACHXInfo3.DriverOn)}Coefficient{fPGACHXInfo3.Coefficient}Result:{fPGACHXInfo3.GetOutputDelayValueResult(NumberTypeHelper.EnumToDouble(fPGACHXInfo3.DriverOn), fPGACHXInfo3.Coefficient)}");
                logger.Debug($" CHX NO{fPGACHXInfo4.ChannelInfo.No}DriverOn{fPGACHXInfo4.DriverOn }DriverOnValue{NumberTypeHelper.EnumToDouble(fPGACHXInfo4.DriverOn)}Coefficient{fPGACHXInfo4.Coefficient}Result:{fPGACHXInfo4.GetOutputDelayValueResult(NumberTypeHelper.EnumToDouble(fPGACHXInfo4.DriverOn), fPGACHXInfo4.Coefficient)}");
            }
            // Each output delay is the channel's DriverOn fraction scaled by its Coefficient, as
            // worked out by GetOutputDelayValueResult.
            ateSoc64DrvConfig.SetOutputdelayForCh0(fPGACHXInfo1.GetOutputDelayValueResult(NumberTypeHelper.EnumToDouble(fPGACHXInfo1.DriverOn), fPGACHXInfo1.Coefficient));
            ateSoc64DrvConfig.SetOutputdelayForCh1(fPGACHXInfo2.GetOutputDelayValueResult(NumberTypeHelper.EnumToDouble(fPGACHXInfo2.DriverOn), fPGACHXInfo2.Coefficient));
            ateSoc64DrvConfig.SetOutputdelayForCh2(fPGACHXInfo3.GetOutputDelayValueResult(NumberTypeHelper.EnumToDouble(fPGACHXInfo3.DriverOn), fPGACHXInfo3.Coefficient));
            ateSoc64DrvConfig.SetOutputdelayForCh3(fPGACHXInfo4.GetOutputDelayValueResult(NumberTypeHelper.EnumToDouble(fPGACHXInfo4.DriverOn), fPGACHXInfo4.Coefficient));
            return ateSoc64DrvConfig.GetCmd();
        }

        /// <summary>
        /// CHX
        /// </summary>
        /// <param name="fPGACHXInfo"></param>
        /// <returns></returns>
        public byte[] ResultChx(FPGACHXInfo fPGACHXInfo)
        {
            #region 计算FpgaOn
            // All three edges are converted from NumberType enum values to doubles before any tap
            // is computed.
            var driveOn = NumberTypeHelper.EnumToDouble(fPGACHXInfo.DriverOn);
            var driverReturn = NumberTypeHelper.EnumToDouble(fPGACHXInfo.DriverReturn);
            var driverData = NumberTypeHelper.EnumToDouble(fPGACHXInfo.DriverData);
            FpgaInfo fpgaInfo = fPGACHXInfo.ChannelInfo.FpgaInfo;

            if (fpgaInfo != null)
            {
                // The board-level DriveOn offset is added when the channel has FPGA info. driveOn is
                // used only in the debug messages; the wave registers take driverData and
                // driverReturn.
                driveOn = driveOn + fpgaInfo.DriveOn;
            }
            // The logged driveOn includes the board offset when FPGA info is present; "NULL" is
            // shown when there is no FPGA info or its DriveOn is null.
            if (logger.IsDebugEnabled)
            {
                string fpgaDriveOn = fpgaInfo == null || fpgaInfo.DriveOn == null ? "NULL" : $"{fpgaInfo.DriveOn}";
                logger.Debug($"channel {fPGACHXInfo.ChannelInfo.No} drive on {driveOn},fpag {fpgaDriveOn}");
            }
            #endregion 计算FpgaOn

            if (logger.IsDebugEnabled)
            {
                logger.Debug($"fPGACHXInfo {fPGACHXInfo.ChannelInfo.No} drive on {driveOn} driverData {driverData} driverReturn {driverReturn} Coefficient {fPGACHXInfo.Coefficient}");
            }

            // wfm_wrap
            var atePpChxWfmWrap = new AteSoc64ChxConfigNew();
            // Each CHX command is addressed by the channel's own number.
            atePpChxWfmWrap.SetChx((ushort)fPGACHXInfo.ChannelInfo.No);
            // The fixed-state inversion flag is always cleared.
            atePpChxWfmWrap.SetChannelfixenb(false);    //是否取反自固定状态;            

            atePpChxWfmWrap.SetChWfmKeepLive(fPGACHXInfo.KeepAlive);//通道输出状态，keep_alive = 1 状态修改为最后一级修改的状态
            // The return-to-high/zero flag and the waveform enable flag both come from the
            // channel's format; each helper returns 1 when the flag should be set.
            atePpChxWfmWrap.SetChWfmRhRze(fPGACHXInfo.ResultChxRhRz(fPGACHXInfo.Fmt) == 1);
            atePpChxWfmWrap.SetChWfmElanbss(fPGACHXInfo.ResultChxWfmEnb(fPGACHXInfo.Fmt) == 1);

            // Change and return taps come from driverData and driverReturn. Unlike the free-run
            // clock path, nothing here checks that the return edge comes after the data edge.
            atePpChxWfmWrap.SetChangetapforWfm(fPGACHXInfo.GetOutputDelayValueResult(driverData, fPGACHXInfo.Coefficient));
            atePpChxWfmWrap.SetReturntapforWfm(fPGACHXInfo.GetOutputDelayValueResult(driverReturn, fPGACHXInfo.Coefficient));
            // Both delay-element taps are written as zero for every channel.
            atePpChxWfmWrap.SetOdelaye2Tap(0);
            atePpChxWfmWrap.SetIdelaye2Tap(0);

            return atePpChxWfmWrap.GetCmd();
        }

        /// <summary>
        /// CPX
        /// </summary>
        /// <param name="fPGACPXInfoHigh"></param>
        /// <param name="fPGACPXInfoLow"></param>
        /// <returns></returns>
        public byte[] ResultCpx(FPGACPXInfo fPGACPXInfoHigh, FPGACPXInfo fPGACPXInfoLow)
        {
            #region 计算FpgaOpen
            // Open edges of both channels are converted to doubles and drive both the coarse
            // delays and the input delays below.
            var openHigh = NumberTypeHelper.EnumToDouble(fPGACPXInfoHigh.Open);
            var openLow = NumberTypeHelper.EnumToDouble(fPGACPXInfoLow.Open);


            // CPX is set up for two neighbouring channels at once. GetFPGABuffer passes index+1 as
            // high and index as low, so the list must be in channel-number order for this check to
            // pass.
            if (fPGACPXInfoHigh.ChannelInfo.No != fPGACPXInfoLow.ChannelInfo.No + 1)
            {
                throw new Exception("cpx需连续通道同时配置");
            }

            // The coarse delays are computed only for the debug message; the command itself uses
            // the input delays below.
            ushort inputCoarseDelayHigh = GetinputCoarseDelays(fPGACPXInfoHigh, openHigh);
            ushort inputCoarseDelayLow = GetinputCoarseDelays(fPGACPXInfoLow, openLow);
            if (logger.IsDebugEnabled)
            {
                logger.Debug($"fPGACHXInfo OpenHigh {fPGACPXInfoHigh.Open} OpenLow {fPGACPXInfoLow.Open}  inputCoarseDelyHigh {inputCoarseDelayHigh} inputCoarseDelyLow {inputCoarseDelayLow} driverReturn Coefficient {fPGACPXInfoHigh.Coefficient}");
            }
            var atePPCpxCommand = new AteSoc64CPxConfigNew();

            // The pair command is addressed by the high channel's number.
            atePPCpxCommand.SetChx((ushort)fPGACPXInfoHigh.ChannelInfo.No);

            atePPCpxCommand.SetExtendedCmpCycleHigh(false);
            // Cross is cast straight to ushort as the extended sample-cycle value for each half of
            // the pair.
            atePPCpxCommand.SetExtendedSmpCycleHigh((ushort)fPGACPXInfoHigh.Cross);
            // A computed input delay of zero is raised to 1, so the smallest delay written is 1.
            // The same rule applies to the low channel.
            atePPCpxCommand.SetInputdelayForVohVolHigh(fPGACPXInfoHigh.GetIutputDelayValueResult(openHigh, fPGACPXInfoHigh.Coefficient) == 0 ? (ushort)1 : fPGACPXInfoHigh.GetIutputDelayValueResult(openHigh, fPGACPXInfoHigh.Coefficient));
            atePPCpxCommand.SetIdelaye2TapForVohVolHigh(0);

            atePPCpxCommand.SetExtendedCmpCycleLow(false);
            atePPCpxCommand.SetExtendedSmpCycleLow((ushort)fPGACPXInfoLow.Cross);
            atePPCpxCommand.SetInputdelayForVohVolLow(fPGACPXInfoLow.GetIutputDelayValueResult(openLow, fPGACPXInfoLow.Coefficient) == 0 ? (ushort)1 : fPGACPXInfoLow.GetIutputDelayValueResult(openLow, fPGACPXInfoLow.Coefficient));
            atePPCpxCommand.SetIdelaye2TapForVohVolLow(0);
            return atePPCpxCommand.GetCmd();
            #endregion 计算FpgaOpen
        }

        /// <summary>
        /// The default coarse delay is Coefficient divided by 4, truncated; for example,
        /// Coefficient 30 gives 7. Only in DC compare mode, and only when Open is not Pie, is it
        /// replaced by the open-edge input delay.
        /// </summary>
        private static ushort GetinputCoarseDelays(FPGACPXInfo fPGACPXInfo, double openValue)
        {
            ushort inputCoarseDelay = (ushort)(fPGACPXInfo.Coefficient / 2.0 / 2.0);
            //直流测试时为0,同高阻
            if (fPGACPXInfo.CompareMode.Equals(Ixvotor.Core.Model.Pattern.CompareMode.DC))
            {
                if (!fPGACPXInfo.Open.Equals(NumberType.Pie))
                {
                    inputCoarseDelay = fPGACPXInfo.GetIutputDelayValueResult(openValue, fPGACPXInfo.Coefficient);
                }
            }
            return inputCoarseDelay;
        }

        /// <summary>
        /// CPX
        /// </summary>
        /// <returns></returns>
        public byte[] ResultCpx(FPGACPXInfo fPGACPXInfoHigh)
        {
            // The single-channel CPX overload always logs and throws error _70139, because CPX
            // commands are only built for channel pairs.
            IxvotorException ex = new IxvotorException(Level.Error, Module.DataModel, "_70139", null, "ACTiming Cpx", Module.Hardware);
            logger.Error(ex);
            throw ex;
        }


        /// <summary>
        ///获取sys配置命令
        /// </summary>
        /// <param name="period"></param>
        /// <param name="sysNum"></param>
        /// <param name="Frecency_Doubling"></param>
        /// <returns></returns>
        public List<List<byte>> GetDDSConfigCmd(double period, ushort sysNum, K7Type k7Type, bool addsys = false, int Frecency_Doubling = FREQUENCY_DOUBLING, double periodSigle = 66.66666666666667, int idelayToTap = 15)
        {
            // The DDS frequency command always comes first, and the system clock command with
            // sysNum always comes last.
            var configCmdList = new List<List<byte>>
            {
                AcTimingConfigCmd(period, sysNum, Frecency_Doubling)
            };

            if (addsys)
            {
                // With addsys, the system clock is first set to zero, then the sync phase is sent
                // with half of sysNum. For example, sysNum 8 passes 4, which gives a sync phase of
                // 5.
                configCmdList.Add(GetSystemClkConfigCmd(0, k7Type).ToList());
                configCmdList.Add(GetSlvSyncPhaseCfgCmd((ushort)(sysNum / 2), k7Type).ToList());
            }

            configCmdList.Add(GetSystemClkConfigCmd(sysNum, k7Type).ToList());

            return configCmdList;
        }


        /// <summary>
        ///获取sys配置命令
        /// </summary>
        /// <param name="period"></param>
        /// <param name="sysNum"></param>
        /// <param name="Frecency_Doubling"></param>
        /// <returns></returns>
        public List<List<byte>> GetDDSConfigCmd(double period, ushort sysNum, ushort subsysNum, K7Type k7Type, bool addsys = false, int Frecency_Doubling = FREQUENCY_DOUBLING, double SinglePeriod = 66.66666666666667, bool EnableL2FreqCoef = false)
        {
            // This overload also takes subsysNum for the free-clock taps and, when allowed, for
            // the DDS multiplier.
            var configCmdList = new List<List<byte>>();
            ushort ddsSubsysNum = subsysNum;

            // Unless EnableL2FreqCoef is set, the DDS multiplier is 1. subsysNum still sets the
            // free-clock taps in the last command.
            if (!EnableL2FreqCoef)
            {
                ddsSubsysNum = 1;
            }

            configCmdList.Add(AcTimingConfigCmd(period, sysNum, ddsSubsysNum, Frecency_Doubling));

            if (addsys)
            {
                configCmdList.Add(GetSystemClkConfigCmd(0, k7Type).ToList());
                configCmdList.Add(GetSlvSyncPhaseCfgCmd((ushort)(sysNum / 2), k7Type).ToList());
            }

            // The final system clock uses sysNum for the main taps and subsysNum for the free
            // taps.
            configCmdList.Add(GetSystemClkConfigCmd(sysNum, subsysNum, k7Type).ToList());

            return configCmdList;
        }



        /// <summary>
        /// 获取缓存命令
        /// </summary>
        /// <param name="channelChxInfos"></param>
        /// <param name="channelCpxInfos"></param>
        /// <param name="fPGAClks"></param>
        /// <param name="k7Type"></param>
        /// <param name="SinglePeriod"></param>
        /// <returns></returns>
        public LinkedList<byte[]> GetFPGABuffer(List<FPGACHXInfo> channelChxInfos,
                                                List<FPGACPXInfo> channelCpxInfos,
                                                List<FPGACLKInfo> fPGAClks,
                                                K7Type k7Type,
                                                double SinglePeriod = 66.66666666666667)
        {
            // One list per K7 board, indexed by UnionWithK7List. With 64 channels per board, this
            // covers channel numbers 1 to 256.
            var sendBytesFromChxCpxLists = new LinkedList<byte[]>[]
            {
                new LinkedList<byte[]>(), new LinkedList<byte[]>() , new LinkedList<byte[]>(), new LinkedList<byte[]>()
            };

            var linkedList = new LinkedList<byte[]>();

            // All three loops are bounded by the CHX count. The CPX list must be at least as long,
            // and the count must be a multiple of 4, because indexes up to index+3 are read.
            int channelChxInfoCount = channelChxInfos.Count;

            //clk is not included
            for (int channelIndex = 0; channelIndex < channelChxInfoCount; channelIndex++)
            {
                // Only flagged channels are rebuilt. Clearing the flag means a second call with no
                // changes adds no CHX commands.
                if (channelChxInfos[channelIndex].IsSend)
                {
                    byte[] sendBytes = ResultChx(channelChxInfos[channelIndex]);
                    UnionWithK7List(channelChxInfos, channelIndex, sendBytesFromChxCpxLists, sendBytes);
                    channelChxInfos[channelIndex].IsSend = false;
                }
            }
            // CPX works on channel pairs: if either half is flagged, the pair command is rebuilt
            // and both flags are cleared.
            for (int channelIndex = 0; channelIndex < channelChxInfoCount; channelIndex += 2)
            {
                if (channelCpxInfos[channelIndex].IsSend || channelCpxInfos[channelIndex + 1].IsSend)
                {
                    byte[] sendBytes = ResultCpx(channelCpxInfos[channelIndex + 1], channelCpxInfos[channelIndex]);
                    // The CPX pair is sorted into a board by the CHX entry at the same index, so
                    // the CHX and CPX lists must line up by channel.
                    UnionWithK7List(channelChxInfos, channelIndex, sendBytesFromChxCpxLists, sendBytes);
                    channelCpxInfos[channelIndex].IsSend = false;
                    channelCpxInfos[channelIndex + 1].IsSend = false;
                }
            }
            // The driver groups are triggered by the CPX IsDriverSend flags, but their delay
            // values come from the CHX list at the same indexes.
            for (int channelIndex = 0; channelIndex < channelChxInfoCount; channelIndex += 4)
            {
                if (channelCpxInfos[channelIndex].IsDriverSend ||
                    channelCpxInfos[channelIndex + 1].IsDriverSend ||
                    channelCpxInfos[channelIndex + 2].IsDriverSend ||
                    channelCpxInfos[channelIndex + 3].IsDriverSend)
                {
                    byte[] sendBytes = ResultDrv(channelChxInfos[channelIndex + 3], channelChxInfos[channelIndex + 2], channelChxInfos[channelIndex + 1], channelChxInfos[channelIndex]);
                    UnionWithK7List(channelChxInfos, channelIndex, sendBytesFromChxCpxLists, sendBytes);
                    channelCpxInfos[channelIndex].IsDriverSend = false;
                    channelCpxInfos[channelIndex + 1].IsDriverSend = false;
                    channelCpxInfos[channelIndex + 2].IsDriverSend = false;
                    channelCpxInfos[channelIndex + 3].IsDriverSend = false;
                }
            }

            // The four board lists are merged into final commands by the pattern hardware and
            // added to the result in the order it returns them.
            foreach (var item in _patternHardware.GetUnionK7Cmd(sendBytesFromChxCpxLists))
            {
                linkedList.AddLast(item); //do not forget jump 16 address
            }

            var freeRunClkBytesFromChxLists = new LinkedList<byte[]>();

            // With 1 or 2 clocks, each gets its own command. With exactly 3, the first is sent
            // alone and the third is combined with the second's coefficient and edges into taps 0
            // and 1. With 0 or more than 3, no clock command is built.
            if (fPGAClks.Count > 0 && fPGAClks.Count < 3)
            {
                for (int i = 0; i < fPGAClks.Count; i++)
                {
                    var freeClkBytes = ResultFreeClk(fPGAClks[i], k7Type);
                    freeRunClkBytesFromChxLists.AddLast(freeClkBytes);
                }
            }
            else if (fPGAClks.Count == 3)
            {
                var freeClkBytes = ResultFreeClk(fPGAClks[0], k7Type);
                var freeClkBytes3 = ResultFreeClk(fPGAClks[2], k7Type,
                    fPGAClks[1].Coefficient,
                    fPGAClks[1].DriverData,
                    fPGAClks[1].DriverReturn);
                freeRunClkBytesFromChxLists.AddLast(freeClkBytes);
                freeRunClkBytesFromChxLists.AddLast(freeClkBytes3);
            }

            // The clock commands are merged by the pattern hardware and added after all the
            // channel commands.
            foreach (var item in _patternHardware.GetLindK7Cmd(freeRunClkBytesFromChxLists))
            {
                linkedList.AddLast(item); //do not forget jump 16 address
            }

            // At Trace level, every returned command is logged as a hex string.
            if (logger.IsTraceEnabled)
            {
                foreach (byte[] item in linkedList)
                {
                    if (logger.IsTraceEnabled)
                    {
                        logger.Trace(HexHelper.ByteToHexStr(item, true));
                    }
                }
            }

            return linkedList;
        }

        /// <summary>
        /// Cache Command Classification
        /// </summary>
        /// <param name="_channelChxInfos"></param>
        /// <param name="channelIndex"></param>
        /// <param name="linkedList"></param>
        /// <param name="sendBytes"></param>
        private void UnionWithK7List(List<FPGACHXInfo> _channelChxInfos,
                               int channelIndex,
                               LinkedList<byte[]>[] linkedList,
                               byte[] sendBytes)
        {
            // Channel numbers are treated as starting at 1. Channels 1 to 64 map to bucket 0 and
            // 65 to 128 to bucket 1; because of the remainder test, channel 64 stays in bucket 0
            // and 128 stays in bucket 1.
            var channelNo = _channelChxInfos[channelIndex].ChannelInfo.No;
            var quotient = (channelNo % DEFAULT_MAX_K7_CHANNEL_COUNT == 0) ? (channelNo / DEFAULT_MAX_K7_CHANNEL_COUNT - 1) : (channelNo / DEFAULT_MAX_K7_CHANNEL_COUNT);
            linkedList[quotient].AddLast(sendBytes);
        }

        /// <param name="period"></param>
        /// <param name="sysNum">sysNum is half of whole sys num</param>
        /// <param name="Frecency_Doubling"></param>
        /// <returns></returns>
        private List<byte> AcTimingConfigCmd(double period, ushort sysNum, int Frecency_Doubling = FREQUENCY_DOUBLING)
        {
            List<byte> configCmd = new List<byte>();
            // For example, period 20, sysNum 4 and doubling 8 give 1000/20 = 50, then 50 × 1000 ×
            // 4 / 8 = 25000. The result is truncated to an int.
            int DdsPara = (int)((1000.0 / period) * 1000 * sysNum / Frecency_Doubling);
            logger.Debug("DDS parameter = {0}", DdsPara);

            byte[] cmd = new byte[] { 0x0E, 0x0C, 0x07, 0xD0 };
            // The value is split high byte then low byte. For example, 25000 gives 97 and 168.
            // Only values up to 65535 fit, because each byte cast keeps only the low 8 bits.
            cmd[2] = (byte)(DdsPara / 256);
            cmd[3] = (byte)(DdsPara % 256);

            configCmd.AddRange(cmd);
            return configCmd;
        }

        /// <param name="period"></param>
        /// <param name="sysNum">sysNum is half of whole sys num</param>
        /// <param name="subsysNum"></param>
        /// <param name="Frecency_Doubling"></param>
        /// <returns></returns>
        private List<byte> AcTimingConfigCmd(double period, ushort sysNum, ushort subsysNum, int Frecency_Doubling = FREQUENCY_DOUBLING)
        {
            List<byte> configCmd = new List<byte>();
            // Same as the overload above, with subsysNum as an extra multiplier; with subsysNum 1
            // both give the same result.
            int DdsPara = (int)((1000.0 / period) * 1000 * subsysNum * sysNum / Frecency_Doubling);
            logger.Debug("DDS parameter = {0}", DdsPara);

            byte[] cmd = new byte[] { 0x0E, 0x0C, 0x07, 0xD0 };
            cmd[2] = (byte)(DdsPara / 256);
            cmd[3] = (byte)(DdsPara % 256);

            configCmd.AddRange(cmd);
            return configCmd;
        }

        /// <summary>
        /// 获取系统参考时钟配置命令
        /// </summary>
        /// <param name="sysNum"></param>
        /// <param name="k7Type"></param>
        /// <returns></returns>
        public byte[] GetSystemClkConfigCmd(ushort sysNum, K7Type k7Type)
        {
            var regBaseConfigNew = new RegBaseConfigNew();
            var systemClk = new SystemClkConfig();

            // The register takes half of sysNum, and an odd count is truncated; for example, 7
            // gives 3.
            systemClk.TotalTapsOfClockMain = (ushort)(sysNum / 2);  //总共数量，不除以2，配置一半,cyclic number
            systemClk.TotalTapsOfClockFree = (ushort)(sysNum / 2);
            systemClk.SckP8Vector = 0xAA;

            // The register id is converted to the V130 numbering before it is written into the
            // frame.
            regBaseConfigNew.SeReg((ushort)RegListTypeV130Converter.RegListTypeToRegListTypeV130(RegListType.SystemClkConfig));
            regBaseConfigNew.Setk7_mask(k7Type);
            regBaseConfigNew.SetJointParaWithBytes(systemClk.GetBytes());// FPGA配置帧内容--开启DDS参考时钟   4字节

            return regBaseConfigNew.GetCmd();
        }

        /// <summary>
        /// 获取系统参考时钟配置命令
        /// </summary>
        /// <param name="sysNum"></param>
        /// <param name="subsysNum"></param>
        /// <param name="k7Type"></param>
        /// <returns></returns>
        public byte[] GetSystemClkConfigCmd(ushort sysNum, ushort subsysNum, K7Type k7Type)
        {
            var regBaseConfigNew = new RegBaseConfigNew();
            var systemClk = new SystemClkConfig();

            systemClk.TotalTapsOfClockMain = (ushort)(sysNum / 2);  //总共数量，不除以2，配置一半,cyclic number
            // Unlike the two-argument overload, the free-clock taps come from half of subsysNum
            // and not from sysNum.
            systemClk.TotalTapsOfClockFree = (ushort)(subsysNum / 2);
            systemClk.SckP8Vector = 0xAA;

            regBaseConfigNew.SeReg((ushort)RegListTypeV130Converter.RegListTypeToRegListTypeV130(RegListType.SystemClkConfig));
            regBaseConfigNew.Setk7_mask(k7Type);
            regBaseConfigNew.SetJointParaWithBytes(systemClk.GetBytes());// FPGA配置帧内容--开启DDS参考时钟   4字节

            return regBaseConfigNew.GetCmd();
        }

        /// <param name="sysNum">sysNum = 2 * SysClk</param>
        /// <param name="StartK7Type"></param>
        /// <returns></returns>
        public byte[] GetSlvSyncPhaseCfgCmd(ushort sysNum, K7Type StartK7Type)
        {
            var RegBaseConfigNew = new RegBaseConfigNew();
            var SlvSyncPhaseCfgBaseClass = new SlvSyncPhaseCfgBaseClass();

            // The phase is twice sysNum minus 3; for example, 4 gives 5. When this is zero or
            // below (sysNum 0 or 1), it is set to 2. sysNum 2 gives 1, which is kept.
            int syncPhaseU2 = sysNum * 2 - 3;
            int syncPhaseOthers = sysNum * 2 - 3;
            if (syncPhaseU2 <= 0)
            {
                syncPhaseU2 = 2;
                syncPhaseOthers = 2;
            }

            // U3 and U4 always get the same phase as U2.
            SlvSyncPhaseCfgBaseClass.SyncPhaseU2 = (ushort)syncPhaseU2;
            SlvSyncPhaseCfgBaseClass.SyncPhaseU3 = (ushort)syncPhaseOthers;
            SlvSyncPhaseCfgBaseClass.SyncPhaseU4 = (ushort)syncPhaseOthers;

            RegBaseConfigNew.SeReg((ushort)RegListTypeV130Converter.RegListTypeToRegListTypeV130(RegListType.SyncPhaseCfg));
            RegBaseConfigNew.Setk7_mask(StartK7Type);
            RegBaseConfigNew.SetJointParaWithBytes(SlvSyncPhaseCfgBaseClass.GetBytes());

            return RegBaseConfigNew.GetCmd();
        }

        /// <summary>
        /// 自由模式时钟配置
        /// </summary>
        /// <param name="fPGACLKInfo">parameter</param>
        /// <param name="k7Type">k7Type</param>
        /// <param name="coefficientTaps2"></param>
        /// <param name="numDataTaps2"></param>
        /// <param name="numReturnTaps2"></param>
        /// <returns></returns>
        public byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type,
            double coefficientTaps2,
            NumberType numDataTaps2,
            NumberType numReturnTaps2)
        {
            //占空比0 - 1
            double driverData = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverData);
            // Combines two clocks into one command. This clock's edges and Coefficient fill taps
            // 0, and the second clock's edges and coefficientTaps2 fill taps 1.
            double driverReturn = NumberTypeHelper.EnumToDouble(fPGACLKInfo.DriverReturn);

            double driverDataTaps2 = NumberTypeHelper.EnumToDouble(numDataTaps2);
            double driverReturnTaps2 = NumberTypeHelper.EnumToDouble(numReturnTaps2);

            // The second clock's edge order is checked first, then this clock's. Either failure
            // throws ArgumentNullException carrying the edge values.
            if (driverReturnTaps2 <= driverDataTaps2)
            {
                throw new ArgumentNullException($"Taps2: Driver_Return({driverReturnTaps2}) !<= Driver_Data({driverDataTaps2})");
            }
            if (driverReturn <= driverData)
            {
                throw new ArgumentNullException($"Taps3: Driver_Return({driverReturn}) !<= Driver_Data({driverData})");
            }
            RegCommand regCommand = new RegCommand();
            FreeRunClkConfig freeRunClkConfig = new FreeRunClkConfig();
            regCommand.K7Types = k7Type;

            // The zero-data-edge swap is applied to each clock on its own, as in the single-clock
            // overloads.
            if (fPGACLKInfo.DriverData.Equals(NumberType.Zero))
            {
                driverData = driverReturn;
                driverReturn = 1;
            }
            if (numDataTaps2.Equals(NumberType.Zero))
            {
                driverDataTaps2 = driverReturnTaps2;
                driverReturnTaps2 = 1;
            }
            var data = (ushort)Math.Round(fPGACLKInfo.Coefficient * driverData);
            var returns = (ushort)Math.Round(fPGACLKInfo.Coefficient * driverReturn);

            // The second clock's taps use its own coefficient and are rounded the same way.
            var data2 = (ushort)Math.Round(coefficientTaps2 * driverDataTaps2);

            var returns2 = (ushort)Math.Round(coefficientTaps2 * driverReturnTaps2);


            // Both clocks' data and return taps are checked against 8 bits; this clock fills taps
            // 0 and the second clock taps 1.
            if (data <= 0xFF && returns <= 0xFF && data2 <= 0xFF && returns2 <= 0xFF)//位宽是8位，不是8位的取整和小数部分分别配置
            {
                const RegListType registerList = RegListType.PinByPinLong;
                freeRunClkConfig.ClkFreeChangeTaps0 = data;
                freeRunClkConfig.ClkFreeReturnTaps0 = returns;
                freeRunClkConfig.ClkFreeChangeTaps1 = data2;
                freeRunClkConfig.ClkFreeReturnTaps1 = returns2;

                regCommand.RegListTypes = registerList;
                regCommand.RegDataBytes = freeRunClkConfig.GetBytes();

                return _patternHardware.GetCfgBytes(regCommand, (int)FpgaWriteRegValueLength.BIT32);
            }

            // The overflow message reports only this clock's values, even when a tap of the second
            // clock went over 8 bits.
            throw new Exception($"位宽溢出 , coefficient={fPGACLKInfo.Coefficient} driverData={fPGACLKInfo.DriverData} driverReturn={fPGACLKInfo.DriverReturn}!");
        }

    }
}
