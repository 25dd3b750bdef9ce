/*
 * DPS operating modes; DpsModeExtensions splits them into channel-list versus force-all modes and
 * into voltage-forcing versus other modes.
 */
namespace Ixvotor.Core.Model.Dps
{
    /// <summary>
    /// DPS模式。F*: 全部通道一起设置；C*: 带通道列表；FV…MHZ: 12通道板的模式
    /// </summary>
    public enum DpsMode
    {
        FVMI,
        FIMV,
        FVMV,
        FVML,
        FIML,
        FVSI,
        FVDG,
        FVDD,
        CVMI,
        CVMV,
        CIMV,
        CZFIMV,
        CZFVMV,
        FV,
        FI,
        MV,
        MI,
        FZMV,
        FZMI,
        MTS,
        MHZ
    }
}
