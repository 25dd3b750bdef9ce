namespace Ixvotor.Core.Model.Relay
{
    /// <summary>
    /// 逐通道继电器模式; 成员由实现继电器板的调用程序定义
    /// </summary>
    public enum RelayMode
    {
    }
}
