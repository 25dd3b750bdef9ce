/*
 * Splits an inclusive address range into consecutive chunks of at most RECVDEEP addresses and
 * builds one read command per chunk through the base GetLogCmd, which validates each chunk.
 */
using System.Collections.Generic;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Command.ReadMemory
{
    /// <summary>
    /// 读取内存寄存器
    /// </summary>
    public class ReadMemoryRegister : ReadMemoryRegisterBase
    {
        /// <summary>
        /// Largest number of addresses that one generated command covers.
        /// </summary>
        private const int RECVDEEP = 118;

        public ReadMemoryRegister(PatternVersion version) : base(version)
        {
        }
        /// <summary>
        /// 获取日志命令
        /// </summary>
        /// <param name="readMemoryRegion">读取区域</param>
        /// <param name="memoryType">读取类型</param>
        /// <param name="startAddr">起始地址</param>
        /// <param name="endAddr">结束地址</param>
        /// <returns></returns>
        public override List<byte[]> GetReadMemoryLogCmds(ReadMemoryFlag readMemoryRegion, ReadMemoryType memoryType, ushort startAddr, ushort endAddr)
        {
            List<byte[]> cmds = new List<byte[]>();
            // The loop is inclusive, and if startAddr is greater than endAddr the list stays
            // empty; with startAddr 1 and endAddr 300 the chunks are 1–118, 119–236 and 237–300.
            for (ushort i = startAddr; i <= endAddr; i += RECVDEEP)
            {
                ushort chunkEnd = (ushort)System.Math.Min(i + RECVDEEP - 1, endAddr);
                byte[] cmd = GetLogCmd((byte)readMemoryRegion, (byte)memoryType, i, chunkEnd);
                cmds.Add(cmd);
            }
            return cmds;
        }
    }
}
