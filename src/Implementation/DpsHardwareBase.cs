/*
 * Builds the byte commands for a DPS board: force and measure setup, clamp settings, relay
 * switching, continuous read-back, averaged and analog reads, and current-monitor configuration. A
 * subclass calls Initialize to set the supported modes, current ranges, force limits, channel cap
 * and voltage mode. The check methods use those fields, and the command builders call the checks
 * before they encode anything. Register fragments come from a shared DpsHardwareRegParser; this
 * class chooses the heads, the field order and the channel encoding. Each builder returns a new
 * list, and the values it splits by hand are written high byte first.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Hardware.Implementation.DPS;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.Dps;
using Ixvotor.Core.Model.Enums;
using Ixvotor.Core.Model.Measure;

namespace Ixvotor.Core.HardWare.Implementation
{
    /// <summary>
    /// Abstract base for DPS boards. Until a subclass calls Initialize, the field initializers
    /// below apply: low-voltage offsets, a 32-channel cap, and every DpsMode and DpsIRange allowed.
    /// </summary>
    public abstract class DpsHardwareBase : IDpsHardware
    {
        /// <summary>
        /// Does nothing. _dpsForceRange has no initializer, so CheckForceModeRange depends on
        /// Initialize having set it first.
        /// </summary>
        public DpsHardwareBase()
        {
            
        }

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Two-byte head at the start of every continuous read-back command.
        /// </summary>
        private static readonly byte[] DPS_CONTINUOUS_READ_BACK_HEAD = new byte[] { 0x0E, 0x2E };

        /// <summary>
        /// Two-byte head for the single-value GetDPSClampCmd overload.
        /// </summary>
        private static readonly byte[] DPS_CLAMP_HEAD = new byte[] { 0x0E, 0x2B };

        /// <summary>
        /// Second byte of the read-average command, written after DPS_CMD_HIGH_HEAD.
        /// </summary>
        private const byte DPS_READ_AVERAGE_CMD_HEAD = 0x32;

        /// <summary>
        /// Second head byte that GetCmdHead picks for force-all modes when the voltage range is Low
        /// and no offset is requested.
        /// </summary>
        private const byte DEFAULT_DPS_ALL_CMD_HEAD = 0xC0;

        /// <summary>
        /// Second head byte for modes that are not force-all, under the same Low-range, no-offset
        /// condition.
        /// </summary>
        private const byte DEFAULT_DPS_CH_CMD_HEAD = 0xC1;

        /// <summary>
        /// Second head byte for force-all modes outside the Low range. GetDPSClampCmd(int[]...)
        /// also uses it unconditionally for those modes.
        /// </summary>
        private const byte DPS_ALL_FORCE_CMD_HEAD = 0x01;

        /// <summary>
        /// Second head byte for modes that are not force-all, outside the Low range, with TTR mode
        /// off and no offset.
        /// </summary>
        private const byte DPS_SINGLE_FORCE_CMD_HEAD = 0x05;

        /// <summary>
        /// Second head byte for modes that are not force-all when TTR mode is on. Outside the Low
        /// range it takes priority over the offset head.
        /// </summary>
        private const byte DPS_SINGLE_FORCE_TTR_CMD_HEAD = 0x1c;

        /// <summary>
        /// First byte of every command built by GetCmdHead, GetReadAverageCmd and
        /// GetDPSClampCmd(int[]...).
        /// </summary>
        private const byte DPS_CMD_HIGH_HEAD = 0x0E;

        /// <summary>
        /// Second head byte used in place of the mode head whenever the offset flag is set, except
        /// for TTR single-channel commands outside the Low range.
        /// </summary>
        private const byte DPS_OFFSET_HEAD = 0x38;

        /// <summary>
        /// Multiplier applied to the read-back voltages before encoding, so 1.5 becomes 1500.
        /// </summary>
        private const int DPS_VOLTAGE_UNIT_CONVERT = 1000;

        /// <summary>
        /// Resistance returned through the out parameter of GetDPSContinuousReadBackCmd for every
        /// measure mode except DPS_6FVMV and DPS_7FVMV.
        /// </summary>
        private const int DEGAULT_INTERNAL_RESISTANCE_VALUE = 500;

        private const int DEGAULT_DPS_CONTINUOUS_READ_BACK_RANGE_VALUE = 0x00;

        /// <summary>
        /// Three-byte head at the start of the current-monitor configuration command.
        /// </summary>
        private static readonly byte[] DEFAULT_CONFIG_CMD_HEAD = new byte[] { 0x0E, 0x3D, 0x01 };

        /// <summary>
        /// Each sleep time in the read-back command takes this many bytes.
        /// </summary>
        private const int SLEEP_TIME_BYTE_COUNT = 4;

        /// <summary>
        /// Each read-back voltage takes this many bytes.
        /// </summary>
        private const int DPS_CONTINUOUS_READ_BACK_VOLTAGE_BYTE_COUNT = 2;

        /// <summary>
        /// Three-byte head of the analog-read command.
        /// </summary>
        private byte[] DPS_ANALOG_CMD_HEAD = new byte[] { 0x0E, 0x3B, 0x01 };

        /// <summary>
        /// Initial voltage offset passed to GetRptConfig. Initialize replaces it with 25486 for
        /// high-voltage mode or 32768 for low-voltage mode; the default 0x8000 equals the
        /// low-voltage value.
        /// </summary>
        protected int _repeatRegInitVoltageOffset = 0x8000;

        /// <summary>
        /// Offset that every DAC conversion receives, in low-voltage mode. It is also the field
        /// default.
        /// </summary>
        protected const int LOW_VOLTAGE_MODE_DAC_CODE_OFFSET = 42130;

        /// <summary>
        /// Offset that every DAC conversion receives, in high-voltage mode.
        /// </summary>
        protected const int HIGH_VOLTAGE_MODE_DAC_CODE_OFFSET = 32768;

        private const int INIT_HIGH_VOLTAGE_OFFSET = 25486;

        private const int INIT_LOW_VOLTAGE_OFFSET = 32768;

        /// <summary>
        /// Passed to the parser's DAC conversions and to GetRptConfig, so the force, clamp and
        /// repeat codes all move together when the voltage mode changes.
        /// </summary>
        protected int _dacCodeOffset = LOW_VOLTAGE_MODE_DAC_CODE_OFFSET;

        /// <summary>
        /// Upper limit applied by CheckChannelMax to both the number of distinct channels and the
        /// highest channel number.
        /// </summary>
        protected int _channelMaxLimit = 32;

        /// <summary>
        /// Force limits used by CheckForceModeRange. For FV modes with a set range both bounds are
        /// checked; otherwise only Max is.
        /// </summary>
        protected RangeDouble _dpsForceRange;

        protected DpsHardwareRegParser _dpsRegParser = new DpsHardwareRegParser();

        /// <summary>
        /// Defaults to every enum value, so CheckDpsMode accepts any mode until Initialize narrows
        /// the list.
        /// </summary>
        protected IList<DpsMode> _dpsModes = new List<DpsMode>(EnumEx.GetAll<DpsMode>());

        protected IList<DpsIRange> _dpsRanges = new List<DpsIRange>(EnumEx.GetAll<DpsIRange>());

        protected bool _dpsTTRMode = false;

        protected bool _highVoltageMode = false;

        /// <summary>
        /// Stores the board's limits. The lists are kept by reference, so later changes the caller
        /// makes to them affect the checks. For example, highVoltageMode true sets _dacCodeOffset
        /// to 32768 and the repeat offset to 25486; false sets 42130 and 32768. Call it before
        /// building any command so that _dpsForceRange is set.
        /// </summary>
        protected void Initialize(IList<DpsMode> modes, IList<DpsIRange> ranges, RangeDouble dpsForceRange, int maxChannelLimit, bool highVoltageMode, bool dpsTTRMode)
        {
            _dpsTTRMode = dpsTTRMode;
            _dacCodeOffset = highVoltageMode ? HIGH_VOLTAGE_MODE_DAC_CODE_OFFSET : LOW_VOLTAGE_MODE_DAC_CODE_OFFSET;
            _repeatRegInitVoltageOffset = highVoltageMode ? INIT_HIGH_VOLTAGE_OFFSET : INIT_LOW_VOLTAGE_OFFSET;
            _dpsModes = modes;
            _dpsRanges = ranges;
            _channelMaxLimit = maxChannelLimit;
            _dpsForceRange = dpsForceRange;
            _highVoltageMode = highVoltageMode;
        }

        /// <summary>
        /// Throws IxvotorException _30022 after logging it when the range is not supported. The
        /// message lists the allowed ranges.
        /// </summary>
        public void CheckDpsRange(DpsIRange range)
        {
            if (!_dpsRanges.Contains(range))
            {
                IxvotorException exp = new IxvotorException(Level.ERROR, Module.HARDWARE, "_30022", null, range, String.Join(",", _dpsRanges));
                logger.Error(exp);
                throw exp;
            }
        }

        /// <summary>
        /// Throws IxvotorException _30015 after logging it when the mode is not in the supported
        /// list.
        /// </summary>
        public void CheckDpsMode(DpsMode mode)
        {
            if (!_dpsModes.Contains(mode))
            {
                IxvotorException exp = new IxvotorException(Level.ERROR, Module.HARDWARE, "_30015", null, mode);
                logger.Error(exp);
                throw exp;
            }
        }

        /// <summary>
        /// Deduplicates the channels and enforces the cap, returning the deduplicated array that
        /// callers must use in place of their input. Null is returned as null. An empty array
        /// passes, because DefaultIfEmpty makes the maximum 0. Only the upper bound is checked.
        /// Example with cap 32: {1,5,5,40} becomes {1,5,40}; the count of 3 passes, but the maximum
        /// of 40 throws ArgumentOutOfRangeException.
        /// </summary>
        public int[] CheckChannelMax(int[] channels)
        {
            if (channels == null) { return null; }

            channels = _dpsRegParser.DistinctChannels(channels);


            int n = channels.Length;
            if (n > _channelMaxLimit)
            {
                throw new ArgumentOutOfRangeException($"该版本板卡DPS支持的通道数超过上限{_channelMaxLimit}, Channel length={n}");
            }

            int maxChannel = channels.DefaultIfEmpty().Max();
            if (maxChannel > _channelMaxLimit)
            {
                throw new ArgumentOutOfRangeException($"该版本板卡DPS支持的通道数超过上限{_channelMaxLimit}, Max channel={maxChannel}");
            }

            return channels;
        }
        /// <summary>
        /// Returns false only when the mode is not force-all and the caller passed a non-null empty
        /// channel array. Both the force and clamp builders then return an empty command instead of
        /// validating. A null array, or any force-all mode, continues.
        /// </summary>
        public bool IsContinueCompileCmd(DpsMode mode, int[] channels)
        {
            if (!mode.IsForceAll())
            {
                if (channels != null && channels.Length == 0)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Validates a force request in a fixed order: mode, then range, then the force limits,
        /// then the step offset. The first failure is logged and thrown as IxvotorException.
        /// stepDelay and vRange appear only in error messages.
        /// </summary>
        public void CheckForceModeRange(DpsMode mode, double force, DpsIRange range, VRange vRange, int stepCount, int stepDelay,double stepOffset)
        {
            CheckDpsMode(mode);
            CheckDpsRange(range);


            // Final level after all steps. Example: force 3, stepCount 4, stepOffset 0.5 gives
            // total 5.
            double total = force + stepCount * stepOffset;
            // FV modes with a set range check that the limits are ordered (_30014) and that force
            // lies within them (_30013); the stepped total is not checked on this path. Every
            // other case checks only the upper bound, rejecting force or total above Max with
            // _30012. With Max 4.5, the example above fails in an FI mode even though force 3
            // fits.
            if (mode.IsFVMode() && DpsIRange.NoSet != range)
            {
                if (_dpsForceRange.Min > _dpsForceRange.Max)
                {
                    IxvotorException exp = new IxvotorException(Level.ERROR, Module.HARDWARE, "_30014", null, _dpsForceRange.Min, _dpsForceRange.Max);
                    logger.Error(exp);
                    throw exp;
                }

                if(!_dpsForceRange.IsInRange(force))
                {
                    IxvotorException exp = new IxvotorException(Level.ERROR, Module.HARDWARE, "_30013", null, mode, force, range, _dpsForceRange);
                    logger.Error(exp);
                    throw exp;
                }
            }
            else if (force > _dpsForceRange.Max || total > _dpsForceRange.Max)
            {
                IxvotorException exp = new IxvotorException(Level.ERROR, Module.HARDWARE, "_30012", null, _dpsForceRange.Max, mode, force, range, stepCount, stepOffset, stepDelay);
                logger.Error(exp);
                throw exp;
            }

            // Applies to every mode: a negative step offset is rejected with _30023 even when the
            // limits passed.
            if (stepOffset<0)
            {
                IxvotorException exp = new IxvotorException(Level.ERROR, Module.HARDWARE, "_30023", null, mode, force, range,vRange, stepCount, stepDelay,stepOffset);
                logger.Error(exp);
                throw exp;
            }

           

            return;
        }
        /// <summary>
        /// Builds one force command. It returns empty when IsContinueCompileCmd says so, then
        /// validates and deduplicates the channels. The layout is: head, internal-register byte,
        /// system register, and then for each listed mode the mode-range register, DAC register and
        /// repeat configuration. C-prefixed modes add a channel configuration. A mode not in the
        /// switch gets only the leading parts. The repeat arguments double as the step arguments of
        /// CheckForceModeRange.
        /// </summary>
        public virtual List<byte> GetDPSCmd(int[] channels, DpsMode mode, double force, DpsIRange range, VRange vRange, bool dpsOffset = false, int repeatCount = 1, int delayTime = 1920, double repeatOffset = 0x0000)
        {

            // Exits before any check, so an empty channel list in a mode that is not force-all
            // never throws.
            if (!IsContinueCompileCmd(mode, channels)) { return new List<byte> { }; }


            // Range checks run before the channel checks, so a bad mode or force value is reported
            // ahead of a bad channel list.
            CheckForceModeRange(mode,force,range, vRange, repeatCount, delayTime, repeatOffset);
            // Replaces channels with the deduplicated array used by GetChannelConfig below.
            channels = CheckChannelMax(channels);

            List<byte> cmd = new List<byte>();

            // GetCmdHead validates the mode again and applies the TTR, offset and Low-range rules
            // to choose the head.
            List<byte> headCmd = GetCmdHead(mode, vRange, dpsOffset);
            cmd.AddRange(headCmd);
            cmd.Add(_dpsRegParser.GetInternalReg(range));
            cmd.AddRange(_dpsRegParser.GetSystemReg(vRange, dpsOffset));
            // The FV and CV cases send the "FV" selector and the FI and CI cases send "FI". Only
            // the C cases append the channel configuration.
            switch (mode)
            {
                case DpsMode.FVMI:
                    {
                        List<byte> modeRangeReg = _dpsRegParser.GetModeRangeReg("FV", range, "MI");
                        List<byte> dacCodeReg = _dpsRegParser.GetDacReg("FV", force, range, _dacCodeOffset);
                        List<byte> rptConfigReg = _dpsRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, _dacCodeOffset, _repeatRegInitVoltageOffset);
                        cmd.AddRange(modeRangeReg);
                        cmd.AddRange(dacCodeReg);
                        cmd.AddRange(rptConfigReg);
                    }
                    break;
                case DpsMode.FVMV:
                    {
                        List<byte> modeRangeReg = _dpsRegParser.GetModeRangeReg("FV", range, "MV");
                        List<byte> dacCodeReg = _dpsRegParser.GetDacReg("FV", force, range, _dacCodeOffset);
                        List<byte> rptConfigReg = _dpsRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, _dacCodeOffset, _repeatRegInitVoltageOffset);
                        cmd.AddRange(modeRangeReg);
                        cmd.AddRange(dacCodeReg);
                        cmd.AddRange(rptConfigReg);
                    }
                    break;
                case DpsMode.FIMV:
                    {
                        List<byte> modeRangeReg = _dpsRegParser.GetModeRangeReg("FI", range, "MV");
                        List<byte> dacCodeReg = _dpsRegParser.GetDacReg("FI", force, range, _dacCodeOffset);
                        List<byte> rptConfigReg = _dpsRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, _dacCodeOffset, _repeatRegInitVoltageOffset);
                        cmd.AddRange(modeRangeReg);
                        cmd.AddRange(dacCodeReg);
                        cmd.AddRange(rptConfigReg);
                    }
                    break;
                // Same registers as FVMI, plus the channel configuration built from the
                // deduplicated channels.
                case DpsMode.CVMI:
                    {
                        List<byte> modeRangeReg = _dpsRegParser.GetModeRangeReg("FV", range, "MI");
                        List<byte> dacCodeReg = _dpsRegParser.GetDacReg("FV", force, range, _dacCodeOffset);
                        List<byte> rptConfigReg = _dpsRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, _dacCodeOffset, _repeatRegInitVoltageOffset);
                        List<byte> dpsSetAllCmd = _dpsRegParser.GetChannelConfig(channels);
                        cmd.AddRange(modeRangeReg);
                        cmd.AddRange(dacCodeReg);
                        cmd.AddRange(rptConfigReg);
                        cmd.AddRange(dpsSetAllCmd);
                    }
                    break;
                case DpsMode.CVMV:
                    {
                        List<byte> modeRangeReg = _dpsRegParser.GetModeRangeReg("FV", range, "MV");
                        List<byte> dacCodeReg = _dpsRegParser.GetDacReg("FV", force, range, _dacCodeOffset);
                        List<byte> rptConfigReg = _dpsRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, _dacCodeOffset, _repeatRegInitVoltageOffset);
                        List<byte> dpsSetAllCmd = _dpsRegParser.GetChannelConfig(channels);
                        cmd.AddRange(modeRangeReg);
                        cmd.AddRange(dacCodeReg);
                        cmd.AddRange(rptConfigReg);
                        cmd.AddRange(dpsSetAllCmd);
                    }
                    break;
                case DpsMode.CIMV:
                    {
                        List<byte> modeRangeReg = _dpsRegParser.GetModeRangeReg("FI", range, "MV");
                        List<byte> dacCodeReg = _dpsRegParser.GetDacReg("FI", force, range, _dacCodeOffset);
                        List<byte> rptConfigReg = _dpsRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, _dacCodeOffset, _repeatRegInitVoltageOffset);
                        List<byte> dpsSetAllCmd = _dpsRegParser.GetChannelConfig(channels);
                        cmd.AddRange(modeRangeReg);
                        cmd.AddRange(dacCodeReg);
                        cmd.AddRange(rptConfigReg);
                        cmd.AddRange(dpsSetAllCmd);
                    }
                    break;
                // Passes "FZFI" with "MI" to the mode-range register and "FZ" to the DAC
                // conversion, while the enum name ends in FIMV.
                case DpsMode.CZFIMV:
                    {
                        List<byte> modeRangeReg = _dpsRegParser.GetModeRangeReg("FZFI", range, "MI");
                        List<byte> dacCodeReg = _dpsRegParser.GetDacReg("FZ", force, range, _dacCodeOffset);
                        List<byte> rptConfigReg = _dpsRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, _dacCodeOffset, _repeatRegInitVoltageOffset);
                        List<byte> dpsSetAllCmd = _dpsRegParser.GetChannelConfig(channels);
                        cmd.AddRange(modeRangeReg);
                        cmd.AddRange(dacCodeReg);
                        cmd.AddRange(rptConfigReg);
                        cmd.AddRange(dpsSetAllCmd);
                    }
                    break;
                // Uses the parser's fixed DAC register, so the force argument only takes part in
                // validation for this mode.
                case DpsMode.CZFVMV:
                    {
                        List<byte> modeRangeReg = _dpsRegParser.GetModeRangeReg("FZFV", range, "MV");
                        List<byte> dacCodeReg = _dpsRegParser.GetDefaultFZMVReg();
                        List<byte> rptConfigReg = _dpsRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, _dacCodeOffset, _repeatRegInitVoltageOffset);
                        List<byte> dpsSetAllCmd = _dpsRegParser.GetChannelConfig(channels);
                        cmd.AddRange(modeRangeReg);
                        cmd.AddRange(dacCodeReg);
                        cmd.AddRange(rptConfigReg);
                        cmd.AddRange(dpsSetAllCmd);
                    }
                    break;
            }

            return cmd;
        }

        /// <summary>
        /// Layout: 2-byte head, start/end/step voltages at 2 bytes each after the ×1000 scaling,
        /// start/step sleep times at 4 bytes each, unscaled, then a read-mode byte, a channel-count
        /// byte and one byte per channel. The out resistance is 500 by default, 10 for DPS_6FVMV
        /// and 1 for DPS_7FVMV. Example: a start voltage of 1.2 is encoded from 1200.
        /// </summary>
        public virtual List<byte> GetDPSContinuousReadBackCmd(double startVoltage, double endVoltage, double stepVoltage, double startSleepTime, double stepSleepTime, MeasureMode measureMode, int[] channels, out int resistance)
        {
            // Deduplicates before the count byte is written, so repeated channels are sent once.
            channels = CheckChannelMax(channels);

            // Only the voltages are scaled; the sleep times go out as given.
            startVoltage *= DPS_VOLTAGE_UNIT_CONVERT;
            endVoltage *= DPS_VOLTAGE_UNIT_CONVERT;
            stepVoltage *= DPS_VOLTAGE_UNIT_CONVERT;

            List<byte> cmd = new List<byte>();
            cmd.AddRange(DPS_CONTINUOUS_READ_BACK_HEAD);
            cmd.AddRange(FunctionHandler.GetBytesByIndex(startVoltage, DPS_CONTINUOUS_READ_BACK_VOLTAGE_BYTE_COUNT));
            cmd.AddRange(FunctionHandler.GetBytesByIndex(endVoltage, DPS_CONTINUOUS_READ_BACK_VOLTAGE_BYTE_COUNT));
            cmd.AddRange(FunctionHandler.GetBytesByIndex(stepVoltage, DPS_CONTINUOUS_READ_BACK_VOLTAGE_BYTE_COUNT));
            cmd.AddRange(FunctionHandler.GetBytesByIndex(startSleepTime, SLEEP_TIME_BYTE_COUNT));
            cmd.AddRange(FunctionHandler.GetBytesByIndex(stepSleepTime, SLEEP_TIME_BYTE_COUNT));

            // Set before the switch so that modes reaching the default branch still send 0x00 and
            // report 500, and so the out parameter is assigned on every path.
            byte readMode = 0x00;
            resistance = DEGAULT_INTERNAL_RESISTANCE_VALUE;
            switch (measureMode)
            {
                //DPS_0:电压值
                case MeasureMode.DPS_FVMV:
                case MeasureMode.DPS_CVMV:
                    {
                        readMode = 0x00;
                        resistance = DEGAULT_INTERNAL_RESISTANCE_VALUE;
                    }
                    break;
                //DPS_1:电流值
                case MeasureMode.DPS_FIMI:
                case MeasureMode.DPS_CIMI:
                    {
                        readMode = 0x00;
                        resistance = DEGAULT_INTERNAL_RESISTANCE_VALUE;
                    }
                    break;
                //DPS_2:采样电压值
                case MeasureMode.DPS_FVMI:
                case MeasureMode.DPS_CVMI:
                    {
                        readMode = 0x00;
                        resistance = DEGAULT_INTERNAL_RESISTANCE_VALUE;
                    }
                    break;
                //DPS_3:采样电流值
                case MeasureMode.DPS_FIMV:
                case MeasureMode.DPS_CIMV:
                    {
                        readMode = 0x00;
                        resistance = DEGAULT_INTERNAL_RESISTANCE_VALUE;
                    }
                    break;
                //DPS_4:迟滞显示
                case MeasureMode.DPS_6FVMV:
                    {
                        // Only two modes change the read-mode byte: 0x03 here and 0x01 for
                        // DPS_7FVMV.
                        readMode = 0x03;
                        resistance = 10;
                    }
                    break;
                //DPS_5:M-CODE
                case MeasureMode.DPS_7FVMV:
                    {
                        readMode = 0x01;
                        resistance = 1;
                    }
                    break;
                default:
                    break;
            }

            //读取方式
            cmd.Add(readMode);

            //通道个数
            cmd.AddRange(FunctionHandler.GetBytesByIndex(channels.Length, 1));

            //读取通道
            for (int i = 0; i < channels.Length; i++)
            {
                // Each channel is written as a single byte in deduplicated order.
                int channel = channels[i];
                cmd.AddRange(FunctionHandler.GetBytesByIndex(channel, 1));
            }

            return cmd;
        }

        /// <summary>
        /// Returns two commands: the fixed three-byte dpsMiCmd, then a 15-byte clamp frame whose
        /// bytes 7 and 8 receive the computed code, high byte first. CV low and CI high clamps use
        /// CalcCurrentClamp; CV high and CI low clamps use GetDacCodeValue with _dacCodeOffset.
        /// Example: code 4660 (0x1234) gives byte 7 = 0x12 and byte 8 = 0x34. Any other mode logs
        /// and throws _30011.
        /// </summary>
        public virtual List<List<byte>> GetDPSClampCmdByValueAndMode(DpsClampMode dpsClampMode, double clampValue)
        {
            List<List<byte>> cmd = new List<List<byte>>();

            byte[] cmdStruct = null;
            byte[] dpsCvMiHighClampCmd = new byte[] { 0x0E, 0x01, 0x00, 0xDD, 0x91, 0x11, 0xDD, 0xB8, 0xE3, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 };
            byte[] dpsCvMiLowClampCmd = new byte[] { 0x0E, 0x01, 0x00, 0x22, 0x33, 0x00, 0xDC, 0x8B, 0x61, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 };
            byte[] dpsMiCmd = new byte[] { 0x0E, 0x28, 0x01 };

            double dacCode = 0;
            double milliAmpere_code = 0;
            switch (dpsClampMode)
            {
                //CV模式低负载, CVCLAMP_MI_LOW_CLAMP
                case DpsClampMode.CVCLAMP_MI_LOW_CLAMP:

                    // Replaces the template declared above; bytes 6 to 8 differ, and 7 and 8 are
                    // then overwritten.
                    dpsCvMiLowClampCmd = new byte[] { 0x0E, 0x01, 0x00, 0x22, 0x33, 0x00, 0xd4, 0x74, 0x9f, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 };

                    milliAmpere_code = _dpsRegParser.CalcCurrentClamp(clampValue);
                    dpsCvMiLowClampCmd[7] = (byte)(milliAmpere_code / 256);
                    dpsCvMiLowClampCmd[8] = (byte)(milliAmpere_code % 256);
                    cmdStruct = dpsCvMiLowClampCmd;
                    break;

                //CV模式高负载, CVCLAMP_MI_HIGH_CLAMP
                case DpsClampMode.CVCLAMP_MI_HIGH_CLAMP:

                    dpsCvMiHighClampCmd = new byte[] { 0x0E, 0x01, 0x00, 0xDD, 0x91, 0x11, 0xd5, 0x47, 0x1c, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 };

                    dacCode = _dpsRegParser.GetDacCodeValue(clampValue, _dacCodeOffset);
                    dpsCvMiHighClampCmd[7] = (byte)(dacCode / 256);
                    dpsCvMiHighClampCmd[8] = (byte)(dacCode % 256);
                    cmdStruct = dpsCvMiHighClampCmd;
                    break;

                //CI模式低负载, CICLAMP_MI_LOW_CLAMP
                case DpsClampMode.CICLAMP_MI_LOW_CLAMP:

                    dpsCvMiHighClampCmd = new byte[] { 0x0E, 0x01, 0x00, 0xDD, 0x91, 0x11, 0xdd, 0xb8, 0xe3, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 };

                    dacCode = _dpsRegParser.GetDacCodeValue(clampValue, _dacCodeOffset);
                    dpsCvMiHighClampCmd[7] = (byte)(dacCode / 256);
                    dpsCvMiHighClampCmd[8] = (byte)(dacCode % 256);
                    cmdStruct = dpsCvMiHighClampCmd;
                    break;

                //CI模式高负载, CICLAMP_MI_HIGH_CLAMP
                case DpsClampMode.CICLAMP_MI_HIGH_CLAMP:

                    // Patches the template declared at the top rather than a fresh one, so byte 6
                    // keeps that template's value.
                    milliAmpere_code = _dpsRegParser.CalcCurrentClamp(clampValue);
                    dpsCvMiLowClampCmd[7] = (byte)(milliAmpere_code / 256);
                    dpsCvMiLowClampCmd[8] = (byte)(milliAmpere_code % 256);

                    cmdStruct = dpsCvMiLowClampCmd;
                    break;

                default:
                    IxvotorException exp = new IxvotorException(Level.ERROR, Module.HARDWARE, "_30011", null, dpsClampMode);
                    logger.Error(exp);
                    throw exp;
            }

            cmd.Add(dpsMiCmd.ToList());
            cmd.Add(cmdStruct.ToList());

            return cmd;
        }
        /// <summary>
        /// Four bytes: the clamp head, then clampValue split into high and low bytes as a raw code
        /// with no conversion. Example: 1000 gives 3 (1000/256 truncated) and 232 (1000 mod 256).
        /// </summary>
        public virtual List<byte> GetDPSClampCmd(double clampValue)
        {
            List<byte> cmd = new List<byte>();
            cmd.AddRange(DPS_CLAMP_HEAD);
            cmd.Add((byte)(clampValue / 256));
            cmd.Add((byte)(clampValue % 256));
            return cmd;
        }
        /// <summary>
        /// Returns a list holding one relay command, or an empty list when there are no channels.
        /// Layout: 0x0E 0x07, a relay code (1 for OpenChannel, 3 for CloseTest, 0 for any other
        /// state), a channel count, then one byte per deduplicated channel. The channel cap is not
        /// applied here. Convert.ToByte throws OverflowException for a count or channel outside 0
        /// to 255.
        /// </summary>
        public virtual List<List<byte>> GetDPSRelayCmd(int[] channels, DpsRelayState dpsRelayState)
        {


            List<List<byte>> cmds = new List<List<byte>>();

            if (channels == null || channels.Length == 0) { return cmds; }

            channels = _dpsRegParser.DistinctChannels(channels);
            List<byte> cmd = new List<byte>();
            byte[] head = new byte[] { 0x0e, 0x07 };
            byte relayCode = 0x00;
            List<byte> channelCodes = new List<byte>();

            if (dpsRelayState == DpsRelayState.OpenChannel)
            {
                relayCode = 1;
            }
            else if (dpsRelayState == DpsRelayState.CloseTest)
            {
                relayCode = 3;
            }
            else
            {
                relayCode = 0x0;
            }

            //通道个数
            channelCodes.Add(System.Convert.ToByte(channels.Length));

            //通道内容
            foreach (int channel in channels)
            {
                byte channelByte = System.Convert.ToByte(channel);
                channelCodes.Add(channelByte);
            }

            cmd.AddRange(head);
            cmd.Add(relayCode);
            cmd.AddRange(channelCodes);

            cmds.Add(cmd);
            return cmds;
        }
        /// <summary>
        /// The first byte is always 0x0E; the second follows these rules. Force-all modes: offset
        /// gives 0x38, otherwise the Low range gives 0xC0 and other ranges give 0x01. Other modes
        /// outside Low: TTR gives 0x1C, else offset gives 0x38, else 0x05. Other modes in Low:
        /// offset gives 0x38, otherwise 0xC1. Example: a single-channel mode with TTR on, range Low
        /// and no offset gives 0xC1, because the Low rule overrides TTR.
        /// </summary>
        public virtual List<byte> GetCmdHead(DpsMode mode, VRange voltageRange, bool offset)
        {

            CheckDpsMode(mode);

            List<byte> cmds = new List<byte>();
            cmds.Add(DPS_CMD_HIGH_HEAD);
            if (mode.IsForceAll())
            {
                byte highAndLow = offset ? DPS_OFFSET_HEAD : DPS_ALL_FORCE_CMD_HEAD;
                if (voltageRange == VRange.Low)
                {
                    // Inside this branch the mode is force-all, so without an offset the result is
                    // DEFAULT_DPS_ALL_CMD_HEAD.
                    highAndLow = offset ? DPS_OFFSET_HEAD : mode.IsForceAll() ? DEFAULT_DPS_ALL_CMD_HEAD : DEFAULT_DPS_CH_CMD_HEAD;
                }
                cmds.Add(highAndLow);
            }
            else
            {
                byte highAndLow = _dpsTTRMode ? DPS_SINGLE_FORCE_TTR_CMD_HEAD : offset ? DPS_OFFSET_HEAD : DPS_SINGLE_FORCE_CMD_HEAD;
                if (voltageRange == VRange.Low)
                {
                    highAndLow = offset ? DPS_OFFSET_HEAD : mode.IsForceAll() ? DEFAULT_DPS_ALL_CMD_HEAD : DEFAULT_DPS_CH_CMD_HEAD;
                }
                cmds.Add(highAndLow);
            }
            return cmds;
        }

        /// <summary>
        /// Five bytes: 0x0E 0x32, times modulo 256 (300 becomes 44), then intervalTime high and
        /// low. Example: an interval of 500 gives 1 and 244.
        /// </summary>
        public List<byte> GetReadAverageCmd( int times, double intervalTime) {
            List<byte> bytes = new List<byte>();
            bytes.Add(DPS_CMD_HIGH_HEAD);
            bytes.Add(DPS_READ_AVERAGE_CMD_HEAD);
            bytes.Add((byte)(times % 256));
            bytes.Add((byte)(intervalTime / 256));
            bytes.Add((byte)(intervalTime % 256));
            return bytes;
        }

        /// <summary>
        /// Builds a clamp command without force-range validation. Channels are checked against the
        /// cap only for modes that are not force-all. Layout: 0x0E, 0x01 (force-all) or 0x05,
        /// internal-register byte, mode-range register, a clamp-select byte, clamp DAC register,
        /// default repeat configuration, and for C-prefixed modes the channel configuration. Unlike
        /// GetDPSCmd it has no system register, and the head ignores TTR, offset and voltage range.
        /// A mode not listed yields only the three leading bytes.
        /// </summary>
        public List<byte> GetDPSClampCmd(int[] channels,DpsMode mode,DpsIRange range, VRange vRange, double clamp, bool isClampH)
        {

            if (!IsContinueCompileCmd(mode, channels)) { return new List<byte> { }; }

            if (!mode.IsForceAll())
            {
                channels = CheckChannelMax(channels);
            }

            List<byte> cmd = new List<byte>();

            byte commandHead = mode.IsForceAll() ? DPS_ALL_FORCE_CMD_HEAD: DPS_SINGLE_FORCE_CMD_HEAD;
            cmd.Add(DPS_CMD_HIGH_HEAD);
            cmd.Add(commandHead);
            cmd.Add(_dpsRegParser.GetInternalReg(range));
            switch (mode)
            {
                case DpsMode.FVMI:

                    // FV and CV modes select 220 for the high clamp and 212 for the low clamp; FI
                    // and CI modes use 221 and 213.
                    byte clampByte = (byte)(isClampH ? 220 : 212);

                    List<byte> modeRangeCmd = _dpsRegParser.GetModeRangeReg("FV", range, "MI");
                    List<byte> rptRegDefaultCmd = _dpsRegParser.GetDefaultRptConfig();
                    List<byte> dacRegCmd = _dpsRegParser.GetClampDacReg(mode, range, clamp, _dacCodeOffset);
                    cmd.AddRange(modeRangeCmd);
                    cmd.Add(clampByte);
                    cmd.AddRange(dacRegCmd);
                    cmd.AddRange(rptRegDefaultCmd);
                    break;

                case DpsMode.FVMV:

                    byte clampValueFVMVByte = (byte)(isClampH ? 220 : 212);

                    List<byte> modeRangeFVMVCmd = _dpsRegParser.GetModeRangeReg("FV", range, "MV");
                    List<byte> rptRegDefaultFVMVCmd = _dpsRegParser.GetDefaultRptConfig();
                    List<byte> dacRegFVMVCmd = _dpsRegParser.GetClampDacReg(mode, range, clamp, _dacCodeOffset);
                    cmd.AddRange(modeRangeFVMVCmd);
                    cmd.Add(clampValueFVMVByte);
                    cmd.AddRange(dacRegFVMVCmd);
                    cmd.AddRange(rptRegDefaultFVMVCmd);
                    break;

                case DpsMode.FIMV:

                    byte clampValueFIMVByte = (byte)(isClampH ? 221 : 213);

                    List<byte> modeRangeFIMVCmd = _dpsRegParser.GetModeRangeReg("FI", range, "MV");
                    List<byte> rptRegDefaultFIMVCmd = _dpsRegParser.GetDefaultRptConfig();
                    List<byte> dacRegFIMVCmd = _dpsRegParser.GetClampDacReg(mode, range, clamp, _dacCodeOffset);
                    cmd.AddRange(modeRangeFIMVCmd);
                    cmd.Add(clampValueFIMVByte);
                    cmd.AddRange(dacRegFIMVCmd);
                    cmd.AddRange(rptRegDefaultFIMVCmd);
                    break;

                case DpsMode.CVMI:

                    byte clampValueCVMIByte = (byte)(isClampH ? 220 : 212);
                    List<byte> modeRangeCVMICmd = _dpsRegParser.GetModeRangeReg("FV", range, "MI");
                    List<byte> rptRegDefaultCVMICmd = _dpsRegParser.GetDefaultRptConfig();
                    List<byte> channelsSetAllCVMICmd = _dpsRegParser.GetChannelConfig(channels);
                    List<byte> dacRegCVMICmd = _dpsRegParser.GetClampDacReg(mode, range, clamp, _dacCodeOffset);
                    cmd.AddRange(modeRangeCVMICmd);
                    cmd.Add(clampValueCVMIByte);
                    cmd.AddRange(dacRegCVMICmd);
                    cmd.AddRange(rptRegDefaultCVMICmd);
                    cmd.AddRange(channelsSetAllCVMICmd);
                    break;

                case DpsMode.CVMV:

                    byte clampValueCVMVByte = (byte)(isClampH ? 220 : 212);
                    List<byte> modeRangeCVMVCmd = _dpsRegParser.GetModeRangeReg("FV", range, "MV");
                    List<byte> rptRegDefaultCVMVCmd = _dpsRegParser.GetDefaultRptConfig();
                    List<byte> channelsSetAllCVMVCmd = _dpsRegParser.GetChannelConfig(channels);
                    List<byte> dacRegCVMVCmd = _dpsRegParser.GetClampDacReg(mode, range, clamp, _dacCodeOffset);
                    cmd.AddRange(modeRangeCVMVCmd);
                    cmd.Add(clampValueCVMVByte);
                    cmd.AddRange(dacRegCVMVCmd);
                    cmd.AddRange(rptRegDefaultCVMVCmd);
                    cmd.AddRange(channelsSetAllCVMVCmd);
                    break;

                case DpsMode.CIMV:

                    byte clampValueCIMVByte = (byte)(isClampH ? 221 : 213);
                    List<byte> modeRangeCIMVCmd = _dpsRegParser.GetModeRangeReg("FI", range, "MV");
                    List<byte> rptRegDefaultCIMVCmd = _dpsRegParser.GetDefaultRptConfig();
                    List<byte> channelsSetAllCIMVCmd = _dpsRegParser.GetChannelConfig(channels);
                    List<byte> dacRegCIMVCmd = _dpsRegParser.GetClampDacReg(mode, range, clamp, _dacCodeOffset);
                    cmd.AddRange(modeRangeCIMVCmd);
                    cmd.Add(clampValueCIMVByte);
                    cmd.AddRange(dacRegCIMVCmd);
                    cmd.AddRange(rptRegDefaultCIMVCmd);
                    cmd.AddRange(channelsSetAllCIMVCmd);
                    break;

            }

            return cmd;

        }

        /// <summary>
        /// Returns the cap set by Initialize, or 32 before that.
        /// </summary>
        public int GetMaxDPSChannel()
        {
            return _channelMaxLimit;
        }

        /// <summary>
        /// Layout: 3-byte head, readTimes and readInterval as 2 bytes each, a measure-type byte, a
        /// flag byte (0 when no channels are given, 1 otherwise), then an 8-byte channel mask, high
        /// byte first. The UInt16 casts keep only the low 16 bits in the default unchecked context,
        /// so 70000 becomes 4464.
        /// </summary>
        public List<byte> GetReadDPSAnalogDataCmd(int[] channels, int readTimes, int readInterval, MeasureType measureType)
        {
            // A null result passes through, and the ?? in the loop below then yields an all-zero
            // mask.
            channels = CheckChannelMax(channels);

            List<byte> cmdCode = new List<byte>();
            cmdCode.AddRange(DPS_ANALOG_CMD_HEAD);

            //平均读取次数
            cmdCode.AddRange(BitConverter.GetBytes((System.UInt16)readTimes).Reverse());

            //平均读取时间间隔
            cmdCode.AddRange(BitConverter.GetBytes((System.UInt16)readInterval).Reverse());

            //测量类型
            cmdCode.Add((byte)measureType);

            //通道数量或指定通道
            cmdCode.Add((channels == null || channels.Length == 0) ? (byte)0 : (byte)1);

            //指定通道值(1->320)
            UInt64 channelMask = 0;
            // Channel n sets bit n-1, so {1,3} gives mask 5, sent as seven zero bytes followed by
            // 0x05. Only channels 1 to 64 get distinct bits, because C# masks a 64-bit shift count
            // to its low six bits; channel 65 sets the same bit as channel 1.
            foreach (int channel in channels ?? new int[0])
            {
                int index = channel - 1;
                channelMask |= (UInt64)1 << index;
            }

            cmdCode.AddRange(BitConverter.GetBytes(channelMask).Reverse());

            return cmdCode;
        }

        /// <summary>
        /// Delegates the parsing to DCConverHelper.ExtensionMeasureBytes, always passing 128 as the
        /// last argument.
        /// </summary>
        public (List<byte[]> result, List<MeasureType> measureType) ParserAnalogRawData(byte[] rowData, int[] channels, MeasureType measureType)
        {

            return DCConverHelper.ExtensionMeasureBytes(rowData, channels, measureType, 128);
        }

        /// <summary>
        /// Fifteen bytes in total: 3-byte head, 2-byte channel bitmap, sample byte, clear-error
        /// byte, sample interval high and low, and the over-voltage, under-voltage and current
        /// thresholds as 2-byte DAC codes. Only one channel is encoded. The VRange.Low range
        /// selects the 5 V divisor for both voltage thresholds; any other range selects 25 V.
        /// </summary>
        public List<byte> GetDpsCurrentMonitorConfigCmd(int channel, DpsIRange range, VRange vRange, DpsCurrentMonitorConfigInfo config, int voltageInit, int currentInit, double resistance)
        {
            List<byte> cmd = new List<byte>(DEFAULT_CONFIG_CMD_HEAD);

            byte[] monitorChannelsCode = GetDpsCurrentMonitorChannelsReg(new int[] { channel });
            // Inverted: EnSample true sends 0x00 and false sends 0x01, while ClearDPSError true
            // sends 0x01.
            byte enSampleCode = config.EnSample ? (byte)0x00 : (byte)0x01;
            byte clearErrorCode = config.ClearDPSError ? (byte)0x01 : (byte)0x00 ;
            byte[] overVoltageCode = CalcDacByVoltage(config.OverVoltageThresholdValue, vRange == VRange.Low, voltageInit);
            byte[] underVoltageCode = CalcDacByVoltage(config.UnderVoltageThresholdValue, vRange == VRange.Low, voltageInit);
            byte[] currentCode = CalcDacByCurrent(config.CurrentThresholdValue, resistance, currentInit);

            cmd.AddRange(monitorChannelsCode);
            cmd.Add(enSampleCode);
            cmd.Add(clearErrorCode);
            cmd.Add((byte)(config.SampleIntervalsMs / 256));
            cmd.Add((byte)(config.SampleIntervalsMs % 256));
            cmd.AddRange(overVoltageCode);
            cmd.AddRange(underVoltageCode);
            cmd.AddRange(currentCode);

            return cmd;

        }

        /// <summary>
        /// Maps channel n to bit (n-1)%8 of byte (n-1)/8, then reverses the array so channels 1 to
        /// 8 land in the last byte. Example: channel 8 sets buff[0] to 0x80, giving [0x00, 0x80];
        /// channel 9 sets buff[1] to 0x01, giving [0x01, 0x00]. Only channels 1 to 16 fit; any
        /// other value indexes outside the buffer and throws IndexOutOfRangeException.
        /// </summary>
        private byte[] GetDpsCurrentMonitorChannelsReg(int[] channels)
        {
            byte[] buffChannels = new byte[2];
            foreach (var item in channels)
            {
                int index = item / 8; 
                int bitIdx = item % 8;
                if(bitIdx == 0)
                {
                    index -= 1;
                    bitIdx = 7;
                }
                else
                {
                    bitIdx -= 1;
                }
                buffChannels[index] |= (byte)(1 << bitIdx);
            }
            Array.Reverse(buffChannels);
            return buffChannels;
        }

        /// <summary>
        /// Code = value × 2 × resistance × 65535 / 5 + initValue, split into a truncated high byte
        /// and a low byte. Example: value 0.001, resistance 10 and init 23445 give 23707.14, which
        /// is sent as 92 and 155.
        /// </summary>
        private byte[] CalcDacByCurrent(double value, double resistance, double initValue = 23445.0)
        {
            List<byte> bytes = new List<byte>();
            double currentDac = value * 2 * resistance * 65535 / 5 + initValue;
            bytes.Add((byte)(currentDac / 256));
            bytes.Add((byte)(currentDac % 256));

            return bytes.ToArray();
        }

        /// <summary>
        /// Code = value × 65535 / range + initValue, with range 5 when isHighPrecision is true and
        /// 25 otherwise. Example: 2.5 in the 5 range with init 23445 gives 56212.5, which is sent
        /// as 219 and 148.
        /// </summary>
        private  byte[] CalcDacByVoltage(double value, bool isHighPrecision, double initValue = 23445.0)
        {
            List<byte> bytes = new List<byte>();
            double voltageRange = isHighPrecision ? 5.0 : 25.0;
            double voltageDac = value * 65535 / voltageRange + initValue;
            bytes.Add((byte)(voltageDac / 256));
            bytes.Add((byte)(voltageDac % 256));

            return bytes.ToArray();
        }
    }
}
