/*
 * Builds the byte commands that set up FPGA timing: drive and compare edge timing per channel,
 * free-running clock edges, and the DDS and system-clock setup for a given period. GetFPGABuffer
 * is the channel entry point. It walks drive channels singly, compare channels in pairs and
 * drive-delay groups in fours. For each it uses a combined single-edge encoding when the period is
 * at or below singlePeriod, and the per-register builders otherwise. Results go into four per-K7
 * lists, which the pattern hardware merges before free-run clock commands are appended.
 * GetDDSConfigCmd returns the clock-setup commands in a fixed order, and all period thresholds
 * allow a small tolerance.
 */
using Ixvotor.Core.Hardware.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.Pattern;
using System.Text.RegularExpressions;
using Ixvotor.Core.Hardware.Model.RegConfig;
using Ixvotor.Core.Hardware.Model.RegListClassNew;
using Ixvotor.Core.Model.FPGA;
using Ixvotor.Core.Model.ACTiming;
using NLog;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Common;
namespace Ixvotor.Core.Hardware.Implementation.Actiming
{
    public class ActimingHardwareV3 : IActimingHardware
    {
        private Logger logger = LogManager.GetCurrentClassLogger();
        public const int FREQUENCY = 4;
        [Obsolete]
        public const int FREQUENCYClear = 0;
        /// <summary>
        /// Default divisor in the DDS parameter formula used by AcTimingConfigCmd and the
        /// GetDDSConfigCmd overloads.
        /// </summary>
        private const int FREQUENCY_DOUBLING = 8;
        /// <summary>
        /// Tolerance used to turn strict period comparisons into inclusive ones. A period of
        /// 66.66667 counts as equal to 1000.0/15 (66.666667) because they differ by about 3.3e-6,
        /// which is below 1e-5.
        /// </summary>
        private const float GLOBAL_TIMING_EPSILON = 1e-5f;
        /// <summary>
        /// Turns RegCommand objects into register-write bytes (GetCfgBytes) and merges the per-K7
        /// command lists built by GetFPGABuffer.
        /// </summary>
        IPatternHardware _patternHardware;
        /// <summary>
        /// The single-edge path of the first GetDDSConfigCmd overload reads
        /// ACTimingSingeEdgeRangeForMiSC from this, so it must be assigned before that call.
        /// </summary>
        public Ixvotor.Core.Model.IFlowConfiguration FlowConfiguration { get; set; }
        public ActimingHardwareV3(IPatternHardware patternHardware)
        {
            _patternHardware = patternHardware;
        }
        /// <summary>
        /// 该函数以字节数组形式，返回自由运行的时钟时钟和反相时钟配置
        /// </summary>
        /// <param name="fPGACLKInfo">自由运行的时钟实体类</param>
        /// <param name="k7Type">k7Type参数</param>
        /// <returns></returns>
        public byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type)
        {

            // Reads the clock's data and return edges as fractions, checks their order, maps them
            // to tap counts through Coefficient, and encodes them into taps slot 0 of the free-run
            // clock register.
            double driveReturn = fPGACLKInfo.DriverReturn.EnumToDouble();
            double driveData = fPGACLKInfo.DriverData.EnumToDouble();

            // Return must come strictly after data. Equal values, such as 0.5 and 0.5, are
            // rejected just like reversed ones.
            if (driveReturn <= driveData)
            {
                throw new ArgumentException($"Taps:{fPGACLKInfo.TapsType} Driver_Return({driveReturn}) !<= Driver_Data({driveData})");
            }
            RegCommand regCommand = new RegCommand();
            FreeRunClkConfig freeRunClkConfig = new FreeRunClkConfig();
            regCommand.K7Types = k7Type;
            #region Taps1时，钳位值从高电平开始
            //在taps1时，钳位值从高电平开始而不是原来的低电平开始，这样对taps1没缺点并且还能解决v3版本的taps1收尾相连的初始化问题。
            //时钟变0刷新寄存器时候，钳位达到要求实际接近5%的要求我们反转时钟依然让谐振腔占空比达到40%。
            if (fPGACLKInfo.DriverData.Equals(NumberType.Zero))
            {
                // With a zero data edge the pair shifts: the old return edge becomes the change
                // point and return becomes the full period (1). For data 0 and return 0.5, the
                // values become data 0.5 and return 1.
                driveData = driveReturn;
                driveReturn = 1;//1代表最小值实际为0但是不为0
            }
            #endregion
            // Math.Round rounds to even at .5. With Coefficient 100, data 0.5 and return 1,
            // changeTaps is 50 and returnTaps is 100.
            ushort changeTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driveData);
            ushort returnTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driveReturn);
            // Each tap count must fit in 8 bits. After the zero-data swap, returnTaps equals
            // Coefficient rounded, so Coefficient itself must stay at or below 255 in that case.
            if (changeTaps <= 255 && returnTaps <= 255)
            {
                var regListType = RegListType.FreeRunClkConfig;
                freeRunClkConfig.ClkFreeChangeTaps0 = changeTaps;
                freeRunClkConfig.ClkFreeReturnTaps0 = returnTaps;
                regCommand.RegListTypes = regListType;
                regCommand.RegDataBytes = freeRunClkConfig.GetBytes();
                // The register data is packaged as a 32-bit-width write for the K7 chosen in
                // regCommand.K7Types.
                return _patternHardware.GetCfgBytes(regCommand, (int)FpgaWriteRegValueLength.BIT32);
            }
            else
            {
                throw new Exception($"位宽溢出 , coefficient={fPGACLKInfo.Coefficient} driverData={fPGACLKInfo.DriverData} driverReturn={fPGACLKInfo.DriverReturn}!");
            }
        }
        /// <summary>
        /// 该函数以字节数组形式，返回自由运行的时钟时钟和反相时钟配置(Chp)
        /// </summary>
        /// <param name="fPGACLKInfo">自由运行的时钟实体类</param>
        /// <param name="k7Type"></param>
        /// <returns></returns>
        public byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type, double driverValue, ParameterType parameterType)
        {

            // Does the same as the two-argument overload, except that driverValue can replace one
            // edge depending on parameterType before validation.
            double driveReturn = fPGACLKInfo.DriverReturn.EnumToDouble();
            double driveData = fPGACLKInfo.DriverData.EnumToDouble();
            // DriveOnOff replaces the data edge and DriveData replaces the return edge. Any other
            // ParameterType keeps both enum values unchanged.
            if (parameterType.Equals(ParameterType.DriveOnOff))
            {
                driveData = driverValue;
            }
            else if (parameterType.Equals(ParameterType.DriveData))
            {
                driveReturn = driverValue;
            }
            if (driveReturn <= driveData)
            {
                throw new ArgumentException($"Taps:{fPGACLKInfo.TapsType} Driver_Return({driveReturn}) !<= Driver_Data({driveData})");
            }
            RegCommand regCommand = new RegCommand();
            FreeRunClkConfig freeRunClkConfig = new FreeRunClkConfig();
            regCommand.K7Types = k7Type;
            #region Taps1时，钳位值从高电平开始
            //在taps1时，钳位值从高电平开始而不是原来的低电平开始，这样对taps1没缺点并且还能解决v3版本的taps1收尾相连的初始化问题。
            //时钟变0刷新寄存器时候，钳位达到要求实际接近5%的要求我们反转时钟依然让谐振腔占空比达到40%。
            if (parameterType.Equals(ParameterType.DriveOnOff) ? driverValue == 0 : fPGACLKInfo.DriverData.Equals(NumberType.Zero))
            {
                // In DriveOnOff mode the zero test uses the substituted driverValue; otherwise it
                // uses the stored DriverData enum. The swap puts the return edge at the change
                // point and sets return to 1.
                driveData = driveReturn;
                driveReturn = 1;//1代表最小值实际为0但是不为0
            }
            #endregion
            // For example, with Coefficient 200, DriveData mode and driverValue 0.75 against a
            // stored data of 0.25, the method yields changeTaps 50 and returnTaps 150.
            ushort changeTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driveData);
            ushort returnTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driveReturn);
            if (changeTaps <= 255 && returnTaps <= 255)
            {
                var regListType = RegListType.FreeRunClkConfig;
                freeRunClkConfig.ClkFreeChangeTaps0 = changeTaps;
                freeRunClkConfig.ClkFreeReturnTaps0 = returnTaps;
                regCommand.RegListTypes = regListType;
                regCommand.RegDataBytes = freeRunClkConfig.GetBytes();
                return _patternHardware.GetCfgBytes(regCommand, (int)FpgaWriteRegValueLength.BIT32);
            }
            else
            {
                throw new Exception($"位宽溢出 , coefficient={fPGACLKInfo.Coefficient} driverData={fPGACLKInfo.DriverData} driverReturn={fPGACLKInfo.DriverReturn}!");
            }
        }

        /// <summary>
        /// 该函数以字节数组形式，返回驱动配置
        /// </summary>
        /// <param name="fPGACHXInfo">一组DR通道</param>
        /// <returns>包括通道完整配置的字节数组</returns>
        public byte[] ResultDrv(FPGACHXInfo fPGACHXInfo4, FPGACHXInfo fPGACHXInfo3, FPGACHXInfo fPGACHXInfo2, FPGACHXInfo fPGACHXInfo1)
        {
            // Packs the output delays of four drive channels into one command. The parameters run
            // from 4 down to 1, and the 1 to 4 values fill ch0 to ch3.
            AteSoc64DrvConfigNew ateSoc64DrvConfig = new AteSoc64DrvConfigNew();
            // The command is addressed by the channel number of fPGACHXInfo4. GetFPGABuffer passes
            // index i+3 there.
            ateSoc64DrvConfig.SetChx((ushort)fPGACHXInfo4.ChannelInfo.No);
            if (logger.IsDebugEnabled)
            {
                logger.Debug($" CHX NO{fPGACHXInfo1.ChannelInfo.No}DriverOn{fPGACHXInfo1.DriverOn}DriverOnValue{fPGACHXInfo1.DriverOn.EnumToDouble()}Coefficient{fPGACHXInfo1.Coefficient}Result:{fPGACHXInfo1.GetOutputDelayValueResult(fPGACHXInfo1.DriverOn.EnumToDouble(), fPGACHXInfo1.Coefficient)}");
                logger.Debug($" CHX NO{fPGACHXInfo2.ChannelInfo.No}DriverOn{fPGACHXInfo2.DriverOn}DriverOnValue{fPGACHXInfo2.DriverOn.EnumToDouble()}Coefficient{fPGACHXInfo2.Coefficient}Result:{fPGACHXInfo2.GetOutputDelayValueResult(fPGACHXInfo2.DriverOn.EnumToDouble(), fPGACHXInfo2.Coefficient)}");
                logger.Debug($" CHX NO{fPGACHXInfo3.ChannelInfo.No}DriverOn{fPGACHXInfo3.DriverOn}DriverOnValue{fPGACHXInfo3.DriverOn.EnumToDouble()}Coefficient{fPGACHXInfo3.Coefficient}Result:{fPGACHXInfo3.GetOutputDelayValueResult(fPGACHXInfo3.DriverOn.EnumToDouble(), fPGACHXInfo3.Coefficient)}");
                logger.Debug($" CHX NO{fPGACHXInfo4.ChannelInfo.No}DriverOn{fPGACHXInfo4.DriverOn}DriverOnValue{fPGACHXInfo4.DriverOn.EnumToDouble()}Coefficient{fPGACHXInfo4.Coefficient}Result:{fPGACHXInfo4.GetOutputDelayValueResult(fPGACHXInfo4.DriverOn.EnumToDouble(), fPGACHXInfo4.Coefficient)}");
            }
            // Each delay comes from that channel's DriverOn fraction and Coefficient through
            // GetOutputDelayValueResult. The same expression is evaluated again in the debug log
            // above only when debug logging is on.
            ateSoc64DrvConfig.SetOutputdelayForCh0(fPGACHXInfo1.GetOutputDelayValueResult(fPGACHXInfo1.DriverOn.EnumToDouble(), fPGACHXInfo1.Coefficient));
            ateSoc64DrvConfig.SetOutputdelayForCh1(fPGACHXInfo2.GetOutputDelayValueResult(fPGACHXInfo2.DriverOn.EnumToDouble(), fPGACHXInfo2.Coefficient));
            ateSoc64DrvConfig.SetOutputdelayForCh2(fPGACHXInfo3.GetOutputDelayValueResult(fPGACHXInfo3.DriverOn.EnumToDouble(), fPGACHXInfo3.Coefficient));
            ateSoc64DrvConfig.SetOutputdelayForCh3(fPGACHXInfo4.GetOutputDelayValueResult(fPGACHXInfo4.DriverOn.EnumToDouble(), fPGACHXInfo4.Coefficient));
            return ateSoc64DrvConfig.GetCmd();
        }

        /// <summary>
        /// 该函数以字节数组形式，返回单个通道格式配置
        /// </summary>
        /// <param name="fPGACHXInfo">一组CHX通道</param>
        /// <returns>包括通道完整配置的字节数组</returns>
        public byte[] ResultChx(FPGACHXInfo fPGACHXInfo)
        {
            // Builds one drive channel's waveform command from its DriverOn, DriverData and
            // DriverReturn fractions. An all-zero channel gets a zero-detail command instead.
            double driveOn = fPGACHXInfo.DriverOn.EnumToDouble();//drive on
            double driveReturnValue = fPGACHXInfo.DriverReturn.EnumToDouble();//drive return
            double driveDataValue = fPGACHXInfo.DriverData.EnumToDouble();//drive data
            var fpgaInfo = fPGACHXInfo.ChannelInfo.FpgaInfo;
            // When the channel has FPGA info, its DriveOn offset is added. Here the adjusted
            // driveOn only decides whether the all-zero shortcut applies.
            if(fpgaInfo != null)
            {
                driveOn += fpgaInfo.DriveOn;
            }
            if (logger.IsDebugEnabled)
            {
                logger.Debug($"channel {fPGACHXInfo.ChannelInfo.No} drive on {driveOn},fpag {(fpgaInfo == null || fpgaInfo.DriveOn == null ? "NULL" : $"{fpgaInfo.DriveOn}")}");
            }

            if (logger.IsDebugEnabled)
            {
                logger.Debug($"fPGACHXInfo {fPGACHXInfo.ChannelInfo.No} drive on {driveOn} driverData {driveDataValue} driverReturn {driveReturnValue} Coefficient {fPGACHXInfo.Coefficient}");
            }
            // Exact zero comparison: the shortcut applies only when all three values are exactly 0
            // after the offset is added, and the format mode still comes from Fmt.
            if (driveOn == 0 && driveDataValue == 0 && driveReturnValue == 0)
            {
                //全零模式
                return new ExpectFormatConfig().GetZeroDetails((ushort)fPGACHXInfo.ChannelInfo.No, fPGACHXInfo.Fmt.FmtToExpectFormatMode()).GetCmd();
            }
            // Fixed channel enable is turned off, and the keep-alive, RH/RZ and enable flags come
            // from the channel and its format.
            AteSoc64ChxConfigNew ateSoc64Chxconfig = new AteSoc64ChxConfigNew();
            ateSoc64Chxconfig.SetChx((ushort)fPGACHXInfo.ChannelInfo.No);
            ateSoc64Chxconfig.SetChannelfixenb(false);
            ateSoc64Chxconfig.SetChWfmKeepLive(fPGACHXInfo.KeepAlive);//保持
            // ResultChxRhRz and ResultChxWfmEnb return numeric codes, and only the value 1 sets
            // the flag.
            ateSoc64Chxconfig.SetChWfmRhRze(fPGACHXInfo.ResultChxRhRz(fPGACHXInfo.Fmt) == 1);
            ateSoc64Chxconfig.SetChWfmElanbss(fPGACHXInfo.ResultChxWfmEnb(fPGACHXInfo.Fmt) == 1);
            // The change tap follows DriverData and the return tap follows DriverReturn, each
            // scaled by the same Coefficient.
            ateSoc64Chxconfig.SetChangetapforWfm(fPGACHXInfo.GetOutputDelayValueResult(driveDataValue, fPGACHXInfo.Coefficient));//换值时间
            ateSoc64Chxconfig.SetReturntapforWfm(fPGACHXInfo.GetOutputDelayValueResult(driveReturnValue, fPGACHXInfo.Coefficient));//回值时间
            // The fine ODELAY/IDELAY taps are always written as zero in this register path.
            ateSoc64Chxconfig.SetOdelaye2Tap(0);//0-32
            ateSoc64Chxconfig.SetIdelaye2Tap(0);//0-31
            return ateSoc64Chxconfig.GetCmd();
        }

        /// <summary>
        /// 该函数以字节数组形式，返回一组比较配置
        /// </summary>
        /// <param name="fPGACPXInfoHigh">一组CPX通道高比较</param>
        /// <param name="fPGACPXInfoLow">一组CPX通道低比较</param>
        /// <returns>返回一组CPX通道，包括通道完整配置的字节数组</returns>
        public byte[] ResultCpx(FPGACPXInfo fPGACPXInfoHigh, FPGACPXInfo fPGACPXInfoLow)
        {
            // Encodes a high/low compare pair into one command addressed by the high channel's
            // number. Each side's input delay is derived from its Open fraction and Coefficient.
            double openHighValue = fPGACPXInfoHigh.Open.EnumToDouble();
            double openLowValue = fPGACPXInfoLow.Open.EnumToDouble();
            // The high channel must be exactly one above the low channel. Channels 6 and 5 pass,
            // while 5 and 6, or 7 and 5, throw.
            if (fPGACPXInfoHigh.ChannelInfo.No != fPGACPXInfoLow.ChannelInfo.No + 1)
            {
                throw new Exception("cpx需连续通道同时配置");
            }
            // These coarse delays are computed here only for the debug message below and are not
            // written into the command.
            ushort inputCoarseDelayHigh = GetinputCoarseDelays(fPGACPXInfoHigh, openHighValue);
            ushort inputCoarseDelayLow = GetinputCoarseDelays(fPGACPXInfoLow, openLowValue);

            if (logger.IsDebugEnabled)
            {
                logger.Debug($"fPGACHXInfo OpenHigh {fPGACPXInfoHigh.Open} OpenLow {fPGACPXInfoLow.Open}  inputCoarseDelyHigh {inputCoarseDelayHigh} inputCoarseDelyLow {inputCoarseDelayLow} driverReturn Coefficient {fPGACPXInfoHigh.Coefficient}");
            }
            AteSoc64CPxConfigNew ateSoc64CPxConfig = new AteSoc64CPxConfigNew();
            ateSoc64CPxConfig.SetChx((ushort)fPGACPXInfoHigh.ChannelInfo.No);
            ateSoc64CPxConfig.SetExtendedCmpCycleHigh(false);
            // Cross is cast straight to the extended sample-cycle field for each side.
            ateSoc64CPxConfig.SetExtendedSmpCycleHigh((ushort)fPGACPXInfoHigh.Cross);
            // A computed input delay of 0 is written as 1, so this field never receives 0. Other
            // values pass through unchanged.
            ateSoc64CPxConfig.SetInputdelayForVohVolHigh(fPGACPXInfoHigh.GetIutputDelayValueResult(openHighValue, fPGACPXInfoHigh.Coefficient) == 0 ? (ushort)1 : fPGACPXInfoHigh.GetIutputDelayValueResult(openHighValue, fPGACPXInfoHigh.Coefficient));
            ateSoc64CPxConfig.SetIdelaye2TapForVohVolHigh(0);//无
            ateSoc64CPxConfig.SetExtendedCmpCycleLow(false);
            ateSoc64CPxConfig.SetExtendedSmpCycleLow((ushort)fPGACPXInfoLow.Cross);
            ateSoc64CPxConfig.SetInputdelayForVohVolLow(fPGACPXInfoLow.GetIutputDelayValueResult(openLowValue, fPGACPXInfoLow.Coefficient) == 0 ? (ushort)1 : fPGACPXInfoLow.GetIutputDelayValueResult(openLowValue, fPGACPXInfoLow.Coefficient));
            ateSoc64CPxConfig.SetIdelaye2TapForVohVolLow(0);//无
            return ateSoc64CPxConfig.GetCmd();
        }

        /// <summary>
        /// 该函数以字节数组形式，返回单个比较配置
        /// </summary>
        /// <param name="fPGACPXInfoHigh">一组CPX通道高比较</param>
        /// <param name="fPGACPXInfoLow">一组CPX通道低比较</param>
        /// <returns>返回一组CPX通道，包括通道完整配置的字节数组</returns>
        public byte[] ResultCpxSingle(FPGACPXInfo fPGACPXInfoHigh, FPGACPXInfo fPGACPXInfoLow)
        {
            // Same pairing rule as ResultCpx, but every input and fine delay is zero. In
            // GetFPGABuffer the edge position for this case comes from the separate
            // CompareEdgeConfig command sent with it.
            double openHighValue = fPGACPXInfoHigh.Open.EnumToDouble();
            double openLowValue = fPGACPXInfoLow.Open.EnumToDouble();
            if (fPGACPXInfoHigh.ChannelInfo.No != fPGACPXInfoLow.ChannelInfo.No + 1)
            {
                throw new Exception("cpx需连续通道同时配置");
            }
            ushort inputCoarseDelayHigh = GetinputCoarseDelays(fPGACPXInfoHigh, openHighValue);
            ushort inputCoarseDelayLow = GetinputCoarseDelays(fPGACPXInfoLow, openLowValue);
            if (logger.IsDebugEnabled)
            {
                logger.Debug(
                    $"fPGACHXInfo OpenHigh {fPGACPXInfoHigh.Open} OpenLow {fPGACPXInfoLow.Open}  inputCoarseDelyHigh {inputCoarseDelayHigh} inputCoarseDelyLow {inputCoarseDelayLow} driverReturn Coefficient {fPGACPXInfoHigh.Coefficient}");
            }
            AteSoc64CPxConfigNew ateSoc64CPxConfig = new AteSoc64CPxConfigNew();
            ateSoc64CPxConfig.SetChx((ushort)fPGACPXInfoHigh.ChannelInfo.No);
            ateSoc64CPxConfig.SetExtendedCmpCycleHigh(false);
            ateSoc64CPxConfig.SetExtendedSmpCycleHigh((ushort)fPGACPXInfoHigh.Cross);
            // Zero here, unlike the minimum of 1 that ResultCpx enforces.
            ateSoc64CPxConfig.SetInputdelayForVohVolHigh(0);
            ateSoc64CPxConfig.SetIdelaye2TapForVohVolHigh(0);
            ateSoc64CPxConfig.SetExtendedCmpCycleLow(false);
            ateSoc64CPxConfig.SetExtendedSmpCycleLow((ushort)fPGACPXInfoLow.Cross);
            ateSoc64CPxConfig.SetInputdelayForVohVolLow(0);
            ateSoc64CPxConfig.SetIdelaye2TapForVohVolLow(0);
            return ateSoc64CPxConfig.GetCmd();
        }
        /// <summary>
        /// Returns a coarse input delay, which defaults to a quarter of Coefficient. A specific
        /// delay is used only in Infrequent mode with a non-unit Open.
        /// </summary>
        private static ushort GetinputCoarseDelays(FPGACPXInfo fPGACPXInfo, double openValue)
        {
            // Coefficient / 4 is truncated by the cast, so 64 gives 16 and 66.6 gives 16.
            ushort inputCoarseDelay = (ushort)(fPGACPXInfo.Coefficient / 2 / 2);
            // Only Infrequent compare mode with Open not equal to One_Double switches to the
            // computed delay. Every other mode keeps the quarter-coefficient default.
            if (fPGACPXInfo.CompareMode.Equals(CompareMode.Infrequent))
            {
                if (!fPGACPXInfo.Open.Equals(NumberType.One_Double))
                {
                    inputCoarseDelay = fPGACPXInfo.GetIutputDelayValueResult(openValue, fPGACPXInfo.Coefficient);
                }
            }

            return inputCoarseDelay;
        }
        /// <summary>
        /// 该函数以字节数组形式，返回单个比较配置
        /// </summary>
        /// <param name="fPGACPXInfoHigh">一组CPX通道高比较</param>
        /// <returns>返回一组CPX通道，包括通道完整配置的字节数组</returns>        
        public byte[] ResultCpx(FPGACPXInfo fPGACPXInfoHigh)
        {
            // The single-argument compare form is not supported. It logs and throws an
            // IxvotorException with code _70139 each time it is called.
            var exception = new IxvotorException(Level.Error, Module.ATE, "_70139", null, "ACTiming Cpx", Module.Department);
            logger.Error(exception);
            throw exception;
        }

        /// <summary>
        /// Builds the ordered clock-setup command list for one period: DDS, slave sync phase,
        /// system clock, misc or sample setup, then default edge commands. Which variant is used
        /// depends on whether the period is at or below periodSigle.
        /// </summary>
        public List<List<byte>> GetDDSConfigCmd(double period, ushort sysNum, K7Type k7Type, bool addsys = false, int Frecency_Doubling = ActimingHardwareV3.FREQUENCY_DOUBLING, double periodSigle = 1000.0 / 15, int iDelayToTap = 15)
        {
            // Periods of 100 or more, within tolerance, are rejected. So 99.99 passes but
            // 99.999995 throws.
            if (period >= 100 || Math.Abs(period - 100) < GLOBAL_TIMING_EPSILON)
            {
                throw new Exception("frequency should above 10MHz");
            }
            bool isEdgeSingle = false;
            // With the default periodSigle of 1000/15 (about 66.67), a period of 50 selects
            // single-edge mode and a period of 80 selects multi-edge mode.
            if (period <= periodSigle || Math.Abs(period - periodSigle) < GLOBAL_TIMING_EPSILON)
            {
                isEdgeSingle = true;
            }
            List<List<byte>> cmdList = new List<List<byte>>();
            // Order matters to the caller's list. Index 0 is always the DDS command and index 1
            // the sync-phase command.
            cmdList.Add(AcTimingConfigCmd(period, sysNum, Frecency_Doubling, isEdgeSingle));
            // The sync-phase builder receives half of sysNum and periodSigle as its single-edge
            // threshold, so sysNum 8 gives 4 there.
            cmdList.Add(GetSlvSyncPhaseCfgCmd(period, (ushort)(sysNum / 2), k7Type, periodSigle).ToList());
            if (isEdgeSingle)
            {
                cmdList.Add(GetSystemClkConfigCmdSingle(0, k7Type).ToList());
            }
            else
            {
                // In multi-edge mode, sysNum values 0 and 2 are refused, and other values go
                // straight to the system clock command.
                if (sysNum == 2 || sysNum == 0)
                {
                    throw new NotImplementedException("MutiSIngle not support 0 or 1");
                }
                cmdList.Add(GetSystemClkConfigCmdSingle(sysNum, k7Type).ToList());
            }
            if (isEdgeSingle)
            {
                // A fixed prebuilt command is sent unchanged in single-edge mode, ahead of the
                // range-driven misc clock command.
                cmdList.Add(new List<byte> { 0x0e, 0xe6, 0x18, 0x00, 0x83, 0x0f, 0x3c, 0x10, 0x00, 0x01 });
                // Misc clock settings in single-edge mode are chosen by matching the period
                // against the range list in FlowConfiguration. They always target TypeU4, whatever
                // k7Type was passed.
                cmdList.Add(GetMiscClkConfig(K7Type.TypeU4, sysNum, period, FlowConfiguration.ACTimingSingeEdgeRangeForMiSC, iDelayToTap).ToList());
            }
            else
            {
                // Multi-edge mode sends the generic sample config and the fixed-rule misc clock
                // config, both for TypeU4.
                cmdList.Add(GetSampleConfigGeneric(K7Type.TypeU4).ToList());
                cmdList.Add(GetMiscClkConfig(K7Type.TypeU4, sysNum, iDelayToTap).ToList());
            }
            if (isEdgeSingle)
            {
                // Each default edge command array is converted to a List<byte> and appended after
                // the clock commands.
                cmdList.AddRange(new SEdgeDefalutCfg().GetSingleCmd().Select(item => item.ToList()).ToList());
            }
            else
            {
                cmdList.AddRange(new SEdgeDefalutCfg().GetMultiCmd().Select(item => item.ToList()).ToList());
            }
            return cmdList;
        }

        /// <summary>
        /// Variant for a main/sub tap split. The DDS parameter includes subsysNum, and it can
        /// prepend a zero-tap system clock plus sync phase before the final system clock command.
        /// </summary>
        public List<List<byte>> GetDDSConfigCmd(double period, ushort sysNum, ushort subsysNum, K7Type k7Type, bool addsys = false, int Frecency_Doubling = ActimingHardwareV3.FREQUENCY_DOUBLING, double SinglePeriod = 1000.0 / 15, bool EnableL2FreqCoef = false)
        {
            List<List<byte>> cmdList = new List<List<byte>>();
            // Uses the subsystem form of the DDS parameter, which is multiplied by both sysNum and
            // subsysNum.
            cmdList.Add(AcTimingConfigCmd(period, sysNum, subsysNum, Frecency_Doubling));
            // When addsys is set, a system clock command with zero taps and a sync-phase command
            // for sysNum/2 come between the DDS command and the final system clock command.
            if (addsys)
            {
                cmdList.Add(GetSystemClkConfigCmd(0, k7Type).ToList());
                cmdList.Add(GetSlvSyncPhaseCfgCmd((ushort)(sysNum / 2), k7Type).ToList());
            }
            // The final system clock command carries sysNum/2 main taps and subsysNum free taps.
            cmdList.Add(GetSystemClkConfigCmd(sysNum, subsysNum, k7Type).ToList());
            return cmdList;
        }

        /// <summary>
        /// Converts all pending channel, compare and clock settings into one ordered command list.
        /// It clears IsSend or IsDriverSend on each entry it encodes, so those entries are skipped
        /// on a later call.
        /// </summary>
        public LinkedList<byte[]> GetFPGABuffer(List<FPGACHXInfo> channelChxInfos, List<FPGACPXInfo> channelCpxInfos, List<FPGACLKInfo> fPGAClks, K7Type k7Type, double singlePeriod = 1000.0 / 15)
        {
            // One list per K7 index 0 to 3. UnionWithK7List puts each command into the list for
            // its channel's 64-channel block.
            LinkedList<byte[]>[] linkedLists = new LinkedList<byte[]>[] { new LinkedList<byte[]>(), new LinkedList<byte[]>(), new LinkedList<byte[]>(), new LinkedList<byte[]>() };
            LinkedList<byte[]> sendList = new LinkedList<byte[]>();
            // All three loops are bounded by the drive-channel count. channelCpxInfos needs at
            // least that many entries, and the paired loops step by 2 and 4, so the count should
            // be a multiple of 4.
            int count = channelChxInfos.Count;
            for (int i = 0; i < count; i++)
            {
                if (channelChxInfos[i].IsSend)
                {
                    // Periods at or below singlePeriod use the combined single-edge encoding.
                    // Longer periods fall through to ResultChx.
                    if (channelChxInfos[i].Period < singlePeriod || Math.Abs(channelChxInfos[i].Period - singlePeriod) < GLOBAL_TIMING_EPSILON)
                    {
                        //保持和反映占空比模式
                        ushort driverDataValue = 0, driverReturnValue = 0;// 上升沿和下降沿的配置
                        CombinedFormatConfig.CombinedChannelMode channelState;
                        // Keep-alive has priority. Otherwise, a return-minus-data gap of exactly
                        // 0.5 selects plain 50% duty, and any other gap uses explicit percentages.
                        if (channelChxInfos[i].KeepAlive)
                        {
                            channelState = CombinedFormatConfig.CombinedChannelMode.keep_alive;//保持
                        }
                        else if (Math.Abs(channelChxInfos[i].DriverReturn.EnumToDouble() - channelChxInfos[i].DriverData.EnumToDouble()) == 0.5)
                        {
                            channelState = CombinedFormatConfig.CombinedChannelMode.duty_cycle;//占空比50%情况

                        }
                        else
                        {
                            channelState = CombinedFormatConfig.CombinedChannelMode.user_percentage_duty;//占空比非50%模式
                            // Values are scaled by 10000 and truncated, so 0.025 becomes 250 and
                            // 0.00005 becomes 0. Values of 6.5536 or more do not fit a ushort.
                            driverDataValue = (ushort)(channelChxInfos[i].DriverDataValue * 10000);// 换值3位小数，2.5%变成2.5*1000;       
                            driverReturnValue = (ushort)(channelChxInfos[i].DriveReturnValue * 10000); // 换值为3位小数，2.5%变成2.5*1000;       
                        }

                        // The rising point is DriverOn in eighths of the period, rounded, so 0.5
                        // gives 4 and 0.3 gives 2. Channel indices in the command are zero-based,
                        // so channel 1 is written as 0.
                        if (channelChxInfos[i].Fmt == FmtMode.RH)//RH通道
                        {
                            byte[] result = new CombinedFormatConfig()
                                .SetPeriod((int)(channelChxInfos[i].Period))//ns
                                .SetCombinedFormat(new CombinedFormatConfig.CombinedFormatInfo()//单线复合模式
                                    .SetOnePoint((ushort)Math.Round(channelChxInfos[i].DriverOn.EnumToDouble() * 8)).SetRH() //RL通道1/8
                                    .SetEdgeChannelModeL(channelState)
                                    .SetEdgeDriveDataPercentage(driverDataValue).SetEdgeDriveReturnPercentage(driverReturnValue))
                                .SetChannel((ushort)(channelChxInfos[i].ChannelInfo.No - 1))
                                .GetCmd();
                            // Each encoded channel is queued under its own K7 and marked as sent.
                            UnionWithK7List(channelChxInfos, i, linkedLists, result);
                            channelChxInfos[i].IsSend = false;
                        }
                        else if (channelChxInfos[i].Fmt == FmtMode.RL)//RL通道
                        {                        //SetOnePoint的话必须加上DriverOn，EnumToDouble是DriverOn.EnumToDouble()            
                            byte[] result = new CombinedFormatConfig()
                                .SetPeriod((int)(channelChxInfos[i].Period))//单位ns
                                .SetCombinedFormat(new CombinedFormatConfig.CombinedFormatInfo()
                                    .SetOnePoint((ushort)Math.Round(channelChxInfos[i].DriverOn.EnumToDouble() * 8)).SetRL() //RL通道1/8
                                    .SetEdgeChannelModeL(channelState)
                                    .SetEdgeDriveDataPercentage(driverDataValue).SetEdgeDriveReturnPercentage(driverReturnValue))
                                .SetChannel((ushort)(channelChxInfos[i].ChannelInfo.No - 1))
                                .GetCmd();
                            UnionWithK7List(channelChxInfos, i, linkedLists, result);
                            channelChxInfos[i].IsSend = false;
                        }
                        else// NRZ通道
                        {//SetOnePoint的话必须加上DriverOn，EnumToDouble是DriverOn.EnumToDouble()                                  
                            // NRZ channels always use 50% duty with zero percentages. The RL
                            // rising point from DriverOn is still written.
                            byte[] result = new CombinedFormatConfig()
                                .SetPeriod((int)(channelChxInfos[i].Period))//单位ns                            
                                .SetCombinedFormat(new CombinedFormatConfig.CombinedFormatInfo()
                                    .SetOnePoint((ushort)Math.Round(channelChxInfos[i].DriverOn.EnumToDouble() * 8)).SetRL() // NRZ 通道实际不生效，但是为了写RL输出对比，要置RL上升点
                                    .SetEdgeChannelModeL(CombinedFormatConfig.CombinedChannelMode.duty_cycle)
                                    .SetEdgeDriveDataPercentage(0).SetEdgeDriveReturnPercentage(0))
                                .SetChannel((ushort)(channelChxInfos[i].ChannelInfo.No - 1))
                                .GetCmd();
                            UnionWithK7List(channelChxInfos, i, linkedLists, result);
                            channelChxInfos[i].IsSend = false;
                        }

                    }
                    else
                    {
                        // Longer periods get the full per-register waveform command from
                        // ResultChx.
                        byte[] result = ResultChx(channelChxInfos[i]);
                        UnionWithK7List(channelChxInfos, i, linkedLists, result);
                        channelChxInfos[i].IsSend = false;
                    }
                }
            }
            //NRZ的比较方式
            for (int i = 0; i < count; i += 2)
            {
                // Compare channels are handled in adjacent pairs (i, i+1). A pair is encoded if
                // either member is pending, and both flags are cleared afterward.
                if (channelCpxInfos[i].IsSend || channelCpxInfos[i + 1].IsSend)
                {
                    // The period comes from the pending member, and i+1 wins when both are
                    // pending. It stays 0 if neither is pending, though that case never reaches
                    // this point.
                    double period = 0;
                    if (channelCpxInfos[i].IsSend)
                    {
                        period = channelCpxInfos[i].Period;
                    }

                    if (channelCpxInfos[i + 1].IsSend)
                    {
                        period = channelCpxInfos[i + 1].Period;
                    }
                    if (period < singlePeriod || Math.Abs(period - singlePeriod) < GLOBAL_TIMING_EPSILON)
                    {
                        period = channelCpxInfos[i].Period;
                    }
                    if (channelCpxInfos[i + 1].IsSend)
                    {
                        period = channelCpxInfos[i + 1].Period;
                    }
                    // This threshold decides between a single-edge compare (edge points plus
                    // zeroed CPX register) and a full CPX register with input delays.
                    if (period < singlePeriod || Math.Abs(period - singlePeriod) < GLOBAL_TIMING_EPSILON)
                    {
                        // Each compare point is the Open fraction in eighths, taken from the
                        // drive-channel list at the same index, with zero-based channel numbers
                        // from the compare entries.
                        byte[] result = new CompareEdgeConfig().SetOnePoint((ushort)(channelCpxInfos[i].ChannelInfo.No - 1), (ushort)Math.Round(channelChxInfos[i].Open.EnumToDouble() * 8))
                      .SetOnePoint((ushort)(channelCpxInfos[i + 1].ChannelInfo.No - 1), (ushort)Math.Round(channelChxInfos[i + 1].Open.EnumToDouble() * 8))
                       .GetCmd();

                        // The high argument is entry i+1 and the low argument is entry i, which
                        // meets the consecutive-number rule only if the list is ordered by
                        // ascending channel number.
                        byte[] resultCpx = ResultCpxSingle(channelCpxInfos[i + 1], channelCpxInfos[i]);
                        // The K7 list is chosen from the drive channel at index i, so both
                        // commands of a pair go to the same K7 as that drive channel.
                        UnionWithK7List(channelChxInfos, i, linkedLists, result);
                        UnionWithK7List(channelChxInfos, i, linkedLists, resultCpx);
                        channelCpxInfos[i].IsSend = false;
                        channelCpxInfos[i + 1].IsSend = false;
                    }
                    else
                    {
                        // Multi-edge pairs get one command with coefficient-derived input delays,
                        // with a zero delay raised to 1.
                        byte[] result = ResultCpx(channelCpxInfos[i + 1], channelCpxInfos[i]);
                        UnionWithK7List(channelChxInfos, i, linkedLists, result);
                        channelCpxInfos[i].IsSend = false;
                        channelCpxInfos[i + 1].IsSend = false;
                    }

                }
            }
            // Drive delays are configured in groups of four entries, and a group is encoded if any
            // of its IsDriverSend flags is set.
            for (int i = 0; i < count; i += 4)
            {
                if (channelCpxInfos[i].IsDriverSend || channelCpxInfos[i + 1].IsDriverSend || channelCpxInfos[i + 2].IsDriverSend || channelCpxInfos[i + 3].IsDriverSend)
                {              
                    double period = 0;
                    // The group's period is taken from its first pending member, scanning i to
                    // i+3.
                    for (int j= 0; j < 4; j++)
                    {
                        if (channelCpxInfos[i+j].IsDriverSend)
                        {
                            period = channelCpxInfos[i + j].Period;
                            break;
                        }
                    }
                    // Only groups above singlePeriod get a drive delay command. Single-edge groups
                    // get none here, and their flags are left as they are.
                    if (!(period < singlePeriod || Math.Abs(period - singlePeriod) < GLOBAL_TIMING_EPSILON))
                    {
                        // Passed in reverse order so that entry i fills ch0 and i+3 fills ch3, and
                        // the command is addressed by entry i+3's channel number.
                        byte[] result = ResultDrv(channelChxInfos[i + 3], channelChxInfos[i + 2], channelChxInfos[i + 1], channelChxInfos[i]);
                        UnionWithK7List(channelChxInfos, i, linkedLists, result);
                        channelCpxInfos[i].IsDriverSend = false;
                        channelCpxInfos[i + 1].IsDriverSend = false;
                        channelCpxInfos[i + 2].IsDriverSend = false;
                        channelCpxInfos[i + 3].IsDriverSend = false;
                    }
                }
            }

            // The merged channel commands come first, then the free-run clock commands built below.
            LinkedList<byte[]> bytes = _patternHardware.GetUnionK7Cmd(linkedLists);
            // The merged commands are copied in the order GetUnionK7Cmd returns them.
            foreach (var item in bytes)
            {
                sendList.AddLast(item);
            }
            // Free-run clock commands are gathered separately so they can be packed for the K7s on
            // their own.
            LinkedList<byte[]> sendFPGAClkList = new LinkedList<byte[]>();//用来放每个时钟的结果

            // One or two clocks are each configured on their own. With exactly three, clock 0 is
            // configured alone, and clock 2 is configured together with clock 1's coefficient and
            // edges. Four or more configures none.
            if (fPGAClks.Count > 0 && fPGAClks.Count < 3)
            {
                // Each clock here is encoded on its own and fills only taps slot 0.
                for (int i = 0; i < fPGAClks.Count; i++)
                {
                    byte[] result = ResultFreeClk(fPGAClks[i], k7Type);
                    sendFPGAClkList.AddLast(result);
                }
            }
            else if (fPGAClks.Count == 3)
            {
                // Clock 0's command comes first and the combined clock 2/clock 1 command second.
                // In the combined one, clock 2's edges fill slot 0 and clock 1's fill slot 1.
                byte[] result1 = ResultFreeClk(fPGAClks[0], k7Type);//单个时钟
                byte[] result_nrz = ResultFreeClk(fPGAClks[2], k7Type, fPGAClks[1].Coefficient, fPGAClks[1].DriverData, fPGAClks[1].DriverReturn);//单个时钟
                sendFPGAClkList.AddLast(result1);
                sendFPGAClkList.AddLast(result_nrz);
            }
            // The packed clock commands follow all channel commands in the returned list.
            foreach (var item in _patternHardware.GetLindK7Cmd(sendFPGAClkList))
            {
                sendList.AddLast(item);
            }

            // At trace level every outgoing command is logged as hex, in send order.
            if (logger.IsTraceEnabled)
            {
                foreach (byte[] item in sendList)
                {
                    if (logger.IsTraceEnabled)
                        logger.Trace(HexHelper.ByteToHexStr(item, true));
                }
            }
            return sendList;
        }


        /// <summary>
        /// 获得工具指令列表
        /// </summary>
        /// <param name="_channelChxInfos"></param>
        /// <param name="channelIndex"></param>
        /// <param name="linkedList"></param>
        /// <param name="sendBytes"></param>
        private void UnionWithK7List(List<FPGACHXInfo> _channelChxInfos, int channelIndex, LinkedList<byte[]>[] linkedList, byte[] sendBytes)
        {
            // Chooses the K7 list from the 1-based channel number: 1 to 64 map to 0 and 65 to 128
            // map to 1. Channel 0 gives -1, and numbers above 256 give 4, both outside the four
            // lists.
            int channelNo = _channelChxInfos[channelIndex].ChannelInfo.No;
            // The modulo test keeps exact multiples of 64 in the lower block, so channel 64 goes
            // to index 0 and channel 128 to index 1.
            int k7Index = (channelNo % 64 == 0) ? channelNo / 64 - 1 : channelNo / 64;
            linkedList[k7Index].AddLast(sendBytes);
        }

        /// <summary>
        /// 该函数以字节数组形式，返回该函数以字节数组形式，返回ActimingV4的DDS配置
        /// </summary>
        /// <param name="period">实际配置为主时钟，为周期的一半</param>
        /// <param name="sysNum">DDS对应主时钟到主时钟的TAP抽头数量，一半时为 SYS_BLOCK32= SYS_NUM/2</param>
        /// <returns></returns>
        private List<byte> AcTimingConfigCmd(double period, ushort sysNum, int Frecency_Doubling = ActimingHardwareV3.FREQUENCY_DOUBLING, bool isEdgeSingle = false)
        {
            // Single-edge form: parameter = 1000/period*1000/Frecency_Doubling, truncated. For
            // period 50 and doubling 8, that is 20*1000/8 = 2500, sent as bytes 0x09 and 0xC4.
            if (isEdgeSingle == true)
            {
                List<byte> cmd = new List<byte>();
                int parameter = (int)(1000.0 / period * 1000 / Frecency_Doubling);
                logger.Debug("DDS parameter = {0}", parameter);
                // Only the first two bytes of this template reach the output. Bytes 2 and 3 are
                // always overwritten with the parameter's high and low byte.
                byte[] ddsConfig = new byte[4]{ 0x0e, 0x0c, 0x07, 0xd0 };
                ddsConfig[2] = (byte)(parameter / 256);
                ddsConfig[3] = (byte)(parameter % 256);
                cmd.AddRange(ddsConfig);
                return cmd;
            }
            else
            {
                List<byte> cmd = new List<byte>();
                // Multi-edge form multiplies by sysNum. For period 80, sysNum 8 and doubling 8,
                // the result is 12.5*1000*8/8 = 12500, sent as 0x30 and 0xD4.
                int parameter = (int)(1000.0 / period * 1000 * sysNum / Frecency_Doubling);
                logger.Debug("DDS parameter = {0}", parameter);
                byte[] ddsConfig = new byte[4] { 0x0e, 0x0c, 0x07, 0xd0 };
                ddsConfig[2] = (byte)(parameter / 256);
                ddsConfig[3] = (byte)(parameter % 256);
                cmd.AddRange(ddsConfig);
                return cmd;
            }
        }

        private List<byte> AcTimingConfigCmd(double period, ushort sysNum, ushort subsysNum, int Frecency_Doubling = ActimingHardwareV3.FREQUENCY_DOUBLING)
        {
            List<byte> cmd = new List<byte>();
            // Same encoding, with subsysNum as an extra factor. For period 80, sysNum 4, subsysNum
            // 2 and doubling 8, the result is 12.5*1000*8/8 = 12500.
            int parameter = (int)(1000.0 / period * 1000 * subsysNum * sysNum / Frecency_Doubling);
            logger.Debug("DDS parameter = {0}", parameter);
            byte[] ddsConfig = new byte[4] { 0x0e, 0x0c, 0x07, 0xd0 };
            ddsConfig[2] = (byte)(parameter / 256);
            ddsConfig[3] = (byte)(parameter % 256);
            cmd.AddRange(ddsConfig);
            return cmd;
        }

        /// <summary>
        /// 该函数以字节数组形式，返回主时钟配置
        /// </summary>
        /// <param name="sysNum">主时钟TAP数量</param>
        /// <returns></returns>
        public byte[] GetSystemClkConfigCmd(ushort sysNum, K7Type k7Type)
        {
            // Writes the system clock register with main and free tap totals both set to half of
            // sysNum, so sysNum 8 gives 4 and 4, and odd values round down.
            SystemClkRegConfigNew systemClkRegConfig = new SystemClkRegConfigNew();
            SystemClkConfig scc = new SystemClkConfig();
            scc.TotalTapsOfClockMain = (ushort)(sysNum / 2);
            scc.TotalTapsOfClockFree = (ushort)(sysNum / 2);
            // Bits 1, 3, 5 and 7 are set, giving 0xAA (170). All three system clock builders use
            // this same value.
            scc.SckP8Vector = (ushort)(1 << 1 | 1 << 3 | 1 << 5 | 1 << 7);
            systemClkRegConfig.Setk7_mask(k7Type);
            systemClkRegConfig.SetJointPara(scc.GetBytes());
            return systemClkRegConfig.GetCmd();
        }
        public byte[] GetSystemClkConfigCmdSingle(ushort sysNum, K7Type k7Type)
        {
            // Single-edge variant: only the main taps come from sysNum, while the free and Onor
            // totals are zero. GetDDSConfigCmd passes sysNum 0 here in single-edge mode.
            SystemClkRegConfigNew systemClkRegConfig = new SystemClkRegConfigNew();
            SystemClkConfig scc = new SystemClkConfig();
            scc.TotalTapsOfClockMain = (ushort)(sysNum / 2);
            scc.TotalTapsOfClockFree = 0;
            scc.TotalTapsOfClockOnor = 0;
            scc.SckP8Vector = (ushort)(1 << 1 | 1 << 3 | 1 << 5 | 1 << 7);
            systemClkRegConfig.Setk7_mask(k7Type);
            systemClkRegConfig.SetJointPara(scc.GetBytes());
            return systemClkRegConfig.GetCmd();
        }

        public byte[] GetSystemClkConfigCmd(ushort sysNum, ushort subsysNum, K7Type k7Type)
        {
            // Register-id form of the subsystem system clock command. The MainClkConfig id is
            // converted to its V130 numbering before the taps are packed.
            RegBaseConfigNew regBaseConfig = new RegBaseConfigNew();
            SystemClkConfig scc = new SystemClkConfig();
            scc.TotalTapsOfClockMain = (ushort)(sysNum / 2);
            scc.TotalTapsOfClockFree = subsysNum;
            scc.SckP8Vector = (ushort)(1 << 1 | 1 << 3 | 1 << 5 | 1 << 7);

            // The register id has to be translated through RegListTypeV130Converter because
            // RegBaseConfigNew is addressed by the V130 register number.
            regBaseConfig.SeReg((ushort)RegListTypeV130Converter.RegListTypeToRegListTypeV130(RegListType.MainClkConfig));
            regBaseConfig.Setk7_mask(k7Type);
            regBaseConfig.SetJointParaWithBytes(scc.GetBytes());
            return regBaseConfig.GetCmd();
        }
        public byte[] GetSlvSyncPhaseCfgCmdSingle(ushort sysNum, K7Type StartK7Type)
        {
            // Writes zero to all three slave sync phases, whatever sysNum is.
            RegBaseConfigNew regBaseConfig = new RegBaseConfigNew();
            SlvSyncPhaseCfgBaseClass slvSyncPhaseCfgBase = new SlvSyncPhaseCfgBaseClass();
            slvSyncPhaseCfgBase.SyncPhaseU2 = 0;
            slvSyncPhaseCfgBase.SyncPhaseU3 = 0;
            slvSyncPhaseCfgBase.SyncPhaseU4 = 0;
            regBaseConfig.SeReg((ushort)RegListTypeV130Converter.RegListTypeToRegListTypeV130(RegListType.SysClkSlvSyncPhaseCfg));
            regBaseConfig.Setk7_mask(StartK7Type);
            regBaseConfig.SetJointParaWithBytes(slvSyncPhaseCfgBase.GetBytes());
            return regBaseConfig.GetCmd();
        }
        public byte[] GetSlvSyncPhaseCfgCmd(ushort sysNum, K7Type StartK7Type)
        {
            RegBaseConfigNew regBaseConfig = new RegBaseConfigNew();
            SlvSyncPhaseCfgBaseClass slvSyncPhaseCfgBase = new SlvSyncPhaseCfgBaseClass();
            // Each phase is sysNum*2-3, so 4 gives 5. Results of 0 or below, which come from
            // sysNum 0 or 1, are replaced with 2, while sysNum 2 gives 1 and is kept.
            int sysPhaseU2 = sysNum * 2 - 3;
            int sysPhaseU3_U4 = sysNum * 2 - 3;
            if (sysPhaseU2 <= 0)
            {
                sysPhaseU2 = 2;
                sysPhaseU3_U4 = 2;
            }
            slvSyncPhaseCfgBase.SyncPhaseU2 = (ushort)sysPhaseU2;
            slvSyncPhaseCfgBase.SyncPhaseU3 = (ushort)sysPhaseU3_U4;
            slvSyncPhaseCfgBase.SyncPhaseU4 = (ushort)sysPhaseU3_U4;
            regBaseConfig.SeReg((ushort)RegListTypeV130Converter.RegListTypeToRegListTypeV130(RegListType.SysClkSlvSyncPhaseCfg));
            regBaseConfig.Setk7_mask(StartK7Type);
            regBaseConfig.SetJointParaWithBytes(slvSyncPhaseCfgBase.GetBytes());
            return regBaseConfig.GetCmd();
        }
        public byte[] GetSlvSyncPhaseCfgCmd(double period, ushort sysNum, K7Type StartK7Type, double preriodSingle = 62.5)
        {
            // Starts from the same sysNum*2-3 phases as the two-argument form. Period bands then
            // override Reserved and may zero the phases.
            RegBaseConfigNew regBaseConfig = new RegBaseConfigNew();
            SlvSyncPhaseCfgBaseClass slvSyncPhaseCfgBase = new SlvSyncPhaseCfgBaseClass();
            int sysPhaseU2 = sysNum * 2 - 3;
            int sysPhaseU3_U4 = sysNum * 2 - 3;
            if (sysPhaseU2 <= 0)
            {
                sysPhaseU2 = 2;
                sysPhaseU3_U4 = 2;
            }
            slvSyncPhaseCfgBase.SyncPhaseU2 = (ushort)sysPhaseU2;
            slvSyncPhaseCfgBase.SyncPhaseU3 = (ushort)sysPhaseU3_U4;
            slvSyncPhaseCfgBase.SyncPhaseU4 = (ushort)sysPhaseU3_U4;
            // Default Reserved value for periods outside every band below.
            slvSyncPhaseCfgBase.Reserved = 0x56;
            // The bands are checked one after another with no else, so a period that meets two
            // tolerant bounds takes the later block's values.
            if (period > preriodSingle)
            {
                if (period <= 32258.064516129034 || Math.Abs(period - 32258.064516129034) < GLOBAL_TIMING_EPSILON)
                {
                    slvSyncPhaseCfgBase.Reserved = 0x56;
                }

            }
            // For a period in (20, preriodSingle], all phases are zeroed and Reserved is 0x56.
            if (period > 20)
            {
                if (period <= preriodSingle || Math.Abs(period - preriodSingle) < GLOBAL_TIMING_EPSILON)
                {
                    slvSyncPhaseCfgBase.Reserved = 0x56;
                    //少一个时间（沿）此处不采用if-else;单沿防止双沿AC参数错误
                    slvSyncPhaseCfgBase.SyncPhaseU2 = 0;
                    slvSyncPhaseCfgBase.SyncPhaseU3 = 0;
                    slvSyncPhaseCfgBase.SyncPhaseU4 = 0;
                }

            }
            // For (11.11, 20], Reserved is 0x5B. A period of 20.000001 also meets the previous
            // band, but this later block overrides it because it is within tolerance of 20.
            if (period > 11.11111111111111)
            {
                if (period <= 20 || Math.Abs(period - 20) < GLOBAL_TIMING_EPSILON)
                {
                    slvSyncPhaseCfgBase.Reserved = 0x5B;
                    slvSyncPhaseCfgBase.SyncPhaseU2 = 0;
                    slvSyncPhaseCfgBase.SyncPhaseU3 = 0;
                    slvSyncPhaseCfgBase.SyncPhaseU4 = 0;
                }

            }
            // For (10, 11.11], Reserved is 0x57 and the phases are zero.
            if (period > 10)
            {
                if (period <= 11.11111111111111 || Math.Abs(period - 11.11111111111111) < GLOBAL_TIMING_EPSILON)
                {
                    slvSyncPhaseCfgBase.Reserved = 0x57;
                    slvSyncPhaseCfgBase.SyncPhaseU2 = 0;
                    slvSyncPhaseCfgBase.SyncPhaseU3 = 0;
                    slvSyncPhaseCfgBase.SyncPhaseU4 = 0;
                }

            }
            // For (8.33, 10], Reserved is 0x7 and the phases are zero. Periods of 8.33 or less
            // keep the computed phases and 0x56.
            if (period > 8.333333333333334)
            {
                if (period <= 10 || Math.Abs(period - 10) < GLOBAL_TIMING_EPSILON)
                {
                    slvSyncPhaseCfgBase.Reserved = 0x7;
                    slvSyncPhaseCfgBase.SyncPhaseU2 = 0;
                    slvSyncPhaseCfgBase.SyncPhaseU3 = 0;
                    slvSyncPhaseCfgBase.SyncPhaseU4 = 0;
                }

            }

            // Packed as a SysClkSlvSyncPhaseCfg write through its V130 register id.
            regBaseConfig.SeReg((ushort)RegListTypeV130Converter.RegListTypeToRegListTypeV130(RegListType.SysClkSlvSyncPhaseCfg));
            regBaseConfig.Setk7_mask(StartK7Type);
            regBaseConfig.SetJointParaWithBytes(slvSyncPhaseCfgBase.GetBytes());
            return regBaseConfig.GetCmd();
        }
        /// <summary>
        /// 该函数以字节数组形式，基于V4.1系列接口配置的普通采样配置
        /// </summary>
        /// <returns></returns>
        public byte[] GetSampleConfigGeneric(K7Type k7Type)
        {
            // Writes the sample config register with the iodelay select and both sample delay
            // cycle counts at zero.
            RegCommand regCommand = new RegCommand();
            Model.RegConfig.SampleConfig sampleConfig = new Model.RegConfig.SampleConfig();

            sampleConfig.ClkIodelaySelect = 0;
            sampleConfig.OnorSpiDataSampleDelayCycles = 0;
            sampleConfig.PatternSampleDelayCycles = 0;

            regCommand.IsWrite = true;
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.SampleConfig;
            regCommand.RegDataBytes = sampleConfig.GetBytes();
            return _patternHardware.GetCfgBytes(regCommand, (int)FpgaWriteRegValueLength.BIT32);
        }
        /// <summary>
        /// 该函数以字节数组形式，基于V4.1系列接口配置的杂项时钟配置
        /// </summary>
        /// <param name="totalTapsOfClockMain"></param>
        /// <returns></returns>
        public byte[] GetMiscClkConfig(K7Type k7Type, int totalTapsOfClockMain, int ideyToTap = 15)
        {
            // Misc clock config for multi-edge mode, with fixed values. Only the CPLD clock return
            // and change taps depend on totalTapsOfClockMain.
            RegCommand regCommand = new RegCommand();
            MiscClkConfig miscClkConfig = new MiscClkConfig();
            miscClkConfig.CpldSckIdelaye2Tap = 0;
            miscClkConfig.CpldHfixPara = 0x0D;
            miscClkConfig.CpldSckResetValue = 0x01;
            miscClkConfig.CpldSckSelect = 0;
            miscClkConfig.CpidSckPhaseSelectSeed0 = 1;
            miscClkConfig.CpidSckPhaseSelectSeed1 = 0;
            miscClkConfig.CpidSckPhaseSelectSeed2 = 0;
            miscClkConfig.CpldSckIdelaye2Tap = 0;
            miscClkConfig.ChangeTapForCpldSck = 0x02;
            // The return tap is half the main taps plus 2, so 8 gives 6 and 12 gives 8. Exactly 4
            // is special-cased to return 3 with change tap 1.
            ushort returnTap = (ushort)(totalTapsOfClockMain / 2 + 2);
            if (totalTapsOfClockMain == 4)
                returnTap = 0x03;
            if (totalTapsOfClockMain == 4)
                miscClkConfig.ChangeTapForCpldSck = 0x01;
            miscClkConfig.ReturnTapForCpldSck = returnTap;
            regCommand.IsWrite = true;
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.MiscClkConfig;
            regCommand.RegDataBytes = miscClkConfig.GetBytes();
            return _patternHardware.GetCfgBytes(regCommand, (int)FpgaWriteRegValueLength.BIT32);
        }
        /// <summary>
        /// 该函数以字节数组形式，基于V4.1系列接口配置的杂项时钟配置
        /// </summary>
        /// <param name="totalTapsOfClockMain"></param>
        /// <param name="period"></param>
        /// <param name="miscConfigRange"></param>
        /// <returns></returns>
        public byte[] GetMiscClkConfig(K7Type k7Type, int totalTapsOfClockMain, double period, string miscConfigRange, int ideyToTap = 15)
        {
            RegCommand regCommand = new RegCommand();
            MiscClkConfig miscClkConfig = new MiscClkConfig();
            // ideyToTap is the fallback idelay tap when no range entry matches the period.
            miscClkConfig.CpldSckIdelaye2Tap = (ushort)ideyToTap;

            // Entries are separated by ';' and have the form bracket a,b,hfix,idelay,seed1
            // bracket. Each matching entry overwrites the previous one, so the last match wins,
            // and surrounding spaces stop an entry from matching.
            foreach (var miscConfig in miscConfigRange.Split(';'))
            {
                // In '[a,b)' the period must lie in (1000/b, 1000/a], which is inclusive at the
                // 1000/a end. The entry [15,30,13,0,1) matches periods above 33.33 up to 66.67, so
                // a period of 50 takes hfix 13, idelay 0 and seed1 1.
                if (Regex.IsMatch(miscConfig, @"^\[.*\)$"))
                {
                    string[] item = miscConfig.Trim('[', ')').Split(',');
                    // Fields are parsed with int.Parse and ushort.Parse, so a non-numeric field
                    // throws a FormatException, fewer than five fields throw
                    // IndexOutOfRangeException, and a 0 in a or b gives an infinite bound.
                    double lower = 1000.0 / int.Parse(item[0]);
                    double upper = 1000.0 / int.Parse(item[1]);
                    ushort cpldHfixParaTemp = ushort.Parse(item[2]);
                    ushort cpldSckIdelaye2Temp = ushort.Parse(item[3]);
                    ushort cpidSckPhaseSelectSeed1 = ushort.Parse(item[4]);
                    if (period > upper && (period <= lower || Math.Abs(period - lower) < GLOBAL_TIMING_EPSILON))//频率区间是[,)
                    {
                        miscClkConfig.CpldHfixPara = cpldHfixParaTemp;
                        miscClkConfig.CpidSckPhaseSelectSeed1 = cpidSckPhaseSelectSeed1;
                        miscClkConfig.CpldSckIdelaye2Tap = cpldSckIdelaye2Temp;
                    }
                }
                // '[a,b]' includes both ends within tolerance: 1000/b <= period <= 1000/a.
                if (Regex.IsMatch(miscConfig, @"^\[.*\]$"))
                {
                    string[] item = miscConfig.Trim('[', ']').Split(',');
                    double lower = 1000.0 / int.Parse(item[0]);
                    double upper = 1000.0 / int.Parse(item[1]);
                    ushort cpldHfixParaTemp = ushort.Parse(item[2]);
                    ushort cpldSckIdelaye2Temp = ushort.Parse(item[3]);
                    ushort cpidSckPhaseSelectSeed1 = ushort.Parse(item[4]);
                    if ((period >= upper || Math.Abs(period - upper) < GLOBAL_TIMING_EPSILON) && (period <= lower || Math.Abs(period - lower) < GLOBAL_TIMING_EPSILON))//频率区间是[]
                    {
                        miscClkConfig.CpldHfixPara = cpldHfixParaTemp;
                        miscClkConfig.CpidSckPhaseSelectSeed1 = cpidSckPhaseSelectSeed1;
                        miscClkConfig.CpldSckIdelaye2Tap = cpldSckIdelaye2Temp;
                    }
                }
                // '(a,b]' includes 1000/b within tolerance and excludes 1000/a strictly.
                if (Regex.IsMatch(miscConfig, @"^\(.*\]$"))
                {
                    string[] item = miscConfig.Trim('(', ']').Split(',');
                    double lower = 1000.0 / int.Parse(item[0]);
                    double upper = 1000.0 / int.Parse(item[1]);
                    ushort cpldHfixParaTemp = ushort.Parse(item[2]);
                    ushort cpldSckIdelaye2Temp = ushort.Parse(item[3]);
                    ushort cpidSckPhaseSelectSeed1 = ushort.Parse(item[4]);
                    if ((period >= upper || Math.Abs(period - upper) < GLOBAL_TIMING_EPSILON) && period < lower)//频率区间是(,]
                    {
                        miscClkConfig.CpldHfixPara = cpldHfixParaTemp;
                        miscClkConfig.CpidSckPhaseSelectSeed1 = cpidSckPhaseSelectSeed1;
                        miscClkConfig.CpldSckIdelaye2Tap = cpldSckIdelaye2Temp;
                    }
                }
                // '(a,b)' excludes both ends strictly, without tolerance.
                if (Regex.IsMatch(miscConfig, @"^\(.*\)$"))
                {
                    string[] item = miscConfig.Trim('(', ')').Split(',');
                    double lower = 1000.0 / int.Parse(item[0]);
                    double upper = 1000.0 / int.Parse(item[1]);
                    ushort cpldHfixParaTemp = ushort.Parse(item[2]);
                    ushort cpldSckIdelaye2Temp = ushort.Parse(item[3]);
                    ushort cpidSckPhaseSelectSeed1 = ushort.Parse(item[4]);
                    if (period > upper && period < lower)//频率区间是()
                    {
                        miscClkConfig.CpldHfixPara = cpldHfixParaTemp;
                        miscClkConfig.CpidSckPhaseSelectSeed1 = cpidSckPhaseSelectSeed1;
                        miscClkConfig.CpldSckIdelaye2Tap = cpldSckIdelaye2Temp;
                    }
                }
            }
            //拼写其余三项配置
            ushort returnTap = (ushort)(totalTapsOfClockMain / 2 + 2);
            if (totalTapsOfClockMain == 4)
                returnTap = 0x03;
            // This range-driven form selects CPLD clock source 1, whereas the fixed multi-edge
            // form selects 0. The reset value and tap rules are the same in both.
            miscClkConfig.CpldSckSelect = 1;
            miscClkConfig.CpldSckResetValue = 0x01;
            miscClkConfig.ChangeTapForCpldSck = 0x02;
            if (totalTapsOfClockMain == 4)
                miscClkConfig.ChangeTapForCpldSck = 0x01;
            miscClkConfig.ReturnTapForCpldSck = returnTap;
            regCommand.IsWrite = true;
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.MiscClkConfig;
            regCommand.RegDataBytes = miscClkConfig.GetBytes();
            return _patternHardware.GetCfgBytes(regCommand, (int)FpgaWriteRegValueLength.BIT32);
        }
        /// <summary>
        /// Three-clock form. It validates and encodes two edge pairs, taps3 (this clock) in taps 0
        /// and taps2 (passed in) in taps 1.
        /// </summary>
        public byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type, double coefficientTaps2, NumberType numDataTaps2, NumberType numReturnTaps2)
        {
            // Validates and encodes two edge pairs into one free-run register: this clock's edges
            // with its own Coefficient, and the passed-in pair with coefficientTaps2.
            double driveData = fPGACLKInfo.DriverData.EnumToDouble();
            double driveReturn = fPGACLKInfo.DriverReturn.EnumToDouble();
            double driveDataNo = numDataTaps2.EnumToDouble();
            double driveReturnNo = numReturnTaps2.EnumToDouble();

            // Both pairs must have return strictly after data. The passed-in pair is checked
            // first, so its message is the one reported when both pairs fail.
            if (driveReturnNo <= driveDataNo)
            {
                throw new ArgumentNullException($"Taps2: Driver_Return({driveReturnNo}) !<= Driver_Data({driveDataNo})");
            }
            if (driveReturn <= driveData)
            {
                throw new ArgumentNullException($"Taps3: Driver_Return({driveReturn}) !<= Driver_Data({driveData})");
            }



            RegCommand regCommand = new RegCommand();
            FreeRunClkConfig freeRunClkConfig = new FreeRunClkConfig();
            regCommand.K7Types = k7Type;
            #region Taps1时，钳位值从高电平开始
            //在taps1时，钳位值从高电平开始而不是原来的低电平开始，这样对taps1没缺点并且还能解决v3版本的taps1收尾相连的初始化问题。
            //时钟变0刷新寄存器时候，钳位达到要求实际接近5%的要求我们反转时钟依然让谐振腔占空比达到40%。
            if (fPGACLKInfo.DriverData.Equals(NumberType.Zero))
            {
                // The zero-data swap is applied to each pair on its own. This clock's pair becomes
                // data equal to old return and return equal to 1.
                driveData = driveReturn;
                driveReturn = 1;//1代表最小值实际为0但是不为0
            }
            // The same swap for the passed-in pair, decided by its own NumberType and not by this
            // clock's.
            if (numDataTaps2.Equals(NumberType.Zero))
            {
                driveDataNo = driveReturnNo;
                driveReturnNo = 1;
            }
            #endregion
            // For Coefficient 100 on edges 0.25 and 0.75, the result is 25 and 75. For
            // coefficientTaps2 200 on 0.5 and 1, it is 100 and 200.
            ushort changeTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driveData);
            ushort returnTaps = (ushort)Math.Round(fPGACLKInfo.Coefficient * driveReturn);
            ushort changeTaps2 = (ushort)Math.Round(coefficientTaps2 * driveDataNo);
            ushort returnTaps2 = (ushort)Math.Round(coefficientTaps2 * driveReturnNo);
            // All four counts must fit in 8 bits. The exception message shows only this clock's
            // coefficient and edges, even when the passed-in pair overflowed.
            if (changeTaps <= 255 && returnTaps <= 255 && changeTaps2 <= 255 && returnTaps2 <= 255)
            {
                var regListType = RegListType.FreeRunClkConfig;
                freeRunClkConfig.ClkFreeChangeTaps0 = changeTaps;
                freeRunClkConfig.ClkFreeReturnTaps0 = returnTaps;
                freeRunClkConfig.ClkFreeChangeTaps1 = changeTaps2;
                freeRunClkConfig.ClkFreeReturnTaps1 = returnTaps2;
                regCommand.RegListTypes = regListType;
                regCommand.RegDataBytes = freeRunClkConfig.GetBytes();
                return _patternHardware.GetCfgBytes(regCommand, (int)FpgaWriteRegValueLength.BIT32);
            }
            else
            {
                throw new Exception($"位宽溢出 , coefficient={fPGACLKInfo.Coefficient} driverData={fPGACLKInfo.DriverData} driverReturn={fPGACLKInfo.DriverReturn}!");
            }
        }
    }
}
