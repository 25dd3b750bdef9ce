/*
 * Byte values for the two-byte PPMU read prefix; both PPMUReadAddr members equal 0x30, so either
 * one casts to the same byte.
 */
namespace Ixvotor.Core.Hardware.Implementation.PPMU
{
    /// <summary>
    /// PPMU读取命令的两个字节：命令头与读取地址(同 Share256 的 0E 30)
    /// </summary>
    public static class PpmuEnums
    {
        public enum IOCommand : byte
        {
            ReadPPMU = 0x0E
        }

        public enum PPMUReadAddr : byte
        {
            _128_FI32 = 0x30,
            _32_VAL2128 = 0x30
        }
    }
}
