/*
 * Signal generator waveform shapes; Sawtooth has value 0.
 */
namespace Ixvotor.Core.Model.Ppmu
{
    /// <summary>
    /// 信号发生器的信号类型
    /// </summary>
    public enum SignalType
    {
        Sawtooth,
        Square,
        Triangle
    }
}
