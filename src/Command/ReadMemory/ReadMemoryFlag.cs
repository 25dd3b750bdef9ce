namespace Ixvotor.Core.Hardware.Command.ReadMemory
{
    /// <summary>
    /// 读取区域，GetLogCmd 只接受 1..4
    /// </summary>
    public enum ReadMemoryFlag
    {
        /// <summary>
        /// Values 1..4 are the region numbers themselves. There is no region 0.
        /// </summary>
        Region1 = 1,
        Region2 = 2,
        Region3 = 3,
        Region4 = 4
    }
}
