namespace Ixvotor.Core.Model.Relay
{
    /// <summary>
    /// 逐通道继电器模式; 本库不使用任何成员, 所以不含成员
    /// </summary>
    public enum RelayMode
    {
    }
}
