/*
 * Builds byte-array command frames for controllers picked by K7Type. Pattern, Nor, Bram and
 * Srecord requests fill a TestItemMemoryCellStructure, wrap its bytes in a MemoryCommand aimed at
 * PARAMETER memory, and hand it to GetMemBytes. GetMemBytes joins a 4-byte command code, a
 * byte-reversed address, a byte-reversed length, the write-enable bytes, one pad byte for
 * PARAMETER memory and, for writes, the payload. Other methods build reset sequences, build
 * clear-fail-memory sequences through the injected IPatternHardware, or flatten arrays of command
 * collections into one ordered list.
 */
using System;
using System.Collections.Generic;
using Ixvotor.Core.Common;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Hardware.Model.Memory;
using Ixvotor.Core.Hardware.Rr;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.FlowLog;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// Speed Flow命令相关
    /// </summary>
    public class PatternK7SpeedForK7U1 : IPatternK7Speed
    {

        /// <summary>
        /// Injected hardware builder used by both clear-error-memory methods and by
        /// GetRamMemPageBytes; the other frame builders here use this class's own GetMemBytes
        /// instead.
        /// </summary>
        private IPatternHardware _patternHardware;
        
        public PatternK7SpeedForK7U1(IPatternHardware patternHardware)
        {
            this._patternHardware = patternHardware;
        }

        /// <summary>
        /// 添加复位命令
        /// </summary>
        /// <param name="listByteArray"></param>

        public  void AddRstK7(List<byte[]> listByteArray, int k7MaxCount)
        {
            //1: 复位对应的控制器，使控制器以及对应的Memory处于一个初始的状态
            listByteArray.Add(DefaultCmd.Rst_Reg_U1);
            // Each unit gets its register reset first and its K7 reset right after, so units come
            // up in order U1, U2 (and U3, U4 below).
            listByteArray.Add(DefaultCmd.Rst_K7_U1);
            listByteArray.Add(DefaultCmd.Rst_Reg_U2);
            listByteArray.Add(DefaultCmd.Rst_K7_U2);

            // Only a count equal to SPEED_K7_COUNT adds the U3 and U4 resets; any other value,
            // including larger ones, leaves just the four U1/U2 commands.
            if (k7MaxCount == (int)K7Count.SPEED_K7_COUNT)
            {
                listByteArray.Add(DefaultCmd.Rst_Reg_U3);
                listByteArray.Add(DefaultCmd.Rst_K7_U3);
                listByteArray.Add(DefaultCmd.Rst_Reg_U4);
                listByteArray.Add(DefaultCmd.Rst_K7_U4);

            }

        }

        /// <summary>
        /// 获取Srecord Name
        /// </summary>
        /// <param name="k7Type"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public byte[] GetReadId8(K7Type k7Type,int item)
        {
            MemoryCommand memoryCommand = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            memoryCommand.K7Types = k7Type;
            memoryCommand.MemoryTypes = MemoryType.PARAMETER;
            // The item number is used as the parameter address as is, not doubled like the pattern
            // slots in the methods below.
            memoryCommand.MemAddr = item;

            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_SREC;

            testItemMemoryCellStructure.OnorStateCode = (ushort)OnorFlashState.Srecord_Information;

            // Fixed command code parsed from hex text; the same value is produced on every call.
            testItemMemoryCellStructure.OnorCmdCode = (ushort)Convert.ToInt32("9F60", 16);



            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = 0;
            // The ReadId8 state value goes into the residue-lines field, and the sector count is
            // set to zero.
            testItemMemoryCellStructure.ResidueSectorLinesInPatternOrConfigurationByte = (ushort)OnorFlashState.ReadId8;
            memoryCommand.MemDataBytes = testItemMemoryCellStructure.GetBytes();

            return GetMemBytes(memoryCommand, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// 获取启动Nor Pattern的命令
        /// </summary>
        /// <param name="patIndex">对应的pattern编号</param>
        /// <param name="startAddr">开始的Block 号</param>
        /// <param name="patLines">pattern行数</param>

        public byte[] GetPatDriverFromNor(int patIndex, int startAddr, int patLines, FlowConfiguration config)
        {
            //ParameterContext是寄存器存储区（MemAddr）
            //如果Flash写入类型是 0: Flash Bit Swap 则MemAddr为k*2+1 1：Flash Bit Swap 则MemAddr为k*2
            //如果Flash读取类型是 0: Flash Bit Swap 则MemAddr为k*2+ 3 1：Flash Bit Swap 则MemAddr为k*2+2            

            MemoryCommand memoryCommand = new MemoryCommand();

            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();


            memoryCommand.K7Types = config.StartK7Type;

            memoryCommand.MemoryTypes = MemoryType.PARAMETER;


            // Pattern k uses the odd parameter slot 2k+1, so pattern 3 writes to address 7;
            // GetPatternPreSetting uses the even slot 2k for the same pattern.
            memoryCommand.MemAddr = patIndex * 2 + 1;


            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_Nor;

            testItemMemoryCellStructure.OnorStateCode = (ushort)OnorFlashState.SrecordAmountInformation;

            testItemMemoryCellStructure.OnorCmdCode = (ushort)Convert.ToInt32( "EE11",16);
                               

            // The block number becomes a byte offset: block 4 with PAT_SECTOR_SIZE_BYTES of 1024
            // gives 4096. The product is computed in int before the uint cast.
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = (uint)(startAddr * config.PAT_SECTOR_SIZE_BYTES);


            //pattern 占用了几个512
            //1~128
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = patLines / config.PAT_SECTOR_SIZE_LINES;

            //少于512或是512的余数
            testItemMemoryCellStructure.ResidueSectorLinesInPatternOrConfigurationByte = (ushort)(patLines % config.PAT_SECTOR_SIZE_LINES);

            // Traced with 512 lines per sector, 1300 pattern lines give 2 whole sectors above and
            // 276 residue lines.
            memoryCommand.MemDataBytes = testItemMemoryCellStructure.GetBytes();


            return GetMemBytes(memoryCommand, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Writes a fixed WR_PAT preset (address 896, count 3) into the even parameter slot
        /// 2*patIndex of the chosen controller; with the default index it targets slot 0.
        /// </summary>
        public byte[] GetPatternPreSetting(K7Type k7Type,  int patIndex = 0)
        {
            MemoryCommand memoryCommand = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            memoryCommand.K7Types = k7Type;
            memoryCommand.MemoryTypes = MemoryType.PARAMETER;
            // Even slot, unlike the odd 2k+1 slot that GetPatDriverFromNor and GetRamMemPageBytes
            // use for the same pattern index.
            memoryCommand.MemAddr = patIndex * 2;

            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_PAT;

            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = 896u;

            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = 3;
            memoryCommand.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return GetMemBytes(memoryCommand, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// 生成Memory Command
        /// </summary>
        /// <param name="memoryCommondClass"></param>
        /// <param name="writeLen"></param>
        /// <param name="readLen"></param>
        /// <returns></returns>
        public virtual byte[] GetMemBytes(MemoryCommand memoryCommondClass, UInt16 writeLen = 0, UInt16 readLen = (ushort)MemReadByteLen.ONOR_K7)
        {
            // Frame layout in order: 4 command bytes, address bytes, 2 length bytes, write-enable
            // bytes, a zero pad for PARAMETER memory, then data for writes only.
            List<byte> lst = new List<byte>();

            //处理命令字节
            byte[] cmd = GetMemCmd(memoryCommondClass);


            //处理命令动作的地址
            byte[] memAddr = GetMemAddr32(memoryCommondClass);

            //ISE 加入命令使能的处理
            byte[] cmdEnable = memoryCommondClass.WriteEnable;
                      

            //具体的数据字节
            byte[] data = memoryCommondClass.MemDataBytes;

            byte[] len;

            // For writes, an explicit writeLen wins; otherwise the length is derived from the
            // payload. Reads always send readLen.
            if (memoryCommondClass.IsWrite)
            {
                if (writeLen > 0)
                {
                    len = GetDataLenBytes(writeLen);
                }
                else
                {
                    if (memoryCommondClass.MemoryTypes.Equals(MemoryType.PARAMETER))
                    {
                        // The +1 counts the zero pad byte appended for PARAMETER memory below, so
                        // a 10-byte payload gives 11 * BYTE_OF_BIT. The ushort cast wraps if the
                        // product passes 65535.
                        len = GetDataLenBytes((ushort)(((memoryCommondClass.MemDataBytes.Length + 1) * FixedNumer.BYTE_OF_BIT)));
                    }
                    else
                    {

                        len = GetDataLenBytes((ushort)((memoryCommondClass.MemDataBytes.Length * FixedNumer.BYTE_OF_BIT)));
                    }
                }
            }
            else
            {
                len = GetDataLenBytes(readLen);
            }


            lst.AddRange(cmd);
            lst.AddRange(memAddr);
            lst.AddRange(len);
            // WriteEnable is added for both reads and writes.
            lst.AddRange(cmdEnable);


            // This pad byte is what the +1 in the PARAMETER length calculation above accounts for.
            if (memoryCommondClass.MemoryTypes.Equals(MemoryType.PARAMETER))
            {
                lst.Add(0);
            }


            // Read frames end after the header and pad even if MemDataBytes is set; a null payload
            // on a write just leaves the data out.
            if (memoryCommondClass.IsWrite && data != null)
            {
                lst.AddRange(data);
            }

            return lst.ToArray();
        }

        /// <summary>
        /// 生成memorycommand的命令字节
        /// </summary>
        /// <param name="memoryCommandClass"></param>
        /// <returns></returns>
        private byte[] GetMemCmd(MemoryCommand memoryCommandClass)
        {
            byte[] cmdArr = new byte[4];
      
            // Bytes 0–1 pick the controller and direction, byte 2 is the memory type's enum value,
            // and byte 3 marks write or read.
            if (memoryCommandClass.IsWrite)
            {
                switch (memoryCommandClass.K7Types)
                {
                    case K7Type.SPEED_K7_1:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x0e;
                        break;
                    case K7Type.SPEED_K7_2:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x11;
                        break;
                    case K7Type.SPEED_K7_3:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x50;
                        break;
                    case K7Type.SPEED_K7_4:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x52;
                        break;
                    case K7Type.SPEED_K7_5:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x21;
                        break;
                    case K7Type.SPEED_K7_9:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x54;
                        break;
                    // On writes, any controller not listed leaves bytes 0 and 1 at zero instead of
                    // throwing.
                    default:
                        break;
                }

                // GetHashCode on an int-based enum returns its numeric value, which is then
                // truncated to one byte.
                cmdArr[2] = (byte)memoryCommandClass.MemoryTypes.GetHashCode();
                cmdArr[3] = (byte)MemOrNor.WRITE_MEM;
            }
            else
            {
                switch (memoryCommandClass.K7Types)
                {
                    case K7Type.SPEED_K7_1:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x0f;
                        break;
                    case K7Type.SPEED_K7_2:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x12;
                        break;
                    case K7Type.SPEED_K7_3:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x51;
                        break;
                    case K7Type.SPEED_K7_4:
                        cmdArr[0] = 0x0e;
                        cmdArr[1] = 0x53;
                        break;
                    // Reads are only encoded for SPEED_K7_1 to SPEED_K7_4; SPEED_K7_5, SPEED_K7_9
                    // and any other type throw here, although they are accepted for writes.
                    default:
                        throw new NotSupportEnumException<K7Type>(Module.OPERATE,
                            memoryCommandClass.K7Types);
                }

                cmdArr[2] = (byte)memoryCommandClass.MemoryTypes.GetHashCode();
                cmdArr[3] = (byte)MemOrNor.READ_MEM;
            }

            return cmdArr;
        }

        /// <summary>
        /// 生存Memory地址
        /// </summary>
        /// <param name="memoryCommandClass"></param>
        /// <returns></returns>
        private byte[] GetMemAddr32(MemoryCommand memoryCommandClass)
        {
            // The address width comes from MemAddr's type through BitConverter; on a little-endian
            // host the reversal puts the most significant byte first.
            byte[] memAddr32 = BitConverter.GetBytes(memoryCommandClass.MemAddr);
            Array.Reverse(memAddr32);
            return memAddr32;
        }

        private byte[] GetDataLenBytes(UInt16 DataLen)
        {
            // Always two bytes, since the length is a UInt16, giving the high byte first on a
            // little-endian host.
            byte[] dataLenBytes = BitConverter.GetBytes(DataLen);
            Array.Reverse(dataLenBytes);
            return dataLenBytes;
        }

        /// <summary>
        /// Joins the values of every dictionary into one list, array order first, then each
        /// dictionary's own enumeration order. Keys are dropped and are not used to sort the
        /// result.
        /// </summary>
        public LinkedList<byte[]> GetUnionK7Cmd(Dictionary<int, byte[]>[] dicSendBytes)
        {
            LinkedList<byte[]> linkList = new LinkedList<byte[]>();

            foreach (Dictionary<int, byte[]> value in dicSendBytes)
            {
                foreach (KeyValuePair<int, byte[]> item in value)
                {
                    linkList.AddLast(item.Value);
                }
            }

            return linkList;
        }

        /// <summary>
        /// Concatenates the lists in array order and keeps each list's internal order; the byte
        /// arrays themselves are shared, not copied.
        /// </summary>
        public LinkedList<byte[]> GetUnionK7Cmd(LinkedList<byte[]>[] linkedListValidBytes)
        {
            LinkedList<byte[]> linkList = new LinkedList<byte[]>();

            foreach (LinkedList<byte[]> value in linkedListValidBytes)
            {
                foreach (byte[] item in value)
                {
                    linkList.AddLast(item);
                }
            }

            return linkList;
        }

        /// <summary>
        /// 获取执行所有测试项之前的命令
        /// </summary>
        /// <param name="linkedListStartPattern"></param>
        /// <returns></returns>
        public LinkedList<byte[]> GetLindK7Cmd(IEnumerable<byte[]> linkedListStartPattern)
        {
            // Copies the sequence into a new linked list, so later additions to the result leave
            // the caller's source untouched.
            LinkedList<byte[]> linkList = new LinkedList<byte[]>();

            foreach (byte[] item in linkedListStartPattern)
            {
                linkList.AddLast(item);
            }

            return linkList;
        }

        /// <summary>
        /// Same flattening as the LinkedList overload, but returns a List.
        /// </summary>
        public List<byte[]> GetUnionK7Cmd(List<byte[]>[] linkedListValidBytes)
        {
            List<byte[]> lstbytes = new List<byte[]>();

            foreach (List<byte[]> value in linkedListValidBytes)
            {
                foreach (byte[] item in value)
                {
                    lstbytes.Add(item);
                }
            }

            return lstbytes;
        }

        /// <summary>
        /// 获取清除Fail Memory内容的命令
        /// </summary>
        /// <returns>字节集合</returns>
        public List<byte[]> ClearErrorMemoryAllCMD(int k7Count)
        {
            List<byte[]> cmd = new List<byte[]>();
            // All eight commands for both controllers are built first, and only one group of four
            // is returned.
            byte[] configuration0 = _patternHardware.GetCommandConfigurationFPGA(K7Type.SPEED_K7_9);

            byte[] startPattern0 = _patternHardware.GetStartPatternPage(K7Type.SPEED_K7_9,200,1);

            byte[] start0 = _patternHardware.GetStart(K7Type.SPEED_K7_9);

            byte[] clearFailMem0 = _patternHardware.GetCommandClearErrorMemory(K7Type.SPEED_K7_9);

            byte[] configuration1 = _patternHardware.GetCommandConfigurationFPGA(K7Type.SPEED_K7_5);

            byte[] startPattern1 = _patternHardware.GetStartPatternPage(K7Type.SPEED_K7_5, 200,1);

            byte[] start1 = _patternHardware.GetStart(K7Type.SPEED_K7_5);

            byte[] clearFailMem1 = _patternHardware.GetCommandClearErrorMemory(K7Type.SPEED_K7_5);

            // A single-slice count selects the SPEED_K7_5 set and SPEED_K7_COUNT selects
            // SPEED_K7_9. The enum is cast to byte and then compared as an int.
            if (k7Count == (byte)K7Count.K7_SINGLE_SLICE_CHIP_COUNT)
            {
                // The order is configure FPGA, start pattern page, start, then clear error memory.
                cmd.Add(configuration1); cmd.Add(startPattern1); cmd.Add(start1); cmd.Add(clearFailMem1);
            }
            else if (k7Count == (byte)K7Count.SPEED_K7_COUNT)
            {
                cmd.Add(configuration0);  cmd.Add(startPattern0); cmd.Add(start0); cmd.Add(clearFailMem0);
            }
            else
            {
                // Any other controller count raises error code "_10054" with the bad count
                // attached.
                throw new IxvotorException(Level.ERROR, Module.OPERATE, "_10054", null, k7Count);
            }

            return cmd;
        }

        /// <summary>
        /// 获取清除Fail Memory内容的命令
        /// </summary>
        /// <returns>字节集合</returns>
        public List<byte[]> ClearErrorMemoryCMD(int k7Count)
        {
            // Only the clear command itself is returned, without the configure/start steps that
            // ClearErrorMemoryAllCMD puts in front of it.
            List<byte[]> cmd = new List<byte[]>();

            byte[] clearFailMem0 = _patternHardware.GetCommandClearErrorMemory(K7Type.SPEED_K7_9);

            byte[] clearFailMem1 = _patternHardware.GetCommandClearErrorMemory(K7Type.SPEED_K7_5);

            if (k7Count == (byte)K7Count.K7_SINGLE_SLICE_CHIP_COUNT)
            {
                cmd.Add(clearFailMem1);               
            }
            else if (k7Count == (byte)K7Count.SPEED_K7_COUNT)
            {
                cmd.Add(clearFailMem0);
            
            }
            else
            {
                // Unsupported counts fail with the same "_10054" error as ClearErrorMemoryAllCMD.
                throw new IxvotorException(Level.ERROR, Module.OPERATE, "_10054", null, k7Count);
            }

            return cmd;
        }

        /// <summary>
        /// Builds a WR_Bram request in the odd parameter slot 2*patternIndex+1. startAddr is copied
        /// as the Bram address and patternDeep as the byte count, without any sector scaling.
        /// </summary>
        public byte[] GetRamMemPageBytes(K7Type k7Type, int patternIndex, int patternDeep, int startAddr)
        {
            MemoryCommand memoryCommand = new MemoryCommand();

            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();

            memoryCommand.K7Types = k7Type;

            memoryCommand.MemoryTypes = MemoryType.PARAMETER;

            memoryCommand.MemAddr = patternIndex * 2 + 1;


            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_Bram;
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = (uint)startAddr; 

            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = patternDeep;

            memoryCommand.MemDataBytes = testItemMemoryCellStructure.GetBytes();

            // The frame comes from the injected hardware's GetMemBytes, not from this class's
            // virtual one, so overriding GetMemBytes here does not affect this method.
            return _patternHardware.GetMemBytes(memoryCommand, 0, (ushort)MemReadByteLen.ONOR_K7);

        }
    }
}
