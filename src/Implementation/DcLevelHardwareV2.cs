using Ixvotor.Core.Common;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.DCLevel;
using NLog;
using System.Collections.Generic;
using System.Linq;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// This class builds the command frames for this hardware. The flow-delay switches have no
    /// effect here.
    /// </summary>
    public class DcLevelHardwareV2 :
        DCLevelHardwareBase, IDCLevelHardware
    {
        /// <summary>
        /// 常量-数值字节数
        /// </summary>
        private const int VALUE_BYTE_COUNT = 2;
        /// <summary>
        /// 常量-Vih Vil 的 DAC_VALUE
        /// </summary>
        private const int VIHVIL_DAC_VALID = 1000;
        /// <summary>
        /// 常量-Voh Vol 的 DAC_VALUE
        /// </summary>
        private const int VOH_VOL_DAC_VALID = 1000;
        /// <summary>
        /// 常量-Vih 流程开始标志
        /// </summary>
        private const byte START_VIH_FLAG = 0X02;
        /// <summary>
        /// 常量-Vil 流程开始标志
        /// </summary>
        private const byte START_VIL_FLAG = 0X03;
        /// <summary>
        /// 常量-Voh 流程开始标志
        /// </summary>
        private const byte START_VOH_FLAG = 0X04;
        /// <summary>
        /// 常量-Vol 流程开始标志
        /// </summary>
        private const byte START_VOL_FLAG = 0X05;
        /// <summary>
        /// 常量-组数量字节数
        /// </summary>
        private const int GROUP_INDEX_BYTE_COUNT = 1;
        /// <summary>
        /// 常量-Vih Vil 预安装-单通道预安装数据类型
        /// </summary>
        private const byte SET_VIH_PERPIN = 0X01;
        /// <summary>
        /// 常量-Vih Vil 预安装-单通道预安装数据类型
        /// </summary>
        private const byte SET_VIL_PERPIN = 0X00;
        /// <summary>
        /// This is the flow delay placed between the per-pin Voh frame and the per-pin Vol frame.
        /// </summary>
        private const int SetVOLPerPinDelay = 1500;
        /// <summary>
        /// 常量-Voh Vol 预安装-设置数据类型 ： Voh
        /// </summary>
        private const byte SET_VOH = 0X00;
        /// <summary>
        /// 常量-Voh Vol 预安装-设置数据类型 ： Vol
        /// </summary>
        private const byte SET_VOL = 0X01;
        /// <summary>
        /// 常量-Vih Vil 预安装-Vih 标志位
        /// </summary>
        private const byte SET_VIH_ALL = 0XF0;
        /// <summary>
        /// 常量-Vih Vil 预安装-Vil 标志位
        /// </summary>
        private const byte SET_VIL_ALL = 0X0F;

        /// <summary>
        /// 日志记录对象
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 常量-Vih Vil 单通道预安装 - 电压类型
        /// </summary>
        private static readonly byte[] VIH_OR_VIL_VOLTAGE_KIND = { 0X00, 0X01 };
        /// <summary>
        /// 常量-Vih Vil 单通道预安装命令- 头指令
        /// </summary>
        private static readonly byte[] FOUR_K7_VIHVIL_CMD_PERPIN_HEAD = { 0X0E, 0X29, 0X05 };
        /// <summary>
        /// 常量-Voh Vol 单通道预安装- 头指令
        /// </summary>
        private static readonly byte[] FOUR_K7_VOHVOL_CMD_PERPIN_HEAD = { 0X0E, 0X29, 0X0F };
        /// <summary>
        /// 常量-多通道预安装指令
        /// </summary>
        private static readonly byte[] STSRT_TABLE_FLOW_DCLEVEL_CMD_HEAD = { 0X0E, 0XE5 };
        /// <summary>
        /// 常量-Voh Vol 预安装头指令
        /// </summary>
        private static readonly byte[] PREINSTALL_VOH_VOL_CMD_HEAD = { 0X0E, 0X29, 0X0E };
        /// <summary>
        /// 常量-DCLevel LeakageShift comparesource指令
        /// </summary>
        private static readonly byte[] FLOW_CFG_SYN_LS_CMP = { 0X0E, 0X55, 0X9F, 0X38 };
        /// <summary>
        /// 常量-DCLevel LeakageShift comparesource指令
        /// </summary>
        private static readonly byte[] FLOW_CFG_SYN_VOH_CMP = { 0X0E, 0X56, 0XAD, 0XA3 };
        /// <summary>
        /// 常量-DCLevel语句 默认指令1
        /// </summary>
        private static readonly byte[] Default_One = { 0X0E, 0X0C, 0X0F, 0XA0 };
        /// <summary>
        /// 常量-DCLevel语句 默认指令2
        /// </summary>
        private static readonly byte[] Default_Two = { 0X0E, 0X54, 0XA0, 0X01, 0X00, 0X00, 0X00, 0X82, 0X00, 0X20, 0XFF, 0XFF, 0XFF, 0XFF, 0XAA, 0X01, 0X04, 0X04 };
        /// <summary>
        ///常量-DCLevel语句 默认指令3
        /// </summary>
        private static readonly byte[] Default_Three = { 0X0E, 0X61, 0X00, 0X00, 0X00, 0X0A };
        /// <summary>
        ///常量-DCLevel语句 默认指令集合
        /// </summary>
        private static readonly List<List<byte>> _DcLevelDefaultCmds = new List<List<byte>>
            { Default_One.ToList(),Default_Two.ToList(),Default_Three.ToList()};
        /// <summary>
        /// 常量-Vih Vil 预安装头指令 
        /// </summary>
        private static readonly byte[] FOUR_K7_VIHVIL_API_PREINSTALL_CMD_All_HEAD = { 0X0E, 0X29, 0X08 };
        /// <summary>
        /// 常量-Voh Vol 预安装头指令 
        /// </summary>
        private static readonly byte[] FOUR_K7_VOHVOL_API_PREINSTALL_CMD_All_HEAD = { 0X0E, 0X29, 0X0D };
        /// <summary>
        /// 开始Vih 设置Vih 所有通道 指令
        /// </summary>
        private static readonly List<byte> API_START_VIH_CMD = new List<byte>() { 0X0E, 0XE5, 0X06, 0X01 };
        /// <summary>
        /// 开始Vil 设置Vil 所有通道 指令
        /// </summary>
        private static readonly List<byte> API_START_VIL_CMD = new List<byte>() { 0X0E, 0XE5, 0X07, 0X01 };
        /// <summary>
        /// 开始Voh 设置Voh 所有通道 指令
        /// </summary>
        private static readonly List<byte> API_START_VOH_CMD = new List<byte>() { 0X0E, 0XE5, 0X08, 0X01 };
        /// <summary>
        /// 开始Vol 设置Vol 所有通道 指令
        /// </summary>
        private static readonly List<byte> API_START_VOL_CMD = new List<byte>() { 0X0E, 0XE5, 0X09, 0X01 };

        /// <summary>
        /// DCLevel硬件类 TOPS1_2_4000
        /// </summary>
        /// <param name="channelRange">硬件支持的通道范围</param>
        public DcLevelHardwareV2(RangeInt channelRange) : base(channelRange)
        {

        }


        /// <summary>
        ///  计算vih vil 发送位置信息
        /// </summary>
        /// <param name="voltage">3 * 128 ( TOPS1_2_4000 ) </param>
        /// <param name="dacGain">3 * 128 ( TOPS1_2_4000 ) </param>
        /// <returns>发送的数据</returns>
        private List<byte> CalcVihVilDacReg(double voltage, int dacGain)
        {
            List<byte> result = new List<byte>();
            //资源 基于电压计算Dac值
            var dac = (int)(voltage * dacGain);
            //取高位
            result.Add((byte)(dac / 0x100));
            //取低位
            result.Add((byte)(dac % 0x100));
            return result;
        }
        /// <summary>
        /// 计算Voh Vol 发送位置信息 四位
        /// </summary>
        /// <param name="voltage">3 * 1000 ( TOPS1_2_4000 ) </param>
        /// <returns>发送的数据</returns>
        private List<byte> CalcVohVolDacReg(double voltage)
        {
            List<byte> result = new List<byte>();
            // This conversion is the same ×1000 scaling used for Vih and Vil, but the bytes come
            // from FunctionHandler.GetBytesByIndex.
            var value = (int)(voltage * VOH_VOL_DAC_VALID);
            result.AddRange(FunctionHandler.GetBytesByIndex(value, VALUE_BYTE_COUNT));
            return result;
        }
        /// <summary>
        /// 计算通道的发送位置信息
        /// </summary>
        /// <param name="channles">通道数组</param>
        /// <returns>发送的数据</returns>
        private List<byte> CalcChannelReg(int[] channles)
        {
            List<byte> result = new List<byte>();
            foreach (var item in channles)
            {
                //通道是否合法
                CheckChannel(item);
                //资源 将通道赋值到发送数据
                result.AddRange(FunctionHandler.GetBytesByIndex(item, VALUE_BYTE_COUNT));
            }
            return result;
        }

        /// <summary>
        /// 关闭DCLevel的流程延迟 
        /// </summary>
        /// <param name="isCloseFlowDelay">是否关闭</param>
        public void CloseDcLevelFlowDelay(bool isCloseFlowDelay)
        {
            //五代耐阿没有流程延迟命令 不需要做操作
        }
        /// <summary>
        /// 获取启动Dc流程命令
        /// </summary>
        /// <param name="dcLevelParaType">五代Dc流程启动</param>
        /// <param name="startAdress">设置组</param>
        /// <returns>命令集</returns>
        public List<List<byte>> GetStartDCLevelCmd(DCLevelParaType dcLevelParaType, int startAdress)
        {
            //返回结果
            List<List<byte>> result = new List<List<byte>>();
            //头部不变
            List<byte> cmdHead = new List<byte>();
            //命令中间变换部分 标记开始流程
            cmdHead.AddRange(STSRT_TABLE_FLOW_DCLEVEL_CMD_HEAD);
            //启动Dc流程
            switch (dcLevelParaType)
            {
                // Each frame is the 0x0E 0xE5 head, a one-byte flag for the level type, and then
                // the group address.
                case DCLevelParaType.VIH:
                    cmdHead.Add(START_VIH_FLAG);
                    // The group address takes one byte, so the start address is expected to fit in
                    // a single byte.
                    cmdHead.AddRange(FunctionHandler.GetBytesByIndex(startAdress, GROUP_INDEX_BYTE_COUNT));
                    result.Add(cmdHead);
                    break;
                case DCLevelParaType.VIL:
                    //启动Dc流程
                    cmdHead.Add(START_VIL_FLAG);
                    cmdHead.AddRange(FunctionHandler.GetBytesByIndex(startAdress, GROUP_INDEX_BYTE_COUNT));
                    result.Add(cmdHead);
                    break;
                case DCLevelParaType.VOH:
                    //命令中间变换部分 启动Dc流程
                    cmdHead.Add(START_VOH_FLAG);
                    cmdHead.AddRange(FunctionHandler.GetBytesByIndex(startAdress, GROUP_INDEX_BYTE_COUNT));
                    result.Add(cmdHead);
                    break;
                case DCLevelParaType.VOL:
                    cmdHead.Add(START_VOL_FLAG);
                    cmdHead.AddRange(FunctionHandler.GetBytesByIndex(startAdress, GROUP_INDEX_BYTE_COUNT));
                    result.Add(cmdHead);
                    break;
                // An unknown type returns an empty list, so the caller receives no frame rather
                // than an error.
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// 根据DC参数的设置VIH VIL VOH VOL的单通道双档位的命令
        /// </summary>
        /// <param name="type">DC的命令类型</param>
        /// <param name="value">电压值</param>
        /// <param name="channels">通道数组</param>
        /// <returns>命令(字节数组的集合)</returns>
        public List<byte> GetCmdByChannel(DCLevelParaType type, double value, int[] channels)
        {
            List<byte> cmd = new List<byte>();
            // A type outside the four cases returns an empty frame.
            switch (type)
            {
                // The per-pin layout is: head, level selector, the two voltage-kind bytes, a
                // 2-byte DAC value, a 2-byte channel count, and 2 bytes for each channel.
                case DCLevelParaType.VIH:
                    //VIHVIL固定头部
                    cmd.AddRange(FOUR_K7_VIHVIL_CMD_PERPIN_HEAD);
                    //设置VIH
                    cmd.Add(SET_VIH_PERPIN);
                    //电压类型
                    cmd.AddRange(VIH_OR_VIL_VOLTAGE_KIND);
                    //计算DAC
                    cmd.AddRange(CalcVihVilDacReg(value, VIHVIL_DAC_VALID));
                    //通道数量
                    cmd.AddRange(FunctionHandler.GetBytesByIndex(channels.Length, VALUE_BYTE_COUNT));
                    //计算通道
                    cmd.AddRange(CalcChannelReg(channels));
                    break;
                case DCLevelParaType.VIL:
                    //VIHVIL固定头部
                    cmd.AddRange(FOUR_K7_VIHVIL_CMD_PERPIN_HEAD);
                    //设置VIL
                    cmd.Add(SET_VIL_PERPIN);
                    //电压类型
                    cmd.AddRange(VIH_OR_VIL_VOLTAGE_KIND);
                    //计算DAC
                    cmd.AddRange(CalcVihVilDacReg(value, VIHVIL_DAC_VALID));
                    //通道数量
                    cmd.AddRange(FunctionHandler.GetBytesByIndex(channels.Length, VALUE_BYTE_COUNT));
                    //计算通道
                    cmd.AddRange(CalcChannelReg(channels));
                    break;
                case DCLevelParaType.VOH:
                    //VOHVOL固定命令头部
                    cmd.AddRange(FOUR_K7_VOHVOL_CMD_PERPIN_HEAD);
                    //设置类型
                    cmd.Add(SET_VOH);
                    // This fixed 2-byte field holds 1 in the Voh and Vol frames and sits where the
                    // Vih and Vil frames carry their voltage-kind bytes.
                    cmd.AddRange(FunctionHandler.GetBytesByIndex(1d, VALUE_BYTE_COUNT));
                    //计算DAC
                    cmd.AddRange(CalcVohVolDacReg(value));
                    //通道数量
                    cmd.AddRange(FunctionHandler.GetBytesByIndex(channels.Length, VALUE_BYTE_COUNT));
                    //计算通道
                    cmd.AddRange(CalcChannelReg(channels));
                    break;
                case DCLevelParaType.VOL:
                    //VOHVOL固定命令头部
                    cmd.AddRange(FOUR_K7_VOHVOL_CMD_PERPIN_HEAD);
                    //设置类型
                    cmd.Add(SET_VOL);
                    cmd.AddRange(FunctionHandler.GetBytesByIndex(1d, VALUE_BYTE_COUNT));
                    //计算DAC
                    cmd.AddRange(CalcVohVolDacReg(value));
                    //通道数量
                    cmd.AddRange(FunctionHandler.GetBytesByIndex(channels.Length, VALUE_BYTE_COUNT));
                    //计算通道
                    cmd.AddRange(CalcChannelReg(channels));
                    break;
            }
            return cmd;
        }
        /// <summary>
        /// 6.2.3.	DC LEVEL Leakage Shift Comparesource设置功能 
        /// 设置Leakage Shift的Comparesource
        /// </summary>
        /// <param name="compareSource">ｔｒｕｅ　ｍｅａｓｕｒｅ，ｆａｌｓｅ　Ｖｏｈ</param>
        /// <returns>发送的具体字节集合</returns>
        public List<List<byte>> GetDcLevelCompareSourceCmd(bool compareSource)
        {
            List<List<byte>> cmd = new List<List<byte>>();
            // True selects the measure compare frame and false selects the Voh compare frame. Each
            // call returns a fresh copy.
            if (compareSource) { cmd.Add(FLOW_CFG_SYN_LS_CMP.ToList()); }
            else { cmd.Add(FLOW_CFG_SYN_VOH_CMP.ToList()); }
            return cmd;
        }
        /// <summary>
        /// 6.2.4.	DCLEVEL LEAKAGE SHIFT配置TMUX使用继电器类型功能
        /// 测试过程中控制时间先选择具备LEAKAGE SHIFT功能的TMUX，再选择具备COMPARE功能的TMUX
        /// </summary>
        /// <param name="leveShift">TRUE:LEVER SHIFT FALSE:COMPARE</param>
        /// <returns>发送的具体字节集合</returns>
        public List<List<byte>> GetDcLevelTmuxCmds(bool leveShift)
        {
            byte tmuxRelay = 0xFF;
            if (leveShift)
            {
                logger.Debug("TmuxRelay=level shift");
                //0x00:选择继电器不能使用compare功能
                tmuxRelay = 0x00;
            }
            else
            {
                //0xFF:选择继电器使用compare功能
                logger.Debug("TmuxRelay=compare");
            }


            // The frame is the 0x0E 0x29 0x03 head followed by eight copies of the relay byte.
            // 0x00 selects level shift and 0xFF selects compare.
            var result = new byte[]{0X0E,0X29,0X03,tmuxRelay,tmuxRelay,tmuxRelay,tmuxRelay,tmuxRelay,
                tmuxRelay,tmuxRelay,tmuxRelay};
            return new List<List<byte>>() { result.ToList() };
        }

        /// <summary>
        /// 获得流程Dcleve中设置VihVil的命令
        /// </summary>
        /// <param name="startAdress">启动地址</param>
        /// <param name="isVih">true:Vih;false:Vil;</param>
        /// <param name="k7Count">流程Dcleve设置VihVil组数</param>
        /// <param name="StartVihVilDelay">两个组之间的延迟</param>
        /// <returns>发送的具体字节集合</returns>
        public List<List<byte>> GetFlowDcLevelVihVilCmd(int startAdress, bool isVih, int k7Count, int StartVihVilDelay)
        {
            List<List<byte>> cmds = new List<List<byte>>();
            DCLevelParaType type = isVih ? DCLevelParaType.VIH : DCLevelParaType.VIL;
            // Only the single start frame is produced here, and k7Count and StartVihVilDelay have
            // no effect.
            cmds.AddRange(GetStartDCLevelCmd(type, startAdress));
            return cmds;
        }
        /// <summary>
        /// 获得流程Dcleve中设置VohVol的命令
        /// </summary>
        /// <param name="startAdress">启动地址</param>
        /// <param name="vohvol">VohVol组信息</param>
        /// <param name="k7Count">流程Dcleve设置VohVol组数</param>
        /// <param name="StartVohVolDelay">两个组之间的延迟</param>
        /// <returns>发送的具体字节集合</returns>
        public List<List<byte>> GetFlowDcLevelVohVolCmd(int startAdress, VOHVOL vohvol
                , int k7Count, int StartVohVolDelay)
        {
            List<List<byte>> cmds = new List<List<byte>>();
            // The Voh start frame goes out before the Vol start frame, and both use the same start
            // address. The vohvol, k7Count and delay arguments are not used on this path.
            cmds.AddRange(GetStartDCLevelCmd(DCLevelParaType.VOH, startAdress));
            cmds.AddRange(GetStartDCLevelCmd(DCLevelParaType.VOL, startAdress));
            return cmds;
        }
        /// <summary>
        /// 获取预安装VihVil的通道命令集合
        /// </summary>
        /// <param name="values">Vih/Vil 电压值集合</param>
        /// <param name="isVih">Vih/Vil</param>
        /// <param name="vihGain">Vih自匹配增益值</param>
        /// <param name="vilGain">Vil自匹配增益值</param>
        /// <returns>发送的具体字节集合</returns>
        public List<byte> GetPrepareVihVilCmds(List<double> values, bool isVih, double vihGain, double vilGain)
        {
            // A null or empty list gives an empty frame instead of a header that announces zero
            // values.
            if (values != null && values.Count > 0)
            {
                //命令的头部 不变的部分
                var head = new byte[] { 0X0E, 0X29, 0X00, SET_VIH_ALL, 0X0B0 };
                //根据Vih Vil切换第3位的标志
                if (!isVih) { head[3] = SET_VIL_ALL; }
                //创建命令框架 
                List<byte> cmd = new List<byte>(head);
                //添加个数
                cmd.Add((byte)values.Count);
                //计算gain的值
                double gain = isVih ? vihGain : vilGain;
                //遍历添加数值
                for (int i = 0; i < values.Count; i++)
                {
                    // Each value is scaled by 1000 and by the gain for the chosen level, then
                    // split big-endian. For example 1.2 V with gain 1.0 gives 1200, which is sent
                    // as 0x04 0xB0. A value that comes out negative or above 65535 is cut to its
                    // low 16 bits.
                    var v = (int)(values[i] * VIHVIL_DAC_VALID * gain);
                    cmd.Add((byte)(v / 0x100));
                    cmd.Add((byte)(v % 0x100));
                }
                return cmd;
            }
            else { return new List<byte>(); }
        }
        /// <summary>
        /// 获取预安装VohVol的通道命令集合
        /// </summary>
        /// <param name="vohVols">VohVol的电压数值集合</param>
        /// <returns>发送的具体字节集合</returns>
        public List<byte> GetPrepareVohVolCmds(List<VohVol> vohVols)
        {
            // The Voh and Vol lists are built from the same source, so they always have equal
            // length and no zero padding happens on this path. A null vohVols throws here.
            List<double> vohs = vohVols.Select(t => t.Voh).ToList();
            List<double> vols = vohVols.Select(t => t.Vol).ToList();

            return GetPrepareVohVolCmds(vohs, vols);
        }
        /// <summary>
        ///  获取预安装VohVol的通道命令集合
        /// </summary>
        /// <param name="vohs">Voh的电压数值集合</param>
        /// <param name="vols">Vol的电压数值集合</param>
        /// <returns>发送的具体字节集合</returns>
        public List<byte> GetPrepareVohVolCmds(List<double> vohs, List<double> vols)
        {
            //声明数量变量
            int cmdCount = vohs.Count > vols.Count ? vohs.Count : vols.Count;
            // The group count is the longer of the two lists. Pairs are written only while both
            // lists still have a value at that index, and the longer list is then padded with 0 in
            // place of the missing value.
            int validCmdCount = vohs.Count > vols.Count ? vols.Count : vohs.Count;
            //当Voh个数大于Vol个数时为true,
            bool isVohMoreThanVols = vohs.Count > vols.Count;
            //填充头部字节
            List<byte> cmd = new List<byte>(PREINSTALL_VOH_VOL_CMD_HEAD);
            //添加组数量
            cmd.Add((byte)cmdCount);
            for (int i = 0; i < validCmdCount; i++)
            {
                //头部增加Voh和Vol的数值
                cmd.AddRange(FunctionHandler.GetBytesByIndex(vohs[i] * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT));
                cmd.AddRange(FunctionHandler.GetBytesByIndex(vols[i] * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT));
            }
            // These groups come from the longer list only, and the missing side of each one is
            // sent as zero.
            for (int i = validCmdCount; i < cmdCount; i++)
            {
                if (isVohMoreThanVols)
                {
                    cmd.AddRange(FunctionHandler.GetBytesByIndex(vohs[i] * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT));
                    cmd.AddRange(FunctionHandler.GetBytesByIndex((double)0, VALUE_BYTE_COUNT));
                }
                else
                {
                    cmd.AddRange(FunctionHandler.GetBytesByIndex((double)0, VALUE_BYTE_COUNT));
                    cmd.AddRange(FunctionHandler.GetBytesByIndex(vols[i] * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT));
                }
            }
            return cmd;
        }


        /// <summary>
        /// 获取设置VihVil的各个通道的命令，目前用于CHARM-D
        /// </summary>
        /// <param name="VIH">VIH 数值</param>
        /// <param name="VIL">VIL 数值</param>
        /// <param name="channels">通道名称</param>
        /// <param name="vihGain">VIH Gain His</param>
        /// <param name="vilGain">VIH Gain His</param>
        /// <returns>发送的具体字节集合</returns>
        public List<List<byte>> GetVihVilCmdByChannel(double VIH, double VIL, int[] channels, double vihGain, double vilGain)
        {
            List<List<byte>> cmds = new List<List<byte>>();
            // The gain is applied to the voltage before the DAC conversion, so the per-pin frame
            // carries value × gain × 1000.
            cmds.Add(GetCmdByChannel(DCLevelParaType.VIH, VIH * vihGain, channels));
            cmds.Add(GetCmdByChannel(DCLevelParaType.VIL, VIL * vilGain, channels));
            return cmds;
        }

        /// <summary>
        /// 获取设置VohVol的各个通道的命令，目前用于CHARM-D
        /// </summary>
        /// <param name="VOH">VOH 数值</param>
        /// <param name="VOL">VOL 数值</param>
        /// <param name="channels">通道名称</param>
        /// <returns>通道上设置VohVol的结果</returns>
        public List<List<byte>> GetVohVolCmdByChannel(double VOH, double VOL, int[] channels, VOHVOL VOHVOL)
        {
            List<List<byte>> cmds = new List<List<byte>>();
            cmds.Add(GetCmdByChannel(DCLevelParaType.VOH, VOH, channels));
            // A flow delay of SetVOLPerPinDelay is placed between the Voh frame and the Vol frame.
            // Dropping it or reordering the three frames changes what the hardware sees between
            // the two settings.
            cmds.Add(DefaultCmd.FlowDelay(SetVOLPerPinDelay).ToList());
            cmds.Add(GetCmdByChannel(DCLevelParaType.VOL, VOL, channels));
            return cmds;
        }
        /// <summary>
        /// 获得DCLevel的默认命令行
        /// </summary>
        /// <param name="isAddDefaultCmd">是否加入默认命令,并且需要否起效</param>
        /// <returns>发送的具体字节集合</returns>
        public List<List<byte>> GetDCLevelDefaultCmds(bool isAddDefaultCmd)
        {
            var result = new List<List<byte>>();
            if (isAddDefaultCmd)
            {
                // This returns the shared static list itself, not a copy. A caller that changes
                // the result changes the defaults for every later call and every instance.
                result = _DcLevelDefaultCmds;
            }
            return result;
        }


        #region 全板卡的命令
        /// <summary>
        /// 获取 所有通道 相关数据的预安装和启动预安装的命令 API接口命令
        /// </summary>
        /// <param name="dcLevelDataType">类型</param>
        /// <param name="value">对应参数数值</param>
        /// <param name="vihGain">Vih增益值</param>
        /// <param name="vilGain">Vil增益值</param>
        /// <returns>发送的具体字节集合</returns>
        public List<List<byte>> GetAPISetAllChannelCmd(DCLevelParaType dcLevelDataType, double value, double vihGain, double vilGain)
        {
            List<List<byte>> result = new List<List<byte>>();
            switch (dcLevelDataType)
            {
                case DCLevelParaType.VIH:
                    // The preinstall frame has to come before its start frame, because the start
                    // frame makes the preloaded value take effect.
                    result.Add(GetVIHOrVILPreinstallCmd(value, true));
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
        /// 6.1.2.Vih Vil所有通道预安装命令生成结构
        /// 预安装所有通道的VIH/VIL数值
        /// </summary>
        /// <param name="value">设置的电压数值</param>
        /// <param name="isVIH">Vih is true;Vil is false</param>
        /// <returns>发送的具体字节集合</returns>
        private List<byte> GetVIHOrVILPreinstallCmd(double value, bool isVIH)
        {
            List<byte> result = new List<byte>();
            result.AddRange(FOUR_K7_VIHVIL_API_PREINSTALL_CMD_All_HEAD);
            // The all-channel Vih/Vil frame is the head, a selector byte, the fixed 0xB0 byte, and
            // then the value × 1000 in two bytes, with no gain applied. vihGain and vilGain passed
            // to the caller are not used.
            result.Add(isVIH ? SET_VIH_ALL : SET_VIL_ALL);
            result.Add(0XB0);
            result.AddRange(FunctionHandler.GetBytesByIndex(value * VIHVIL_DAC_VALID, VALUE_BYTE_COUNT));
            return result;
        }
        /// <summary>
        /// 6.1.3.Voh Vol 所有通道预安装命令
        /// 预安装所有通道的VOH/VOL数值
        /// </summary>
        /// <param name="value">设置的电压数值</param>
        /// <param name="isSetVOH">VOH 是 true; VOL 是 false</param>
        /// <returns>发送的具体字节集合</returns>
        private List<byte> GetDCLevelVOHVOLPreinstallCmd(double value, bool isSetVOH)
        {
            List<byte> result = new List<byte>();
            result.AddRange(FOUR_K7_VOHVOL_API_PREINSTALL_CMD_All_HEAD);
            byte data = isSetVOH ? SET_VOH : SET_VOL;
            result.Add(data);
            result.AddRange(FunctionHandler.GetBytesByIndex(value * VOH_VOL_DAC_VALID, VALUE_BYTE_COUNT));
            return result;
        }

        /// <summary>
        /// 获取设定LEVEL SHIFT的边界条件值
        /// </summary>
        /// <param name="value">设定值</param>
        /// <returns>发送的指令</returns>
        public virtual List<byte> GetVIHLevelShiftBorderValueCmd(double value)
        {
            // This model always throws for this API, and derived classes may override it.
            throw new System.NotSupportedException("DcLevelHardwareV2 does not support GetVIHLevelShiftBorderValueCmd API!");
        }
        #endregion
        /// <summary>
        ///  是否关闭或者开启flowdelay功能
        /// </summary>
        /// <param name="flowDelay">true:关闭 false:开启</param>
        public void SetCloseFlowDelay(bool flowDelay)
        {
            //四代此功能不需要
        }
    }
}
