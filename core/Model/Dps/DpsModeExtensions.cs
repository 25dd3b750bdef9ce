/*
 * Classifies DpsMode values: IsForceAll is false only for the five C modes that carry a channel
 * list, and IsForceVoltage, which IsFVMode simply calls, is true for nine voltage-forcing modes.
 */
namespace Ixvotor.Core.Model.Dps
{
    public static class DpsModeExtensions
    {
        /// <summary>
        /// 全部通道一起设置(头0x01，不带通道列表)；C*模式带通道列表
        /// </summary>
        public static bool IsForceAll(this DpsMode mode)
        {
            // The 12-channel modes FV through MHZ also count as force-all, because only these five
            // are excluded.
            return !(mode is DpsMode.CVMI or DpsMode.CVMV or DpsMode.CIMV or DpsMode.CZFIMV or DpsMode.CZFVMV);
        }

        /// <summary>
        /// 强制电压的模式：FV*, CV*
        /// </summary>
        public static bool IsForceVoltage(this DpsMode mode)
        {
            // Every mode not listed, such as FIMV, CIMV, FI or MTS, returns false.
            return mode is DpsMode.FV or DpsMode.FVMI or DpsMode.FVMV or DpsMode.FVML or DpsMode.FVSI or DpsMode.FVDG or DpsMode.FVDD or DpsMode.CVMI or DpsMode.CVMV;
        }

        /// <summary>
        /// 强制电压的模式
        /// </summary>
        public static bool IsFVMode(this DpsMode mode)
        {
            return mode.IsForceVoltage();
        }
    }
}
