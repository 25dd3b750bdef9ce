namespace Ixvotor.Core.Model.VT
{
    /// <summary>
    /// VT电阻模式; 成员由实现VT板的调用程序定义
    /// </summary>
    public enum VTResistanceMode
    {
    }
}
