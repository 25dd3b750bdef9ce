namespace Ixvotor.Core.Hardware.Command.ReadMemory
{
    /// <summary>
    /// 读取的内存类型
    /// </summary>
    public enum ReadMemoryType
    {
        /// <summary>
        /// 读取内存
        /// </summary>
        READ = 0x2,

        /// <summary>
        /// 读取读取内存数据
        /// </summary>
        CAP = 0x3,
    }
}
