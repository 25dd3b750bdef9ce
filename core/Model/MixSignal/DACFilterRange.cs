/*
 * DAC filter bandwidths; P200k has value 0 and is the default.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// DAC滤波器规格
    /// </summary>
    public enum DACFilterRange
    {
        P200k,
        P800k,
        P3M,
        P5M,
        P50M,
        P125M
    }
}
