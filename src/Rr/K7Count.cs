/*
 * Gives two K7 counts: 4 for speed and 2 per single slice.
 */
namespace Ixvotor.Core.Hardware.Rr
{
    /// <summary>
    /// K7的数量
    /// </summary>
    public enum K7Count
    {
        SPEED_K7_COUNT = 4,
        K7_SINGLE_SLICE_CHIP_COUNT = 2
    }
}
