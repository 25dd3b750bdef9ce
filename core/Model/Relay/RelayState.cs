namespace Ixvotor.Core.Model.Relay
{
    /// <summary>
    /// 继电器状态; 本库不使用任何成员, 所以不含成员
    /// </summary>
    public enum RelayState
    {
    }
}
