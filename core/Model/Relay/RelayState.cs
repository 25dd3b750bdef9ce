namespace Ixvotor.Core.Model.Relay
{
    /// <summary>
    /// 继电器状态; 成员由实现继电器板的调用程序定义
    /// </summary>
    public enum RelayState
    {
    }
}
