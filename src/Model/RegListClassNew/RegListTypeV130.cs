namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    /// V130 寄存器号 (K7SYNC_V2 及以后)，与 RegListType 同号
    /// </summary>
    public enum RegListTypeV130
    {
    }
}
