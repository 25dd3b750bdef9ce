/*
 * Holds a shared constant for the number of bits in one byte.
 */
namespace Ixvotor.Core.Hardware.Rr
{
    public static class FixedNumer
    {
        /// <summary>
        /// 一个字节的位数
        /// </summary>
        public const int BYTE_OF_BIT = 8;
    }
}
