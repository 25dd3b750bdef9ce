/*
 * Builds the byte frame for one memory read or write on the lower-level device. GetMemBytes joins
 * four pieces in order: the 4-byte command from GetMemCmd, the 4-byte big-endian MemAddr, a 2-byte
 * big-endian length, and the four 0xFF write-enable bytes. A write that has data then appends the
 * raw data. Set IsWrite, K7Types, MemoryTypes, MemAddr and MemDataBytes before calling, because
 * GetMemBytes reads them at call time. No other state is kept, so one instance can be reused by
 * changing its properties between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixvotor.Core.Model.Pattern;
using Ixvotor.Core.Hardware.Rr;

namespace Ixvotor.Core.Hardware.Model
{
    /// <summary>
    /// 向存储器中压Vector(Mem软件模块中定义了一些存储器操作接口，其它模块可直接调用)
    /// </summary>
    public sealed class MemoryCommand
    {
        /// <summary>
        /// Defaults to true, so a new instance builds a write frame unless IsWrite is cleared.
        /// </summary>
        private bool     isWrite = true;
        /// <summary>
        /// WriteEnable returns this same array, so edits made through it reach every later frame
        /// from this instance.
        /// </summary>
        private byte[] writeEnable = new byte[] {0xFF, 0xFF, 0xFF, 0xFF};
        private K7Type k7Types;
        private MemoryType memoryTypes;
        private int memAddr;
        private byte[] memDataBytes;

        public MemoryCommand()
        {
        }

        /// <summary>
        /// 根据传入的指令属性，向下发生下位机指令的实际字节数组
        /// </summary>
        /// <param name="writeLen">默认为0;实际上指的是下发Flash里的Vector长度;</param>
        /// <param name="readLen">默认为88;实际上指的是实际向下位机发送的Flash长度(必须保证readLen>=writeLen);</param>
        /// <returns>字节数组</returns>
        public byte[] GetMemBytes(ushort writeLen = 0, ushort readLen = (ushort)MemReadByteLen.ONOR_K7)
        {
            var bytes = new List<byte>();
            var memCmdBytes = GetMemCmd();
            var memAddrBytes = GetMemAddr32();
            // Each branch below replaces this with the two bytes GetDataLenBytes returns, which
            // gives a 14-byte header.
            var dataLenBytes = new byte[4];

            if (IsWrite)
            {
                // An explicit writeLen takes priority; otherwise the length is the data size
                // counted in bits.
                if ( writeLen> 0 )
                {
                    dataLenBytes = GetDataLenBytes(writeLen);
                }
                else
                {
                    // 11 data bytes give 88. A null MemDataBytes throws NullReferenceException
                    // here. The unchecked ushort cast keeps only the low 16 bits, so 8192 bytes
                    // give 0.
                    dataLenBytes = GetDataLenBytes((ushort) (MemDataBytes.Length * 8));
                }
            }
            else
            {
                // A read sends only the requested length, and no data follows the header.
                dataLenBytes = GetDataLenBytes(readLen);
            }

            bytes.AddRange(memCmdBytes);
            bytes.AddRange(memAddrBytes);
            bytes.AddRange(dataLenBytes);
            bytes.AddRange(WriteEnable);
            // The null check lets a write with an explicit writeLen go out as a header only.
            if (IsWrite && memDataBytes != null)
            {
                bytes.AddRange(memDataBytes);
            }

            return bytes.ToArray();
        }

        private byte[] GetMemCmd()
        {
            var memCmdBytes = new byte[4];


            if (IsWrite)
            {
                // Byte 0 is 0x0e for every listed type, and byte 1 selects the type. Each read
                // code below is the write code plus one. An unlisted type leaves bytes 0 and 1 at
                // zero instead of throwing.
                switch (K7Types)
                {
                    case K7Type.KC_7325:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x0e;
                        break;
                    case K7Type.KC_7410:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x11;
                        break;
                    case K7Type.LV_7681:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x50;
                        break;
                    case K7Type.LV_7686:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x52;
                        break;
                    case K7Type.NF_7803:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x21;
                        break;
                    case K7Type.K90_ISP:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x54;
                        break;
                }

                // The hash code of the enum is its numeric value when the enum is int-based; it is
                // truncated to one byte.
                memCmdBytes[2] = (byte) memoryTypes.GetHashCode();
                memCmdBytes[3] = 0x01; //write
            }
            else
            {
                switch (K7Types)
                {
                    case K7Type.KC_7325:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x0f;
                        break;
                    case K7Type.KC_7410:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x12;
                        break;
                    case K7Type.LV_7681:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x51;
                        break;
                    case K7Type.LV_7686:
                        memCmdBytes[0] = 0x0e;
                        memCmdBytes[1] = 0x53;
                        break;
                    default:
                        // Reads are coded for four types only, so NF_7803, K90_ISP and any other
                        // value throw here.
                        throw new Globalization.NotSupportEnumException<K7Type>(Globalization.Module.Hardware, K7Types);

                }

                memCmdBytes[2] = (byte) memoryTypes.GetHashCode();
                memCmdBytes[3] = 0x00; //read
            }

            return memCmdBytes;
        }

        /// <summary>
        /// 大端格式
        /// </summary>
        /// <returns>大端格式的字节数组</returns>
        private byte[] GetMemAddr32()
        {
            var memoryAddress = BitConverter.GetBytes(MemAddr);
            // BitConverter returns host order, so reversing gives big-endian on a little-endian
            // host; MemAddr 0x1234 becomes 00 00 12 34.
            Array.Reverse(memoryAddress);
            return memoryAddress;
        }

        /// <summary>
        /// 大端格式
        /// </summary>
        /// <returns>大端格式的字节数组</returns>
        private byte[] GetDataLenBytes(ushort DataLen)
        {
            // A ushort yields two bytes, so 88 becomes 00 58.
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

        public MemoryType MemoryTypes
        {
            get { return memoryTypes; }
            set { memoryTypes = value; }
        }

        public int MemAddr
        {
            get { return memAddr; }
            set { memAddr = value; }
        }

        public byte[] WriteEnable
        {
            get { return writeEnable; }
        }

        public byte[] MemDataBytes
        {
            get { return memDataBytes; }
            set { memDataBytes = value; }
        }
    }
}
