namespace Ixvotor.Core.Model.VT
{
    /// <summary>
    /// VT通道模式; 成员由实现VT板的调用程序定义
    /// </summary>
    public enum VTChannelMode
    {
    }
}
