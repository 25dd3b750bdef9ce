/*
 * Enumerates five PPMU force modes, valued 0 through 4 in declaration order.
 */
namespace Ixvotor.Core.Hardware.Model.PPMU
{
    public enum PPMUForceRegMode
    {
        FV,
        FI,
        FZFV,
        FZFI,
        FZ
    }
}
