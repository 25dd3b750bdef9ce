/*
 * Single-bit flags for bits 0 to 3, combinable with OR.
 */
namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public enum K7Mask
    {
        k71Mask = 0x1,
        k72Mask = 0x2,
        k73Mask = 0x4, 
        k74Mask = 0x8,
        /// <summary>
        /// Equals 0x1 | 0x2 | 0x4 | 0x8.
        /// </summary>
        k7AllMask = 0xf,
    }
}
