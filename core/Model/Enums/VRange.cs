/*
 * Voltage ranges; Default has value 0 and is what an unset field holds.
 */
namespace Ixvotor.Core.Model.Enums
{
    /// <summary>
    /// 电压量程
    /// </summary>
    public enum VRange
    {
        Default,
        Low,
        RANGE100_07V,
        V10V,
        VRange0to5V
    }
}
