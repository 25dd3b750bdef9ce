/*
 * DPS read-back modes, each pairing a force kind with a measure kind.
 */
namespace Ixvotor.Core.Model.Measure
{
    /// <summary>
    /// 测量模式(DPS连续回读)
    /// </summary>
    public enum MeasureMode
    {
        DPS_FVMV,
        DPS_CVMV,
        DPS_FIMI,
        DPS_CIMI,
        DPS_FVMI,
        DPS_CVMI,
        DPS_FIMV,
        DPS_CIMV,
        DPS_6FVMV,
        DPS_7FVMV
    }
}
