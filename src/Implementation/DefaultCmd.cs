using System.Collections.Generic;
using System.Linq;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// 固定命令帧
    /// </summary>
    public static class DefaultCmd
    {
        /// <summary>
        /// FLOW_CFG_SYN_LS_CMP
        /// </summary>
        public static readonly byte[] flow_cfg_syn_ls_cmp = { 0x0E, 0x55, 0x9F, 0x38 };

        /// <summary>
        /// 流程延时：0E 61 加四个字节的延时，高字节在前
        /// </summary>
        public static IEnumerable<byte> FlowDelay(int delay)
        {
            return new byte[] { 0x0E, 0x61 }.Concat(delay.GetBytesByIndex(4));
        }
    }
}
