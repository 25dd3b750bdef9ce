/*
 * Defines a 256-channel shared PPMU hardware variant and the abstract register parser that turns
 * PPMU settings into command byte lists. The hardware class supplies its read command and read
 * length and hands its base a parser that groups channels by four. The parser packs force/measure
 * modes and current ranges into bit strings, converts voltages and currents into DAC codes around
 * a fixed base code, and encodes channel sets as count-prefixed byte lists. Subclasses only decide
 * how input channels map onto hardware channels, which GetChannelConfig,
 * GetOsPinToPinChannelConfig and GetShareMinChannels depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Hardware.Model.PPMU;
using Ixvotor.Core.Model.Enums;

namespace Ixvotor.Core.Hardware.Implementation
{
    public class PpmuHardware_Share256 : PpmuHardwareBase
    {
        /// <summary>
        /// Value returned by GetMaxDataLength for this variant.
        /// </summary>
        private const int PPMU_SHARE_READ_DATA_LENGTH = 128;

        /// <summary>
        /// Always pairs this hardware with the four-channel-group parser, so force channel configs
        /// list one channel per group of four.
        /// </summary>
        public PpmuHardware_Share256(Common.RangeDouble forceRange, Common.RangeInt channelRange, bool isHighVoltage, bool ppmuTTRMode)
            : base(forceRange, channelRange, isHighVoltage, ppmuTTRMode, new PPMUOriginHarewareRegParser())
        {
        }

        /// <summary>
        /// A new list is built on each call, so callers may append to it.
        /// </summary>
        public override List<byte> GetPPMUReadCmd()
        {
            return new List<byte>() { 0x0E, 0x30 };
        }

        protected override int GetMaxDataLength()
        {
            return PPMU_SHARE_READ_DATA_LENGTH;
        }
    }

    /// <summary>
    /// Holds no state beyond constants; every output is a fresh list built from the arguments.
    /// </summary>
    public abstract class PpmuHarewareRegParserBase
    {

        /// <summary>
        /// Window of tempCmd bytes copied by GetPPMUSettimgReg: indexes 6 to 11 (end exclusive),
        /// shifted by offset.
        /// </summary>
        private const int HIGH_VOLTAGE_START = 6;
        private const int HIGH_VOLTAGE_END = 12;

        /// <summary>
        /// GetPPMUSettimgReg inserts 0x0F right after the byte at this index plus offset.
        /// </summary>
        private const int HIGH_VOLTAGE_CHANGE_INDEX = 8;
        private const int HIGH_PRECISION_INDEX = 3;

        /// <summary>
        /// Modulus applied to repeat offset codes, which keeps non-negative results within 16 bits.
        /// </summary>
        private const int MAX_16_BIT_VALUE = 65536;

        /// <summary>
        /// Base added to every voltage DAC code. 265093120 equals 4045 × 65536, so the low 16 bits
        /// of a code depend only on the amount added to it. The F suffix makes these
        /// single-precision literals widened to double; the values used here are exact in float.
        /// </summary>
        private const double FV = 2.650931200e8F;
        private const double VREF = 5.000000000e0F;

        private const double DAC_DEFAULT_CONSTANT1 = 3.5F;
        private const double DAC_DEFAULT_CONSTANT2 = 4.5F;

        private const double CURPARA2 = 450000.000e-5F;
        private const double CURPARA3 = 5.000000000e0F;
        private const double CURPARA4 = 32768.00000F;
        private const double CURPARA5 = 65536.00000F;


        private const double CURRENT_GAIN = 10.00000E+0F;

        private const double _5UA_CLAMP_RSENSE_HIGH_LIMIT = 5.000E-6;
        private const double _5UA_CLAMP_RSENSE_LOW_LIMIT = -5.000E-6;
        private const double _20UA_CLAMP_RSENSE_HIGH_LIMIT = 2.000E-5;
        private const double _20UA_CLAMP_RSENSE_LOW_LIMIT = -2.000E-5;
        private const double _200UA_CLAMP_RSENSE_HIGH_LIMIT = 200.000E-6;
        private const double _200UA_CLAMP_RSENSE_LOW_LIMIT = -200.000E-6;
        private const double _2MA_CLAMP_RSENSE_HIGH_LIMIT = 2.000E-3;
        private const double _2MA_CLAMP_RSENSE_LOW_LIMIT = -2.000E-3;

        /// <summary>
        /// Sense resistance values per current range, used for FI DAC codes and current clamps.
        /// </summary>
        private const double _5UA_RSENCE = 200000.000F;
        private const double _20UA_RSENCE = 50000.00000F;
        private const double _200UA_RSENCE = 5000.0000F;
        private const double _2MA_RSENCE = 500.00000F;

        public abstract List<int> GetShareMinChannels(int[] channels);

        protected abstract List<int> GetPPMUShareChByCh(int[] channels);
        protected abstract List<int> GetPPMUOSPinToPinShareChByCh(int[] channels);

        /// <summary>
        /// Returns the resistance for the range, except that I60mA gives CURRENT_GAIN (10) and any
        /// other range gives 0. A result of 0 pins an FI DAC code to its zero-current base whatever
        /// the force.
        /// </summary>
        private double GetRangeValue(Core.Model.Ppmu.PpmuIRange range)
        {
            double rngValue = 0;

            switch (range)
            {
                case Core.Model.Ppmu.PpmuIRange.I5uA:
                    rngValue = _5UA_RSENCE;
                    break;
                case Core.Model.Ppmu.PpmuIRange.I20uA:
                    rngValue = _20UA_RSENCE;
                    break;
                case Core.Model.Ppmu.PpmuIRange.I200uA:
                    rngValue = _200UA_RSENCE;
                    break;
                case Core.Model.Ppmu.PpmuIRange.I2mA:
                    rngValue = _2MA_RSENCE;
                    break;
                case Core.Model.Ppmu.PpmuIRange.I60mA:
                    rngValue = CURRENT_GAIN;
                    break;
                default:
                    rngValue = 0;
                    break;
            }

            return rngValue;
        }

        /// <summary>
        /// Address byte that replaces the first FI DAC byte; unknown ranges share 0xC8 with I5uA.
        /// </summary>
        private byte GetDacAddressByRange(Core.Model.Ppmu.PpmuIRange range)
        {
            byte dacReg = 0;

            switch (range)
            {
                case Core.Model.Ppmu.PpmuIRange.I5uA:
                    dacReg = 0xC8;
                    break;
                case Core.Model.Ppmu.PpmuIRange.I20uA:
                    dacReg = 0xC9;
                    break;
                case Core.Model.Ppmu.PpmuIRange.I200uA:
                    dacReg = 0xCA;
                    break;
                case Core.Model.Ppmu.PpmuIRange.I2mA:
                    dacReg = 0xCB;
                    break;
                case Core.Model.Ppmu.PpmuIRange.I60mA:
                    dacReg = 0xCC;
                    break;
                default:
                    dacReg = 0xC8;
                    break;
            }

            return dacReg;
        }
        /// <summary>
        /// Two-bit force mode; an unrecognised string encodes the same as FV ("00").
        /// </summary>
        private string GetForceModeReg(string mode)
        {
            string forceModeReg;

            switch (mode)
            {
                case "FV": forceModeReg = "00"; break;
                case "FI": forceModeReg = "01"; break;
                case "FZFV": forceModeReg = "10"; break;
                case "FZFI": forceModeReg = "11"; break;
                default: forceModeReg = "00"; break;
            }

            return forceModeReg;
        }
        /// <summary>
        /// Two-bit measure mode; an unrecognised string encodes the same as MI ("00").
        /// </summary>
        private string GetMeasModeReg(string meas)
        {
            string measModeReg;

            switch (meas)
            {
                case "MI": measModeReg = "00"; break;
                case "MV": measModeReg = "01"; break;
                case "MTS": measModeReg = "10"; break;
                case "MHZ": measModeReg = "11"; break;
                default: measModeReg = "00"; break;
            }

            return measModeReg;
        }

        private string GetRangeReg(Core.Model.Ppmu.PpmuIRange range)
        {
            string rngReg1, rngReg2;

            // Drops the first character of the enum name (I5uA becomes 5uA) and returns three
            // bits: two main range bits and one sub-range bit. 60mA and 1A share "100", and names
            // that match no case fall back to "000", the 5uA code.
            string rng = range.ToString().Substring(1, range.ToString().Length - 1);
            switch (rng)
            {
                case "5uA": rngReg1 = "00"; rngReg2 = "0"; break;
                case "20uA": rngReg1 = "00"; rngReg2 = "1"; break;
                case "200uA": rngReg1 = "01"; rngReg2 = "0"; break;
                case "2mA": rngReg1 = "01"; rngReg2 = "1"; break;
                case "60mA": rngReg1 = "10"; rngReg2 = "0"; break;
                case "1A": rngReg1 = "10"; rngReg2 = "0"; break;
                case "DisBuffer": rngReg1 = "10"; rngReg2 = "1"; break;
                case "Buffer": rngReg1 = "11"; rngReg2 = "0"; break;
                case "Reserved": rngReg1 = "11"; rngReg2 = "1"; break;
                default: rngReg1 = "00"; rngReg2 = "0"; break;
            }

            return rngReg1 + rngReg2;
        }



        private double CalcRepeatOffsetReg(double offsetValue, double dacCodeOffset, int initVoltageOffsetValue)
        {
            // Converts the offset voltage to a DAC code, removes the switcher's initial offset,
            // rounds and wraps to 16 bits. Example: 0 V with 32768/25486 gives 265118606.22 −
            // 25486 ≈ 265093120, which mod 65536 is 0; 1 V gives 2913.
            return (int)Math.Round(GetDacCodeValue(offsetValue, dacCodeOffset) - initVoltageOffsetValue) % MAX_16_BIT_VALUE;
        }

        /// <summary>
        /// Packs force mode, range and measure mode into two bytes: 001 FF 0 RR, then R MM 10011.
        /// Example: FV, I2mA and MI give range "011", so the bytes are 00100001 = 0x21 and 10010011
        /// = 0x93.
        /// </summary>
        public List<byte> GetModeRangeReg(string forceMode, Core.Model.Ppmu.PpmuIRange range, string measureMode)
        {
            List<byte> cmd = new List<byte>();

            //获取力的模式，force_mode，mode：FV、FI、FZFV、FZFI
            string forceModeReg = GetForceModeReg(forceMode);

            //获取测量范围，
            string rangeReg = GetRangeReg(range);

            //获取测量模式， measureMode: MI  MV  MTS MHZ
            string measModeReg = GetMeasModeReg(measureMode);

            //自锁命令
            string byte2 = "001" + forceModeReg + "0" + rangeReg.Substring(0, 2);
            string byte3 = rangeReg.Substring(2, 1) + measModeReg + "10011";

            cmd.Add(Convert.ToByte(Convert.ToInt32(byte2, 2)));
            cmd.Add(Convert.ToByte(Convert.ToInt32(byte3, 2)));

            return cmd;
        }

        private string GetForceModeReg(PPMUForceRegMode forceRegMode)
        {
            string forceModeReg;

            switch (forceRegMode)
            {
                case PPMUForceRegMode.FV: forceModeReg = "00"; break;
                case PPMUForceRegMode.FI: forceModeReg = "01"; break;
                case PPMUForceRegMode.FZFV: forceModeReg = "10"; break;
                case PPMUForceRegMode.FZFI: forceModeReg = "11"; break;
                default: forceModeReg = "00"; break;
            }

            return forceModeReg;
        }
        private string GetMeasModeReg(PPMUMeasureRegMode measureMode)
        {
            string measModeReg;

            switch (measureMode)
            {
                case PPMUMeasureRegMode.MI: measModeReg = "00"; break;
                case PPMUMeasureRegMode.MV: measModeReg = "01"; break;
                case PPMUMeasureRegMode.MTS: measModeReg = "10"; break;
                case PPMUMeasureRegMode.MHZ: measModeReg = "11"; break;
                default: measModeReg = "00"; break;
            }

            return measModeReg;
        }
        /// <summary>
        /// Uses the same packing as the string overload, but takes force and measure bits from the
        /// PpmuMode's register-mode values instead of strings.
        /// </summary>
        public List<byte> GetModeRangeReg(Core.Model.Ppmu.PpmuMode ppmuMode, Core.Model.Ppmu.PpmuIRange range)
        {
            List<byte> cmd = new List<byte>();

            //获取力的模式，force_mode，mode：FV、FI、FZFV、FZFI
            var forceReg = GetForceModeReg(ppmuMode.GetForceModeReg());
            //获取测量范围，
            var rangeReg = GetRangeReg(range);

            //获取测量模式， measureMode: MI  MV  MTS MHZ
            var measModeReg = GetMeasModeReg(ppmuMode.GetMeasureModeReg());

            //自锁命令
            string byte2 = "001" + forceReg + "0" + rangeReg.Substring(0, 2);
            string byte3 = rangeReg.Substring(2, 1) + measModeReg + "10011";

            cmd.Add(Convert.ToByte(Convert.ToInt32(byte2, 2)));
            cmd.Add(Convert.ToByte(Convert.ToInt32(byte3, 2)));

            return cmd;
        }

        /// <summary>
        /// The four clamp bytes differ in two bits: bit 3 picks high (0xDC/0xDD) over low
        /// (0xD4/0xD5), and bit 0 is set for any mode that does not force voltage.
        /// </summary>
        public byte GetClampTypeReg(Core.Model.Ppmu.PpmuMode mode, bool isClampHigh)
        {
            if (mode.IsForceVoltage())
            {
                return (byte)(isClampHigh ? 0xDC : 0xD4);
            }
            else
            {
                return (byte)(isClampHigh ? 0xDD : 0xD5);
            }
        }

        /// <summary>
        /// Produces a count byte followed by each hardware channel as two big-endian bytes. Example
        /// with the four-group parser: channels {1, 2, 5} map to {4, 8}, giving 2, 0, 4, 0, 8.
        /// Because the count is a single byte, more than 255 hardware channels wrap it.
        /// </summary>
        public List<byte> GetChannelConfig(int[] channels, Func<int[], int[]> callBack)
        {
            if (channels == null || channels.Length == 0)
            {
                throw new ArgumentNullException("PPMU Force channels is null");
            }

            // The callback may remap channels, while a null callback or null result keeps the
            // original array. Deduplication runs after remapping, so channels mapped to the same
            // number count once.
            channels = callBack?.Invoke(channels) ?? channels;
            channels = DistinctChannels(channels);

            var shareChannels = GetPPMUShareChByCh(channels).ToArray();
            List<byte> alChannelCfg = new List<byte>();
            alChannelCfg.Add((byte)shareChannels.Length);
            for (int ch = 0; ch < shareChannels.Length; ch++)
            {
                alChannelCfg.Add((byte)(shareChannels[ch] / 256));
                alChannelCfg.Add((byte)(shareChannels[ch] % 256));
            }

            return alChannelCfg;
        }

        /// <summary>
        /// Uses the same layout as GetChannelConfig but the pin-to-pin grouping, with no empty
        /// check or callback. For example, {3, 10} with the eight-group parser gives 2, 0, 1, 0, 9.
        /// </summary>
        public List<byte> GetOsPinToPinChannelConfig(int[] channels)
        {
            channels = DistinctChannels(channels);

            var shareChannels = GetPPMUOSPinToPinShareChByCh(channels).ToArray();

            List<byte> alChannelCfg = new List<byte>();
            alChannelCfg.Add((byte)shareChannels.Length);
            for (int ch = 0; ch < shareChannels.Length; ch++)
            {
                alChannelCfg.Add((byte)(shareChannels[ch] / 256));
                alChannelCfg.Add((byte)(shareChannels[ch] % 256));
            }

            return alChannelCfg;
        }


        public List<byte> GetSystemReg(Core.Model.Enums.VRange voltageRange, bool isForceAll)
        {
            // The 0–5 V range clears the top bit of byte 3 (0xA0 to 0x20). Per-channel commands
            // drop the trailing 0x0F, leaving four bytes.
            List<byte> systemReg = new List<byte>() { 0x00, 0x3F, 0xE4, 0xA0, 0x0F };
            if (voltageRange == Core.Model.Enums.VRange.VRange0to5V)
            {
                systemReg[3] = 0x20;
            }

            if (!isForceAll)
            {
                // 非forceall需要删除0x0F
                systemReg.RemoveAt(4);
            }

            return systemReg;
        }

        public List<byte> GetDefaultFlagConfig(bool isForceAll)
        {
            // Force-all keeps both bytes, while per-channel sends only 0x00.
            List<byte> flagConfig = new List<byte>() { 0x00, 0x0F };

            if (!isForceAll)
            {
                flagConfig.RemoveAt(1);
            }


            return flagConfig;
        }


        public List<byte> GetRptConfig(int repeatCount, int delayTime, double repeatOffset, double dacCodeOffset, int initVoltageOffsetValue)
        {


            List<byte> listRpt = new List<byte>(); //循环控制寄存器

            // Turns the repeat offset into a 16-bit DAC code as traced in CalcRepeatOffsetReg.
            double rptDac = CalcRepeatOffsetReg(repeatOffset, dacCodeOffset, initVoltageOffsetValue);

            // delayTime is divided by 20 with integer division, so 50 becomes 2 and anything under
            // 20 becomes 0.
            listRpt.AddRange(FunctionHandler.HandleRptReg(repeatCount, delayTime / 20, rptDac));

            return listRpt;
        }

        public List<byte> GetDacReg(PPMUForceRegMode forceRegMode, double force, Core.Model.Ppmu.PpmuIRange range, double dacOffset)
        {
            PPMUForceRegMode usingForceMode = forceRegMode.GetForceMode();

            List<byte> dacCmd = new List<byte>();

            byte dacModeReg = GetDacAddressByRange(range);
            double rngValue = GetRangeValue(range);

            double dacData = 0.0000F;
            // FV uses the shared voltage formula, and FI scales force by the range resistance and
            // CURRENT_GAIN above a fixed zero-current base. FZ maps −11.25 to +11.25 onto one
            // 65536-code span above FV. A mode matching none of the three leaves the code at 0.
            switch (usingForceMode)
            {
                case PPMUForceRegMode.FV:
                    dacData = GetDacCodeValue(force, dacOffset);
                    break;
                case PPMUForceRegMode.FI:
                    // Zero current starts at 264929280, which is 163840 (2.5 × 65536) below FV's
                    // base code 265093120.
                    dacData = 264929280.0 + 1000000.0 * force * rngValue * CURRENT_GAIN * CURPARA5 / 22500000.0;
                    break;
                case PPMUForceRegMode.FZ:
                    dacData = FV + (force + 11.25f) * CURPARA5 / 22.5f;
                    break;
            }

            // Convert.ToInt64 rounds to nearest, and byte 0 keeps bits 16–23, byte 1 bits 8–15 and
            // byte 2 bits 0–7. Example: FV at 0 V with offset 32768 gives code 0x0FCD638E, which
            // sends CD 63 8E.
            long intDAcData = Convert.ToInt64(dacData);
            dacCmd.Add((byte)(intDAcData >> 16));
            dacCmd.Add((byte)(intDAcData / 256));
            dacCmd.Add((byte)(intDAcData % 256));

            // FI and FZ replace byte 0 with an address, keeping only the low 16 bits of the code.
            // Example: FI 1 mA on I2mA adds 1e6 × 0.001 × 500 × 10 × 65536 / 22.5e6 ≈ 14563.6 to
            // 0x0FCA8000, sending CB B8 E4. FZ at 0 adds 32768 to FV, sending C8 80 00.
            if (usingForceMode == PPMUForceRegMode.FZ)
            {
                dacCmd[0] = 0xc8;
            }
            else if (usingForceMode == PPMUForceRegMode.FI)
            {
                dacCmd[0] = dacModeReg;
            }
            return dacCmd;
        }

        /// <summary>
        /// Returns 32768 plus 65536 × clamp × resistance × 10 / 22.5, unrounded. Example: 1 uA
        /// picks 200000 and adds 65536 × 2 / 22.5 ≈ 5825.4, giving 38593.4. Negative clamps fall
        /// below 32768.
        /// </summary>
        public double CalcCurrentClamp(double clampValue)
        {
            double rsence = GetRsence(clampValue);

            double ddrClampValue = CURPARA5 * clampValue * rsence * CURRENT_GAIN / 22.5F + CURPARA4;

            return ddrClampValue;
        }

        /// <summary>
        /// Picks the smallest range whose inclusive symmetric limits contain the clamp, so exactly
        /// 5 uA still uses 200000. Values beyond ±2 mA keep the 2 mA resistance.
        /// </summary>
        private static double GetRsence(double clampValue)
        {
            double rsence = _2MA_RSENCE;
            if ((_5UA_CLAMP_RSENSE_LOW_LIMIT <= clampValue) && (clampValue <= _5UA_CLAMP_RSENSE_HIGH_LIMIT))
            {
                rsence = _5UA_RSENCE;
            }
            else if ((_20UA_CLAMP_RSENSE_LOW_LIMIT <= clampValue) && (clampValue <= _20UA_CLAMP_RSENSE_HIGH_LIMIT))
            {
                rsence = _20UA_RSENCE;
            }
            else if ((_200UA_CLAMP_RSENSE_LOW_LIMIT <= clampValue) && (clampValue <= _200UA_CLAMP_RSENSE_HIGH_LIMIT))
            {
                rsence = _200UA_RSENCE;
            }
            else if ((_2MA_CLAMP_RSENSE_LOW_LIMIT <= clampValue) && (clampValue <= _2MA_CLAMP_RSENSE_HIGH_LIMIT))
            {
                rsence = _2MA_RSENCE;
            }

            return rsence;
        }

        /// <summary>
        /// Each volt adds 65536 / 22.5 ≈ 2912.7 codes, and the offset contributes 17.5/22.5 of
        /// itself. Example: 0 V with offset 32768 lands 25486.2 above FV.
        /// </summary>
        public double GetDacCodeValue(double vout, double dacCodeOffset)
        {
            return (CURPARA5 * vout + 17.5 * dacCodeOffset) / 22.5F + FV;
        }

        /// <summary>
        /// Keeps the first occurrence of each channel in original order.
        /// </summary>
        public int[] DistinctChannels(int[] channels)
        {
            return channels.Distinct().ToArray();
        }

        /// <summary>
        /// Copies six bytes starting at 6 + offset and inserts 0x0F after the third, giving seven
        /// bytes. tempCmd must hold at least 12 + offset bytes.
        /// </summary>
        public List<byte> GetPPMUSettimgReg(byte[] tempCmd, int offset)
        {
            List<byte> alHighPrecision = new List<byte>();

            for (int ch = HIGH_VOLTAGE_START + offset; ch < HIGH_VOLTAGE_END + offset; ch++)
            {
                alHighPrecision.Add(tempCmd[ch]);

                //高压情况下增加一个命令 new byte[]{0x07, 0x0F }
                if (ch == HIGH_VOLTAGE_CHANGE_INDEX + offset)
                {
                    alHighPrecision.Add(0x0F);
                }
            }

            return alHighPrecision;
        }

        /// <summary>
        /// Mode-to-string table for GetPPMUSettingModeRangeReg; any mode not listed encodes as FV
        /// with MV.
        /// </summary>
        private (string, string) GetForceAndMeasureMode(Core.Model.Ppmu.PpmuMode ppmuMode)
        {
            switch (ppmuMode)
            {
                case Core.Model.Ppmu.PpmuMode.ForceI:
                    return ("FI", "MV");
                case Core.Model.Ppmu.PpmuMode.ForceV:
                    return ("FV", "MI");
                case Core.Model.Ppmu.PpmuMode.ForceVMeasureV:
                    return ("FV", "MV");
                case Core.Model.Ppmu.PpmuMode.ForceVMeasureI:
                    return ("FI", "MV");
                case Core.Model.Ppmu.PpmuMode.ForceI2:
                    return ("FV", "MI");
                case Core.Model.Ppmu.PpmuMode.ForceV2:
                    return ("FV", "MV");
                case Core.Model.Ppmu.PpmuMode.FVZ2:
                    return ("FZFV", "MV");
                case Core.Model.Ppmu.PpmuMode.FIZ2:
                    return ("FZFV", "MI");
                default:
                    return ("FV", "MV");
            }
        }

        /// <summary>
        /// Returns the same bytes GetSystemReg gives for the default range without force-all.
        /// </summary>
        public List<byte> GetPinToPinPpmuSettingSystemReg()
        {
            return new List<byte>() { 0x00, 0x3F, 0xE4, 0xA0 };
        }

        public List<byte> GetPPMUSettingModeRangeReg(Core.Model.Ppmu.PpmuMode ppmuMode, Core.Model.Ppmu.PpmuIRange range)
        {
            var (forceMode, measureMode) = GetForceAndMeasureMode(ppmuMode);

            List<byte> cmd = GetModeRangeReg(forceMode, range, measureMode);
            // The trailing zero byte makes this a three-byte field.
            cmd.Add(0);
            return cmd;
        }

        public List<byte> GettPPMUSettingDacReg(Core.Model.Ppmu.PpmuMode ppmuMode, double force, Core.Model.Ppmu.PpmuIRange range, double dacOffset)
        {
            return GetDacReg(ppmuMode.GetForceModeReg(), force, range, dacOffset);
        }

        /// <summary>
        /// Unlike GetChannelConfig, this applies no grouping: a two-byte big-endian count is
        /// followed by one byte per channel holding channel minus one. Example: {1, 3, 3} gives 0,
        /// 2, 0, 2. Null or empty input yields a zero count instead of throwing.
        /// </summary>
        public List<byte> GetPPMUSettingChannelConfig(int[] channels, Func<int[], int[]> callBack)
        {
            List<byte> alChannelCfg = new List<byte>();
            if (channels == null || channels.Length == 0)
            {
                alChannelCfg.Add(0x00);
                alChannelCfg.Add(0x00);
                return alChannelCfg;
            }

            channels = callBack?.Invoke(channels) ?? channels;

            channels = channels.Distinct().ToArray();
            alChannelCfg.Add((byte)(channels.Length / 256));
            alChannelCfg.Add((byte)(channels.Length % 256));

            for (int ch = 0; ch < channels.Length; ch++)
            {
                // Channels above 256 wrap within the single byte.
                alChannelCfg.Add((byte)(channels[ch] - 1));
            }

            return alChannelCfg;
        }

        /// <summary>
        /// Encodes a big-endian 16-bit value; delays above 65535 lose their high bits.
        /// </summary>
        public List<byte> GetDelayUsConfig(int delayUs)
        {
            return new List<byte>() { (byte)(delayUs / 256), (byte)(delayUs % 256) };
        }

        /// <summary>
        /// Returns 0x00 when no channels are given and 0x01 otherwise; the 256-channel parser
        /// returns 0x02 for the empty case.
        /// </summary>
        public virtual byte GetPPMUReadAnalogChannelModeReg(int[] channels)
        {
            if (channels == null || channels.Length == 0)
            {
                return 0x00;
            }
            else
            {
                return 0x01;
            }
        }
    }
}
