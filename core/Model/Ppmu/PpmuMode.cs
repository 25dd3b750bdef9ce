/*
 * PPMU modes; the first five are set per channel, and ForceI through FIZ2 apply to all channels
 * together.
 */
namespace Ixvotor.Core.Model.Ppmu
{
    /// <summary>
    /// PPMU模式：FVMI、FIMV、CMV、CMV_200mA_CLAMP、FIMV_Voltage_Stable 按通道设置，其余为全通道(Force All)
    /// </summary>
    public enum PpmuMode
    {
        FVMI,
        FIMV,
        CMV,
        CMV_200mA_CLAMP,
        FIMV_Voltage_Stable,
        ForceI,
        ForceV,
        ForceVMeasureV,
        ForceVMeasureI,
        ForceI2,
        ForceV2,
        FVZ2,
        FIZ2
    }
}
