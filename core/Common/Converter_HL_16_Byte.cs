/*
 * Splits a 16-bit value into its high and low bytes, e.g. 0x1234 gives (0x12, 0x34).
 */
namespace Ixvotor.Core.Common
{
    /// <summary>
    /// 16位数拆成高低两个字节
    /// </summary>
    public static class Converter_HL_16_Byte
    {
        public static (byte H, byte L) GetHLByte(ushort value)
        {
            return ((byte)(value >> 8), (byte)value);
        }
    }
}
