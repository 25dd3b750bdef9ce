/*
 * Generated waveform frequency units; Hz has value 0.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 波形频率单位
    /// </summary>
    public enum RomWaveFrequencyUnit
    {
        Hz,
        kHz
    }
}
