namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// ADC采样深度单位
    /// </summary>
    public enum SampleDepthUnit
    {
        K,
        M
    }
}
