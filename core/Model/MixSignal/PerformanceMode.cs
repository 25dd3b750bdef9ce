/*
 * Mixed-signal performance modes; HighPrecision has value 0.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 性能模式
    /// </summary>
    public enum PerformanceMode
    {
        HighPrecision,
        HighSpeed
    }
}
