namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 触发模式
    /// </summary>
    public enum TriggerMode
    {
        None,
        External
    }
}
