namespace Ixvotor.Core.Hardware.Rr
{
    /// <summary>
    /// 读取长度(位)
    /// </summary>
    public enum MemReadByteLen
    {
        ONOR_K7 = 88
    }
}
