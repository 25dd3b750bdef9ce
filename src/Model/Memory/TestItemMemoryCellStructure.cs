/*
 * Packs one test item's fields into an 11-byte block, most significant bits first. GetBytes first
 * gathers the fields into three 32-bit words using BitVector32 sections. GetDataBytes then lays
 * those words end to end as 28, 32 and 28 bits, 88 bits in all.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.Memory
{
    public sealed class TestItemMemoryCellStructure
    {
        #region Test Item Structure Properties

        /// <summary>
        /// Only the low 12 bits are kept, because GetBytes writes this value into a 0xFFF section.
        /// </summary>
        private ushort residueSectorLinesInPatternOrConfigurationByte;
        // 16 bit effective data
        private int patternSectorsOrBlockEraseNumbersOrBramBytes;
        /// <summary>
        /// Goes into the block whole, as its middle 32 bits.
        /// </summary>
        private uint patternSectorAddrOrblockEraseAddrOrBramAddr;
        // 16 bit effective data
        private int onorCmdCode;
        // 8  bit effective data
        private ushort onorStateCode;
        // 4  bit effective data
        private ushort operationType;
        public ushort ResidueSectorLinesInPatternOrConfigurationByte { get => residueSectorLinesInPatternOrConfigurationByte; set => residueSectorLinesInPatternOrConfigurationByte = value; }
        public int PatternSectorsOrBlockEraseNumbersOrBramBytes { get => patternSectorsOrBlockEraseNumbersOrBramBytes; set => patternSectorsOrBlockEraseNumbersOrBramBytes = value; }
        public uint PatternSectorAddrOrblockEraseAddrOrBramAddr { get => patternSectorAddrOrblockEraseAddrOrBramAddr; set => patternSectorAddrOrblockEraseAddrOrBramAddr = value; }
        public int OnorCmdCode { get => onorCmdCode; set => onorCmdCode = value; }
        public ushort OnorStateCode { get => onorStateCode; set => onorStateCode = value; }
        public ushort OperationType { get => operationType; set => operationType = value; }
        #endregion

        #region Test Item Memory Cell Structure Functions
        public TestItemMemoryCellStructure()
        {
        }
        /// <summary>
        /// 生成足足的测试指令片内存储器
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // Word for the last 28 bits: bits 0-11 hold the residue lines, and bits 12-19 and
            // 20-27 hold the low and high bytes of the sector count.
            BitVector32 DataSectionOne = new BitVector32(0);
            // The uint is cast to int so that all 32 bits pass through unchanged.
            BitVector32 DataSectionTow = new BitVector32((int)patternSectorAddrOrblockEraseAddrOrBramAddr);
            // Word for the first 28 bits: the command code's low and high bytes at bits 0-7 and
            // 8-15, the state code at 16-23 and the operation type at 24-27.
            BitVector32 DataSectionThree = new BitVector32(0);

            BitVector32.Section sectionOne = BitVector32.CreateSection(0xFFF);
            DataSectionOne[sectionOne] = ResidueSectorLinesInPatternOrConfigurationByte;

            BitVector32.Section sectionTow = BitVector32.CreateSection(0xFF, sectionOne);
            // BitVector32 masks each value to its section width, so only 16 bits of the count
            // survive. For example, 0x0456 puts 0x56 in bits 12-19 and 0x04 in bits 20-27.
            DataSectionOne[sectionTow] = PatternSectorsOrBlockEraseNumbersOrBramBytes % 256;

            BitVector32.Section sectionThree = BitVector32.CreateSection(0xFF, sectionTow);
            DataSectionOne[sectionThree] = PatternSectorsOrBlockEraseNumbersOrBramBytes / 256;

            BitVector32.Section sectionFour = BitVector32.CreateSection(0xFF);
            DataSectionThree[sectionFour] = OnorCmdCode % 256;

            BitVector32.Section sectionFive = BitVector32.CreateSection(0xFF, sectionFour);
            DataSectionThree[sectionFive] = OnorCmdCode / 256;

            BitVector32.Section sectionSix = BitVector32.CreateSection(0xFF, sectionFive);
            DataSectionThree[sectionSix] = OnorStateCode;

            BitVector32.Section sectionSeven = BitVector32.CreateSection(0xF, sectionSix);
            DataSectionThree[sectionSeven] = OperationType;

            // The argument order sets the layout: the command word goes first, the address in the
            // middle and the residue word last.
            return GetDataBytes(DataSectionThree.Data, DataSectionTow.Data, DataSectionOne.Data);
        }

        /// <summary>
        /// Each int is read from its top used bit down. Bits 28-31 of high and low are dropped, so
        /// those two must fit in 28 bits, while mid contributes all 32.
        /// </summary>
        public byte[] GetDataBytes(int high, int mid, int low)
        {
            byte[] bytes = new byte[11];
            bytes[0] = (byte)((high >> 20) % 256);
            bytes[1] = (byte)((high >> 12) % 256);
            bytes[2] = (byte)((high >> 4) % 256);
            // Byte 3 is shared: its upper nibble is high's bits 0-3 and its lower nibble is mid's
            // bits 28-31.
            bytes[3] = (byte)((high % 16) << 4);
            // Only mid's top four bits are kept, so its sign bit does not spread into the byte.
            bytes[3] = (byte)(bytes[3] | ((mid >> 28) & 0xF));
            bytes[4] = (byte)((mid >> 20) % 256);
            bytes[5] = (byte)((mid >> 12) % 256);
            bytes[6] = (byte)((mid >> 4) % 256);
            // Byte 7 is shared the same way, with mid's bits 0-3 above low's bits 24-27. With
            // residue 0x123 and count 0x0456, low is 0x0456123, so bytes 7-10 come out as x0, 45,
            // 61, 23, where x is mid's low nibble.
            bytes[7] = (byte)((mid % 16) << 4);
            bytes[7] = (byte)(bytes[7] | (low >> 24) % 16);
            bytes[8] = (byte)((low >> 16) % 256);
            bytes[9] = (byte)((low >> 8) % 256);
            bytes[10] = (byte)(low % 256);
            return bytes;
        }
        #endregion
    }
}
