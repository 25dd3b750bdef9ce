/*
 * Clamp modes, paired low and high for CV and CI operation.
 */
namespace Ixvotor.Core.Model.Dps
{
    /// <summary>
    /// DPS钳位模式：CV/CI模式的低负载、高负载钳位
    /// </summary>
    public enum DpsClampMode
    {
        CVCLAMP_MI_LOW_CLAMP,
        CVCLAMP_MI_HIGH_CLAMP,
        CICLAMP_MI_LOW_CLAMP,
        CICLAMP_MI_HIGH_CLAMP
    }
}
