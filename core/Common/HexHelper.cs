using System;

namespace Ixvotor.Core.Common
{
    /// <summary>
    /// 日志用的十六进制文本
    /// </summary>
    public static class HexHelper
    {
        /// <summary>
        /// 0E-E6-18
        /// </summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            return BitConverter.ToString(bytes);
        }

        /// <summary>
        /// 0E E6 18 (withSpace) or 0EE618
        /// </summary>
        public static string ByteToHexStr(byte[] bytes, bool withSpace)
        {
            return BitConverter.ToString(bytes).Replace("-", withSpace ? " " : "");
        }
    }
}
