namespace Ixvotor.Core.Hardware
{
    /// <summary>
    /// 所有板卡硬件接口的基接口
    /// </summary>
    public interface IHardware
    {
    }
}
