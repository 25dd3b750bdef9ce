/*
 * Classifies PpmuMode values for the PPMU registers: whether a mode is force-all, which force
 * register mode (FV, FI or FZFV) it takes, and which measure register mode (MI or MV) it takes.
 * IsMeasureVoltage and IsForceVoltage are read off those two mappings, so editing a case list
 * changes them as well. GetForceMode and GetClampForceMode then work on the force register mode,
 * giving the mode used for the force DAC and for the clamp DAC.
 */
using Ixvotor.Core.Model.Ppmu;

namespace Ixvotor.Core.Hardware.Model.PPMU
{
    /// <summary>
    /// PpmuMode 到 Force/Measure 寄存器模式的对应，Share256 的模式按 PpmuHarewareRegParserBase 的模式表
    /// </summary>
    public static class PpmuModeEx
    {
        /// <summary>
        /// 全通道强制(Force All Map)，不配置通道；按通道的只有 GetPpmuCmd 逐个处理的五种
        /// </summary>
        public static bool IsForceAll(this PpmuMode mode)
        {
            // Exactly five modes are per-channel; every other enum value falls to the default and
            // counts as force-all.
            switch (mode)
            {
                case PpmuMode.FVMI:
                case PpmuMode.FIMV:
                case PpmuMode.CMV:
                case PpmuMode.CMV_200mA_CLAMP:
                case PpmuMode.FIMV_Voltage_Stable:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// 原有模式按名称(FVMI 为 FV，FIMV、CMV 等为 FI)，Share256 的模式同 GetForceAndMeasureMode
        /// </summary>
        public static PPMUForceRegMode GetForceModeReg(this PpmuMode mode)
        {
            // Unlisted modes, such as FIMV or CMV, fall to the default and force current.
            switch (mode)
            {
                case PpmuMode.FVMI:
                case PpmuMode.ForceV:
                case PpmuMode.ForceVMeasureV:
                case PpmuMode.ForceI2:
                case PpmuMode.ForceV2:
                    return PPMUForceRegMode.FV;
                case PpmuMode.FVZ2:
                case PpmuMode.FIZ2:
                    return PPMUForceRegMode.FZFV;
                default:
                    return PPMUForceRegMode.FI;
            }
        }

        /// <summary>
        /// 原有模式按名称(FVMI 为 MI，其余为 MV)，Share256 的模式同 GetForceAndMeasureMode
        /// </summary>
        public static PPMUMeasureRegMode GetMeasureModeReg(this PpmuMode mode)
        {
            switch (mode)
            {
                case PpmuMode.FVMI:
                case PpmuMode.ForceV:
                case PpmuMode.ForceI2:
                case PpmuMode.FIZ2:
                    return PPMUMeasureRegMode.MI;
                default:
                    return PPMUMeasureRegMode.MV;
            }
        }

        public static bool IsMeasureVoltage(this PpmuMode mode)
        {
            // True for every mode outside the four MI cases; for example, FIMV hits the default
            // and measures voltage.
            return mode.GetMeasureModeReg() == PPMUMeasureRegMode.MV;
        }

        public static bool IsForceVoltage(this PpmuMode mode)
        {
            PPMUForceRegMode forceRegMode = mode.GetForceModeReg();
            // FZFV counts as voltage, so FVZ2 returns true.
            return forceRegMode == PPMUForceRegMode.FV || forceRegMode == PPMUForceRegMode.FZFV;
        }

        /// <summary>
        /// FZFV、FZFI 都按 FZ 计算DAC
        /// </summary>
        public static PPMUForceRegMode GetForceMode(this PPMUForceRegMode forceRegMode)
        {
            // Every mode besides FV and FI comes back as FZ, including FZFV.
            return forceRegMode == PPMUForceRegMode.FV || forceRegMode == PPMUForceRegMode.FI ? forceRegMode : PPMUForceRegMode.FZ;
        }

        /// <summary>
        /// 钳位值的DAC模式：强制电压时钳电流(0xDC/0xD4)，否则钳电压(0xDD/0xD5)
        /// </summary>
        public static PPMUForceRegMode GetClampForceMode(this PPMUForceRegMode forceRegMode)
        {
            // FV and FZFV clamp with FI; FI, FZ and any other mode clamp with FV.
            return forceRegMode == PPMUForceRegMode.FV || forceRegMode == PPMUForceRegMode.FZFV ? PPMUForceRegMode.FI : PPMUForceRegMode.FV;
        }
    }
}
