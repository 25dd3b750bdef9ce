/*
 * Builds byte commands for reading device memory: GetFirstCmd returns a fixed opening command, and
 * GetLogCmd checks region, type and an inclusive address range, then packs them into a 24-byte
 * command. Subclasses implement GetReadMemoryLogCmds to split a larger range into calls to
 * GetLogCmd, and the constructor keeps the given version in a private property.
 */
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.Pattern;
using System.Collections.Generic;

namespace Ixvotor.Core.Hardware.Command.ReadMemory
{
    /// <summary>
    /// 读取内存寄存器基地类
    /// </summary>
    public abstract class ReadMemoryRegisterBase
    {
        /// <summary>
        /// 读取内存信息首条命令
        /// </summary>
        protected byte[] Mem0EB2 = new byte[] { 0x0E, 0xB2, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x60, 0xff, 0xff, 0xff, 0xff };

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="version">PAT版本</param>
        public ReadMemoryRegisterBase(PatternVersion version)
        {
            Version = version;
        }

        /// <summary>
        /// 版本号
        /// </summary>
        PatternVersion Version { get; set; }

        /// <summary>
        /// 获取读取内存信息首条命令
        /// </summary>
        /// <returns></returns>
        public byte[] GetFirstCmd()
        {
            // Returns the same array instance on every call, so a caller that changes its contents
            // changes what later calls return.
            return Mem0EB2;
        }

        /// <summary>
        /// 获取读取内存的信息命令
        /// </summary>
        /// <param name="index">读取区域</param>
        /// <param name="type">读取类型</param>
        /// <param name="start">开始读取地址</param>
        /// <param name="end">结束读取地址</param>
        /// <returns>读取命令</returns>
        public byte[] GetLogCmd(byte index, byte type, ushort start, ushort end)
        {
            // 数据检查
            if (index < 1 || index > 4)
            {
                // The region byte must be 1 through 4; any other value throws a warning-level
                // IxvotorException.
                throw new IxvotorException(Ixvotor.Core.Globalization.Level.Warning, Ixvotor.Core.Globalization.Module.Hardware, "_10145", null, index);
            }
            // The type byte must lie between READ (2) and CAP (3) inclusive.
            if (type < (byte)ReadMemoryType.READ || type > (byte)ReadMemoryType.CAP)
            {
                throw new IxvotorException(Ixvotor.Core.Globalization.Level.Warning, Ixvotor.Core.Globalization.Module.Hardware, "_10146", null, type);
            }
            // The subtraction is done in int, so an end below start gives a negative count instead
            // of wrapping around.
            int count = end - start;
            if (count < 0)
            {
                throw new IxvotorException(Ixvotor.Core.Globalization.Level.Warning, Ixvotor.Core.Globalization.Module.Hardware, "_10147", null, count);
            }
            // Addresses are limited to 1 through 8192, so a start of 0 is rejected.
            if (start < 1 || end > 8192)
            {
                throw new IxvotorException(Ixvotor.Core.Globalization.Level.Warning, Ixvotor.Core.Globalization.Module.Hardware, "_10148", null, start, end, 8192);
            }
            // Start and end are written big-endian at bytes 6–7 and 10–11; for start 119 and end
            // 236 these bytes are 0x00 0x77 and 0x00 0xEC, and the command always ends with 0x0D
            // 0x0A.
            return new byte[] { 0x0F, index, type, 0x00, 0x00, 0x00, (byte)(start >> 8), (byte)(start & 0xff), 0x00, 0x00, (byte)(end >> 8), (byte)(end & 0xFF), 0x00, 0x60, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x0D, 0x0A };
        }

        /// <summary>
        /// 获取读取内存数据的日志命令集合
        /// </summary>
        /// <param name="readMemoryRegion">读取区域</param>
        /// <param name="memoryType">读取类型</param>
        /// <param name="startAddr">起始地址</param>
        /// <param name="endAddr">结束地址</param>
        /// <returns>读取日志命令</returns>
        public abstract List<byte[]> GetReadMemoryLogCmds(ReadMemoryFlag readMemoryRegion, ReadMemoryType memoryType, ushort startAddr, ushort endAddr);
    }
}
