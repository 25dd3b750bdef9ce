/*
 * Ordered oldest first, from K7Origin = 0 to K7SYNC_V3 = 4.
 */
namespace Ixvotor.Core.Model.Pattern
{
    /// <summary>
    /// PAT版本，PatternHardware 按顺序比较
    /// </summary>
    public enum PatternVersion
    {
        K7Origin,
        K7U1,
        K7OnorF,
        K7SYNC_V2,
        K7SYNC_V3
    }
}
