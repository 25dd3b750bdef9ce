namespace Ixvotor.Core.Model.VT
{
    /// <summary>
    /// VT TMUX继电器模式; 成员由实现VT板的调用程序定义
    /// </summary>
    public enum VTTMUXRelayMode
    {
    }
}
