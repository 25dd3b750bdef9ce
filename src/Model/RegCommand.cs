/*
 * Produces the separate pieces of a register command from the current properties. GetRegCmd gives
 * the 4-byte command, GetRegListTypesBytes gives the register group as a 4-byte big-endian int,
 * and GetDataLenBytes gives a 2-byte big-endian length. This class does not join these pieces with
 * WriteEnable or RegDataBytes itself.
 */
using System;
using System.Linq;
using System.Text;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Model
{
    /// <summary>
    /// 向寄存器组寄存器中写入指定寄存器组的数据（Reg软件模块中定义了一些寄存器操作接口，其它模块可直接调用）
    /// </summary>
    public sealed class RegCommand
    {
        /// <summary>
        /// Defaults to true, so a new command is a write.
        /// </summary>
        private bool isWrite = true;
        /// <summary>
        /// WriteEnable returns this array itself, so edits made through it persist.
        /// </summary>
        private byte[] writeEnable = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
        private K7Type k7Types;
        private RegListType regListTypes;
        private byte[] regDataBytes;

        /// <summary>
        /// 根据传入的指令属性，向下发生下位机指令的实际字节数组
        /// </summary>
        /// <returns>字节数组</returns>
        public byte[] GetRegCmd()
        {
            // All four bytes start at zero, and zero is what stays in bytes 0 and 1 when a write
            // matches no case below.
            var cmdBytes = new byte[4];

            if (IsWrite)
            {
                // Uses the same type codes as the memory command.
                switch (K7Types)
                {
                    case K7Type.KC_7325:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x0e;
                        break;
                    case K7Type.KC_7410:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x11;
                        break;
                    case K7Type.LV_7681:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x50;
                        break;
                    case K7Type.LV_7686:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x52;
                        break;
                    case K7Type.NF_7803:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x21;
                        break;
                    case K7Type.K90_ISP:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x54;
                        break;
                }

                // Byte 2 is always the RAM memory type, whatever the register group; the group is
                // supplied separately by GetRegListTypesBytes.
                cmdBytes[2] = (byte)MemoryType.RAM; //MemoryType  v2:regtype v3:ram
                cmdBytes[3] = 0x01; //write
            }
            else
            {
                switch (K7Types)
                {
                    case K7Type.KC_7325:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x0f;
                        break;
                    case K7Type.KC_7410:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x12;
                        break;
                    case K7Type.LV_7681:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x51;
                        break;
                    case K7Type.LV_7686:
                        cmdBytes[0] = 0x0e;
                        cmdBytes[1] = 0x53;
                        break;
                    default:
                        // Reads support only four types, so NF_7803 and K90_ISP throw here.
                        throw new Globalization.NotSupportEnumException<K7Type>(Globalization.Module.Hardware, K7Types);

                }
                cmdBytes[2] = (byte)MemoryType.RAM;
                cmdBytes[3] = 0x00; //read
            }
            return cmdBytes;
        }

        /// <summary>
        /// 获取指令指定的寄存器组类型
        /// </summary>
        /// <returns></returns>
        public byte[] GetRegListTypesBytes()
        {
            // The hash code of an int-based enum is its numeric value. Reversing gives big-endian
            // on a little-endian host, so group 3 becomes 00 00 00 03.
            var regListTypeBytes = BitConverter.GetBytes(RegListTypes.GetHashCode());
            Array.Reverse(regListTypeBytes);
            return regListTypeBytes;
        }

        /// <summary>
        /// 大端格式
        /// </summary>
        /// <returns>大端格式的字节数组</returns>
        public byte[] GetDataLenBytes(ushort DataLen)
        {
            // Returns two bytes only, so 300 becomes 01 2C.
            var dataLenBytes = BitConverter.GetBytes(DataLen);
            Array.Reverse(dataLenBytes);
            return dataLenBytes;
        }

        public bool IsWrite
        {
            get { return isWrite; }
            set { isWrite = value; }
        }

        public K7Type K7Types
        {
            get { return k7Types; }
            set { k7Types = value; }
        }

        public RegListType RegListTypes
        {
            get { return regListTypes; }
            set { regListTypes = value; }
        }

        public byte[] WriteEnable
        {
            get { return writeEnable; }
        }

        public byte[] RegDataBytes
        {
            get { return regDataBytes; }
            set { regDataBytes = value; }
        }
    }
}
