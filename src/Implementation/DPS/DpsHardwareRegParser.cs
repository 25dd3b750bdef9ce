/*
 * Turns DPS settings into the byte lists written to hardware registers. Force, measure and
 * current-range choices become bit strings packed into mode bytes. Force and clamp values become
 * DAC codes, either through GetDacCodeValue or through a formula built on a sense resistance.
 * Channel and repeat settings become length-prefixed lists or lists built by FunctionHandler
 * helpers. Public methods draw on private lookup tables (range to resistance, range to DAC
 * address, mode name to two-bit code) and return new lists. The class keeps no state, so every
 * result depends only on the arguments and the constants, and calls can come in any order.
 */
using Ixvotor.Core.Model.Dps;
using Ixvotor.Core.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Ixvotor.Core.Hardware.Implementation.DPS
{
    /// <summary>
    /// Dps硬件解析类
    /// </summary>
    public class DpsHardwareRegParser
    {
        #region 公用常数  

        /// <summary>
        /// 16bit デジタル値の最大値を定義する
        /// </summary>
        private const int MAX_16_BIT_VALUE = 65536;

        /// <summary>
        /// 高精度の索引を定義する
        /// </summary>
        private const int HIGH_PRECISION_INDEX = 3;

        /// <summary>
        /// 内部キャリブレーションのFラグを定義する
        /// </summary>
        private const byte INTENAL_FLAG = 0;
        /// <summary>
        /// FVを定義する
        /// </summary>
        private const double FV = 265093120.0;
        /// <summary>
        /// Vrefのサイズを定義する
        /// </summary>
        private const double VREF = 5.0;

        /// <summary>
        /// 電圧オフセットを応用するときのDac算出する定数１を定義する
        /// </summary>
        private const double DAC_DEFAULT_CONSTANT1 = 3.5;

        /// <summary>
        /// 電圧オフセットを応用するときのDac算出する定数２を定義する
        /// </summary>
        private const double DAC_DEFAULT_CONSTANT2 = 4.5;
        /// <summary>
        /// 電圧クランプのDacのデータ配列にbyte数を定義する
        /// </summary>
        private const int CLAMP_DAC_BYTE_COUNT = 2;

        #endregion

        #region 計算関連常数

        ///<summary>
        ///電流算出用の定数2を定義する
        ///</summary>
        private const double CURPARA2 = 4.5;
        ///<summary>
        ///電流算出用の定数3を定義する
        ///</summary>
        private const double CURPARA3 = 5.0;
        ///<summary>
        ///電流算出用の定数4を定義する
        ///</summary>
        private const double CURPARA4 = 32768.0;
        ///<summary>
        ///電流算出用の定数5を定義する
        ///</summary>
        private const double CURPARA5 = 65536.0;
        ///<summary>
        ///電流ゲインを定義する
        ///</summary>
        private const double CURRENT_GAIN = 10.0;


        ///<summary>
        ///__(5uA)逆数域の電流上限値を定義する
        ///</summary>
        private const double _5UA_CLAMP_RSENSE_HIGH_LIMIT = 0.000005;
        ///<summary>
        ///__(5uA)逆数域の電流下限値を定義する
        ///</summary>
        private const double _5UA_CLAMP_RSENSE_LOW_LIMIT = -0.000005;

        ///<summary>
        ///__(20uA)逆数域の電流上限値を定義する
        ///</summary>
        private const double _20UA_CLAMP_RSENSE_HIGH_LIMIT = 0.00002;
        ///<summary>
        ///__(20uA)逆数域の電流下限値を定義する
        ///</summary>
        private const double _20UA_CLAMP_RSENSE_LOW_LIMIT = -0.00002;
        ///<summary>
        ///__(200uA)逆数域の電流上限値を定義する
        ///</summary>
        private const double _200UA_CLAMP_RSENSE_HIGH_LIMIT = 0.0002;
        ///<summary>
        ///__(200uA)逆数域の電流下限値を定義する
        ///</summary>
        private const double _200UA_CLAMP_RSENSE_LOW_LIMIT = -0.0002;
        ///<summary>
        ///__(2mA)逆数域の電流上限値を定義する
        ///</summary>
        private const double _2MA_CLAMP_RSENSE_HIGH_LIMIT = 0.002;
        ///<summary>
        ///__(2mA)逆数域の電流下限値を定義する
        ///</summary>
        private const double _2MA_CLAMP_RSENSE_LOW_LIMIT = -0.002;

        ///<summary>
        ///5uA測定抵抗用の定数を定義する
        ///</summary>
        private const double _5UA_RSENCE = 200000.0;
        ///<summary>
        ///20uA測定抵抗用の定数を定義する
        ///</summary>
        private const double _20UA_RSENCE = 50000.0;
        ///<summary>
        ///200uA測定抵抗用の定数を定義する
        ///</summary>
        private const double _200UA_RSENCE = 5000.0;
        ///<summary>
        ///2mA外部測定抵抗用の定数を定義する
        ///</summary>
        private const double _2MA_RSENCE = 500.0;
        ///<summary>
        ///外部測定抵抗用の定数を定義する
        ///</summary>
        private const double _EXT_RSENCE = 10.0;
        /// <summary>
        /// 電流クランプ計算の定数ファクターを定義する
        /// </summary>
        private const double CURRENT_CLAMP_GAIN = 10.0;
        #endregion


        /// <summary>
        /// Nothing is set up here: the parser has no instance fields, so each result depends only
        /// on the arguments passed in.
        /// </summary>
        public DpsHardwareRegParser()
        {
        }

        /// <summary>
        /// Maps a current range to the sense resistance value that the FI branch of GetDacReg
        /// multiplies by. I1A and any unlisted range give 0, which cancels the force term there and
        /// leaves the FI code at its constant base.
        /// </summary>
        private double GetRangeValue(DpsIRange range)
        {
            double res = 0.0;
            switch (range)
            {
                case DpsIRange.I5uA:
                    {
                        res = _5UA_RSENCE;
                        break;
                    }
                case DpsIRange.I20uA:
                    {
                        res = _20UA_RSENCE;
                        break;
                    }
                case DpsIRange.I200uA:
                    {
                        res = _200UA_RSENCE;
                        break;
                    }
                case DpsIRange.I2mA:
                    {
                        res = _2MA_RSENCE;
                        break;
                    }
                case DpsIRange.I60mA:
                    {
                        res = _EXT_RSENCE;
                        break;
                    }
                case DpsIRange.I1A:
                    {
                        res = 0;
                        break;
                    }
                default:
                    {
                        res = 0;
                        break;
                    }
            }
            return res;
        }

        /// <summary>
        /// Picks the address byte that GetDacReg puts first for FI. I1A and unknown ranges share
        /// 0xC8 with I5uA, and GetDacReg also uses 0xC8 for FZ.
        /// </summary>
        private byte GetDacAddressByRange(DpsIRange range)
        {
            byte addr = 0;
            switch (range)
            {
                case DpsIRange.I5uA:
                    {
                        addr = 0xC8;
                        break;
                    }
                case DpsIRange.I20uA:
                    {
                        addr = 0xC9;
                        break;
                    }
                case DpsIRange.I200uA:
                    {
                        addr = 0xCA;
                        break;
                    }
                case DpsIRange.I2mA:
                    {
                        addr = 0xCB;
                        break;
                    }
                case DpsIRange.I60mA:
                    {
                        addr = 0xCC;
                        break;
                    }
                case DpsIRange.I1A:
                    {
                        addr = 0xC8;
                        break;
                    }
                default:
                    {
                        addr = 0xC8;
                        break;
                    }
            }
            return addr;
        }

        /// <summary>
        /// Converts a force mode name to its two-bit field. Matching is exact and case-sensitive,
        /// and any other string, including null, yields "00", the same as FV.
        /// </summary>
        private string GetForceModeReg(string mode)
        {
            string res;
            switch (mode)
            {
                case "FV":
                    {
                        res = "00";
                        break;
                    }
                case "FI":
                    {
                        res = "01";
                        break;
                    }
                case "FZFV":
                    {
                        res = "10";
                        break;
                    }
                case "FZFI":
                    {
                        res = "11";
                        break;
                    }
                default:
                    {
                        res = "00";
                        break;
                    }
            }
            return res;
        }

        /// <summary>
        /// Uses the same scheme for the measure mode: MI, MV, MTS and MHZ give "00" to "11", and
        /// anything else falls back to "00" like MI.
        /// </summary>
        private string GetMeasModeReg(string meas)
        {
            string res;
            switch (meas)
            {
                case "MI":
                    {
                        res = "00";
                        break;
                    }
                case "MV":
                    {
                        res = "01";
                        break;
                    }
                case "MTS":
                    {
                        res = "10";
                        break;
                    }
                case "MHZ":
                    {
                        res = "11";
                        break;
                    }
                default:
                    {
                        res = "00";
                        break;
                    }
            }
            return res;
        }

        /// <summary>
        /// Builds a three-bit string of two range bits followed by one control bit. The enum name
        /// loses its first character before matching, so I2mA is looked up as "2mA" and gives
        /// "011". 60mA and 1A share "100", and unmatched names give "000".
        /// </summary>
        private string GetRangeReg(DpsIRange range)
        {
            string res1;
            string res2;
            switch (range.ToString()[1..])
            {
                case "5uA":
                    {
                        res1 = "00";
                        res2 = "0";
                        break;
                    }
                case "20uA":
                    {
                        res1 = "00";
                        res2 = "1";
                        break;
                    }
                case "200uA":
                    {
                        res1 = "01";
                        res2 = "0";
                        break;
                    }
                case "2mA":
                    {
                        res1 = "01";
                        res2 = "1";
                        break;
                    }
                case "60mA":
                    {
                        res1 = "10";
                        res2 = "0";
                        break;
                    }
                case "1A":
                    {
                        res1 = "10";
                        res2 = "0";
                        break;
                    }
                case "DisBuffer":
                    {
                        res1 = "10";
                        res2 = "1";
                        break;
                    }
                case "Buffer":
                    {
                        res1 = "11";
                        res2 = "0";
                        break;
                    }
                case "Reserved":
                    {
                        res1 = "11";
                        res2 = "1";
                        break;
                    }
                default:
                    {
                        res1 = "00";
                        res2 = "0";
                        break;
                    }
            }
            return res1 + res2;
        }

        /// <summary>
        /// Turns a repeat voltage offset into a code step: the DAC code for the offset minus the
        /// initial offset code, rounded to an int and reduced with %, which keeps the sign of the
        /// difference. For example, offset 1.0, dacCodeOffset 0 and initial 265093120 give
        /// 265096032.7 − 265093120 = 2912.7, which rounds to 2913.
        /// </summary>
        private double CalcRepeatOffsetReg(double offsetValue, double dacCodeOffset, int initVoltageOffsetValue)
        {
            return (int)Math.Round(GetDacCodeValue(offsetValue, dacCodeOffset) - initVoltageOffsetValue) % MAX_16_BIT_VALUE;
        }

        /// <summary>
        /// INTERNAL_RELAY_--RANGE(48)选择电阻來选择5uA /20uA /200uA /2mA /60mA /CLOSED /True
        /// </summary>
        public byte GetInternalReg(DpsIRange range)
        {
            // 内部キャリブレーションは常に0
            byte internalCalibration = INTENAL_FLAG;
            return internalCalibration;

        }

        /// <summary>
        /// Packs force mode, current range and measure mode into three bytes. Byte one is 001, the
        /// force bits, 0 and the first two range bits. Byte two is the third range bit, the measure
        /// bits and 10011. Byte three comes from GetInternalReg. For FV, I2mA and MI this gives
        /// 00100001 = 0x21, then 10010011 = 0x93, then 0x00.
        /// </summary>
        public List<byte> GetModeRangeReg(string forceMode, DpsIRange range, string measureMode)
        {
            List<byte> modeAndRange = new();
            string mfc = GetForceModeReg(forceMode);
            string rmb = GetRangeReg(range);
            string mmc = GetMeasModeReg(measureMode);

            // Each string is eight bits long because every lookup returns fixed-width codes, so
            // the parsed value always fits in a byte.
            string mrAndDriverMode = "001" + mfc + "0" + rmb[..2];
            string rcAndBridgeSwitch = rmb.Substring(2, 1) + mmc + "10011";

            modeAndRange.Add(Convert.ToByte(Convert.ToInt32(mrAndDriverMode, 2)));//DRIVER_MODE--MEAS_MODE
            modeAndRange.Add(Convert.ToByte(Convert.ToInt32(rcAndBridgeSwitch, 2)));//RANGE_CTRL--BRIDGE_SWITCH
            modeAndRange.Add(GetInternalReg(range));
            return modeAndRange;
        }

        /// <summary>
        /// INTERNAL_RELAY_--SWINV_Z(51)
        /// </summary>
        public List<byte> GetChannelConfig(int[] channels)
        {
            // Null and empty arrays are both rejected with ArgumentNullException.
            if (channels == null || channels.Length == 0)
            {
                throw new ArgumentNullException("DPS Force channels is null");
            }
            List<byte> res = new();
            // Output is a count byte followed by one byte per channel, so [3, 7] gives [2, 3, 7].
            // The casts keep only the low eight bits of each int.
            res.Add((byte)channels.Length);
            for (int i = 0; i < channels.Length; i++)
            {
                res.Add((byte)channels[i]);
            }
            return res;
        }

        /// <summary>
        /// Builds the repeat register bytes through FunctionHandler.HandleRptReg. It passes the
        /// count, the delay divided by 20 with integer division (100 gives 5, 19 gives 0) and the
        /// offset step from CalcRepeatOffsetReg.
        /// </summary>
        public List<byte> GetRptConfig(int repeatCount, int delayTime, double repeatOffset, double dacCodeOffset, int initVoltageOffsetValue)
        {
            List<byte> rptConfig = new();
            double value = CalcRepeatOffsetReg(repeatOffset, dacCodeOffset, initVoltageOffsetValue);
            rptConfig.AddRange(FunctionHandler.HandleRptReg(repeatCount, delayTime / 20, value));
            return rptConfig;
        }

        /// <summary>
        /// RPT关闭，20ns间隔
        /// </summary>
        public List<byte> GetDefaultRptConfig()
        {
            // A new list is returned on each call, so callers may change it without affecting
            // later calls.
            return new List<byte> { 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 };
        }

        /// <summary>
        /// GUARD_RELAY_--AMP_GUARD_EN(45)
        /// </summary>
        public List<byte> GetSystemReg(VRange voltageRange, bool offset)
        {
            // Starts from four fixed bytes, and only the last one varies. V10V changes it to 0x20
            // and returns whatever offset is. Other ranges return the 0xa0 form when offset is
            // true and an empty list otherwise.
            List<byte> systemReg = new List<byte> { 0x00, 0x3f, 0xe4, 0xa0 };
            if (voltageRange == VRange.V10V)
            {
                systemReg[3] = 0x20;
                return systemReg;
            }
            else
            {
                if (offset)
                {
                    return systemReg;
                }
                else
                {
                    return new List<byte>();
                }
            }
        }

        /// <summary>
        /// DACのRegを設定する
        /// </summary>
        public List<byte> GetDacReg(string forceMode, double force, DpsIRange range, double dacOffset)
        {
            // Builds a three-byte DAC write from the code's bits 16–23, 8–15 and 0–7; for FZ and
            // FI the first byte is then replaced by an address. FV uses GetDacCodeValue. FI adds
            // force × range resistance × gain to a fixed base. FZ centres force 32768 codes above
            // FV.
            List<byte> dac = new List<byte>();
            byte dacAddrByRange = GetDacAddressByRange(range);
            double cRange = GetRangeValue(range);
            double val = 0;
            // FZFV、FZFI 都按 FZ 计算DAC
            if (forceMode == "FZFV" || forceMode == "FZFI") forceMode = "FZ";
            switch (forceMode)
            {
                case "FV":
                    {
                        val = GetDacCodeValue(force, dacOffset);
                        break;
                    }
                case "FI":
                    {
                        // Example: force 1e-6 on I5uA gives 1e6 × 1e-6 × 200000 × 10 × 65536 /
                        // 22500000 ≈ 5825.4, so val ≈ 264935105.4. After rounding, the low two
                        // bytes are 0x96 and 0xC1, and the first byte becomes 0xC8. With I1A,
                        // cRange is 0 and val stays 264929280 for any force.
                        val = 264929280 + 1000000 * force * cRange * CURRENT_GAIN * CURPARA5 / 22500000;
                        break;
                    }
                case "FZ":
                    {
                        // Force 0 gives FV + 11.25 × 65536 / 22.5 = FV + 32768, so after the
                        // address swap the bytes are 0xC8, 0x80, 0x00, the same list
                        // GetDefaultFZMVReg returns.
                        val = FV + (force + 11.25) * CURPARA5 / 22.5;
                        break;
                    }
                default:
                    {
                        // An unknown mode leaves val at 0, giving three zero bytes with no address
                        // replacement.
                        break;
                    }
            }
            // Convert.ToInt64 rounds to the nearest integer, with ties to even, rather than
            // truncating.
            long data = Convert.ToInt64(val);
            // The byte casts keep the low eight bits, so these three lines take bits 16–23, 8–15
            // and 0–7. For example, FV with force 0 and dacOffset 0 gives FV = 4045 × 65536, hence
            // 0xCD, 0x00, 0x00.
            dac.Add((byte)(data >> 16));
            dac.Add((byte)(data / 256));
            dac.Add((byte)(data % 256));
            // FZFV and FZFI were rewritten to "FZ" above, so this check covers both.
            if (forceMode.Equals("FZ"))
            {
                //FZモードの場合で、DAC--ADDR0(49)=@FH
                dac[0] = 0xC8;
            }
            else if (forceMode.Equals("FI"))
            {
                dac[0] = dacAddrByRange;
            }
            return dac;
        }

        /// <summary>
        /// DAC寄存器
        /// </summary>
        public List<byte> GetDefaultFZMVReg()
        {
            // These fixed bytes equal what GetDacReg produces for FZ at force 0.
            return new List<byte> { 0xC8, 0x80, 0x00 };
        }

        /// <summary>
        /// 鉗位DAC寄存器
        /// </summary>
        public List<byte> GetClampDacReg(DpsMode mode, DpsIRange range, double clamp,
            double dacOffset)
        {
            // When the mode does not force voltage, the clamp is treated as a voltage and becomes
            // a DAC code via GetDacCodeValue. When the mode forces voltage, the clamp is a
            // current, converted with the selected range's resistance by CalcCurrentByRange.
            // Either code goes to FunctionHandler.GetBytesByIndex with CLAMP_DAC_BYTE_COUNT (2).
            List<byte> clampDacReg = new List<byte>();
            if (!mode.IsForceVoltage())
            {
                double clampDac = GetDacCodeValue(clamp, dacOffset);
                clampDacReg.AddRange(FunctionHandler.GetBytesByIndex(clampDac, CLAMP_DAC_BYTE_COUNT));
            }
            else
            {
                double clampDac = CalcCurrentByRange(range, clamp);
                clampDacReg.AddRange(FunctionHandler.GetBytesByIndex(clampDac, CLAMP_DAC_BYTE_COUNT));
            }
            return clampDacReg;
        }

        /// <summary>
        /// Maps a voltage to a DAC code: 65536 codes per 22.5 units of output, plus dacOffset
        /// scaled by 17.5/22.5, plus the FV base. For vout 1 and dacOffset 0, 65536 / 22.5 ≈
        /// 2912.7, so the result is about 265096032.7.
        /// </summary>
        public double GetDacCodeValue(double vout, double dacOffset)
        {
            return (CURPARA5 * vout + (22.5 - 5.0) * dacOffset) / 22.5 + FV;
        }

        /// <summary>
        /// Chooses the sense resistance from the clamp value itself through GetRsence, then centres
        /// the result on 32768: code = 65536 × current × resistance × 10 / 22.5 + 32768. A 1e-5
        /// clamp falls in the 20uA band, giving 65536 × 5 / 22.5 + 32768 ≈ 47331.6.
        /// </summary>
        public double CalcCurrentClamp(double clampValue)
        {
            var (rs, cv) = GetRsence(clampValue);
            return CURPARA5 * cv * rs * CURRENT_GAIN / 22.5 + CURPARA4;
        }

        /// <summary>
        /// channel 去重
        /// </summary>
        public int[] DistinctChannels(int[] channels)
        {
            // Distinct compares the ints by value, and a null array throws ArgumentNullException.
            channels = channels.Distinct().ToArray();
            return channels;
        }

        /// <summary>
        /// 逆数域のrsence
        /// </summary>
        private static (double, double) GetRsence(double clampValue)
        {
            // Bands are checked from narrowest to widest with inclusive bounds, so 5e-6 picks the
            // 5uA resistance and 6e-6 picks the 20uA one. Beyond ±0.002 the external resistance is
            // used, and the value is divided by 10 before it is returned.
            if (_5UA_CLAMP_RSENSE_LOW_LIMIT <= clampValue && clampValue <= _5UA_CLAMP_RSENSE_HIGH_LIMIT)
            {
                return (_5UA_RSENCE, clampValue);
            }

            if (_20UA_CLAMP_RSENSE_LOW_LIMIT <= clampValue && clampValue <= _20UA_CLAMP_RSENSE_HIGH_LIMIT)
            {
                return (_20UA_RSENCE, clampValue);
            }

            if (_200UA_CLAMP_RSENSE_LOW_LIMIT <= clampValue && clampValue <= _200UA_CLAMP_RSENSE_HIGH_LIMIT)
            {
                return (_200UA_RSENCE, clampValue);
            }

            if (_2MA_CLAMP_RSENSE_LOW_LIMIT <= clampValue && clampValue <= _2MA_CLAMP_RSENSE_HIGH_LIMIT)
            {
                return (_2MA_RSENCE, clampValue);
            }

            return (_EXT_RSENCE, clampValue / _EXT_RSENCE);
        }

        /// <summary>
        /// 最大電流換算します
        /// </summary>
        private static double CalcCurrentByRange(DpsIRange dpsRange, double clampValue)
        {
            // Unlike CalcCurrentClamp, this picks the resistance from the configured range rather
            // than from the clamp's size, then applies the same code formula centred on 32768.
            var (rsence, cv) = GetRsenceByRange(clampValue, dpsRange);
            return CURPARA5 * cv * rsence * CURRENT_GAIN / 22.5 + CURPARA4;
        }

        /// <summary>
        /// 鉗位レンジ判定を行う
        /// </summary>
        private static (double, double) GetRsenceByRange(double clampValue, DpsIRange dpsRange)
        {
            // I60mA keeps the clamp unchanged with the value 10, while I1A and unknown ranges also
            // divide the clamp by 10. So 0.05 on I60mA and 0.5 on I1A both yield 65536 × 5 / 22.5
            // + 32768 ≈ 47331.6.
            switch (dpsRange)
            {
                case DpsIRange.I5uA: return (_5UA_RSENCE, clampValue);
                case DpsIRange.I20uA: return (_20UA_RSENCE, clampValue);
                case DpsIRange.I200uA: return (_200UA_RSENCE, clampValue);
                case DpsIRange.I2mA: return (_2MA_RSENCE, clampValue);
                case DpsIRange.I60mA: return (_EXT_RSENCE, clampValue);
                case DpsIRange.I1A: return (_EXT_RSENCE, clampValue / _EXT_RSENCE);
                default: return (_EXT_RSENCE, clampValue / _EXT_RSENCE);
            }
        }
    }
}
