/*
 * Enumerates four PPMU measure modes, valued 0 through 3 in declaration order.
 */
namespace Ixvotor.Core.Hardware.Model.PPMU
{
    public enum PPMUMeasureRegMode
    {
        MI,
        MV,
        MTS,
        MHZ
    }
}
