namespace Ixvotor.Core.Model.FPGA
{
    /// <summary>
    /// 寄存器读写长度(位)
    /// </summary>
    public enum FpgaWriteRegValueLength
    {
        BIT32 = 32
    }
}
