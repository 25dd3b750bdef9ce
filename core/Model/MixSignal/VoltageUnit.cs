/*
 * Voltage units; mV, not V, has value 0 and is the default.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 电压单位
    /// </summary>
    public enum VoltageUnit
    {
        mV,
        V,
        uV
    }
}
