/*
 * Flags combine by OR, e.g. Voltage | Current = 0x03 in one byte.
 */
using System;

namespace Ixvotor.Core.Model.ChannelMap
{
    /// <summary>
    /// 测量类型，可组合；值作为命令字节发送
    /// </summary>
    [Flags]
    public enum MeasureType
    {
        Voltage = 0x01,
        Current = 0x02,
        RLoad = 0x04
    }
}
