/*
 * Mixed-signal function selector; DCSource has value 0.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// DCSource、DCMeter或WAVEFORM函数
    /// </summary>
    public enum DACOrADCSel
    {
        DCSource,
        DCMeter,
        WAVEFORM
    }
}
