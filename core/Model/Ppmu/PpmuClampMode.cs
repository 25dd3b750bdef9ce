/*
 * PPMU clamp modes: voltage and current, each with a higher variant.
 */
namespace Ixvotor.Core.Model.Ppmu
{
    /// <summary>
    /// PPMU钳位模式
    /// </summary>
    public enum PpmuClampMode
    {
        V_PPMU_CLAMP,
        I_PPMU_CLAMP,
        V_PPMU_CLAMP_HIGHER,
        I_PPMU_CLAMP_HIGHER
    }
}
