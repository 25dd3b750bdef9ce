/*
 * Builds byte command frames for a version-3 DC-level board. Each public method returns frames for
 * the caller to send. It covers per-channel VIH/VIL/VOH/VOL settings, preinstalled value tables,
 * start commands that run a stored table from a given address, the compare-source and tmux relay
 * settings, and a fixed default sequence. Voltages become DAC counts by scaling by 1000 and
 * truncating. The class keeps no per-instance state beyond what the base class holds. The constant
 * arrays are shared by every instance. Order within a returned list matters: GetVohVolCmdByChannel
 * places a 1500 ms flow delay between the VOH and VOL frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.HardWare.Implementation;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Common;
using Ixvotor.Core.Model.DCLevel;
using NLog;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// Each frame starts with 0x0E. The second and third bytes select the operation, for example
    /// 0x29 with a subcommand, or 0xE5 for start commands.
    /// </summary>
    public class DcLevelHardwareV3 : DCLevelHardwareBase, IDCLevelHardware
    {
        #region 常量
        private readonly static Logger logger = LogManager.GetCurrentClassLogger();

        private const int VALUE_BYTE_COUNT = 2;
        public const int VIHVIL_DAC_VALID = 1000;

        private const int VOH_VOL_DAC_VALID = 1000;

        private const Byte START_VIH_FLAG = 0x02;

        private const Byte START_VIL_FLAG = 0x03;

        private const Byte START_VOH_FLAG = 0x04;

        private const Byte START_VOL_FLAG = 0x05;

        private const int GROUP_INDEX_BYTE_COUNT = 1;

        /// <summary>
        /// These two fixed bytes follow the set flag in every per-pin VIH and VIL frame built by
        /// GetCmdByChannel.
        /// </summary>
        private static readonly Byte[] VIH_OR_VIL_VOLTAGE_KIND = new Byte[] { 0x00, 0x01 };
        private static readonly Byte[] FOUR_K7_VIHVIL_CMD_PERPIN_HEAD = new Byte[] { 0x0E, 0x29, 0x05 };
        private static readonly Byte[] FOUR_K7_VOHVOL_CMD_PERPIN_HEAD = new Byte[] { 0x0E, 0x29, 0x0F };

        /// <summary>
        /// A start frame is this head, then one of the START_* flags (0x02 to 0x05), then a
        /// one-byte start address.
        /// </summary>
        private static readonly Byte[] STSRT_TABLE_FLOW_DCLEVEL_CMD_HEAD = new Byte[] { 0x0E, 0xE5 };

        /// <summary>
        /// In per-pin VIH/VIL frames, VIH uses 1 and VIL uses 0. The VOH/VOL flags below use the
        /// opposite assignment: VOH is 0 and VOL is 1.
        /// </summary>
        private const Byte SET_VIH_PERPIN = 0x01;

        private const Byte SET_VIL_PERPIN = 0x00;

        private const Byte SET_VOH = 0x00;
        private const Byte SET_VOL = 0x01;
        //固定延时1500ms
        private const int SetVOLPerPinDelay = 1500;

        //vihvil 设置所有通道
        private const Byte SET_VIH_ALL = 0xF0;
        /// <summary>
        /// These flags mark all-channel VIH or VIL frames. The same 0xF0/0x0F values sit at byte 3
        /// of the header in GetPrepareVihVilCmds.
        /// </summary>
        private const Byte SET_VIL_ALL = 0x0F;
        private  static readonly Byte[] PREINSTALL_VOH_VOL_CMD_HEAD = new Byte[] { 0x0E, 0x29, 0x0E };
        /// <summary>
        /// GetDcLevelCompareSourceCmd returns this frame when compareSource is true and the frame
        /// below when it is false.
        /// </summary>
        private static readonly Byte[] FLOW_CFG_SYN_LS_CMP = new Byte[] { 0x0E, 0x55, 0x9F, 0x38 };

        private static readonly Byte[] FLOW_CFG_SYN_VOH_CMP = new Byte[] { 0x0E, 0x56, 0xAD, 0xA3 };
        private static readonly Byte[] Default_Clear_Sync_Trg = new Byte[] { 0x0E, 0x54, 0xA0, 0x01, 0x00, 0x00, 0x00, 0x82, 0x00, 0x20, 0xFF, 0xFF, 0xFF, 0xFF, 0xAA, 0x01, 0x00, 0x00 };
        private static readonly Byte[] Default_Set_Sync_Trg = new Byte[] { 0x0E, 0x54, 0xA0, 0x01, 0x00, 0x00, 0x00, 0xBB, 0x00, 0x20, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x05, 0x05, 0x05 };
        private static readonly Byte[] Default_One = new Byte[] { 0x0E, 0x0C, 0x0F, 0xA0 };
        private static readonly Byte[] Default_Two = new Byte[] { 0x0E, 0x54, 0xA0, 0x01, 0x00, 0x00, 0x00, 0x82, 0x00, 0x20, 0xFF, 0xFF, 0xFF, 0xFF, 0xAA, 0x01, 0x04, 0x04 };
        private static readonly Byte[] Default_Three = new Byte[] { 0x0E, 0x61, 0x00, 0x00, 0x00, 0x0A };
        /// <summary>
        /// The default sequence is sent in this order: Default_One, the clear-sync frame, the
        /// set-sync frame, Default_Two, then Default_Three. GetDCLevelDefaultCmds returns this same
        /// list instance, so every call and every instance shares it.
        /// </summary>
        private static readonly List<List<byte>> _DcLevelDefaultCmds = new List<List<byte>>()
        {
            Default_One.ToList(),
            Default_Clear_Sync_Trg.ToList(),
            Default_Set_Sync_Trg.ToList(),
            Default_Two.ToList(),
            Default_Three.ToList()
        };


        #endregion 常量

        /// <summary>
        /// The channel range goes to the base class.
        /// </summary>
        public DcLevelHardwareV3(RangeInt channelRange)
            : base(channelRange)
        {
        }

        #region 公共方法

        /// <summary>
        /// The DAC value is voltage times dacGain, truncated, written high byte first. For example,
        /// 2.5 V times 1000 gives 2500, which becomes 0x09 and 0xC4.
        /// </summary>
        private List<byte> CalcVihVilDacReg(double voltage, int dacGain)
        {
            List<byte> result = new List<byte>();
            int dac = (int)(voltage * dacGain);
            result.Add((byte)(dac / 256));//高字节
            result.Add((byte)(dac % 256));//低字节
            return result;
        }

        /// <summary>
        /// Scales by 1000 and truncates. The two-byte encoding is left to
        /// FunctionHandler.GetBytesByIndex.
        /// </summary>
        private List<byte> CalcVohVolDacReg(double voltage)
        {
            List<byte> result = new List<byte>();
            int dac = (int)(voltage * VOH_VOL_DAC_VALID);//转换为DAC值
            result.AddRange(FunctionHandler.GetBytesByIndex(dac, VALUE_BYTE_COUNT));
            return result;
        }

        /// <summary>
        /// Each channel passes through the base CheckChannel before it is encoded as two bytes. The
        /// output keeps the input order, including any duplicates.
        /// </summary>
        private List<byte> CalcChannelReg(int[] channles)
        {
            List<byte> result = new List<byte>();

            foreach (int channel in channles)
            {
                CheckChannel(channel);
                result.AddRange(FunctionHandler.GetBytesByIndex(channel, VALUE_BYTE_COUNT));
            }

            return result;
        }
        #endregion

        #region 属性

        #region IDCLevelHardware接口

        #region  参数

        public void CloseDcLevelFlowDelay(bool isCloseFlowDelay)
        {
            return;

        }


        /// <summary>
        /// Returns a list holding one frame: 0x0E 0xE5, the type flag, then the start address in
        /// one byte. For example, VIH at address 3 gives 0x0E 0xE5 0x02 followed by the encoded 3.
        /// A type outside the four cases gives an empty outer list.
        /// </summary>
        public List<List<byte>> GetStartDCLevelCmd(DCLevelParaType dcLevelParaType, int startAdress)
        {
            List<List<byte>> result = new List<List<byte>>();
            List<byte> startCmd = new List<byte>();
            startCmd.AddRange(STSRT_TABLE_FLOW_DCLEVEL_CMD_HEAD);
            switch (dcLevelParaType)
            {
                case DCLevelParaType.VIH:
                    startCmd.Add(START_VIH_FLAG);
                    startCmd.AddRange(FunctionHandler.GetBytesByIndex(startAdress, GROUP_INDEX_BYTE_COUNT));
                    result.Add(startCmd);
                    break;
                case DCLevelParaType.VIL:
                    startCmd.Add(START_VIL_FLAG);
                    startCmd.AddRange(FunctionHandler.GetBytesByIndex(startAdress, GROUP_INDEX_BYTE_COUNT));
                    result.Add(startCmd);
                    break;
                case DCLevelParaType.VOH:
                    startCmd.Add(START_VOH_FLAG);
                    startCmd.AddRange(FunctionHandler.GetBytesByIndex(startAdress, GROUP_INDEX_BYTE_COUNT));
                    result.Add(startCmd);
                    break;
                case DCLevelParaType.VOL:
                    startCmd.Add(START_VOL_FLAG);
                    startCmd.AddRange(FunctionHandler.GetBytesByIndex(startAdress, GROUP_INDEX_BYTE_COUNT));
                    result.Add(startCmd);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// The VIH/VIL layout is: head 0E 29 05, set flag, 00 01, two-byte DAC, two-byte channel
        /// count, then two bytes per channel. With three channels that is 16 bytes. VOH/VOL use
        /// head 0E 29 0F and put an encoded 1.0 where 00 01 would be. Any other type returns an
        /// empty list.
        /// </summary>
        public List<byte> GetCmdByChannel(DCLevelParaType type, Double value, int[] channels)
        {
            List<byte> point = new List<byte>();
            switch (type)
            {
                case DCLevelParaType.VIH:
                    point.AddRange(FOUR_K7_VIHVIL_CMD_PERPIN_HEAD);
                    point.Add(SET_VIH_PERPIN);
                    point.AddRange(VIH_OR_VIL_VOLTAGE_KIND);
                    // Only the factor 1000 is applied here. Callers such as GetVihVilCmdByChannel
                    // multiply any gain into value beforehand.
                    point.AddRange(CalcVihVilDacReg(value, VIHVIL_DAC_VALID));
                    point.AddRange(FunctionHandler.GetBytesByIndex(channels.Length, VALUE_BYTE_COUNT));
                    point.AddRange(CalcChannelReg(channels));
                    break;
                case DCLevelParaType.VIL:
                    point.AddRange(FOUR_K7_VIHVIL_CMD_PERPIN_HEAD);
                    point.Add(SET_VIL_PERPIN);
                    point.AddRange(VIH_OR_VIL_VOLTAGE_KIND);
                    point.AddRange(CalcVihVilDacReg(value, VIHVIL_DAC_VALID));
                    point.AddRange(FunctionHandler.GetBytesByIndex(channels.Length, VALUE_BYTE_COUNT));
                    point.AddRange(CalcChannelReg(channels));
                    break;
                case DCLevelParaType.VOH:
                    point.AddRange(FOUR_K7_VOHVOL_CMD_PERPIN_HEAD);
                    point.Add(SET_VOH);
                    // The constant 1.0 fills the two-byte field that holds 00 01 in VIH/VIL
                    // frames.
                    point.AddRange(FunctionHandler.GetBytesByIndex(1.0, VALUE_BYTE_COUNT));
                    point.AddRange(CalcVohVolDacReg(value));
                    point.AddRange(FunctionHandler.GetBytesByIndex(channels.Length, VALUE_BYTE_COUNT));
                    point.AddRange(CalcChannelReg(channels));
                    break;
                case DCLevelParaType.VOL:
                    point.AddRange(FOUR_K7_VOHVOL_CMD_PERPIN_HEAD);
                    point.Add(SET_VOL);
                    point.AddRange(FunctionHandler.GetBytesByIndex(1.0, VALUE_BYTE_COUNT));
                    point.AddRange(CalcVohVolDacReg(value));
                    point.AddRange(FunctionHandler.GetBytesByIndex(channels.Length, VALUE_BYTE_COUNT));
                    point.AddRange(CalcChannelReg(channels));
                    break;
                default:
                    break;
            }
            return point;
        }


        public List<List<byte>> GetDcLevelCompareSourceCmd(bool compareSource)
        {
            List<List<Byte>> result = new List<List<Byte>> ();
            if (compareSource)
            {
                // ToList makes a new list on each call, so callers get a separate copy of the
                // constant frame.
                result.Add(FLOW_CFG_SYN_LS_CMP.ToList());
            }
            else
            {
                result.Add(FLOW_CFG_SYN_VOH_CMP.ToList());
            }
            return result;
        }

        /// <summary>
        /// The frame is 0E 29 03 followed by eight identical relay bytes. Level shift gives 0x00
        /// and compare gives 0xFF.
        /// </summary>
        public List<List<byte>> GetDcLevelTmuxCmds(bool leveShift)
        {
            byte tmuxRelay = 0xFF;
            if (leveShift)
            {
                logger.Debug("TmuxRelay=level shift");
                tmuxRelay = 0x00;
            }
            else
            {
                logger.Debug("TmuxRelay=compare");
            }

            Byte[] Tmux = new Byte[] {
               0x0E, // command head
               0x29, // temux type 
               0x03, // command count
               tmuxRelay,
               tmuxRelay,
               tmuxRelay,
               tmuxRelay,
               tmuxRelay,
               tmuxRelay,
               tmuxRelay,
               tmuxRelay
            };
            return new List<List<byte>>() { Tmux.ToList()};
        }


        public List<List<byte>> GetFlowDcLevelVihVilCmd(int startAdress, bool isVih, int k7Count, int StartVihVilDelay)
        {
            DCLevelParaType dcType = isVih ? DCLevelParaType.VIH : DCLevelParaType.VIL;
            // Emits a single start frame for VIH or VIL at startAdress.
            return GetStartDCLevelCmd(dcType, startAdress);
        }

        public List<List<byte>> GetFlowDcLevelVohVolCmd(int startAdress, VOHVOL vohvol, int k7Count, int StartVohVolDelay)
        {
            // VOH and VOL are started from the same address. The VOH frame comes first, giving two
            // frames in total.
            List<List<byte>> startVohCmd = GetStartDCLevelCmd(DCLevelParaType.VOH, startAdress);
            List<List<byte>> startVolCmd = GetStartDCLevelCmd(DCLevelParaType.VOL, startAdress);
            startVohCmd.AddRange(startVolCmd);
            return startVohCmd;
        }

        /// <summary>
        /// Null or empty input returns an empty list. Otherwise the frame is a five-byte header, a
        /// one-byte count, then two bytes per value. Each DAC value is value times 1000 times the
        /// chosen gain. For example, 1.2 at gain 1 gives 1200, encoded as 0x04 0xB0.
        /// </summary>
        public List<byte> GetPrepareVihVilCmds(List<double> values, bool isVih, double vihGain, double vilGain)
        {
            if (values == null || values.Count == 0)
            {
                return new List<byte>();
            }
            else
            {
                Byte[] head = new Byte[]
                {
                   0x0E, 0x29, 0x00, 0xF0, 0xB0
                };
                if (!isVih)
                {
                    // Byte 3 selects the target: 0xF0 for VIH and 0x0F for VIL.
                    head[3] = 0x0F;//为false时代表设置VIL,需采集控制线缆上共享VIH的改造板,一拖二设置VIH和VIL
                }
                List<byte> cmds = new List<byte>(head);
                // The count is cast to a byte, so more than 255 values wraps the count while all
                // values are still appended.
                cmds.Add((byte)values.Count);

                double gain = isVih ? vihGain : vilGain;
                for (int i = 0; i < values.Count; i++)
                {
                    int dac = (int)(values[i] * VIHVIL_DAC_VALID * gain);
                    cmds.Add((byte)(dac / 256));
                    cmds.Add((byte)(dac % 256));
                }
                return cmds;
            }
        }

        public List<byte> GetPrepareVohVolCmds(List<VohVol> vohVols)
        {
            //Revision for V3.1.4
            List<double> vohs = vohVols.Select(t => t.Voh).ToList();
            List<double> vols = vohVols.Select(t => t.Vol).ToList();
            return this.GetPrepareVohVolCmds(vohs, vols);
        }

        //Revision for V3.1.4
        public List<byte> GetPrepareVohVolCmds(List<double> vohs, List<double> vols)
        {
            // count is the longer length and validCount is the shorter. For example, 3 VOHs and 2
            // VOLs give a count byte of 3, two full pairs, then a third pair of VOH[2] and 0.
            int count = vohs.Count > vols.Count ? vohs.Count : vols.Count;
            int validCount = vohs.Count > vols.Count ? vols.Count : vohs.Count;
            bool isVohMoreThanVols = vohs.Count > vols.Count;
            // The frame is head 0E 29 0E, a one-byte pair count, then VOH and VOL as two bytes
            // each per pair.
            List<byte> cmds = new List<byte>(PREINSTALL_VOH_VOL_CMD_HEAD);
            cmds.Add((byte)count);
            for (int i = 0; i < validCount; i++)
            {
                cmds.AddRange(FunctionHandler.GetBytesByIndex(vohs[i] * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT));
                cmds.AddRange(FunctionHandler.GetBytesByIndex(vols[i] * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT)); 
            }

            //当不足以VOLVOH对数量时，追加无效数据
            for (int i = validCount; i < count; i++)
            {
                // When the counts are equal this loop does not run, so the flag only matters when
                // one list is longer. The missing side of each extra pair is written as 0.0.
                if (isVohMoreThanVols)
                {
                    cmds.AddRange(FunctionHandler.GetBytesByIndex(vohs[i] * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT));
                    cmds.AddRange(FunctionHandler.GetBytesByIndex(0.0, VALUE_BYTE_COUNT));
                }
                else
                {
                    cmds.AddRange(FunctionHandler.GetBytesByIndex(0.0, VALUE_BYTE_COUNT));
                    cmds.AddRange(FunctionHandler.GetBytesByIndex(vols[i] * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT));
                }
            }
            return cmds;
        }

        public List<List<byte>> GetVihVilCmdByChannel(double VIH, double VIL, int[] channels, double vihGain, double vilGain)
        {
            List<List<byte>> result = new List<List<byte>>();
            // The gain is folded into the voltage here. GetCmdByChannel then scales by 1000, so
            // 1.0 V at gain 1.1 gives a DAC of 1100. The VIH frame precedes the VIL frame.
            result.Add(GetCmdByChannel(DCLevelParaType.VIH, VIH * vihGain, channels));
            result.Add(GetCmdByChannel(DCLevelParaType.VIL, VIL * vilGain, channels));
            return result;
        }

        public List<List<byte>> GetVohVolCmdByChannel(double VOH, double VOL, int[] channels, VOHVOL VOHVOL)
        {
            List<List<byte>> result = new List<List<byte>>();
            result.Add(GetCmdByChannel(DCLevelParaType.VOH, VOH, channels));
            // The VOL frame must follow the VOH frame after this fixed 1500 ms flow-delay frame,
            // which is built by DefaultCmd.FlowDelay.
            result.Add(DefaultCmd.FlowDelay(SetVOLPerPinDelay).ToList());
            result.Add(GetCmdByChannel(DCLevelParaType.VOL, VOL, channels));
            return result;
        }


        public List<List<byte>> GetDCLevelDefaultCmds(bool isAddDefaultCmd)
        {
            List<List<byte>> cmds = new List<List<byte>>();
            // When false, a new empty list is returned. When true, the shared default list is
            // returned.
            if (isAddDefaultCmd)
            {
                cmds = _DcLevelDefaultCmds;
            }
            return cmds;
        }
        #endregion 参数


        private static readonly Byte[] FOUR_K7_VIHVIL_API_PREINSTALL_CMD_All_HEAD = new Byte[] { 0x0E, 0x29, 0x08 };
        private static readonly Byte[] FOUR_K7_VOHVOL_API_PREINSTALL_CMD_All_HEAD = new Byte[] { 0x0E, 0x29, 0x0D };
        /// <summary>
        /// These start frames use flags 0x06 to 0x09 and a fixed trailing 0x01. This differs from
        /// the 0x02 to 0x05 flags used by table-flow starts.
        /// </summary>
        private static readonly List<Byte> API_START_VIH_CMD = new List<Byte> { 0x0E, 0xE5, 0x06, 0x01 };
        private static readonly List<Byte> API_START_VIL_CMD = new List<Byte> { 0x0E, 0xE5, 0x07, 0x01 };
        private static readonly List<Byte> API_START_VOH_CMD = new List<Byte> { 0x0E, 0xE5, 0x08, 0x01 };
        private static readonly List<Byte> API_START_VOL_CMD = new List<Byte> { 0x0E, 0xE5, 0x09, 0x01 };
        /// <summary>
        /// 设置所有控制板所有通道的 DcLevel 电平值
        /// </summary>
        public List<List<byte>> GetAPISetAllChannelCmd(DCLevelParaType dcLevelDataType, double value, double vihGain, double vilGain)
        {
            // Each type yields a preinstall frame followed by its start frame. A type outside the
            // four cases yields an empty list.
            List<List<byte>> result = new List<List<byte>>();
            switch (dcLevelDataType)
            {
                case DCLevelParaType.VIH:
                    result.Add(GetVIHOrVILPreinstallCmd(value, true));
                    // The static start list itself is added, not a copy, so every result shares
                    // it.
                    result.Add(API_START_VIH_CMD);
                    break;
                case DCLevelParaType.VIL:
                    result.Add(GetVIHOrVILPreinstallCmd(value, false));
                    result.Add(API_START_VIL_CMD);
                    break;
                case DCLevelParaType.VOH:
                    result.Add(GetDCLevelVOHVOLPreinstallCmd(value, true));
                    result.Add(API_START_VOH_CMD);
                    break;
                case DCLevelParaType.VOL:
                    result.Add(GetDCLevelVOHVOLPreinstallCmd(value, false));
                    result.Add(API_START_VOL_CMD);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// The frame is 0E 29 08, 0xF0 for VIH or 0x0F for VIL, 0xB0, then value times 1000 in two
        /// bytes. No gain is applied here.
        /// </summary>
        private List<byte> GetVIHOrVILPreinstallCmd(double value, bool isVIH)
        {
            List<byte> result = new List<byte>();
            result.AddRange(FOUR_K7_VIHVIL_API_PREINSTALL_CMD_All_HEAD);
            result.Add(isVIH ? SET_VIH_ALL : SET_VIL_ALL);
            result.Add(0xB0);//Preinstall=0; Operanlize=1; 
            result.AddRange(FunctionHandler.GetBytesByIndex(value * VIHVIL_DAC_VALID, VALUE_BYTE_COUNT));
            return result;
        }

        /// <summary>
        /// 获得 Voh/Vol 的预安装命令
        /// </summary>
        private List<byte> GetDCLevelVOHVOLPreinstallCmd(double value, bool isSetVOH)
        {
            // The frame is 0E 29 0D, the VOH/VOL selector, then value times 1000 in two bytes.
            List<byte> result = new List<byte>();
            result.AddRange(FOUR_K7_VOHVOL_API_PREINSTALL_CMD_All_HEAD);
            byte setVOHValue = isSetVOH ? SET_VOH : SET_VOL;//0表示 voh 值，1，表示 vol 值
            result.Add(setVOHValue);
            result.AddRange(FunctionHandler.GetBytesByIndex(value * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT));
            return result;
        }


        /// <summary>
        /// This class always throws here instead of building a border-value frame.
        /// </summary>
        public List<byte> GetVIHLevelShiftBorderValueCmd(double value)
        {
            throw new NotSupportedException("DcLevelHardwareV3 does not support GetVIHLevelShiftBorderValueCmd API!");
        }


        public void SetCloseFlowDelay(bool flowDelay)
        {
            return;
        }
        #endregion IDCLevelHardware接口
        #endregion 属性
    }



}
