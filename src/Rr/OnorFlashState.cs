namespace Ixvotor.Core.Hardware.Rr
{
    /// <summary>
    /// Nor Flash 的状态码
    /// </summary>
    public enum OnorFlashState
    {
        ReadId8 = 4,
        SrecordAmountInformation = 0x0C,
        Srecord_Information = 0x24
    }
}
