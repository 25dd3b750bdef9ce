/*
 * Sample-rate units; Hz has value 0.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 采样单位
    /// </summary>
    public enum SampleUnit
    {
        Hz,
        kHz,
        MHz,
        Sa_sec
    }
}
