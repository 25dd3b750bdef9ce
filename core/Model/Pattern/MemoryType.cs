/*
 * Explicit values are sent as bytes, so RAM = 160 is 0xA0 on the wire.
 */
namespace Ixvotor.Core.Model.Pattern
{
    /// <summary>
    /// 存储器类型，值是命令的第三个字节
    /// </summary>
    public enum MemoryType
    {
        NOR = 1,
        Error = 2,
        OB = 3,
        PARAMETER = 4,
        RAM = 160
    }
}
