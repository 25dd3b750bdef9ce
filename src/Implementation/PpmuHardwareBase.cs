/*
 * Builds the byte commands that drive a PPMU board and parses the raw bytes it sends back. The
 * commands cover force, clamp, setting, mark, trigger, average and analog read, and force-offset
 * configuration. Register byte groups come from the PpmuHarewareRegParserBase given to the
 * constructor. The DAC code offset, initial voltage offset, command head and reg flag come from a
 * PPMUVoltageSwitcherBase, which the constructor picks from the high-voltage and TTR flags. Most
 * channel-bearing commands first map logical channel numbers through ConvertToHardwareChannels and
 * then encode them as bitmaps or lists. Apart from the constructors, the base class never writes
 * its fields, so calls keep no state between them.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Hardware.Model.PPMU;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.Enums;
using Ixvotor.Core.Model.Ppmu;
using Ixvotor.Core.Model.Result;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// Derived types must supply the read command and the maximum data length. ParserAnalogRawData
    /// passes that length on when it splits analog replies.
    /// </summary>
    public abstract class PpmuHardwareBase : IPpmuHardware
    {
        #region 字段
        /// <summary>
        /// Every IxvotorException raised in this class is logged through this logger just before it
        /// is thrown.
        /// </summary>
        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// PPMU实时读取命令头，操作类型(读取平均值)
        /// </summary>
        private const byte PPMU_READ_AVERAGE_CMD_HEAD = 0x31;
        /// <summary>
        /// PPMU实时读取命令,64通道
        /// </summary>
        private const byte PPMU_READ_64_CH_AVERAGE_CMD_HEAD = 0x3A;
        /// <summary>
        /// CheckChannelRange and GetPPMUReadAnalogCmd test channel numbers against this range.
        /// GetPpmuSettingMarkCmd uses its Max as the highest channel it marks.
        /// </summary>
        protected RangeInt _channelRange;
        /// <summary>
        /// PPMU实时读取命令头，操作类型(Analog读取平均值)
        /// </summary>
        private byte[] PPMU_READ_ANALOG_CMD_HEAD = new byte[] { 0x0E, 0x3B, 0x02 };
        /// <summary>
        /// Head bytes for the GetPpmuSettingCmd overload that has no delay argument. The field is
        /// protected and not readonly, so derived types can replace it.
        /// </summary>
        protected byte[] OsAndLeakageCmdHead = new byte[] { 0x0E, 0x03 };
        /// <summary>
        /// Both constructors overwrite this initial value with their forceRange argument.
        /// CheckForceRange tests the start value and the final stepped value against it.
        /// </summary>
        protected RangeDouble _forceRange = new RangeDouble
        {
            Max = 13,
            Min = -8
        };
        /// <summary>
        /// Exposed read-only through the PpmuAnalogHardware property as the interface type.
        /// </summary>
        protected PPMU.PpmuAnalogHardware _PpmuAnalogHardware = new PPMU.PpmuAnalogHardware();
        /// <summary>
        /// 用于计算全通道pin的最后一个数据包的长/.
        /// </summary>
        private const int LAST_PACKET_FLAG_LENGTH = 2;

        /// <summary>
        /// The clamp command in GetPpmuClampCmd uses these three values for its repeat config: one
        /// repetition, a delay of 1920 and no step offset. These match the defaults of GetPpmuCmd.
        /// </summary>
        private const int CLAMP_REPEAT_COUNT = 1;
        private const int CLAMP_DELAY_TIME = 1920;
        private const double CLAMP_REPEAT_OFFSET = 0;
        /// <summary>
        /// ConvertToHardwareChannels uses these bounds and the 64 shift to swap blocks 65–128 and
        /// 129–192. For example, 70 becomes 134 and 140 becomes 76.
        /// </summary>
        private const int DEFALUT_ADD_MIN_RANGE = 65;
        private const int DEFALUT_ADD_MAX_RANGE = 128;
        private const int DEFALUT_SUB_MIN_RANGE = 129;
        private const int DEFALUT_SUB_MAX_RANGE = 192;
        private const int DEFAULT_ADD_OR_SUB_VALUE = 64;

        /// <summary>
        /// Number of bytes GetBytesByIndex writes for the delay value in the setting commands.
        /// </summary>
        private const int DELAY_BYTE_COUNT = 0x02;
        // 64通道Force cmd高(-100mV~390mV)量程起始位置，下标从0开始
        private const int HIGH_VOLTAGE_START = 5;
        // 64通道Force cmd高(-100mV~390mV)量程结尾位置
        private const int HIGH_VOLTAGE_END = 11;
        // 64通道Force cmd高(-100mV~390mV)量程 变化位置 Range:0x27; 
        private const int HIGH_VOLTAGE_CHANGE_INDEX = 7;

        // 64通道Force cmd命令中 channel count Byte:1 
        private const int CHANNEL_COUNT_BYTE = 1;
        // 64通道Force cmd命令中 channel value Byte:1 
        private const int CHANNEL_VALUE_BYTE = 1;
        // 64通道Force cmd命令中 单通道PPMU动作重复次数Byte:1 
        private const int TIMES_BYTE = 1;
        // 64通道Force cmd命令中 单通道PPMU动作重复时间Byte:2 
        private const int DELAY_BYTE = 2; 
        // 通道地址补位 往下补
        private const int MAX_ARRAY_INDEX = 0x1F;
        // 字节位数
        private const int BYTE_BIT_COUNT = 0x08;
        // 64通道Force cmd高(-100mV~390mV)量程起始位置，下标从0开始
        private const int START = 0x06;
        // 64通道Force cmd高(-100mV~390mV)量程结尾位置
        private const int END = 0x0C;
        // 64通道Force cmd高(-100mV~390mV)量程 变化位置 Range:0x27; 
        private const int CHANGE_INDEX = 0x08;

        // 64通道Ppmu Clamp开始命令行
        private static readonly byte[] CMD_HEAD = new byte[] { 0x0E, 0xE2 };
        // 标识P21020打开命令
        private static readonly byte[] MARK_OPEN = new byte[] { 0x00, 0x01 };
        // 标识P21020关闭命令
        private static readonly byte[] MARK_CLOSE = new byte[2];

        /// <summary>
        /// Head of GetPpmuTriggerCmd. The trigger-read command uses its own literal head.
        /// </summary>
        private static readonly byte[] TRIGGER_CMD_HEAD = new byte[] { 0x0E, 0xE8 };

        // 启用clamp状态下，发送忽略其他命令
        private static readonly byte[] DEFAULT_CLAMP_CMD = new byte[] { 0x0E, 0xC2 };
        /// <summary>
        /// First bytes of the command built by GetPPMUSettingCmd.
        /// </summary>
        private static readonly byte[] DEFAULT_PPMUSETTING_CMD_HEAD = new byte[] { 0x0E, 0xB3 };
        /// <summary>
        /// Fixed register bytes placed right after the head in every GetPpmuSettingCmd overload and
        /// in the pin-to-pin setting command that has no channel argument.
        /// </summary>
        private static readonly byte[] DEFAULT_PPMUSETTING_REG = new byte[] { 0x00, 0x3F, 0xE4, 0xA0, 0x0F };

        /// <summary>
        /// Set once in the constructor. It is the only source of the DAC code offset, the initial
        /// voltage offset, the command head and the reg-flag bytes.
        /// </summary>
        private PPMUVoltageSwitcherBase _ppmuVoltageSwitcher;

        /// <summary>
        /// Produces every register byte group. It also removes duplicate channels before bitmaps
        /// and trigger lists are built.
        /// </summary>
        private PpmuHarewareRegParserBase _ppmuRegParser;

        #endregion 字段

        #region 属性

        /// <summary>
        /// Read-only view of the analog hardware field.
        /// </summary>
        public IPpmuAnalogHardware PpmuAnalogHardware { get => _PpmuAnalogHardware; }
        /// <summary>
        /// Exposes the same parser that the command builders use.
        /// </summary>
        public PpmuHarewareRegParserBase HarewareRegParser => _ppmuRegParser;

        /// <summary>
        /// Exposes the range used for channel validation and marking.
        /// </summary>
        public RangeInt ChannelRange => _channelRange;

        #endregion 属性

        /// <summary>
        /// Supplied by each derived type. The base class does not call it.
        /// </summary>
        public abstract List<byte> GetPPMUReadCmd();
        /// <summary>
        /// Passed to DCConverHelper.ExtensionMeasureBytes when analog reply bytes are split per
        /// channel.
        /// </summary>
        protected abstract int GetMaxDataLength();

        #region Ctors

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="forceRange"></param>
        /// <param name="channelRange"></param>
        /// <param name="isHighVoltage"></param>
        /// <param name="ppmuTTRMode"></param>
        /// <param name="ppmuRegParser">Ppmu寄存器解析器</param>
        public PpmuHardwareBase(RangeDouble forceRange, RangeInt channelRange, bool isHighVoltage, bool ppmuTTRMode, PpmuHarewareRegParserBase ppmuRegParser)
        {
            this._forceRange = forceRange;
            this._channelRange = channelRange;
            // The factory's choice fixes the DAC and voltage offsets for every command this
            // instance builds.
            _ppmuVoltageSwitcher = PPMUVoltageSwitcherFactory.Create(isHighVoltage, ppmuTTRMode);
            this._ppmuRegParser = ppmuRegParser;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="forceRange"></param>
        /// <param name="isHighVoltage"></param>
        /// <param name="ppmuTTRMode"></param>
        /// <param name="ppmuRegParser">Ppmu寄存器解析器</param>
        public PpmuHardwareBase(RangeDouble forceRange, bool isHighVoltage, bool ppmuTTRMode, PpmuHarewareRegParserBase ppmuRegParser)
        {
            // This overload leaves _channelRange at its default. Channel checks then depend on
            // that default.
            this._forceRange = forceRange;
            _ppmuVoltageSwitcher = PPMUVoltageSwitcherFactory.Create(isHighVoltage, ppmuTTRMode);
            this._ppmuRegParser = ppmuRegParser;
        }
        #endregion Ctors

        #region 检查

        /// <summary>
        /// 检查发送电压值范围
        /// </summary>
        /// <param name="mode">模式</param>
        /// <param name="force">力值MV</param>
        /// <param name="range">量程档位</param>
        /// <param name="vRange">V范围</param>
        /// <param name="stepCount">步进次数</param>
        /// <param name="stepDelay">执行延时时间</param>
        /// <param name="stepOffset">步进偏移MV</param>
        /// <exception cref="IxvotorException"></exception>
        private void CheckForceRange(PpmuMode mode, double force, PpmuIRange range, VRange vRange, int stepCount, int stepDelay, double stepOffset)
        {
            // This is the value after the last step. With a range of -8 to 13, force 5, stepCount
            // 3 and stepOffset 2 give 11, which passes. stepCount 5 gives 15, which throws _20012.
            double nextForce = force + (stepCount * stepOffset);
            if (!_forceRange.IsInRange(force) || !_forceRange.IsInRange(nextForce))
            {
                IxvotorException ixvotorException = new IxvotorException(Level.ERROR, Module.PPMU, "_20012",null, _forceRange,mode,force,range,vRange,stepCount,stepDelay,stepOffset);
                logger.Error(ixvotorException);
                throw ixvotorException;
            }
            // The RANGE100_07V voltage range is accepted only for modes that measure voltage.
            // Other modes throw _20013.
            if (vRange == VRange.RANGE100_07V && !mode.IsMeasureVoltage())
            {
                IxvotorException ixvotorException = new IxvotorException(Level.ERROR, Module.PPMU, "_20013",null, mode, force, range, vRange, stepCount, stepDelay, stepOffset);
                logger.Error(ixvotorException);
                throw ixvotorException;
            }

            // Steps may only go up. A negative offset throws _20031, but only after the range
            // checks have passed, so an out-of-range negative sweep reports _20012 instead.
            if (stepOffset < 0)
            {
                IxvotorException ixvotorException = new IxvotorException(Level.ERROR, Module.PPMU, "_20031",null, mode, force, range, vRange, stepCount, stepDelay, stepOffset);
                logger.Error(ixvotorException);
                throw ixvotorException;
            }
        }

        /// <summary>
        /// 检查通道范围
        /// 注意:Force All Map不需要检查通道
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="force"></param>
        /// <param name="range"></param>
        /// <param name="vRange"></param>
        /// <param name="channnels"></param>
        /// <exception cref="IxvotorException"></exception>
        private void CheckChannelRange(PpmuMode mode, double force, PpmuIRange range, VRange vRange, int[] channnels)
        {
            // force all 不需要检查channels，其他的如果channels为空，则需要检查
            if (mode.IsForceAll()) return;
            // An empty array passes without checks; Max/Min would throw on it. IsContinueCompileCmd
            // stops a null array before it gets here.
            if (channnels.Length != 0)
            {
                // Only the largest and smallest channels are tested. For a min–max range this
                // decides the whole array. The error lists every requested channel.
                if (!_channelRange.IsInRange(channnels.Max()) || !_channelRange.IsInRange(channnels.Min()))
                {
                    IxvotorException ixvotorException = new IxvotorException(Level.ERROR, Module.PPMU, "_20020",null, _channelRange,mode,force,range,vRange,string.Join(",",channnels));
                    logger.Error(ixvotorException);
                    throw ixvotorException;
                }
            }
        }

        /// <summary>
        /// Force-all modes always continue, whatever the channel array holds. Other modes continue
        /// only with a non-null, non-empty array.
        /// </summary>
        private bool IsContinueCompileCmd(PpmuMode mode, int[] channels)
        {
            // Force All Map是全部通道强制，不需要检查Channels是否空
            if (mode.IsForceAll() || (channels != null && channels.Length != 0))
            {
                return true;
            }
            return false;
        }

        #endregion 检查

        #region 辅助方法

        // 创建只读通道reg
        private List<byte> GetPPMUAnalogReadChannelReg(int[] channels, Func<int[], int[]> callBack)
        {
            // Builds a 32-byte bitmap with room for 256 channel bits. The last byte holds the
            // lowest channels.
            byte[] channelIndex = new byte[MAX_ARRAY_INDEX + 1];
            List<byte> resultList = new List<byte>();
            // Channels are first translated by the callback, here ConvertToHardwareChannels, and
            // then have duplicates removed.
            int[] hardwareChannels = callBack != null ? callBack(channels) : null;
            // 因为通道重复不影响流程但占用带宽，所以这里提前去除重复通道
            hardwareChannels = _ppmuRegParser.DistinctChannels(hardwareChannels);
            for (int i = 0; i < hardwareChannels.Length; i++)
            {
                // Example: channel 1 gives index 0, so byte 31 bit 0 is set. Channel 9 sets byte
                // 30 bit 0. Channel 256 sets byte 0 bit 7.
                var index = hardwareChannels[i] - 1;
                var indexArray = MAX_ARRAY_INDEX - (index / BYTE_BIT_COUNT);
                var indexArrayOffset = index % BYTE_BIT_COUNT;
                int bitMask = 0x00;
                bitMask |= 1 << indexArrayOffset;
                // Bits are ORed in, so channels sharing a byte accumulate.
                channelIndex[indexArray] = Convert.ToByte(channelIndex[indexArray] | bitMask);
            }
            resultList.AddRange(channelIndex);
            return resultList;
        }

        private int[] ConvertToHardwareChannels(int[] channels)
        {
            // A null input gives an empty array instead of an exception.
            int[] callChannels = new int[] { };
            if (channels != null)
            {
                callChannels = new int[channels.Length];
                for (var i = 0; i < channels.Length; i++)
                {
                    // Channels 65–128 move up by 64 and channels 129–192 move down by 64. Channel
                    // 10 or channel 200 falls outside both blocks and is copied unchanged.
                    if (DEFALUT_ADD_MIN_RANGE <= channels[i] && channels[i] <= DEFALUT_ADD_MAX_RANGE)
                    {
                        callChannels[i] = channels[i] + DEFAULT_ADD_OR_SUB_VALUE;
                    }
                    else if (DEFALUT_SUB_MIN_RANGE <= channels[i] && channels[i] <= DEFALUT_SUB_MAX_RANGE)
                    {
                        callChannels[i] = channels[i] - DEFAULT_ADD_OR_SUB_VALUE;
                    }
                    else
                    {
                        callChannels[i] = channels[i];
                    }
                }
            }
            // The output is always ascending. For example, {140, 3} maps to {76, 3} and is
            // returned as {3, 76}. The caller's array is read but never written.
            Array.Sort(callChannels);
            return callChannels;
        }

        #endregion 辅助方法

        #region 接口实现

        /// <summary>
        /// Starts from a fixed 14-byte template for voltage or current. It overwrites byte 12 (END)
        /// with the high part of the code and byte 13 with the low part. The templates are rebuilt
        /// on each call, so these writes never carry over between calls.
        /// </summary>
        public virtual List<List<byte>> GetPpmuClampCmd(PpmuClampMode ppmuClampMode, double clampValue)
        {
            int dacCodeOffset = _ppmuVoltageSwitcher.DACCodeOffset;
            List<List<byte>> result = new List<List<byte>> { };
            //GPIO Cilip上锁命令
            byte[] ppmuClampV_Toggle = new byte[] { 0x0E, 0x02, 0x00, 0x3F, 0xE4, 0xA0, 0x0F, 0xDD, 0x91, 0x11, 0x0F, 0xDD, 0xCF, 0xA4 };
            byte[] ppmuClampI_Toggle = new byte[] { 0x0E, 0x02, 0x00, 0x3F, 0xE4, 0xA0, 0x0F, 0x22, 0x33, 0x00, 0x0F, 0xDC, 0xAD, 0x83 };
            byte[] ppmuClampCmd = null;
            switch (ppmuClampMode)
            {
                case PpmuClampMode.V_PPMU_CLAMP:
                    // Voltage clamps convert through GetDacCodeValue with the switcher's DAC
                    // offset. Current clamps use CalcCurrentClamp without an offset.
                    double dacCodeV_clamp = _ppmuRegParser.GetDacCodeValue(clampValue, dacCodeOffset);
                    // The double is divided and then truncated by the byte cast. For example, code
                    // 4660 gives 18 (0x12) here and 52 (0x34) in byte 13.
                    ppmuClampV_Toggle[END] = (byte)(dacCodeV_clamp / 256);
                    ppmuClampV_Toggle[13] = (byte)(dacCodeV_clamp % 256);//底数
                    ppmuClampCmd = ppmuClampV_Toggle;
                    break;

                case PpmuClampMode.I_PPMU_CLAMP:
                    double dacCodeI_clamp = _ppmuRegParser.CalcCurrentClamp(clampValue);
                    ppmuClampI_Toggle[END] = (byte)(dacCodeI_clamp / 256);
                    ppmuClampI_Toggle[13] = (byte)(dacCodeI_clamp % 256);
                    ppmuClampCmd = ppmuClampI_Toggle;
                    break;

                case PpmuClampMode.V_PPMU_CLAMP_HIGHER:
                    // The HIGHER templates differ from the plain ones only at index 11.
                    ppmuClampV_Toggle = new byte[] { 0x0E, 0x02, 0x00, 0x3F, 0xE4, 0xA0, 0x0F, 0xDD, 0x91, 0x11, 0x0F, 0xD5, 0xCF, 0xA4 };
                    double dacCodeV_clampH = _ppmuRegParser.GetDacCodeValue(clampValue, dacCodeOffset);
                    ppmuClampV_Toggle[END] = (byte)(dacCodeV_clampH / 256);
                    ppmuClampV_Toggle[13] = (byte)(dacCodeV_clampH % 256);//底数
                    ppmuClampCmd = ppmuClampV_Toggle;
                    break;

                case PpmuClampMode.I_PPMU_CLAMP_HIGHER:
                    ppmuClampI_Toggle = new byte[] { 0x0E, 0x02, 0x00, 0x3F, 0xE4, 0xA0, 0x0F, 0x22, 0x33, 0x00, 0x0F, 0xD4, 0xAD, 0x83 };
                    double dacCodeI_clampH = _ppmuRegParser.CalcCurrentClamp(clampValue);
                    ppmuClampI_Toggle[END] = (byte)(dacCodeI_clampH / 256);
                    ppmuClampI_Toggle[13] = (byte)(dacCodeI_clampH % 256);
                    ppmuClampCmd = ppmuClampI_Toggle;
                    break;

                // Any other clamp mode throws _20014.
                default:
                    IxvotorException ixvotorException = new IxvotorException(Level.ERROR, Module.PPMU, "_20014",null, ppmuClampMode);
                    logger.Error(ixvotorException);
                    throw ixvotorException;
            }
            // The returned outer list always holds exactly one command.
            result.Add(ppmuClampCmd.ToList());
            return result;
        }

        /// <summary>
        /// 获取Ppmu Clamp命令
        /// 注意：log数据生成接口真实调用都用的是这个函数
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="mode"></param>
        /// <param name="iRange"></param>
        /// <param name="vRange"></param>
        /// <param name="clampValue"></param>
        /// <param name="isClampHigh">true为钳制Force 电压或电流的上限Default为fasle</param>
        /// <returns>PPMUClamp命令集合</returns>
        public virtual List<List<byte>> GetPpmuClampCmd(int[] channels, PpmuMode mode, PpmuIRange iRange, VRange vRange, double clampValue, bool isClampHigh, bool isOsPinToPinClamp)
        {
            // Builds a single clamp command. The groups are appended in this order: clamp head,
            // system reg with clip off, mode/range reg, default flags with clip off, clamp type
            // byte, trimmed DAC reg, repeat config and channel config.
            int dacCodeOffset = _ppmuVoltageSwitcher.DACCodeOffset;
            int initVoltageOffset = _ppmuVoltageSwitcher.InitVoltageOffsetValue;
            List<List<byte>> result = new List<List<byte>> { };
            PPMUForceRegMode ppmuForceRegMode = mode.GetForceModeReg();
            List<byte> ppmuClampCmd = new List<byte>(DEFAULT_CLAMP_CMD);
            List<byte> systemReg = _ppmuRegParser.GetSystemReg(vRange, false);
            List<byte> modeRangeReg = _ppmuRegParser.GetModeRangeReg(mode, iRange);
            // Clamp情况 We 0Channel Forece Mode Flag Not set Byte 9,Bit2
            List<byte> defaultFlagReg = _ppmuRegParser.GetDefaultFlagConfig(false);
            // The DAC reg is computed for the clamp variant of the force mode, with the clamp
            // value as its level.
            List<byte> dacReg = _ppmuRegParser.GetDacReg(ppmuForceRegMode.GetClampForceMode(), clampValue, iRange, dacCodeOffset);
            dacReg.RemoveAt(0);// PPMU_DAC_Config_n指令的8 bit 其实一个指令里面包括两条参数 command0 来指导command 1,去掉了这一byte直接写0x14指令格式正确，讨论过这个点保留
            // 确保只有一个clamp指令，不然影响运行时序
            List<byte> rptConfig = _ppmuRegParser.GetRptConfig(CLAMP_REPEAT_COUNT, CLAMP_DELAY_TIME, CLAMP_REPEAT_OFFSET, dacCodeOffset, initVoltageOffset);

            List<byte> channelConfig = new List<byte> { };
            // The OS pin-to-pin path maps and sorts the channels first and hands them over
            // directly. The normal path passes ConvertToHardwareChannels as a callback so the
            // parser maps them itself.
            if (isOsPinToPinClamp)
            {
                channels = ConvertToHardwareChannels(channels);
                channelConfig = _ppmuRegParser.GetOsPinToPinChannelConfig(channels);
            }
            else
            {
                channelConfig = _ppmuRegParser.GetChannelConfig(channels, ConvertToHardwareChannels);
            }
            ppmuClampCmd.AddRange(systemReg);
            ppmuClampCmd.AddRange(modeRangeReg);
            ppmuClampCmd.AddRange(defaultFlagReg);
            ppmuClampCmd.Add(_ppmuRegParser.GetClampTypeReg(mode, isClampHigh));
            ppmuClampCmd.AddRange(dacReg);
            ppmuClampCmd.AddRange(rptConfig);
            ppmuClampCmd.AddRange(channelConfig);

            // As with the other overload, only one command is returned.
            result.Add(ppmuClampCmd);
            return result;
        }

        /// <summary>
        /// 获取Ppmu 命令
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="mode"></param>
        /// <param name="force"></param>
        /// <param name="range"></param>
        /// <param name="vRange"></param>
        /// <param name="clampMin"></param>
        /// <param name="clampMax"></param>
        /// <param name="ppmuRegFlag"></param>
        /// <param name="ppmuOffset">ppmu偏置量(converter模块使用)</param>
        /// <returns>命令集合</returns>
        public virtual List<byte> GetPpmuCmd(int[] channels, PpmuMode mode, double force, PpmuIRange range, VRange vRange, double clampMin, double clampMax, byte ppmuRegFlag, bool ppmuOffset = false, int repeatCount = 1, int delayTime = 1920, double repeatOffset = 0)
        {
            // Offsets are read before the early return but are used only once the checks pass.
            int dacCodeOffset = _ppmuVoltageSwitcher.DACCodeOffset;
            int initVoltageOffset = _ppmuVoltageSwitcher.InitVoltageOffsetValue;
            // A null or empty channel array outside force-all mode yields an empty command. No
            // range checks are made in that case.
            if (!IsContinueCompileCmd(mode, channels))
            {
                return new List<byte>();
            }
            // The force and step checks run before the channel check. A call that breaks both
            // rules therefore reports the force error.
            CheckForceRange(mode, force, range, vRange, repeatCount, delayTime, repeatOffset);
            CheckChannelRange(mode, force, range, vRange, channels);
            List<byte> result = new List<byte>();
            // Force-all modes turn on the clip setting in both the system reg and the default flag
            // config.
            bool isRegClipWhenFAby = mode.IsForceAll();// FAby模式是是否下锁Clip
            List<byte> systemReg = _ppmuRegParser.GetSystemReg(vRange, isRegClipWhenFAby);
            PPMUForceRegMode ppmuForceRegMode = mode.GetForceModeReg();
            // 注意:这里Vo模式与Force_All Map Flag计算不一样
            if (mode.IsForceAll())
            {
                // The force-all command has no repeat config and no channel config. The DAC and
                // mode bytes apply without channel selection.
                List<byte> ppmuCmdHead = _ppmuVoltageSwitcher.AddCmdHead(mode.IsForceAll(), ppmuOffset);
                result.AddRange(ppmuCmdHead);
                result.AddRange(_ppmuVoltageSwitcher.AddPpmuRegFlag(ppmuRegFlag, ppmuOffset));
                /*******Force All Map不需要配置Channels*******/
                List<byte> modeRangeReg = _ppmuRegParser.GetModeRangeReg(mode, range);
                // DAC配置命令组成规则
                List<byte> dacReg = _ppmuRegParser.GetDacReg(ppmuForceRegMode, force, range, dacCodeOffset);
                result.AddRange(systemReg);
                result.AddRange(modeRangeReg);
                result.AddRange(_ppmuRegParser.GetDefaultFlagConfig(isRegClipWhenFAby));
                result.AddRange(dacReg);
            }
            else
            {
                List<byte> ppmuCmdHead = _ppmuVoltageSwitcher.AddCmdHead(mode.IsForceAll(), ppmuOffset);
                result.AddRange(ppmuCmdHead);
                result.AddRange(_ppmuVoltageSwitcher.AddPpmuRegFlag(ppmuRegFlag, ppmuOffset));
                // A mode that does not appear in this switch leaves the result holding only the
                // head and reg-flag bytes.
                switch (mode)
                {
                    case PpmuMode.FVMI:
                    case PpmuMode.FIMV:
                    case PpmuMode.CMV:
                        List<byte> modeRangeReg = _ppmuRegParser.GetModeRangeReg(mode, range);
                        List<byte> dacReg = _ppmuRegParser.GetDacReg(ppmuForceRegMode, force, range, dacCodeOffset);
                        List<byte> rptConfig = _ppmuRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, dacCodeOffset, initVoltageOffset);
                        List<byte> channelConfig = _ppmuRegParser.GetChannelConfig(channels, ConvertToHardwareChannels);
                        result.AddRange(systemReg);
                        result.AddRange(modeRangeReg);
                        result.AddRange(_ppmuRegParser.GetDefaultFlagConfig(isRegClipWhenFAby));
                        result.AddRange(dacReg);
                        result.AddRange(rptConfig);
                        result.AddRange(channelConfig);
                        break;
                    case PpmuMode.CMV_200mA_CLAMP:
                    case PpmuMode.FIMV_Voltage_Stable:
                        modeRangeReg = _ppmuRegParser.GetModeRangeReg(mode, range);
                        dacReg = _ppmuRegParser.GetDacReg(ppmuForceRegMode, force, range, dacCodeOffset);
                        rptConfig = _ppmuRegParser.GetRptConfig(repeatCount, delayTime, repeatOffset, dacCodeOffset, initVoltageOffset);
                        channelConfig = _ppmuRegParser.GetChannelConfig(channels, ConvertToHardwareChannels);
                        // For these two modes the first three DAC bytes are replaced with fixed
                        // values, so the force value does not reach them. It is still
                        // range-checked by CheckForceRange.
                        dacReg[0] = 0xC8;
                        dacReg[1] = 0x80;
                        dacReg[2] = 0x00;
                        result.AddRange(systemReg);
                        result.AddRange(modeRangeReg);
                        result.AddRange(_ppmuRegParser.GetDefaultFlagConfig(isRegClipWhenFAby));
                        result.AddRange(dacReg);
                        result.AddRange(rptConfig);
                        result.AddRange(channelConfig);
                        break;
                    default: break;
                }
            }
            return result;
        }



        /// <summary>
        /// 获取PpmuSettingCmd
        /// </summary>
        /// <param name="ppmuMode"></param>
        /// <param name="value"></param>
        /// <param name="ppmuRange"></param>
        /// <param name="ppmuSettingMeasureMode"></param>
        /// <returns></returns>
        public virtual List<byte> GetPpmuSettingCmd(PpmuMode ppmuMode, double value, PpmuIRange ppmuRange, PpmuSettingMeasureMode ppmuSettingMeasureMode)
        {
            // Builds a one-channel force command for channel 1 only to take its register bytes.
            // Channel 1 must therefore lie in _channelRange unless the mode is force-all, and the
            // value must pass the force checks.
            byte[] cmdPpmu = GetPpmuCmd(new int[] { 1 }, ppmuMode, value, ppmuRange, VRange.Default, 0, 0, 0b0_00_0_0111, false).ToArray();
            List<byte> result = new List<byte>();
            result.AddRange(OsAndLeakageCmdHead);
            // The OSD measure mode writes 0. Every other measure mode writes 1.
            byte mode = (byte)(ppmuSettingMeasureMode == PpmuSettingMeasureMode.OSD ? 0 : 1);

            result.Add(mode);
            result.AddRange(DEFAULT_PPMUSETTING_REG);
            // Copies six bytes, from index 6 to 11, on either voltage. After the byte at index 8
            // a 0x0F is inserted, giving 7 bytes in all.
            for (int i = START; i < END; i++)
            {
                // The fixed indices 6–11 depend on the layout returned by GetPpmuCmd. A shorter
                // command would throw on array indexing.
                result.Add(cmdPpmu[i]);
                if (i == CHANGE_INDEX)
                {
                    result.Add(0x0f);
                }
            }
            return result;
        }

        public virtual List<byte> GetPpmuSettingCmd(PpmuMode ppmuMode, double value, PpmuIRange ppmuRange, PpmuSettingMeasureMode ppmuSettingMeasureMode, double delay)
        {
            // Like the overload above, it takes its register bytes from a channel-1 force command.
            // The mode flag sits in the third head byte, and the setting regs come from the parser
            // starting at offset 0.
            byte[] cmdPpmu = GetPpmuCmd(new int[] { 1 }, ppmuMode, value, ppmuRange, VRange.Default, 0, 0, 0b0_00_0_0111).ToArray();
            List<byte> result = new List<byte>();
            byte[] osKCmdHead = new byte[] { 0x0E, 0xEB, 0x00 };
            if (ppmuSettingMeasureMode != PpmuSettingMeasureMode.OSD)
            {
                osKCmdHead[2] = 0x01;
            }
            result.AddRange(osKCmdHead);
            result.AddRange(DEFAULT_PPMUSETTING_REG);
            List<byte> cmdPpmuSetting = _ppmuRegParser.GetPPMUSettimgReg(cmdPpmu, 0);
            result.AddRange(cmdPpmuSetting);
            // The delay is appended last as DELAY_BYTE_COUNT bytes.
            result.AddRange(delay.GetBytesByIndex(DELAY_BYTE_COUNT));
            return result;
        }
        public virtual List<byte> GetPpmuSettingCmd(PpmuMode ppmuMode, double value, PpmuIRange ppmuRange, double delayUs)
        {
            // Unlike the overload above, the flag byte depends on whether ppmuMode measures
            // voltage. Voltage modes write 0 and all others write 1.
            byte[] cmdPpmu = GetPpmuCmd(new int[] { 1 }, ppmuMode, value, ppmuRange, VRange.Default, 0, 0, 0b0_00_0_0111).ToArray();
            List<byte> result = new List<byte>();
            byte[] osKCmdHead = new byte[] { 0x0E, 0xEB, 0x00 };
            if (!ppmuMode.IsMeasureVoltage())
            {
                osKCmdHead[2] = 0x01;
            }
            result.AddRange(osKCmdHead);
            result.AddRange(DEFAULT_PPMUSETTING_REG);
            List<byte> cmdPpmuSetting = _ppmuRegParser.GetPPMUSettimgReg(cmdPpmu, 0);
            result.AddRange(cmdPpmuSetting);
            result.AddRange(delayUs.GetBytesByIndex(DELAY_BYTE_COUNT));
            return result;
        }

        /// <summary>
        /// 获取Pin To Pin Ppmu Setting Cmd
        /// </summary>
        /// <param name="ppmuMode"></param>
        /// <param name="value"></param>
        /// <param name="ppmuRange"></param>
        /// <param name="delayUs"></param>
        /// <returns></returns>
        public virtual List<byte> GetPinToPinPpmuSettingCmd(PpmuMode ppmuMode, double value, PpmuIRange ppmuRange, double delayUs)
        {
            // Uses the 0x0E 0xEE head without a mode byte, then appends the setting regs, the
            // delay and a trailing zero.
            byte[] cmdPpmu = GetPpmuCmd(new int[] { 1 }, ppmuMode, value, ppmuRange, VRange.Default, 0, 0, 0b0_00_0_0111).ToArray();
            List<byte> result = new List<byte>();
            byte[] osKCmdHead = new byte[] { 0x0E, 0xEE };
            result.AddRange(osKCmdHead);
            result.AddRange(DEFAULT_PPMUSETTING_REG);
            List<byte> cmdPpmuSetting = _ppmuRegParser.GetPPMUSettimgReg(cmdPpmu, 0);
            result.AddRange(cmdPpmuSetting);
            result.AddRange(delayUs.GetBytesByIndex(DELAY_BYTE_COUNT));
            // Clamp 小电平配置->类似逻辑的P2102配置，Root Cause:ppmu clamp和osPin to Pin V模式处理不一致
            result.Add(0x00);
            return result;
        }

        /// <summary>
        /// 获取Ppmu Marks
        /// </summary>
        /// <param name="markChannels"></param>
        /// <param name="isMark"></param>
        /// <returns></returns>
        public virtual List<byte> GetPpmuSettingMarkCmd(int[] markChannels, bool isMark)
        {
            // Builds a mark command. It contains a 32-byte tristate bitmap, a 32-byte normal
            // bitmap that stays all zero, and then two open or two close pairs.
            List<byte> boardCmd = new List<byte>();
            boardCmd.AddRange(CMD_HEAD);
            byte[] normalModeChannels = new byte[MAX_ARRAY_INDEX + 1];
            byte[] tristateModeChannels = new byte[MAX_ARRAY_INDEX + 1];
            int bitMask = 0xFF;
            // Channels are mapped to hardware numbering before both loops, so the Contains test in
            // markRange compares hardware numbers.
            markChannels = ConvertToHardwareChannels(markChannels);
            foreach (int channel in markChannels)
            {
                bitMask = 0xFF;
                var index = channel - 1;
                var indexArray = MAX_ARRAY_INDEX - (index / BYTE_BIT_COUNT);
                var indexArrayOffset = index % BYTE_BIT_COUNT;
                // The mask has every bit set except the channel's bit. ANDing with it leaves that
                // channel's bit at 0.
                bitMask ^= 1 << indexArrayOffset;
                // 0XFE
                tristateModeChannels[indexArray] = Convert.ToByte(tristateModeChannels[indexArray] & bitMask);
            }

            // Lists every channel from 1 to _channelRange.Max that is not marked. Each of these
            // gets a 1 bit, so marked channels end as 0 and all others as 1. For example, with Max
            // 8 and mark {2}, byte 31 becomes 0xFD.
            var markRange = Enumerable.Range(1, _channelRange.Max).Where(t => !markChannels.Contains(t));
            foreach (int channel in markRange)
            {
                bitMask = 0x00;
                var index = channel - 1;
                var indexArray = MAX_ARRAY_INDEX - (index / BYTE_BIT_COUNT);
                var indexArrayOffset = index % BYTE_BIT_COUNT;
                bitMask |= 1 << indexArrayOffset;
                // 0X01
                tristateModeChannels[indexArray] = Convert.ToByte(tristateModeChannels[indexArray] | bitMask);
            }
            boardCmd.AddRange(tristateModeChannels);
            boardCmd.AddRange(normalModeChannels);
            // Marking appends the open pair twice. Unmarking appends two zero pairs.
            if (isMark)
            {
                boardCmd.AddRange(MARK_OPEN);
                boardCmd.AddRange(MARK_OPEN);
            }
            else
            {
                boardCmd.AddRange(MARK_CLOSE);
                boardCmd.AddRange(MARK_CLOSE);
            }
            return boardCmd;
        }

        /// <summary>
        /// 获取PpmuTrigger
        /// </summary>
        /// <param name="channels">通道集</param>
        /// <param name="times"></param>
        /// <param name="delay"></param>
        /// <returns></returns>
        public List<byte> GetPpmuTriggerCmd(int[] channels, int times, int delay)
        {
            // Duplicates are removed before counting, so the count byte matches the list that
            // follows. Here channels are not mapped to hardware numbering.
            channels=_ppmuRegParser.DistinctChannels(channels);
            List<byte> result = new List<byte>();
            result.AddRange(TRIGGER_CMD_HEAD);
            result.AddRange(channels.Length.GetBytesByIndex(CHANNEL_COUNT_BYTE));
            Array.Sort(channels);
            foreach (int channel in channels)
            {
                // After sorting, each channel is written zero-based in one byte. For example, {3,
                // 1, 3} gives count 2 followed by 0 and 2.
                result.AddRange((channel - 1).GetBytesByIndex(CHANNEL_VALUE_BYTE));
            }
            // The repeat count takes one byte and the delay takes DELAY_BYTE (two) bytes.
            result.AddRange(times.GetBytesByIndex(TIMES_BYTE));
            result.AddRange(delay.GetBytesByIndex(DELAY_BYTE));
            return result;
        }
        /// <summary>
        /// A fixed two-byte command with no parameters.
        /// </summary>
        public List<byte> GetPpmuTriggerReadCmd()
        {
            return new List<byte>() { 0x0E, 0xE9 };
        }

        /// <summary>
        /// 获取读平均值命令
        /// </summary>
        /// <param name="times"></param>
        /// <param name="intervalTime"></param>
        /// <param name="update">true 表示10-12bit读取命令</param>
        /// <returns></returns>
        public List<byte> GetReadAverageCmd(int times, double intervalTime, bool update)
        {
            // The 64-channel form writes times as two bytes, high then low. The other form keeps
            // only times % 256, so 300 becomes 0x01 0x2C in the first and 0x2C in the second.
            List<byte> result = new List<byte> { };
            var cmdHead = update ? PPMU_READ_64_CH_AVERAGE_CMD_HEAD : PPMU_READ_AVERAGE_CMD_HEAD;
            result.Add(0x0E);
            result.Add(cmdHead);
            if (update)
            {
                result.Add((byte)(times / 256));
                result.Add((byte)(times % 256));
            }
            else
            {
                result.Add((byte)(times % 256));
            }
            // The interval is a double, so both parts are truncated by the byte cast. For example,
            // 1000.5 gives 3 and 232.
            result.Add((byte)(intervalTime / 256));
            result.Add((byte)(intervalTime % 256));
            return result;
        }

        /// <summary>
        /// The read count and interval are cast to ushort and reversed from BitConverter's
        /// little-endian order, so on a little-endian machine they go out high byte first.
        /// </summary>
        public List<byte> GetPPMUReadAnalogCmd(int[] channels, int readTimes, int readInterval, MeasureType measureType, int readGroup = 0)
        {
            List<byte> result = new List<byte> { };
            result.AddRange(PPMU_READ_ANALOG_CMD_HEAD);
            result.Add((byte)readGroup);
            result.AddRange(BitConverter.GetBytes((ushort)readTimes).Reverse());
            result.AddRange(BitConverter.GetBytes((ushort)readInterval).Reverse());
            result.Add((byte)measureType);
            // The mode register is added whether or not channels are given. The 32-byte channel
            // bitmap follows only for a non-empty channel array.
            byte modeReg = _ppmuRegParser.GetPPMUReadAnalogChannelModeReg(channels);
            result.Add(modeReg);
            if (channels != null && channels.Length != 0)
            {
                // An out-of-range channel throws _20025.
                if (!_channelRange.IsInRange(channels.Max()) || !_channelRange.IsInRange(channels.Min()))
                {
                    IxvotorException ixvotorException = new IxvotorException(Level.ERROR, Module.PPMU, "_20025", null, _channelRange, readTimes, readInterval);
                    logger.Error(ixvotorException);
                    throw ixvotorException;
                }
                List<byte> readAnalogCmd = GetPPMUAnalogReadChannelReg(channels, ConvertToHardwareChannels);
                result.AddRange(readAnalogCmd);
            }
            return result;
        }

        /// <summary>
        /// 获取Pin To pin Ppmu Setting命令
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="ppmuMode"></param>
        /// <param name="value"></param>
        /// <param name="ppmuRange"></param>
        /// <param name="delayUs"></param>
        /// <returns></returns>
        public virtual List<byte> GetPinToPinPpmuSettingCmd(int[] channels, PpmuMode ppmuMode, double value, PpmuIRange ppmuRange, double delayUs)
        {
            // The groups are appended in this order: 0x0E 0xEE head, pin-to-pin system reg,
            // setting mode/range reg, setting DAC reg with the switcher offset, delay and channel
            // config. Fractional microseconds in delayUs are dropped by the int cast.
            int dacCodeOffset = _ppmuVoltageSwitcher.DACCodeOffset;
            List<byte> captureCmd = new List<byte>() { 0x0E, 0xEE };
            captureCmd.AddRange(_ppmuRegParser.GetPinToPinPpmuSettingSystemReg());            // Clamp 小电平配置
            captureCmd.AddRange(_ppmuRegParser.GetPPMUSettingModeRangeReg(ppmuMode, ppmuRange));
            captureCmd.AddRange(_ppmuRegParser.GettPPMUSettingDacReg(ppmuMode, value, ppmuRange, dacCodeOffset));
            // 不带DC_REPEAT_RUN_COMMAND的DELAY
            captureCmd.AddRange(_ppmuRegParser.GetDelayUsConfig((int)delayUs));
            captureCmd.AddRange(_ppmuRegParser.GetPPMUSettingChannelConfig(channels, ConvertToHardwareChannels));
            return captureCmd;
        }

        public (List<byte[]> result, List<MeasureType> measureType) ParserAnalogRawData(byte[] rawData, int[] channels, MeasureType measureType)
        {
            // The first two bytes of the reply are skipped, so rawData must hold at least two
            // bytes.
            byte[] replyData = new byte[rawData.Length - LAST_PACKET_FLAG_LENGTH];
            Array.Copy(rawData, LAST_PACKET_FLAG_LENGTH, replyData, 0, replyData.Length);
            // The channels reported by GetShareMinChannels are mapped to hardware numbering and
            // sorted before the reply bytes are split among them.
            int[] shareMinChannels = _ppmuRegParser.GetShareMinChannels(channels).ToArray();
            shareMinChannels = ConvertToHardwareChannels(shareMinChannels);
            return DCConverHelper.ExtensionMeasureBytes(replyData, shareMinChannels, measureType, GetMaxDataLength());
        }

        public byte[] ParseMeasureRawData(byte[] rawData, bool isRead64ChannelData)
        {
            // In 64-channel mode the expanded data is returned unless the helper yields null, in
            // which case the code falls back to the byte swap. The computed averages are discarded
            // here.
            if (isRead64ChannelData)
            {
                (byte[] cmdResultData, double[] result64ChannelMeasureResults) = DCConverHelper.ExplandTo256ChannelData(rawData);
                if (cmdResultData != null)
                {
                    return cmdResultData;
                }
            }

            return DCConverHelper.SwapPPMUBytes(rawData);
        }

        public (byte[] data, double[] average) ParseAverageMeasureRawData(byte[] rawData, bool isRead64ChannelData)
        {
            // Returns the helper's data and averages as they are. The other path swaps bytes and
            // returns null averages.
            if (isRead64ChannelData)
            {
                return DCConverHelper.ExplandTo256ChannelData(rawData);
            }

            return (DCConverHelper.SwapPPMUBytes(rawData), null);
        }

        #endregion 接口实现

        public List<byte> GetForceOffsetConfigCmd(ushort fv_mi_delay)
        {
            // Sub-command 0x12 followed by the delay, high byte first. For example, 1000 gives
            // 0x03, 0xE8.
            return new List<byte> { 0x0E, 0xE0, 0x12, (byte)(fv_mi_delay >> 8), (byte)(fv_mi_delay & 0xFF) };
        }

        public List<byte> GetForceOffsetReadConfigCmd(ushort fvmi_avg_times, ushort fvmi_avg_delay)
        {
            // Sub-command 0x13 followed by the averaging count and then the delay, each high byte
            // first.
            return new List<byte> { 0x0E, 0xE0, 0x13, (byte)(fvmi_avg_times >> 8), (byte)(fvmi_avg_times & 0xFF), (byte)(fvmi_avg_delay >> 8), (byte)(fvmi_avg_delay & 0xFF) };
        }

        

        public List<byte> GetPPMUSettingCmd(int[] channels, PpmuMode mode, double force, PpmuIRange range, VRange vRange, double delayUs, TestMode testMode, double otherPinVoltage)
        {
            // The other-pin voltage is converted from V to mV and written as two truncated bytes.
            // For example, 1.2 V gives 1200, written as 4 and 176.
            double otherPinVoltageMV = otherPinVoltage.Convert("V", "mV");
            List<byte> ppmuCmd = new List<byte>(DEFAULT_PPMUSETTING_CMD_HEAD);
            PPMUForceRegMode ppmuForceRegMode = mode.GetForceModeReg();
            int dacCodeOffset = _ppmuVoltageSwitcher.DACCodeOffset;
            bool isRegClipWhenFAby = mode.IsForceAll();// FAby模式是是否下锁Clip
            List<byte> systemReg = _ppmuRegParser.GetSystemReg(vRange, isRegClipWhenFAby);
            // TestMode.Voltage writes 0x01. Any other test mode writes 0x02.
            byte offsetFlagReg = testMode == TestMode.Voltage ? (byte)0x01 : (byte)0x02;
            List<byte> modeRangeReg = _ppmuRegParser.GetModeRangeReg(mode, range);
            List<byte> dacReg = _ppmuRegParser.GetDacReg(ppmuForceRegMode, force, range, dacCodeOffset);
            ppmuCmd.Add(offsetFlagReg);
            ppmuCmd.Add((byte)(otherPinVoltageMV / 256));
            ppmuCmd.Add((byte)(otherPinVoltageMV % 256));
            ppmuCmd.AddRange(systemReg);
            ppmuCmd.AddRange(modeRangeReg);
            // A zero byte fills the position where other commands place the default flag config.
            ppmuCmd.Add(0x00);
            ppmuCmd.AddRange(dacReg);
            ppmuCmd.AddRange(_ppmuRegParser.GetDelayUsConfig((int)delayUs));
            // Force-all modes write two zero bytes in place of the channel config. Other modes
            // encode the mapped channels.
            if (mode.IsForceAll())
            {
                ppmuCmd.Add(0x00);
                ppmuCmd.Add(0x00);
            }
            else
            {
                ppmuCmd.AddRange(_ppmuRegParser.GetPPMUSettingChannelConfig(channels, ConvertToHardwareChannels));
            }
            return ppmuCmd;
        }
    }
}
