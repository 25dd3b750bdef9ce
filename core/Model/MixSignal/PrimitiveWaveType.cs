/*
 * Generated waveform shapes; Sine has value 0.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 生成波形类型
    /// </summary>
    public enum PrimitiveWaveType
    {
        Sine,
        Pulse,
        Triangle
    }
}
