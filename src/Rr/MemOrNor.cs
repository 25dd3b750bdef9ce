/*
 * Codes a command's direction: 0 reads memory and 1 writes it.
 */
namespace Ixvotor.Core.Hardware.Rr
{
    /// <summary>
    /// 命令的读写字节
    /// </summary>
    public enum MemOrNor
    {
        READ_MEM = 0,
        WRITE_MEM = 1
    }
}
