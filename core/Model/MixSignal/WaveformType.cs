/*
 * DAC data waveforms; NZRC2 has value 0.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// DAC数据波形
    /// </summary>
    public enum WaveformType
    {
        NZRC2,
        RZ_100,
        RZ_50
    }
}
