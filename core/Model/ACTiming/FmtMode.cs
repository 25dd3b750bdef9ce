/*
 * Waveform formats; FPGACHXInfo derives its enable and return-high bits from these.
 */
namespace Ixvotor.Core.Model.ACTiming
{
    /// <summary>
    /// 波形格式
    /// </summary>
    public enum FmtMode
    {
        Rz,
        Nrz,
        Toggle_Nrz,
        Ab_Mode,
        Toggle_Abt,
        Roz,
        RH,
        RL
    }
}
