/*
 * Builds the byte commands that set a tester's DC levels: the input levels VIH/VIL, the compare
 * levels VOH/VOL, the compare source and the Tmux relay state. Voltages become integer register
 * values: VIH/VIL and the direct VOH/VOL commands use millivolts, and the VohVol prepare path uses
 * tenths of a volt; channels are two-byte indices. Two groups of commands exist: direct commands
 * built per channel, and flow commands that map a DC level number into a fixed register window.
 * The flow commands are assembled in a list and then passed through GetWriteCmd_4K7U, which
 * rewraps most of them. The CloseFlowDelay flag, set through SetCloseFlowDelay, persists across
 * calls on one instance and decides whether each flow block ends with a delay command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;
using Ixvotor.Core.Model;
using DCLevel = Ixvotor.Core.Model.DCLevel;
using Ixvotor.Core.Globalization;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// Holds one VOH/VOL pair, as consumed by GetPrepareVohVolCmds, with equality judged to six
    /// decimal places rather than by exact double comparison.
    /// </summary>
    public class VohVol
    {
        private double _voh;
        private double _vol;
        /// <summary>
        /// Format used by Equals; both values are rendered with six decimals before comparing, so
        /// differences below that precision are ignored.
        /// </summary>
        private readonly string fmt = "0.000000";
        public double Voh
        {
            get
            {
                return this._voh;
            }
            set
            {
                this._voh = value;
            }
        }

        public double Vol
        {
            get
            {
                return this._vol;
            }
            set
            {
                this._vol = value;
            }
        }

        /// <summary>
        /// Returns true only when both Voh and Vol render to the same six-decimal string; null
        /// gives false. Example: 1.0000001 and 1.0000004 both render as "1.000000" and count as
        /// equal, while 1.000001 and 1.000002 do not.
        /// </summary>
        public bool Equals(VohVol other)
        {
            if (other == null)
            {
                return false;
            }
            else
            {
                if (this._voh.ToString(fmt) == other.Voh.ToString(fmt))
                {
                    if (this._vol.ToString(fmt) == other.Vol.ToString(fmt))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Version-one DC level hardware: turns voltages, channels and DC level address numbers into
    /// the byte command lists defined by the constants and builders below.
    /// </summary>
    public class DcLevelHardwareV1 : DCLevelHardwareBase, Ixvotor.Core.Hardware.Interface.IDCLevelHardware, IHardware
    {
        #region LOG
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        #endregion LOG
         #region V107程序的指令
        /// <summary>
        /// Sent unchanged by GetDcLevelCompareSourceCmd when the compare source is selected.
        /// </summary>
        private static readonly byte[] FLOW_CFG_SYN_LS_CMP = new byte[] { 0x0E, 0x55, 0x9F, 0x38 };

        /// <summary>
        /// Sent unchanged by GetDcLevelCompareSourceCmd when the compare source is not selected.
        /// </summary>
        private static readonly byte[] FLOW_CFG_SYN_VOH_CMP = new byte[] { 0x0E, 0x56, 0xAD, 0xA3 };
        #endregion V107程序的指令
        #region V93程序指令
        //概述：设置VIH VIL
        //命令格式：
        //	Cmd：0x29
        //	Data：NN HH LL HH LL….
        //	HHLL：为他的参数，从DC Level表中获取
        private const byte VIH_VIL_VOH_VOL_CMD_HEAD = 0x29;


        /// <summary>
        /// Selector byte placed right after the command head in GetVOHVOLCmdByChannelsAndValues to
        /// mark a VOH command; SET_VOL marks a VOL command.
        /// </summary>
        private const byte SET_VOH = 0x00;

        private const byte SET_VOL = 0x01;
        #endregion 

        #region 字节数组常量
        /// <summary>
        /// Three-byte head that opens every command built by GetVOHVOLCmdByChannelsAndValues.
        /// </summary>
        private static readonly byte[] FOUR_K7_VOHVOL_CMD_HEAD_VOHVOL = new byte[] { 0x0E, 0x29, 0x0F };

        /// <summary>
        /// Head that replaces the first two bytes of every command that GetWriteCmd_4K7U rewrites.
        /// </summary>
        private readonly byte[] DEFALUT_WRITE_4K7_CMD_HEAD = new byte[] { 0x0E, 0x57, 0x0F };
        #endregion
        #region 常数变量
        //VIH VIL固定的电压寄存器范围
        private const int VIH_VIL_DAC_VALID = 1000;

        //VOH VOL固定的电压寄存器范围
        private const int VOH_VOL_DAC_VALID = 1000;

        /// <summary>
        /// Width in bytes of each count, voltage and channel field written through
        /// FunctionHandler.GetBytesByIndex.
        /// </summary>
        private const int VALUE_BYTE_COUNT = 2;  //2 字节传参数
        #endregion

        #region 提供多处调用的全局内容
        /// <summary>
        /// Passes the channel range to the base class; CheckChannel, called before any channel is
        /// encoded, lives there.
        /// </summary>
        public DcLevelHardwareV1(RangeInt channelRange) : base(channelRange)
        {
        }
        /// <summary>
        /// 计算计算的VIH和VIL的dac数据
        /// </summary>
        /// <param name="voltage"></param>
        /// <returns></returns>
        private List<byte> CalcVihVilDacReg(double voltage)
        {
            // Scales volts to millivolts and splits the result into a high byte then a low byte.
            // Example: 1.5 V gives 1500, so 5 and 220 (0x05, 0xDC).
            List<byte> registers = new List<byte>();
            // The cast truncates toward zero, so fractions of a millivolt are dropped.
            int voltageUnit = (int)(voltage * VIH_VIL_DAC_VALID);
            registers.Add((byte)(voltageUnit / 256));   //! Reg. High type 3
            registers.Add((byte)(voltageUnit % 256));   //! Reg. Low type 3
            return registers;
        }
        /// <summary>
        /// 计算的VOH和VOL的dac数据
        /// </summary>
        /// <param name="voltage"></param>
        /// <returns></returns>
        private List<byte> CalcVohVolDacReg(double voltage)
        {
            // Same millivolt scaling as the VIH/VIL path, but the two bytes come from
            // FunctionHandler.GetBytesByIndex rather than an inline split.
            List<byte> registers = new List<byte>();
            int voltageUnit = (int)(voltage * VOH_VOL_DAC_VALID);
            registers.AddRange(FunctionHandler.GetBytesByIndex(voltageUnit, VALUE_BYTE_COUNT));   //! type 3
            return registers;
        }
        private List<byte> CalcChannelReg(int[] channles)
        {
            List<byte> registers = new List<byte>();
            // Each channel is validated by CheckChannel before its two bytes are appended, so
            // checking happens in order and stops at the first failure thrown.
            foreach (var channel in channles)
            {
                CheckChannel(channel);   //! 检查
                registers.AddRange(FunctionHandler.GetBytesByIndex(channel, VALUE_BYTE_COUNT));
            }
            return registers;
        }
        #endregion

        #region 公共方法，以提供给第三方使用
        /// <summary>
        /// 获取VOH VOL指令，可以一次性设置所有通道组的电压
        /// </summary>
        /// <param name="values">电压值</param>
        /// <param name="channelGroups">通道组集合</param>
        /// <param name="isSetVoh">设置VOH</param>
        /// <returns></returns>
        private List<List<byte>> GetVOHVOLCmdByChannelsAndValues(double[] values, List<int[]> channelGroups, bool isSetVoh)
        {

            // values[i] pairs with channelGroups[i]; the counts must match or an ArgumentException
            // is thrown before anything is built.
            int valueCount = values.Length;
            int channelGroupCount = channelGroups.Count;
            if (valueCount != channelGroupCount)
            {
                throw new ArgumentException(string.Format("valueCount不等于channelGroupCount! valueCount={0}, channelGroupCount={1}", valueCount, channelGroupCount));
            }
            List<List<byte>> cmds = new List<List<byte>>();
            // All pairs go into one command, so the returned list always holds exactly one entry.
            // Layout: head, VOH/VOL selector, value count, then for each pair its voltage, its
            // channel count and its channels. Example: one value 2.0 V on channels {1, 2} gives 3
            // + 1 + 2 + 2 + 2 + 4 = 14 bytes.
            List<byte> cmd = new List<byte>();
            cmd.AddRange(FOUR_K7_VOHVOL_CMD_HEAD_VOHVOL);   //V107程序的指令
            cmd.Add(isSetVoh ? SET_VOH : SET_VOL);
            cmd.AddRange(FunctionHandler.GetBytesByIndex(valueCount, VALUE_BYTE_COUNT)); //! 参数值数量 type 3

            for (int i = 0; i < values.Length; i++)
            {
                cmd.AddRange(CalcVohVolDacReg(values[i]));
                cmd.AddRange(FunctionHandler.GetBytesByIndex(channelGroups[i].Length, VALUE_BYTE_COUNT));
                cmd.AddRange(CalcChannelReg(channelGroups[i]));
            }
            cmds.Add(cmd);
            return cmds;
        }
        #region Level准备指令
        /// <summary>
        /// 获取VIH VIL参数准备的指令
        /// </summary>
        /// <param name="dcLevelValues">DC degree config data</param>
        /// <param name="isVih">whether VIH</param>
        /// <param name="vihGain"> default 1</param>
        /// <param name="vilGain"> default 1</param>
        /// <returns>VIH VIL参数准备的指令</returns>
        public List<byte> GetPrepareVihVilCmds(List<double> dcLevelValues, bool isVih, double vihGain, double vilGain)
        {
            //BB 29 00 F0 B0 14 HH LL HH LL HH LL …
            //BB 29 00 0F B0 14 HH LL HH LL HH LL …
            if (dcLevelValues != null && dcLevelValues.Count != 0)
            {
                // Byte 3 selects the target: 0xF0 is kept for VIH and replaced with 0x0F for VIL;
                // the header is rebuilt on every call so the change never carries over.
                byte[] prefixCmds = new byte[] { 0x0E, 0x29, 0x00, 0xF0, 0xB0 };
                if (!isVih)
                {
                    prefixCmds[3] = 0x0F;
                }
                List<byte> Cmds = new List<byte>(prefixCmds);
                // Count of values, then two bytes per value, each value multiplied by the gain
                // chosen from isVih.
                Cmds.Add((byte)dcLevelValues.Count);
                //VIH VIL 乘增益系数
                double gain = isVih ? vihGain : vilGain;
                for (int i = 0; i < dcLevelValues.Count; i++)
                {
                    //1/1000 =0.001  1*0.001=  0.001伏
                    int voltageUnit = (int)(dcLevelValues[i] * VIH_VIL_DAC_VALID * gain);
                    Cmds.Add((byte)(voltageUnit / 256));   //! Reg. High type 3
                    Cmds.Add((byte)(voltageUnit % 256));   //! Reg. Low type 3
                }
                return Cmds;
            }
            else
            {
                // Null or empty input yields an empty command rather than an error.
                return new List<byte>();
            }
        }
        /// <summary>
        /// 获取VOH/VOL电压值的指令
        /// </summary>
        /// <param name="vohVols">集合</param>
        /// <returns>VOH VOL电压值的指令</returns>
        public List<byte> GetPrepareVohVolCmds(List<VohVol> vohVols)
        {
            // Null or empty input returns an empty list, matching GetPrepareVihVilCmds.
            if (vohVols != null && vohVols.Count != 0)
            {
                // Header, one count byte, then for each pair one Voh byte and one Vol byte.
                List<byte> Cmds = new List<byte>(new byte[] { 0x0E, 0x29, 0x01 });
                Cmds.Add((byte)vohVols.Count);
                for (int i = 0; i < vohVols.Count; i++)
                {
                    // Values are scaled to tenths of a volt, not millivolts, and each fits in a
                    // single byte. Example: Voh 2.5 and Vol 0.5 give 25 and 5.
                    Cmds.Add((byte)(vohVols[i].Voh * 10)); //注意
                    Cmds.Add((byte)(vohVols[i].Vol * 10));
                }
                return Cmds;
            }
            else
            {
                return new List<byte>();
            }
        }
        #endregion
        #region 0x57 0F 回写数据准备数据
        /// <summary>
        /// Level 0x57 0F VIH VIL流程前准备指令
        /// </summary>  
        /// <returns></returns>
        public List<List<byte>> GetVihVilCmdByChannel(double vih, double vil, int[] channels, double vihGain, double vilGain)
        {
            // Returns one nine-byte command per channel, in the order given; an empty channel
            // array yields an empty list.
            List<List<byte>> cmds = new List<List<byte>>();
            //每个通道输出一个指令
            foreach (int channel in channels)
            {
                CheckChannel(channel);   //! 检查
                logger.Debug("VIH:{0} VIL:{1} Channel:{2}", vih, vil, channel);
                // Fixed three-byte head followed by six slots: channel at indices 3 and 4, VIL at
                // 5 and 6, VIH at 7 and 8. VIL comes before VIH in this layout.
                byte[] apiCmdVihVilHeaders = new byte[] { 0x0E, 0x29, 0x06, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                List<byte> vihVilCmds = new List<byte>();
                // Channel split high then low. Example: channel 300 gives 1 and 44.
                apiCmdVihVilHeaders[3] = (byte)(channel / 256);        //! Reg. High type 3
                apiCmdVihVilHeaders[4] = (byte)(channel % 256);        //! Reg. Low type 3
                //1/1000 =0.001  1*0.001=  0.001伏
                int voltageUnit = (int)(vil * VIH_VIL_DAC_VALID * vilGain);
                apiCmdVihVilHeaders[5] = (byte)(voltageUnit / 256);   //! Reg. High type 3
                apiCmdVihVilHeaders[6] = (byte)(voltageUnit % 256);   //! Reg. Low type 3
                voltageUnit = (int)(vih * VIH_VIL_DAC_VALID * vihGain);
                apiCmdVihVilHeaders[7] = (byte)(voltageUnit / 256);   //! Reg. High type 3
                apiCmdVihVilHeaders[8] = (byte)(voltageUnit % 256);   //! Reg. Low type 3

                vihVilCmds.AddRange(apiCmdVihVilHeaders);
                cmds.Add(vihVilCmds);
            }
            return cmds;
        }

        /// <summary>
        /// Level 0x57 0F VOH VOL流程前准备指令
        /// </summary>
        /// <returns></returns>
        public List<List<byte>> GetVohVolCmdByChannel(double VOH, double VOL, int[] channels, DCLevel.VOHVOL VOHVOL)
        {
            // Wraps the single channel array as one group and each voltage as a one-element array,
            // so every call below yields exactly one command.
            List<List<byte>> vohvolCmds = new List<List<byte>>();
            var group = new List<int[]>();
            group.Add(channels);
            var vohs = new double[] { VOH };
            var vols = new double[] { VOL };
            switch (VOHVOL)
            {
                // Both levels: the VOH command is added before the VOL command, giving two
                // commands for the same channels.
                case DCLevel.VOHVOL.VOHVOL:
                    vohvolCmds.AddRange(GetVOHVOLCmdByChannelsAndValues(vohs, group, true));
                    vohvolCmds.AddRange(GetVOHVOLCmdByChannelsAndValues(vols, group, false));
                    break;
                case DCLevel.VOHVOL.VOH:
                    vohvolCmds.AddRange(GetVOHVOLCmdByChannelsAndValues(vohs, group, true));
                    break;
                case DCLevel.VOHVOL.VOL:
                    vohvolCmds.AddRange(GetVOHVOLCmdByChannelsAndValues(vols, group, false));
                    break;
                // Any other enum value produces an empty list.
                default:
                    break;
            }
            return vohvolCmds;
        }
        #endregion
        /// <summary>
        /// 0x57 0F Level和Compare源切换，Tmu和Level Shift切换
        /// </summary>  
        /// <param name="compareSource">true：compare  false：Vil</param>
        /// <returns></returns>
        public List<List<byte>> GetDcLevelCompareSourceCmd(bool compareSource)
        {
            // Returns a fresh list copy of one of the two static arrays, so callers that edit the
            // result do not change the shared constants.
            List<List<byte>> cmds = new List<List<byte>>();
            if (compareSource)
            {
                cmds.Add(FLOW_CFG_SYN_LS_CMP.ToList());    //V107程序指令
            }
            else
            {
                cmds.Add(FLOW_CFG_SYN_VOH_CMP.ToList());  //V107程序指令
            }
            return cmds;
        }

        /// <summary>
         /// 0x57 0F DcLevel模块绑定的 Tmux 流程返回
         /// </summary>
        public List<List<byte>> GetDcLevelTmuxCmds(bool leveShift)
        {
            // 0xFF is the relay byte for compare; level shift uses 0.
            byte tmuxRelay = 0xFF;
            if (leveShift)
            {
                logger.Debug("TmuxRelay=level shift");
                tmuxRelay = 0;
            }
            else
            {
                logger.Debug("TmuxRelay=compare");
            }
            // The same relay byte fills all eight slots after the three-byte head, giving an
            // 11-byte command inside a one-element list.
            byte[] Cmds = new byte[] { 0x0E, 0x29, 0x03, tmuxRelay, tmuxRelay, tmuxRelay, tmuxRelay, tmuxRelay, tmuxRelay, tmuxRelay, tmuxRelay };
            return new List<List<byte>>() { Cmds.ToList() };
        }
        #endregion
        #region Fuction二合一底层CMD形成
        #region V107指令扩充
        /// <summary>
        /// Register window for VIH flow addresses; GetFlowDcLevelVihVilCmd adds the DC level number
        /// to the start and requires the result to be below the end.
        /// </summary>
        private readonly int _VIH_STARTADDRESS = 640;  //0x0280
        private readonly int _VIH_ENDADDRESS = 671;    //0x029F
        /// <summary>
        /// VIL window, used the same way as the VIH window.
        /// </summary>
        private readonly int _VIL_STARTADDRESS = 672;  //0x02A0
        private readonly int _VIL_ENDADDRESS = 685;

        /// <summary>
        /// VOH/VOL window; each VOH/VOL level spans eight consecutive addresses from its start.
        /// </summary>
        private readonly int _VOHVOL_STARTADDRESS = 686;  //0x02AE
        private readonly int _VOHVOL_ENDADDRESS = 749;    //0x02ED



        private int VIH_STARTADDRESS
        {
            get { return this._VIH_STARTADDRESS; }
        }

        private int VIH_ENDADDRESS
        {
            get { return this._VIH_ENDADDRESS; }
        }

        private int VIL_STARTADDRESS
        {
            get { return this._VIL_STARTADDRESS; }
        }

        private int VIL_ENDADDRESS
        {
            get { return this._VIL_ENDADDRESS; }
        }

        private int VOHVOL_STARTADDRESS
        {
            get { return this._VOHVOL_STARTADDRESS; }
        }

        private int VOHVOL_ENDADDRESS
        {
            get { return this._VOHVOL_ENDADDRESS; }
        }

        /// <summary>
        /// VOHVOLADDRESSOFFSET is the eight-address span of one VOH/VOL level; subtracting
        /// VOLADDRESSOFFSET from it places the VOL half four addresses after the VOH half.
        /// </summary>
        private const int VOHVOLADDRESSOFFSET = 8;
        private const int VOLADDRESSOFFSET = 4;


        /// <summary>
        /// Start command appended after every start item. Its byte at START_INDEX equals
        /// START_FLAF, so GetWriteCmd_4K7U passes it through unchanged.
        /// </summary>
        private readonly byte[] _START_BEGIN = new byte[] { 0x0E, 0x0E, 0xA0, 0x01, 0x00, 0x00, 0x00, 0x80, 0x00, 0x20,
        0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x01 };

        private byte[] START_BEGIN
        {
            get { return this._START_BEGIN; }
        }

        /// <summary>
        /// TWOK7COUNTCMDHEAD and FORUEK7COUNTCMDHEAD are chosen by GetCmdHead; K7_COUNT is both the
        /// count that selects the latter and the number of copies GetWriteCmd_4K7U repeats.
        /// </summary>
        private const byte TWOK7COUNTCMDHEAD = 0x21;
        private const byte FORUEK7COUNTCMDHEAD = 0x54;
        private const int K7_COUNT = 4;

        #endregion
        #region 固定参数定义
        /// <summary>
        /// 延时结尾是0X80,占第八个字节
        /// </summary>
        private const byte START_FLAF = 0x80;
        /// <summary>
        /// GetWriteCmd_4K7U reads byte 7 of each command to find start commands, and byte 1 to find
        /// flow delay commands.
        /// </summary>
        private const int START_INDEX = 7;
        private const byte FLOW_DELAY_HEAD = 0x61;
        private const int FLOW_DELAY_HEAD_INDEX = 1;
        #endregion
        #region 底层CMD指令格式形成
        /// <summary>
        /// 1\开启VOHVOL的时候，会默认开启流程延时
        /// 2\流程延时自动关闭之后，就应该利用CLOSEFLOW来
        /// 开启，这样的流程才完整.  
        /// </summary>
        private bool CloseFlowDelay = false;
        /// <summary>
        /// Sets the instance-wide flag read by every later flow builder; when true, no
        /// DefaultCmd.FlowDelay command is appended after start commands.
        /// </summary>
        public void SetCloseFlowDelay(bool flowDelay)
        {
            this.CloseFlowDelay = flowDelay;
        }
        /// <summary>
        /// A count of exactly 4 selects FORUEK7COUNTCMDHEAD; any other count, including 0 or
        /// negative, selects TWOK7COUNTCMDHEAD.
        /// </summary>
        private byte GetCmdHead(int k7Count)
        {
            //如果是4k7阻抗，就使用FORUEK7COUNTCMDHEAD指令头
            if (k7Count == K7_COUNT) { return FORUEK7COUNTCMDHEAD; }
            else
            {
                //其他阻抗，就使用TWOK7COUNTCMDHEAD指令头
                return TWOK7COUNTCMDHEAD;
            }
        }
        /// <summary>
        /// VOH-VOL Parameter
        /// </summary>
        /// <param name="k7Count"></param>
        /// <param name="addressCmd"></param>
        /// <returns></returns>
        private byte[] SetVOHTageParaItemSettingCMD(int k7Count, params byte[] addressCmd)
        {
            // Needs at least two address bytes; only the first two are used, at indices 20 and 21
            // of the 25-byte result.
            if (addressCmd.Length < 2)
            {
                throw new ArgumentException("GetVOLTAGE_PARA_ITEM_SETTING 参数长度小于2");
            }

            byte cmdHead = GetCmdHead(k7Count);
            // Identical to the VOL variant except byte 7, which is 0xAA here and 0xAB there.
            return new byte[] { 0x0E, cmdHead, 0x01, 0x01, 0x00, 0x00, 0x00, 0xAA,
        0x00, 0x58, 0xFF, 0xFF, 0xFF, 0xFF, 0xB0, 0x00, 0x00, 0x00,0x00,
        0x00,addressCmd[0], addressCmd[1], 0x00, 0x10, 0x00};
        }
        /// <summary>
        /// VOH-VOL Parameter	
        /// </summary>
        /// <param name="addressCmd"></param>
        /// <returns></returns>
        private byte[] SetVOLTageParaOpItemSettingCMD(int k7Count, byte[] addressCmd)
        {
            if (addressCmd.Length < 2)
            {
                throw new ArgumentException("GetVOLTAGE_PARA_OP_ITEM_SETTING 参数长度小于2");
            }
            byte cmdHead = GetCmdHead(k7Count);
            return new byte[] { 0x0E, cmdHead, 0x01, 0x01, 0x00, 0x00, 0x00, 0xAB,
        0x00, 0x58, 0xFF, 0xFF, 0xFF, 0xFF, 0xB0, 0x00, 0x00,0x00,0x00,
        0x00, addressCmd[0], addressCmd[1], 0x00, 0x10, 0x00 };
        }
        /// <summary>
        /// ACTiming_OutPut_24
        /// </summary>
        /// <returns></returns>
        private byte[] GetACTIMING_FG(int k7Count)
        {
            // An 18-byte command; only byte 1 depends on k7Count. Its byte 7 is not START_FLAF, so
            // it is rewritten by GetWriteCmd_4K7U.
            byte cmdHead = GetCmdHead(k7Count);
            return new byte[] { 0x0E, cmdHead, 0xA0, 0x01, 0x00, 0x00, 0x00, 0x82, 0x00, 0x20,
        0xFF, 0xFF, 0xFF, 0xFF, 0xAA, 0x01, 0x04, 0x04 };
        }

        /// <summary>
        /// ACTiming_OutPut_24
        /// </summary>
        private byte[] GetStartItem(int k7Count)
        {
            // An 18-byte command that differs from START_BEGIN at byte 7 among others, so unlike
            // START_BEGIN it is rewritten by GetWriteCmd_4K7U.
            byte cmdHead = GetCmdHead(k7Count);

            return new byte[] { 0x0E, cmdHead, 0xA0, 0x01, 0x00, 0x00, 0x00, 0x92, 0x00, 0x20,
        0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0xAA, 0x00, 0x02 };
        }

        private byte[] GetCalcDcLevelAddressCmd(int dcLevelAddress)
        {
            // Shifts the address left four bits, then splits it high byte first. Example: 686
            // becomes 10976, giving 42 and 224 (0x2A, 0xE0); the largest window address, 749,
            // stays below 65536 after the shift.
            byte[] apiCmdVohVolAddress = new byte[2];
            dcLevelAddress = dcLevelAddress << 4;
            apiCmdVohVolAddress[0] = (byte)(dcLevelAddress / 256);
            apiCmdVohVolAddress[1] = (byte)(dcLevelAddress % 256);
            return apiCmdVohVolAddress;
        }
        /// <summary>
        /// 流程延时指令和开始指令直接添加，
        /// 其他指令去掉前两个字节后重复4次，加上4K7U写入指令头
        /// </summary>
        /// <returns></returns>
        private List<List<byte>> GetWriteCmd_4K7U(List<List<byte>> allCmd)
        {
            // Commands are taken in order, and each one stays where it was in the output.
            List<List<byte>> writeCmd = new List<List<byte>>();
            for (int i = 0; i < allCmd.Count; i++)
            {
                //以下两种情况，不修改指令，直接添加
                if (allCmd[i][FLOW_DELAY_HEAD_INDEX] == FLOW_DELAY_HEAD)
                {
                    writeCmd.Add(allCmd[i]);
                }
                else if (allCmd[i][START_INDEX] == START_FLAF)
                {
                    writeCmd.Add(allCmd[i]);
                }
                else
                {
                    // The rest are rebuilt as the fixed head plus four copies of the command minus
                    // its first two bytes. Example: a 25-byte setting command leaves 23 bytes,
                    // giving 3 + 92 = 95 bytes; an 18-byte start item gives 3 + 64 = 67.
                    List<byte> cmd = new List<byte>();
                    cmd.AddRange(DEFALUT_WRITE_4K7_CMD_HEAD);
                    // RemoveAt edits the caller's inner list in place, so allCmd is altered after
                    // this call; the byte dropped second is where GetCmdHead placed its header.
                    allCmd[i].RemoveAt(0);  //删除0E
                    allCmd[i].RemoveAt(0);  //删除指令头
                    for (int j = 0; j < K7_COUNT; j++)
                    {
                        cmd.AddRange(allCmd[i]);
                    }
                    writeCmd.Add(cmd);
                }
            }
            return writeCmd;
        }

        /// <summary>
        /// 添加VOHVOL指令，注意，这个寄存器是由另外两个寄存器组成的
        /// </summary>
        /// <param name="dcLevelVOHVOLAddress"></param>
        /// <param name="K7Count"></param>
        private void AddVOHVOLCmd(List<List<byte>> allCmd, int dcLevelVOHVOLAddress, int k7Count, int StartVohVolDelay)
        {
            // Uses four consecutive addresses in two blocks: VOH setting at the given address and
            // VOL op setting at address + 1, then the same pair at + 2 and + 3. Each block ends
            // with a start item, START_BEGIN and, unless CloseFlowDelay is set, a flow delay,
            // giving 8 or 10 commands in all.
            byte[] apiCmdVohVolAddress = GetCalcDcLevelAddressCmd(dcLevelVOHVOLAddress);

            allCmd.Add(SetVOHTageParaItemSettingCMD(k7Count, apiCmdVohVolAddress).ToList());
            dcLevelVOHVOLAddress = dcLevelVOHVOLAddress + 1;
            apiCmdVohVolAddress = GetCalcDcLevelAddressCmd(dcLevelVOHVOLAddress);
            allCmd.Add(SetVOLTageParaOpItemSettingCMD(k7Count, apiCmdVohVolAddress).ToList());

            allCmd.Add(GetStartItem(k7Count).ToList());
            allCmd.Add(START_BEGIN.ToList());

            if (!CloseFlowDelay)
            {
                allCmd.Add(DefaultCmd.FlowDelay(StartVohVolDelay).ToList());
            }


            // Advances past the two addresses used by the first block so the second block does not
            // overwrite them.
            dcLevelVOHVOLAddress = dcLevelVOHVOLAddress + 1; //从下一个地址开始寻址
            apiCmdVohVolAddress = GetCalcDcLevelAddressCmd(dcLevelVOHVOLAddress);
            allCmd.Add(SetVOHTageParaItemSettingCMD(k7Count, apiCmdVohVolAddress).ToList());

            dcLevelVOHVOLAddress = dcLevelVOHVOLAddress + 1; //从下一个地址开始寻址
            apiCmdVohVolAddress = GetCalcDcLevelAddressCmd(dcLevelVOHVOLAddress);
            allCmd.Add(SetVOLTageParaOpItemSettingCMD(k7Count, apiCmdVohVolAddress).ToList());

            allCmd.Add(GetStartItem(k7Count).ToList());
            allCmd.Add(START_BEGIN.ToList());

            if (!CloseFlowDelay)
            {
                allCmd.Add(DefaultCmd.FlowDelay(StartVohVolDelay).ToList());
            }
        }

        /// <summary>
        /// 流程前生成VIH,VIL的电压指令
        /// </summary>
        /// <param name="dcLevelAddressNumber"></param>
        /// <param name="isVih"></param>
        /// <param name="K7Count"></param>
        /// <returns></returns>
        public List<List<byte>> GetFlowDcLevelVihVilCmd(int dcLevelAddressNumber, bool isVih, int k7Count, int StartVihVilDelay)
        {
            // Builds one block: ACTiming command, setting at the level's address, op setting at
            // the next address, start item, START_BEGIN and an optional flow delay, then rewrites
            // the list through GetWriteCmd_4K7U.
            List<List<byte>> allCmd = new List<List<byte>>();

            int dcLevelViHViLAddress = 0;
            int endVihVilAddress = 0;
            //计算vih-vil电压寄存器的地址，高位在前
            if (isVih)
            {
                dcLevelViHViLAddress = VIH_STARTADDRESS;
                endVihVilAddress = VIH_ENDADDRESS;
            }
            else
            {
                dcLevelViHViLAddress = VIL_STARTADDRESS;
                endVihVilAddress = VIL_ENDADDRESS;
            }

            // Example: VIH with level number 3 gives 643, so addresses 643 and 644 are written.
            int vihVilAddress = dcLevelAddressNumber + dcLevelViHViLAddress;

            // The test is strict because address + 1 is also written. For VIH, level number 30
            // gives 670 and passes, while 31 gives 671 and throws.
            if (vihVilAddress < endVihVilAddress)
            {
                allCmd.Add(GetACTIMING_FG(k7Count).ToList());  //! 1 次打通
                byte[] apiCmdVihVilAddress = GetCalcDcLevelAddressCmd(vihVilAddress);

                allCmd.Add(SetVOHTageParaItemSettingCMD(k7Count, apiCmdVihVilAddress).ToList());

                apiCmdVihVilAddress = GetCalcDcLevelAddressCmd(vihVilAddress + 1);
                allCmd.Add(SetVOLTageParaOpItemSettingCMD(k7Count, apiCmdVihVilAddress).ToList());

                allCmd.Add(GetStartItem(k7Count).ToList());
                allCmd.Add(START_BEGIN.ToList());

                if (!CloseFlowDelay)
                {
                    allCmd.Add(DefaultCmd.FlowDelay(StartVihVilDelay).ToList());
                }
            }
            else
            {
                // The message names whichever window was checked; it is logged before the
                // ArgumentException is thrown.
                string alarm = "";
                if (isVih)
                {
                    alarm = string.Format("VIHAddress={0}： out of range[{1},{2}]", vihVilAddress, VIH_STARTADDRESS, VIH_ENDADDRESS);
                }
                else
                {
                    alarm = string.Format("VILAddress={0}： out of range[{1},{2}]", vihVilAddress, VIL_STARTADDRESS, VIL_ENDADDRESS);
                }

                logger.Error(alarm);
                throw new ArgumentException(alarm);
            }

            return GetWriteCmd_4K7U(allCmd);
        }


        /// <summary>
        /// 流程前生成VOH,VOL的电压指令
        /// </summary>
        /// <param name="dcLevelAddressNumber"></param>
        /// <param name="vohvol"></param>
        /// <param name="K7Count"></param>
        /// <returns></returns>
        public List<List<byte>> GetFlowDcLevelVohVolCmd(int dcLevelAddressNumber, DCLevel.VOHVOL vohvol, int k7Count, int StartVohVolDelay)
        {
            List<List<byte>> allCmd = new List<List<byte>>();
            // Example: level number 0 gives 686, covering 686 to 693; the check below allows level
            // numbers up to 56, whose last address is 749.
            int vohVolAddress = VOHVOL_STARTADDRESS + dcLevelAddressNumber;
            // VOH and VOL take 8 addresses from the start; the last of them must be in the window.
            if ((vohVolAddress + VOHVOLADDRESSOFFSET - 1) <= VOHVOL_ENDADDRESS)
            {
                switch (vohvol)
                {
                    // Both levels: ACTiming once, then the VOH half at the start address and the
                    // VOL half four addresses later, using all eight addresses.
                    case DCLevel.VOHVOL.VOHVOL:
                        allCmd.Add(GetACTIMING_FG(k7Count).ToList());  //! 1 次打通
                        AddVOHVOLCmd(allCmd, vohVolAddress, k7Count, StartVohVolDelay);
                        vohVolAddress = vohVolAddress + VOHVOLADDRESSOFFSET - VOLADDRESSOFFSET;  //! VOL地址偏移4
                        AddVOHVOLCmd(allCmd, vohVolAddress, k7Count, StartVohVolDelay);  //! VOH VOL 公用地址
                        break;
                    // VOH alone uses only the first four addresses and adds no ACTiming command,
                    // unlike the combined case.
                    case DCLevel.VOHVOL.VOH:
                        AddVOHVOLCmd(allCmd, vohVolAddress, k7Count, StartVohVolDelay);  //! VOH VOL 公用地址
                        break;
                    case DCLevel.VOHVOL.VOL:
                        // VOL alone starts four addresses after the level's start, the same place
                        // the combined case writes its VOL half.
                        vohVolAddress = vohVolAddress + VOHVOLADDRESSOFFSET - VOLADDRESSOFFSET;  //! VOL地址偏移4
                        AddVOHVOLCmd(allCmd, vohVolAddress, k7Count, StartVohVolDelay);  //! VOH VOL 公用地址
                        break;
                    // Other enum values leave allCmd empty, so an empty list is returned.
                    default:
                        break;
                }
            }
            else
            {
                // Thrown when the eighth address of the level would pass the end of the window;
                // the message reports the start address, not the last one.
                throw new ArgumentOutOfRangeException(string.Format("VOHVOlAddress={0}： out of range[{1},{2}]", vohVolAddress, VOHVOL_STARTADDRESS, VOHVOL_ENDADDRESS));
            }
            return GetWriteCmd_4K7U(allCmd);
        }
        #endregion
        #endregion

        #region 第三方扩充指令，V87参照Fw,v84参考fx，官方没实现
        /// <summary>
        /// 是否关闭DCLevel模块的流程,V87第一条指令
        /// </summary>
        /// <param name="isCloseFlowDelay">true 关闭DcLevel自动延时，代码中要定义延时 false 要代码中主动关闭，不必定义DCLevel延时</param>
        public void CloseDcLevelFlowDelay(bool isCloseFlowDelay)
        {
        }

        /// <summary>
        /// 获取VOH VOL电压值的指令
        /// </summary>
        /// <param name="vohOrVolValues">Voh或者Vol值集合</param>
        /// <param name="isVoh">是否为Voh</param>
        /// <returns>VOH VOL电压值的指令</returns>
        public List<byte> GetPrepareVohVolCmds(List<double> vohOrVolValues, bool isVoh)
        {
            // Always logs and throws an IxvotorException with code "_70139" at Level.L2; no
            // command is returned.
            IxvotorException exception = new IxvotorException(Level.L2, Module.HW, "_70139", null, "DCLevel Prepare VOH VOL", Module.Shell);
            logger.Error(exception);
            throw exception;
        }

        /// <summary>
        ///  获取VOH VOL电压值的指令
        /// </summary>
        /// <param name="vohs">vohs</param>
        /// <param name="vols">vols</param>
        /// <returns></returns>
        public List<byte> GetPrepareVohVolCmds(List<double> vohs, List<double> vols)
        {
            // Same behaviour as the other overload: logs and throws the "_70139" IxvotorException.
            IxvotorException exception = new IxvotorException(Level.L2, Module.HW, "_70139", null, "DCLevel Prepare VOH VOL", Module.Shell);
            logger.Error(exception);
            throw exception;
        }

        /// <summary>
        /// 开始DcLevel流程的指令
        /// </summary>
        /// <param name="dcLevelParaType">设置参数类型</param>
        /// <param name="startAdress">开始地址</param>
        /// <returns></returns>
        public List<List<byte>> GetStartDCLevelCmd(DCLevelParaType dcLevelParaType, int startAdress)
        {
            // The exception message includes the requested parameter type; the method always logs
            // and throws.
            IxvotorException exception = new IxvotorException(Level.L2, Module.HW, "_70139", null, string.Format("DCLevel {0}", dcLevelParaType), Module.Shell);
            logger.Error(exception);
            throw exception;
        }

        /// <summary>
        /// 只设置VOH VOL，地址指令需要的默认指令
        /// </summary>
        /// <returns></returns>
        public List<List<byte>> GetDCLevelDefaultCmds(bool isAddDefaultCmd)
        {
            // Logs and throws the "_70139" IxvotorException whatever the value of isAddDefaultCmd.
            IxvotorException exception = new IxvotorException(Level.L2, Module.HW, "_70139", null, "DCLevelDefault", Module.Shell);
            logger.Error(exception);
            throw exception;
        }

        /// <summary>
        /// 通过三条指令设置，注意flow_cfg有参数了，并且没有synctime规范，
        /// 1\这种设置方法，需要开辟VIH之前的专用地址，然后才能设置
        /// 2\ContextID索引必须一致
        /// 3\只有重新开启流程，才可以改变其他地址的电压值，单设置地址资源不会改变
        /// 流程开启后做一些电压的切换
        /// 一旦切换就重新启用地址
        /// </summary>
        /// <param name="dcLevelDataType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public List<List<byte>> GetAPISetAllChannelCmd(DCLevelParaType dcLevelDataType, double value)
        {
            // Always logs and throws, with the parameter type in the message.
            IxvotorException exception = new IxvotorException(Level.L2, Module.HW, "_70139", null, string.Format("DCLevel {0}", dcLevelDataType), Module.Shell);
            logger.Error(exception);
            throw exception;
        }

        /// <summary>
        /// 通过三条指令设置，注意flow_cfg有参数了
        /// 1\这种设置方法，需要开辟VIH之前的专用地址，然后才能设置
        /// 2\ContextID索引必须一致
        /// 3\只有重新开启流程，才可以改变其他地址的电压值，单设置地址资源不会改变
        /// 流程开启后做一些电压的切换
        /// 一旦切换就重新启用地址
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public List<List<byte>> GetAPISetAllChannelCmd(DCLevelParaType dcLevelDataType, double value, double vihGain, double vilGain)
        {
            // The gains are ignored; like the overload without gains, it logs and throws.
            IxvotorException exception = new IxvotorException(Level.L2, Module.HW, "_70139", null, string.Format("DCLevel {0}", dcLevelDataType), Module.Shell);
            logger.Error(exception);
            throw exception;
        }

        /// <summary>
        /// 根据通道获取DCLevel指令
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <param name="channels"></param>
        /// <returns></returns>
        public List<byte> GetCmdByChannel(DCLevelParaType type, double value, int[] channels)
        {
            // No channel is checked and no command is built; it logs and throws with the parameter
            // type in the message.
            IxvotorException exception = new IxvotorException(Level.L2, Module.HW, "_70139", null, string.Format("DCLevel {0}", type), Module.Shell);
            logger.Error(exception);
            throw exception;
        }
        /// <summary>
        /// 获取LevelShift模式下VIH的参考临界值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public List<byte> GetVIHLevelShiftBorderValueCmd(double value)
        {
            // Always logs and throws the "_70139" IxvotorException.
            IxvotorException exception = new IxvotorException(Level.L2, Module.HW, "_70139", null, "DCLevel LevelShift", Module.Shell);
            logger.Error(exception);
            throw exception;
        }
        #endregion
    }
}
