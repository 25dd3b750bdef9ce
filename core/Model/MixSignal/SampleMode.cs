/*
 * ADC sampling modes; Normal has value 0.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// ADC采样模式
    /// </summary>
    public enum SampleMode
    {
        Normal,
        Circle,
        Stream
    }
}
