namespace Ixvotor.Core.Hardware.Interface
{
    /// <summary>
    /// 测量硬件接口
    /// </summary>
    public interface IMeasureHardware : IHardware
    {
    }
}
