/*
 * Gain settings; x1 has value 0 and is the default.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 增益
    /// </summary>
    public enum GainRange
    {
        x1,
        x2,
        x4,
        x5,
        x10
    }
}
