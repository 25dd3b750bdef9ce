namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// ADC滤波器规格; P200k…P5M 用于高精度, P5P625M…P125M 用于高速
    /// </summary>
    public enum ADCFilterRange
    {
        Dynamic1k,
        Dynamic30k,
        P200k,
        P800k,
        P3M,
        P5M,
        P5P625M,
        P50M,
        P125M
    }
}
