/*
 * Builds the byte frames for mixed-signal DAC and ADC commands: signal connections, waveform
 * loading and switching, reset, ADC readback and a DNA read. Each public method creates a new
 * List<byte> that starts with the shared 0x0A byte, then a command byte, then a payload built from
 * channel lists, enum codes and big-endian integers. The private mappers in the conversion region
 * turn enum values into one-byte protocol codes. Int32ToInt16 and Int32To4Byte split numbers into
 * bytes. The class keeps no state between calls and does no I/O, so methods can be called in any
 * order and the caller sends the returned bytes.
 */
using System.Collections.Generic;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.MixSignal;

namespace Ixvotor.Core.Hardware.Implementation
{
    public class MixSignalHardware : IMixSignalHardware
    {

        #region 常量

        /// <summary>
        /// Every public method puts this byte first; the constant after it names the command that
        /// the rest of the frame carries.
        /// </summary>
        private const byte ALL_CMD_HEAD = 0X0A;
        private const byte DAC_HIGHPRECISION_CMD_HEAD = 0X01;
        private const byte DAC_HIGHSPEED_CMD_HEAD = 0X02;
        private const byte ADC_HIGHPRECISION_CMD_HEAD = 0X03;
        private const byte ADC_HIGHSPEED_CMD_HEAD = 0X04;
        private const byte DACOrADC_FUNCTION_CMD_HEAD = 0X05;
        private const byte INITIAL_CMD_HEAD = 0X06;
        private const byte CONNECT_CMD_HEAD = 0X07;
        private const byte WAVE_FORM_CMD_HEAD = 0X08;
        private const byte WAVE_FORM_LOAD_HEAD = 0X09;
        /// <summary>
        /// Has the same value as ALL_CMD_HEAD, so an ADC readback frame starts with two 0x0A bytes.
        /// </summary>
        private const byte ADC_READBACK_HEAD = 0X0A;
        private const byte ARMDNA_READ_HEAD = 0X0B;

        #endregion

        #region 数值转换

        /// <summary>
        /// 频率单位
        /// </summary>
        private byte GetRomWaveFrequencyUnit(RomWaveFrequencyUnit romWaveFrequencyUnit)
        {
            // Starts at 0x00, so a unit not matched below is sent as 0x00. Every mapper in this
            // region uses the same start-at-zero, fall-through-to-default pattern.
            byte value = 0x00;
            switch (romWaveFrequencyUnit)
            {
                case RomWaveFrequencyUnit.Hz:
                    value = 0x01;
                    break;
                case RomWaveFrequencyUnit.kHz:
                    value = 0x02;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// 采样单位
        /// </summary>
        private byte GetSampleUnit(SampleUnit unit)
        {
            // The same four codes (Hz 1, kHz 2, MHz 3, Sa_sec 4) are used for the sample unit byte
            // in both the DAC and the ADC configuration frames.
            byte value = 0x00;
            switch (unit)
            {
                case SampleUnit.Hz:
                    value = 0x01;
                    break;
                case SampleUnit.kHz:
                    value = 0x02;
                    break;
                case SampleUnit.MHz:
                    value = 0x03;
                    break;
                case SampleUnit.Sa_sec:
                    value = 0x04;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// 波形
        /// </summary>
        private byte GetWaveform(WaveformType wf)
        {
            // Maps NZRC2, RZ_100 and RZ_50 to 1, 2 and 3. Only GetDACCmd uses this byte.
            byte value = 0x00;
            switch (wf)
            {
                case WaveformType.NZRC2:
                    value = 0x01;
                    break;
                case WaveformType.RZ_100:
                    value = 0x02;
                    break;
                case WaveformType.RZ_50:
                    value = 0x03;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// ADC采样模式
        /// </summary>
        private byte GetSampleMode(SampleMode mode)
        {
            // Codes 1 to 3 for Normal, Circle and Stream. The ADC frame places this byte right
            // after the two sample frequency bytes.
            byte value = 0x00;
            switch (mode)
            {
                case SampleMode.Normal:
                    value = 0x01;
                    break;
                case SampleMode.Circle:
                    value = 0x02;
                    break;
                case SampleMode.Stream:
                    value = 0x03;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// ADC采样深度
        /// </summary>
        private byte GetSampleDepthUnit(SampleDepthUnit unit)
        {
            // Only K and M have codes. The ADC frame sends this unit byte just before the
            // four-byte sample depth, so a depth of 2 with unit M goes out as 0x02 followed by 00
            // 00 00 02.
            byte value = 0x00;
            switch (unit)
            {
                case SampleDepthUnit.K:
                    value = 0x01;
                    break;
                case SampleDepthUnit.M:
                    value = 0x02;
                    break;  
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// ADC滤波器规格
        /// </summary>
        private byte GetFilterSelADC(ADCFilterRange filterSel, PerformanceMode mode)
        {
            // The two dynamic ranges return fixed codes before the mode is checked, so they encode
            // the same way in both modes. The other codes depend on the mode: 0x02 means P200k
            // under HighPrecision but P5P625M under HighSpeed. A range from the other mode's list,
            // such as P50M with HighPrecision, leaves value at 0x00, the same byte Dynamic1k
            // produces.
            byte value = 0x00;
            if (filterSel == ADCFilterRange.Dynamic1k)
            {
                return 0x00;
            }
            if (filterSel == ADCFilterRange.Dynamic30k)
            {
                return 0x01;
            }
            // A mode other than HighPrecision or HighSpeed skips both switches and returns 0x00.
            if (mode == PerformanceMode.HighPrecision)
            {
                switch (filterSel)
                {
                    case ADCFilterRange.P200k:
                        value = 0x02;
                        break;
                    case ADCFilterRange.P800k:
                        value = 0x03;
                        break;
                    case ADCFilterRange.P3M:
                        value = 0x04;
                        break;
                    case ADCFilterRange.P5M:
                        value = 0x05;
                        break;
                    default:
                        break;
                }
            }
            else if (mode == PerformanceMode.HighSpeed)
            {
                switch (filterSel)
                {
                    case ADCFilterRange.P5P625M:
                        value = 0x02;
                        break;
                    case ADCFilterRange.P50M:
                        value = 0x03;
                        break;
                    case ADCFilterRange.P125M:
                        value = 0x04;
                        break;
                    default:
                        break;
                }
            }
            return value;
        }

        /// <summary>
        /// DAC滤波器规格
        /// </summary>
        private byte GetFilterSelDAC(DACFilterRange filterSel)
        {
            // Unlike the ADC table, codes here start at 0x00 for P200k, so an unmatched range also
            // produces 0x00 and cannot be told apart from P200k in the frame.
            byte value = 0x00;
            switch (filterSel)
            {
                case DACFilterRange.P200k:
                    value = 0x00;
                    break;
                case DACFilterRange.P800k:
                    value = 0x01;
                    break;
                case DACFilterRange.P3M:
                    value = 0x02;
                    break;
                case DACFilterRange.P5M:
                    value = 0x03;
                    break;
                case DACFilterRange.P50M:
                    value = 0x04;
                    break;
                case DACFilterRange.P125M:
                    value = 0x05;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// ADC耦合模式
        /// </summary>
        private byte GetCouplingMode(CouplingMode mode)
        {
            byte value = 0x00;
            switch (mode)
            {
                case CouplingMode.AC:
                    value = 0x01;
                    break;
                case CouplingMode.DC:
                    value = 0x02;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// ADC增益
        /// </summary>
        private byte GetADCGain(GainRange gain)
        {
            // The codes are positions in the gain list, not the gain factor: x5 is sent as 0x04
            // and x10 as 0x05.
            byte value = 0x00;
            switch (gain)
            {
                case GainRange.x1:
                    value = 0x01;
                    break;
                case GainRange.x2:
                    value = 0x02;
                    break;
                case GainRange.x4:
                    value = 0x03;
                    break;
                case GainRange.x5:
                    value = 0x04;
                    break;
                case GainRange.x10:
                    value = 0x05;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// DAC增益
        /// </summary>
        private byte GetGainValue(GainRange gain)
        {
            // Same table as GetADCGain, but only GetDACCmd calls this one, so editing either table
            // changes only its own command.
            byte value = 0x00;
            switch (gain)
            {
                case GainRange.x1:
                    value = 0x01;
                    break;
                case GainRange.x2:
                    value = 0x02;
                    break;
                case GainRange.x4:
                    value = 0x03;
                    break;
                case GainRange.x5:
                    value = 0x04;
                    break;
                case GainRange.x10:
                    value = 0x05;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// 电压单位
        /// </summary>
        private byte GetVoltageUnit(VoltageUnit unit)
        {
            // Codes follow the order mV 1, V 2, uV 3, not magnitude. Amplitude, common voltage and
            // static voltage all use this table.
            byte value = 0x00;
            switch (unit)
            {
                case VoltageUnit.mV:
                    value = 0x01;
                    break;
                case VoltageUnit.V:
                    value = 0x02;
                    break;
                case VoltageUnit.uV:
                    value = 0x03;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// 触发模式
        /// </summary>
        private byte GetTrigger(TriggerMode trigger)
        {
            // None and any unmatched mode both produce 0x00.
            byte value = 0x00;
            switch (trigger)
            {
                case TriggerMode.None:
                    value = 0x00;
                    break;
                case TriggerMode.External:
                    value = 0x01;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// 信号连接通道
        /// </summary>
        private byte GetDirection(Direction direction)
        {
            // GetConnectCmd calls this once for each of the source, capture, loopback and PMU
            // paths. INPUT and an unmatched direction both give 0x00.
            byte value = 0x00;
            switch (direction)
            {
                case Direction.INPUT:
                    value = 0x00;
                    break;
                case Direction.OUTPUT:
                    value = 0x01;
                    break;
                case Direction.GND:
                    value = 0x02;
                    break;
                case Direction.HIZ:
                    value = 0x03;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// 拆分整型数值
        /// </summary>
        private List<byte> Int32ToInt16(int source)
        {
            // Sends only the low 16 bits, high byte first. For example, 1000 (0x03E8) becomes
            // 0x03, 0xE8, and 70000 (0x11170) becomes 0x11, 0x70, so its upper bits are lost. A
            // negative value such as -1 becomes 0xFF, 0xFF.
            return new List<byte>
            {
                 (byte)(source >> 8),
                 (byte)source
            };
        }
        /// <summary>
        /// Sends all four bytes, most significant first. For example, 74565 (0x12345) becomes 00 01
        /// 23 45.
        /// </summary>
        private List<byte> Int32To4Byte(int source)
        {
            return new List<byte>
            {
                 (byte)(source >>24),
                 (byte)(source >> 16),
                 (byte)(source >> 8),
                 (byte)source
            };
        }

        #endregion

        /// <summary>
        /// 配置DCSource或DCMeter或WAVEFORM函数
        /// </summary>
        public List<byte> GetDCOrACFunctionCmd(int[] channels, DACOrADCSel sel, RunState state, int startIndex = 0x00)
        {
            // The frame is 0x0A, 0x05, the channel count, one byte per channel, the start index,
            // the function code and the run-state code. Both the count and each channel number are
            // cast to byte, so only their low 8 bits are sent. A list of 256 channels would send a
            // count of 0.
            List<byte> cmdBytes = new List<byte>()
            {
                // 命令头
                ALL_CMD_HEAD,
                DACOrADC_FUNCTION_CMD_HEAD,
                // 通道数和通道号
                (byte)channels.Length,
            };
            // Channels are written in array order, so the frame's channel order follows the
            // caller's array.
            for (int i = 0; i < channels.Length; i++)
            {
                cmdBytes.Add((byte)channels[i]);
            }
            // 起始索引
            cmdBytes.Add((byte)startIndex);
            // DCSource, DCMeter and WAVEFORM map to 1, 2 and 3. An unmatched selection adds no
            // byte at all, which makes the frame one byte shorter than usual.
            switch (sel)
            {
                case DACOrADCSel.DCSource:
                   cmdBytes.Add( 0x01);
                    break;
                case DACOrADCSel.DCMeter:
                    cmdBytes.Add(0x02);
                    break;
                case DACOrADCSel.WAVEFORM:
                    cmdBytes.Add(0x03);
                    break;
                default:
                    break;
            }
            // As with the function code, an unmatched run state adds no byte instead of a zero
            // byte.
            switch (state)
            {
                case RunState.Asynchronous:
                    cmdBytes.Add( 0x01);
                    break;
                case RunState.Synchronous:
                    cmdBytes.Add(0x02);
                    break;
                default:
                    break;
            }
            return cmdBytes; 
        }

        /// <summary>
        ///复位
        /// </summary>
        public List<byte> Reset()
        {
            // A two-byte frame, 0x0A 0x06, with no payload.
            List<byte> cmdBytes = new List<byte>()
            {
                
                ALL_CMD_HEAD,
                INITIAL_CMD_HEAD

            };
            return cmdBytes;
        }

        /// <summary>
        ///配置外连
        /// </summary>
        public List<byte> GetConnectCmd(int[] channels, Direction source, Direction capture  ,Direction loopback ,Direction pmu )
        {
            // Layout: 0x0A, 0x07, the channel count, the channel bytes, then four direction bytes
            // in the fixed order source, capture, loopback, PMU. For example, channels {1, 2} with
            // OUTPUT, INPUT, GND, HIZ give 0A 07 02 01 02 01 00 02 03.
            List<byte> cmdBytes = new List<byte>()
            {
                // 命令头
                ALL_CMD_HEAD,
                // 设备配置命令头
                 CONNECT_CMD_HEAD,
                // 通道数和通道索引
                 (byte)channels.Length,

            };
            for (int i = 0; i < channels.Length; i++)
            {
                cmdBytes.Add( (byte)channels[i]);
            }
            //连接方式
            cmdBytes.Add(GetDirection(source));   //Source连接方式      
            // The order of these four Add calls sets the byte positions in the frame, so
            // reordering them changes which path each code applies to.
            cmdBytes.Add(GetDirection(capture));   //Capture连接方式
            cmdBytes.Add(GetDirection(loopback));   //Loopback连接方式
            cmdBytes.Add(GetDirection(pmu));   //PMU连接方式

            return cmdBytes;
        }

        /// <summary>
        /// Uses the same 0x07 command byte as GetConnectCmd. The frame differs from a connect frame
        /// only in lacking the four trailing direction bytes.
        /// </summary>
        public List<byte> GetDisConnectCmd(int[] channels)
        {
            List<byte> cmdBytes = new List<byte>()
            {
                // 命令头
                ALL_CMD_HEAD,
                // 设备配置命令头
                 CONNECT_CMD_HEAD,
                // 通道数和通道索引
                 (byte)channels.Length,

            };
            for (int i = 0; i < channels.Length; i++)
            {
                cmdBytes.Add((byte)channels[i]);
            }

            return cmdBytes;
        }

        /// <summary>
        ///波形切换命令
        /// </summary>
        public List<byte> GetWaveformCmd(int waveformNum ,int[] startAdress ,int[] depth )
        {
            // Layout: 0x0A, 0x08, the waveform count, then 8 bytes per waveform: start address,
            // then depth, each as four big-endian bytes. The total length is 3 + 8 × waveformNum.
            List<byte> cmdBytes = new List<byte>()
            {
                ALL_CMD_HEAD,
                WAVE_FORM_CMD_HEAD,
                (byte)waveformNum,
            };
            // The loop runs to waveformNum, not to the array lengths. Both arrays therefore need
            // at least waveformNum elements, or indexing throws IndexOutOfRangeException. A count
            // of 0 gives a three-byte frame.
            for (int i = 0; i < waveformNum; i++)
            {
                // For example, one waveform with start 0x100 and depth 0x400 adds 00 00 01 00 00
                // 00 04 00.
                cmdBytes.AddRange(Int32To4Byte(startAdress[i]));
                cmdBytes.AddRange(Int32To4Byte(depth[i]));
            }
            return cmdBytes;
        }

        /// <summary>
        ///波形下载命令
        /// </summary>
        public List<byte> GetWaveformLoadCmd(int waveform, DataSource source, PrimitiveWaveType wave, VoltageUnit amplitudeUnit, double amplitude, RomWaveFrequencyUnit frequencyUnit, double frequency, double phase, int depth, int waveformData)
        {
            // Layout: 0x0A, 0x09, the waveform number byte, then the data source code (Generate 1,
            // User 2), then a payload whose shape depends on the source.
            List<byte> cmdBytes = new List<byte>()
            {
                ALL_CMD_HEAD,
                WAVE_FORM_LOAD_HEAD,
                
            };
            cmdBytes.Add((byte)waveform);
            switch (source)
            {
                case DataSource.Generate:
                    cmdBytes.Add(0x01);
                    break;
                case DataSource.User:
                    cmdBytes.Add(0x02);
                    break;
                default:
                    break;
            }

            // For generated data, the fields are: wave type (Sine 1, Pulse 2, Triangle 3),
            // amplitude unit, two amplitude bytes, frequency unit, two frequency bytes and one
            // phase byte. That is nine bytes when every enum matches.
            if (source == DataSource.Generate)
            {
                //波形类型
                switch (wave)
                {
                    case PrimitiveWaveType.Sine:
                        cmdBytes.Add(0x01);
                        break;
                    case PrimitiveWaveType.Pulse:
                        cmdBytes.Add(0x02);
                        break;
                    case PrimitiveWaveType.Triangle:
                        cmdBytes.Add(0x03);
                        break;
                    default:
                        break;
                }
                cmdBytes.Add(GetVoltageUnit(amplitudeUnit));  //幅值
                // The cast to int drops the fraction before the 16-bit split, so an amplitude of
                // 2.7 is sent as 00 02. Fractional values have to be expressed with a smaller
                // unit.
                cmdBytes.AddRange(Int32ToInt16((int)amplitude));
                // Uses the same Hz 1, kHz 2 codes as GetRomWaveFrequencyUnit, written out inline.
                switch (frequencyUnit)
                {
                    case RomWaveFrequencyUnit.Hz:
                        cmdBytes.Add(0x01);
                        break;
                    case RomWaveFrequencyUnit.kHz:
                        cmdBytes.Add(0x02);
                        break;
                    default:
                        break;
                }
                cmdBytes.AddRange(Int32ToInt16((int)frequency));
                // The phase goes out as a single byte, so a phase of 90.0 is sent as 0x5A.
                cmdBytes.Add((byte)phase);
            }
            else if (source == DataSource.User)
            {
                // For user data, the same four-byte value is written depth times, so the payload
                // is 4 × depth bytes. For example, depth 3 with data 0x10 gives 00 00 00 10 three
                // times. A depth of zero or less adds nothing.
                for (int i = 0; i < depth; i++)
                {
                    cmdBytes.AddRange(Int32To4Byte(waveformData));
                }
            }
           
            return cmdBytes;
        }

        /// <summary>
        ///ADC读回
        /// </summary>
        public List<byte> GetADCReadBackCmd(int channel, PerformanceMode mode)
        {
            // Layout: 0x0A, 0x0A, the channel byte, and the mode code (HighPrecision 1, HighSpeed
            // 2). Another mode leaves a three-byte frame.
            List<byte> cmdBytes = new List<byte>()
            {
                ALL_CMD_HEAD,
                ADC_READBACK_HEAD,
            };
            cmdBytes.Add( (byte)channel);
            switch (mode)
            {
                case PerformanceMode.HighPrecision:
                    cmdBytes.Add(0x01);
                    break;
                case PerformanceMode.HighSpeed:
                    cmdBytes.Add(0x02);
                    break;
                default:
                    break;
            }

            return cmdBytes;
        }

        /// <summary>
        ///读取DNA
        /// </summary>
        public List<byte> GetArmDNAReadCmd()
        {
            // A two-byte request, 0x0A 0x0B, with no payload.
            List<byte> cmdBytes = new List<byte>()
            {
                ALL_CMD_HEAD,
                ARMDNA_READ_HEAD,
            };
            return cmdBytes;
        }

        /// <summary>
        /// 配置DAC函数
        /// </summary>
        public List<byte> GetDACCmd(
            PerformanceMode mode,
            int[] channels ,
            SampleUnit unit ,
            double sampleFrequency ,
            WaveformType waveform,
            DACFilterRange dacFilterRange,
            GainRange gain,
            VoltageUnit commonVoltageUnit,
            double commonVoltage,
            TriggerMode trigger,
            VoltageUnit staticVoltageUnit,
            double staticVoltage,
            RomWaveFrequencyUnit romWaveFrequencyUnit,
            double frequency)
        {
            // HighPrecision selects 0x01; any other mode falls to the high-speed byte 0x02.
            byte modeByte = mode == PerformanceMode.HighPrecision ? DAC_HIGHPRECISION_CMD_HEAD : DAC_HIGHSPEED_CMD_HEAD;

            // After the channel list come 16 fixed bytes, in this order: sample unit, sample
            // frequency (2), waveform, filter, gain, common voltage unit, common voltage (2),
            // trigger, static voltage unit, static voltage (2), frequency unit, frequency (2). The
            // whole frame is therefore 3 + channels + 16 bytes.
            List<byte> cmdBytes = new List<byte>()
            {
                // 命令头
                ALL_CMD_HEAD,
                // 设备配置命令头
                modeByte,
                // 通道数和通道索引
                 (byte)channels.Length,

            };
            for (int i = 0; i < channels.Length; i++)
            {
                // Channel numbers are truncated to their low byte, as in the other channel-list
                // frames.
                cmdBytes.Add( (byte)channels[i]);
            }
            //采样参数
            cmdBytes.Add(GetSampleUnit(unit)); //取样单位
            //取样频率
            cmdBytes.AddRange(Int32ToInt16((int)sampleFrequency));
            //波形
            cmdBytes.Add(GetWaveform(waveform));
            //DAC滤波器
            cmdBytes.Add(GetFilterSelDAC(dacFilterRange));
            //增益
            cmdBytes.Add(GetGainValue(gain));
            //偏移电压单位
            cmdBytes.Add(GetVoltageUnit(commonVoltageUnit));
            //偏移电压
            cmdBytes.AddRange(Int32ToInt16((int)commonVoltage));
            //触发模式
            cmdBytes.Add(GetTrigger(trigger));
            //静态电压单位
            cmdBytes.Add(GetVoltageUnit(staticVoltageUnit));
            //静态电压
            cmdBytes.AddRange(Int32ToInt16((int)staticVoltage));
            //波形频率单位
            cmdBytes.Add(GetRomWaveFrequencyUnit(romWaveFrequencyUnit));
            //波形频率
            cmdBytes.AddRange(Int32ToInt16((int)frequency));

            // Numeric fields are sent as whole numbers in their chosen unit. For example, a sample
            // frequency of 100.0 with kHz becomes 0x02, 0x00, 0x64, and 100.5 is sent the same way
            // because the cast drops the fraction.
            return cmdBytes;
        }

        /// <summary>
        /// 配置ADC函数
        /// </summary>
        public List<byte> GetADCCmd(
            PerformanceMode mode, int[] channels, double adcNum, SampleUnit unit, double sampleFrequency, SampleMode sampleMode, double averageNum, SampleDepthUnit depthUnit, double sampleDepth, ADCFilterRange adcFilterRange , GainRange gain, CouplingMode couplingMode, TriggerMode trigger, RomWaveFrequencyUnit romWaveFrequencyUnit, double frequency)
        {
            // HighPrecision selects 0x03; any other mode falls to the high-speed byte 0x04.
            byte modeByte = mode == PerformanceMode.HighPrecision ? ADC_HIGHPRECISION_CMD_HEAD : ADC_HIGHSPEED_CMD_HEAD;

            // After the channel list come 18 fixed bytes: ADC count, sample unit, sample frequency
            // (2), sample mode, average count, depth unit, sample depth (4), filter, gain,
            // coupling, trigger, frequency unit, frequency (2). The whole frame is 3 + channels +
            // 18 bytes.
            List<byte> cmdBytes = new List<byte>()
            {
                // 命令头
                ALL_CMD_HEAD,
                // 设备配置命令头
                modeByte, //高精度或高速
                // 通道数和通道索引
                 (byte)channels.Length,

            };
            for (int i = 0; i < channels.Length; i++)
            {
                cmdBytes.Add( (byte)channels[i]);
            }
            // The ADC count and average count are cast straight to byte, so each field carries
            // only one byte of its value and drops any fraction. Sample depth is the only field
            // here sent as four bytes.
            cmdBytes.Add((byte)adcNum);//ADC个数
            // The filter byte further on is encoded using the same mode that chose the command
            // byte, so one ADCFilterRange value can yield different codes for 0x03 and 0x04
            // frames.
            cmdBytes.Add(GetSampleUnit(unit));//取样单位
            //取样频率
            cmdBytes.AddRange(Int32ToInt16((int)sampleFrequency));
            //ADC采样模式
            cmdBytes.Add(GetSampleMode(sampleMode));
            //平均次数
            cmdBytes.Add((byte)averageNum);
            //ADC采样深度单位
            cmdBytes.Add(GetSampleDepthUnit(depthUnit));
            //ADC采样深度
            cmdBytes.AddRange(Int32To4Byte((int)sampleDepth));
            //ADC滤波器
            cmdBytes.Add(GetFilterSelADC(adcFilterRange, mode));
            //增益
            cmdBytes.Add(GetADCGain(gain));
            //耦合模式
            cmdBytes.Add(GetCouplingMode(couplingMode));
            //触发模式
            cmdBytes.Add(GetTrigger(trigger));
            //波形频率单位
            cmdBytes.Add(GetRomWaveFrequencyUnit(romWaveFrequencyUnit));
            //波形频率
            cmdBytes.AddRange(Int32ToInt16((int)frequency));

            // Returns a new list on each call, so the caller can append to or send it without
            // affecting later frames.
            return cmdBytes;
        }

        
    }
}
