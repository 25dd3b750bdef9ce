/*
 * Holds fixed command frames as static fields. The reset frames are built during type
 * initialization by encoding a SocRstConfig as a SOCRST register write and framing it with
 * PatternHardware.GetCfgBytes for one pattern version and board. FlowDelay builds a delay frame on
 * each call. Each field is a single shared array, so writing into one changes it for every later
 * reader.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Hardware.Model.RegConfigV3;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// 固定命令帧。
    /// 本代码中没有板卡数据的条目是占位：flow_cfg_syn_ls_cmp_clock、DDSBefore、DDSAfter、
    /// Rst_Reg_U1..U4、Rst_K7_U1..U4、Rst_RegV2、Rst_K7V2、Rst_K7V3 取名字与调用处所支持的最简帧，
    /// PatternK7V2_8Line、Pattern100MparamCmd、DVMUX4CMDK7V2、DVMUX4CMD 为空表。
    /// </summary>
    public static class DefaultCmd
    {
        /// <summary>
        /// FLOW_CFG_SYN_LS_CMP
        /// </summary>
        public static readonly byte[] flow_cfg_syn_ls_cmp = { 0x0E, 0x55, 0x9F, 0x38 };

        /// <summary>
        /// 时钟同步时的 FLOW_CFG_SYN_LS_CMP (占位：只有帧头)
        /// </summary>
        public static readonly byte[] flow_cfg_syn_ls_cmp_clock = { 0x0E, 0x55 };

        /// <summary>
        /// DDS设置前后的帧，形如 DDS_Set (占位：10MHz 输入时钟)
        /// </summary>
        public static readonly byte[] DDSBefore = { 0x0E, 0x0C, 0x0F, 0xA0 };
        /// <summary>
        /// Same bytes as DDSBefore, but a separate array, so either can change without affecting
        /// the other.
        /// </summary>
        public static readonly byte[] DDSAfter = { 0x0E, 0x0C, 0x0F, 0xA0 };

        /// <summary>
        /// K7U1 各控制器的寄存器复位与K7复位 (占位：复位寄存器 SocRstConfig)
        /// </summary>
        public static readonly byte[] Rst_Reg_U1 = Rst(PatternVersion.K7U1, K7Type.SPEED_K7_1, true);
        /// <summary>
        /// Each board U1..U4 gets a pair of frames: a register reset (true) and a K7 reset (false),
        /// both framed as K7U1.
        /// </summary>
        public static readonly byte[] Rst_K7_U1 = Rst(PatternVersion.K7U1, K7Type.SPEED_K7_1, false);
        public static readonly byte[] Rst_Reg_U2 = Rst(PatternVersion.K7U1, K7Type.SPEED_K7_2, true);
        public static readonly byte[] Rst_K7_U2 = Rst(PatternVersion.K7U1, K7Type.SPEED_K7_2, false);
        public static readonly byte[] Rst_Reg_U3 = Rst(PatternVersion.K7U1, K7Type.SPEED_K7_3, true);
        public static readonly byte[] Rst_K7_U3 = Rst(PatternVersion.K7U1, K7Type.SPEED_K7_3, false);
        public static readonly byte[] Rst_Reg_U4 = Rst(PatternVersion.K7U1, K7Type.SPEED_K7_4, true);
        public static readonly byte[] Rst_K7_U4 = Rst(PatternVersion.K7U1, K7Type.SPEED_K7_4, false);

        /// <summary>
        /// V2/V3 全部K7的寄存器复位与K7复位 (占位)
        /// </summary>
        public static readonly byte[] Rst_RegV2 = Rst(PatternVersion.K7SYNC_V2, K7Type.TT_V2, true);
        /// <summary>
        /// TT_V2 has value 0, the all-boards code, so these resets reach every board at once.
        /// </summary>
        public static readonly byte[] Rst_K7V2 = Rst(PatternVersion.K7SYNC_V2, K7Type.TT_V2, false);
        /// <summary>
        /// V3 holds both resets in one sequence, register reset first, then K7 reset.
        /// </summary>
        public static readonly IEnumerable<byte[]> Rst_K7V3 = new[] { Rst(PatternVersion.K7SYNC_V3, K7Type.TT_V2, true), Rst(PatternVersion.K7SYNC_V3, K7Type.TT_V2, false) };

        /// <summary>
        /// V2 的IO调整表、V3 的100M参数表与 DVMUX 表 (占位：空表)
        /// </summary>
        public static readonly IEnumerable<byte[]> PatternK7V2_8Line = Enumerable.Empty<byte[]>();
        /// <summary>
        /// Enumerating these yields nothing, so a loop sending one of these tables sends no frames.
        /// </summary>
        public static readonly IEnumerable<byte[]> Pattern100MparamCmd = Enumerable.Empty<byte[]>();
        public static readonly IEnumerable<byte[]> DVMUX4CMDK7V2 = Enumerable.Empty<byte[]>();
        public static readonly IEnumerable<byte[]> DVMUX4CMD = Enumerable.Empty<byte[]>();

        /// <summary>
        /// 流程延时：0E 61 加四个字节的延时，高字节在前
        /// </summary>
        public static IEnumerable<byte> FlowDelay(int delay)
        {
            // Delay 1000 gives 0E 61 00 00 03 E8, since 1000 is 0x03E8.
            return new byte[] { 0x0E, 0x61 }.Concat(delay.GetBytesByIndex(4));
        }

        /// <summary>
        /// 写复位寄存器：寄存器复位置 RES_MST，K7复位置 RES_INF 与 RES_ONOR
        /// </summary>
        private static byte[] Rst(PatternVersion version, K7Type k7Type, bool register)
        {
            // A register reset sets only ResMst; a K7 reset sets ResInf and ResOnor together.
            SocRstConfig socRstConfig = register ? new SocRstConfig { ResMst = 1 } : new SocRstConfig { ResInf = 1, ResOnor = 1 };
            RegCommand regCommand = new RegCommand { K7Types = k7Type, RegListTypes = RegListType.SOCRST, RegDataBytes = socRstConfig.GetBytes() };
            // The version chooses the PatternHardware whose GetCfgBytes frames the register write;
            // a new one is made on every call.
            return new PatternHardware(version).GetCfgBytes(regCommand);
        }
    }
}
