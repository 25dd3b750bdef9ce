/*
 * Builds K7 pattern memory command frames for the V3 sync flow. Each builder packs operation
 * fields into a TestItemMemoryCellStructure and places its bytes in a MemoryCommand for an odd or
 * even RAM slot of a pattern pair. GetMemBytes turns that into a write or read frame with a
 * reversed address. Unlike the V2 variant, the reset appends a whole stored sequence, and the
 * preset honours the caller's K7 type. The merge helpers flatten command groups in order, and the
 * clear builders choose DD_K1 or TT_V2 commands by K7 count through the injected _patternHardware.
 */
using System;
using System.Collections.Generic;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Hardware.Model.Memory;
using Ixvotor.Core.Hardware.Model.RegListClassNew;
using Ixvotor.Core.Hardware.Rr;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Implementation
{
    public class PatternK7SpeedForK7SyncV3 : IPatternK7Speed
    {
        /// <summary>
        /// Assigned only in the constructor; used by both clear builders and by GetRamMemPageBytes.
        /// </summary>
        private IPatternHardware _patternHardware;

        public PatternK7SpeedForK7SyncV3(IPatternHardware patternHardware)
        {
            this._patternHardware = patternHardware;
        }
        /// <summary>
        /// K7的复位，3次调用，CPU复制到K7的普通内存1，CPU复制到K7的普通内存2，CPU复制到K7的普通内存3
        /// </summary>
        public void AddRstK7(List<byte[]> listByteArray, int k7MaxCount)
        {
            // The stored reset sequence is appended element by element in its own order, after
            // anything already in the caller's list.
            listByteArray.AddRange(DefaultCmd.Rst_K7V3);
        }
        /// <summary>
        /// 从nor上面生成PAT启动指令
        /// </summary>
        /// <param name="patIndex"></param>
        /// <param name="startAddr"></param>
        /// <param name="patLines"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public byte[] GetPatDriverFromNor(int patIndex, int startAddr, int patLines, FlowConfiguration config)
        {
            MemoryCommand memoryCommandClass = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();

            // The K7 target and the sector geometry both come from config, so this call depends on
            // config being populated.
            memoryCommandClass.K7Types = config.StartK7Type;
            memoryCommandClass.MemoryTypes = MemoryType.RAM;
            // Odd launch slot of the pattern pair: patIndex 0 gives address 1, and patIndex 5
            // gives 11.
            memoryCommandClass.MemAddr = (patIndex * 2) + 1;
            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_Nor;//对nor读
            testItemMemoryCellStructure.OnorStateCode = 12;
            testItemMemoryCellStructure.OnorCmdCode = 60945;
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = (uint)(startAddr * config.PAT_SECTOR_SIZE_BYTES);
            // Whole sectors and leftover lines: 600 lines at 256 lines per sector gives 2 sectors
            // and 88 residue lines.
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = (patLines / config.PAT_SECTOR_SIZE_LINES);
            testItemMemoryCellStructure.ResidueSectorLinesInPatternOrConfigurationByte = (ushort)(patLines % config.PAT_SECTOR_SIZE_LINES);

            memoryCommandClass.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return GetMemBytes(memoryCommandClass, 0, (ushort)MemReadByteLen.ONOR_K7);
        }
        /// <summary>
        /// 读ID8
        /// </summary>
        /// <param name="k7Type"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public byte[] GetReadId8(K7Type k7Type, int item)
        {
            MemoryCommand memoryCommandClass = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();

            memoryCommandClass.K7Types = k7Type;
            memoryCommandClass.MemoryTypes = MemoryType.RAM;
            // The item is used directly as the address, with no doubling or offset.
            memoryCommandClass.MemAddr = item;
            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_SREC;
            testItemMemoryCellStructure.OnorStateCode = 0x24;
            testItemMemoryCellStructure.OnorCmdCode = 0x9F60;
            // The sector address field is left at its default; only the count and the residue or
            // configuration fields are set.
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = 0;
            testItemMemoryCellStructure.ResidueSectorLinesInPatternOrConfigurationByte = 0x4;

            memoryCommandClass.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return GetMemBytes(memoryCommandClass, 0, (ushort)MemReadByteLen.ONOR_K7);
        }
        /// <summary>
        /// 非工厂模式下的PAT启动方式；直接从RAM区读取；
        /// </summary>
        /// <param name="k7Type"></param>
        /// <param name="startSector"></param>
        /// <param name="patIndex"></param>
        /// <param name="patLines"></param>
        /// <returns></returns>
        public byte[] GetPatDriver(K7Type k7Type, int startSector, int patIndex, int patLines, int patSectorSize, int patSectorLines)
        {
            MemoryCommand memoryCommandClass = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();

            memoryCommandClass.K7Types = k7Type;
            memoryCommandClass.MemoryTypes = MemoryType.RAM;
            memoryCommandClass.MemAddr = (patIndex * 2) + 1;
            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_Nor;
            // These hex values equal the decimal 12 and 60945 used in GetPatDriverFromNor, so both
            // launch builders encode the same state and command codes.
            testItemMemoryCellStructure.OnorStateCode = 0x0C;
            testItemMemoryCellStructure.OnorCmdCode = 0xEE11;
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = (uint)(startSector * patSectorSize);
            // An int division with patSectorLines of zero throws DivideByZeroException. A negative
            // patLines gives negative quotient and remainder, and the cast turns the negative
            // remainder into a large ushort.
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = (patLines / patSectorLines);
            testItemMemoryCellStructure.ResidueSectorLinesInPatternOrConfigurationByte = (ushort)(patLines % patSectorLines);
            memoryCommandClass.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return GetMemBytes(memoryCommandClass, 0, (ushort)MemReadByteLen.ONOR_K7);
        }
        /// <summary>
        /// 提前预约好，这样后续切换k7组的时候就无需知道k7组的Pat起始Index
        /// </summary>
        /// <param name="k7Type"></param>
        /// <returns></returns>
        public byte[] GetPatternPreSetting(K7Type k7Type, int patIndex = 0)
        {
            MemoryCommand memoryCommandClass = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();

            // The caller's k7Type is used as given, so each K7 group needs its own preset call.
            memoryCommandClass.K7Types = k7Type;
            memoryCommandClass.MemoryTypes = MemoryType.RAM;
            // Even slot of the pair, one below the launch slot that GetPatDriver writes for the
            // same index.
            memoryCommandClass.MemAddr = patIndex * 2;
            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_PAT;
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = 0x380U;
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = 3;
            memoryCommandClass.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return GetMemBytes(memoryCommandClass, 0, (ushort)MemReadByteLen.ONOR_K7);
        }
        /// <summary>
        /// 获取SPI配置的协议
        /// </summary>
        /// <param name="memoryCommondClass"></param>
        /// <param name="writeLen"></param>
        /// <param name="readLen"></param>
        /// <returns></returns>
        public byte[] GetMemBytes(MemoryCommand memoryCommondClass, ushort writeLen = 0, ushort readLen = (ushort)MemReadByteLen.ONOR_K7)
        {
            //K7Flag, MemoryFlag, CMD, AddrFlag, Add, DataFlag, Data
            byte[] memAddrBytes = GetMemAddr32(memoryCommondClass);
            // Payload as serialized; it is rewritten only for RAM writes.
            byte[] memDataBytes = memoryCommondClass.MemDataBytes;

            if (memoryCommondClass.MemoryTypes.Equals(MemoryType.RAM) && memoryCommondClass.IsWrite)
            {
                // A single zero byte is prepended so that the RAM write payload is one byte longer
                // than the structure bytes.
                List<byte> setDataList = new List<byte> { 0 };
                setDataList.AddRange(memDataBytes);
                memDataBytes = setDataList.ToArray();
            }
            // The write branch sends address and data through MemoryConfigNew, and the read branch
            // sends only the address through MemoryReadNew.
            if (memoryCommondClass.IsWrite)
            {
                //K7Flag,MemoryFlag,AddrFlag,DataFlag是体系框架生成的.
                MemoryConfigNew memoryConfigClass = new MemoryConfigNew();
                memoryConfigClass.Setk7_mask(memoryCommondClass.K7Types);
                memoryConfigClass.SeMemNum((ushort)memoryCommondClass.MemoryTypes);
                memoryConfigClass.SetMemAddr(memAddrBytes);
                memoryConfigClass.SetMemData(memDataBytes);

                return memoryConfigClass.GetCmd();
            }
            else
            {
                //K7Flag,MemoryFlag,AddrFlag,DataFlag是体系框架生成的.
                MemoryReadNew memoryConfigClass = new MemoryReadNew();
                memoryConfigClass.Setk7_mask(memoryCommondClass.K7Types);
                memoryConfigClass.SeMemNum((ushort)memoryCommondClass.MemoryTypes);
                memoryConfigClass.SetMemAddr(memAddrBytes);
                return memoryConfigClass.GetCmd();
            }

        }
        /// <summary>
        /// 获得32位地址
        /// </summary>
        /// <param name="memoryCommandClass"></param>
        /// <returns></returns>
        private byte[] GetMemAddr32(MemoryCommand memoryCommandClass)
        {
            // Bytes are produced in host order and then reversed, so on a little-endian machine
            // address 11 is sent as 00 00 00 0B.
            byte[] memAddr32 = BitConverter.GetBytes(memoryCommandClass.MemAddr);
            Array.Reverse(memAddr32);
            return memAddr32;
        }
        public LinkedList<byte[]> GetUnionK7Cmd(Dictionary<int, byte[]>[] dicSendBytes)
        {
            LinkedList<byte[]> linkedList = new LinkedList<byte[]>();
            // Each dictionary's values are added after those of the previous dictionary in the
            // array; keys are discarded.
            foreach (var cmds in dicSendBytes)
            {
                foreach (var kvp in cmds)
                {
                    linkedList.AddLast(kvp.Value);
                }
            }
            return linkedList;
        }
        public LinkedList<byte[]> GetUnionK7Cmd(LinkedList<byte[]>[] linkedListValidBytes)
        {
            LinkedList<byte[]> linkedList = new LinkedList<byte[]>();
            // Concatenation keeps the array order and then the list order. A null entry in the
            // array throws when it is enumerated.
            foreach (var cmds in linkedListValidBytes)
            {
                foreach (var member in cmds)
                {
                    linkedList.AddLast(member);
                }
            }
            return linkedList;
        }
        public LinkedList<byte[]> GetLindK7Cmd(IEnumerable<byte[]> linkedListStartPattern)
        {
            LinkedList<byte[]> linkedList = new LinkedList<byte[]>();
            // The copy preserves order, and the byte arrays are shared by reference with the
            // source.
            foreach (var member in linkedListStartPattern)
            {
                linkedList.AddLast(member);
            }
            return linkedList;
        }
        public List<byte[]> GetUnionK7Cmd(List<byte[]>[] linkedListValidBytes)
        {
            List<byte[]> cmdList = new List<byte[]>();
            // This is the List counterpart of the linked-list merge, with the same ordering and
            // the same sharing of arrays.
            foreach (var cmds in linkedListValidBytes)
            {
                foreach (var member in cmds)
                {
                    cmdList.Add(member);
                }
            }
            return cmdList;
        }
        /// <summary>
        /// 清空loop上错误memory操作
        /// </summary>
        /// <param name="k7Count"></param>
        public List<byte[]> ClearErrorMemoryAllCMD(int k7Count)
        {
            List<byte[]> listByteArray = new List<byte[]>();
            // Both the TT_V2 and the DD_K1 command sets are requested up front, whichever count is
            // passed.
            byte[] TTV2configStart = _patternHardware.GetCommandConfigurationFPGA(K7Type.TT_V2);
            byte[] TTV2PatternADDR = _patternHardware.GetStartPatternPage(K7Type.TT_V2, 200, 1);
            byte[] TTV2Start = _patternHardware.GetStart(K7Type.TT_V2);
            byte[] ClearLoopMemoryTTV2 = _patternHardware.GetCommandClearErrorMemory(K7Type.TT_V2);
            byte[] DD1configStart = _patternHardware.GetCommandConfigurationFPGA(K7Type.DD_K1);
            byte[] DD1PatternADDR = _patternHardware.GetStartPatternPage(K7Type.DD_K1, 200, 1);
            byte[] DD1Start = _patternHardware.GetStart(K7Type.DD_K1);
            byte[] ClearLoopMemoryDD1 = _patternHardware.GetCommandClearErrorMemory(K7Type.DD_K1);
            // The single-slice chip count sends the DD_K1 four-step sequence. The speed count
            // sends the TT_V2 one, in the same configuration, page, start, clear order.
            if (k7Count == (int)K7Count.K7_SINGLE_SLICE_CHIP_COUNT)
            {
                listByteArray.Add(DD1configStart);
                listByteArray.Add(DD1PatternADDR);
                listByteArray.Add(DD1Start);
                listByteArray.Add(ClearLoopMemoryDD1);
            }
            else if (k7Count == (int)K7Count.SPEED_K7_COUNT)
            {
                listByteArray.Add(TTV2configStart);
                listByteArray.Add(TTV2PatternADDR);
                listByteArray.Add(TTV2Start);
                listByteArray.Add(ClearLoopMemoryTTV2);
            }
            else
            {
                // An unrecognized count aborts with error "_10054" carrying the offending value.
                throw new IxvotorException(Level.Error, Module.Hardware, "_10054", null, k7Count);
            }
            return listByteArray;
        }
        /// <summary>
        /// 仅仅清除错误表；
        /// </summary>
        /// <param name="k7Count"></param>
        /// <returns></returns>
        public List<byte[]> ClearErrorMemoryCMD(int k7Count)
        {
            List<byte[]> listByteArray = new List<byte[]>();
            byte[] TTV2ClearLoopMemory = _patternHardware.GetCommandClearErrorMemory(K7Type.TT_V2);
            byte[] DDK1ClearLoopMemory = _patternHardware.GetCommandClearErrorMemory(K7Type.DD_K1);
            // The same count mapping as ClearErrorMemoryAllCMD, but only the clear command is
            // returned, without configuration or start steps.
            if (k7Count == (int)K7Count.K7_SINGLE_SLICE_CHIP_COUNT)
            {
                listByteArray.Add(DDK1ClearLoopMemory);
            }
            else if (k7Count == (int)K7Count.SPEED_K7_COUNT)
            {
                listByteArray.Add(TTV2ClearLoopMemory);
            }
            else
            {
                throw new IxvotorException(Level.Error, Module.Hardware, "_10054", null, k7Count);
            }
            return listByteArray;
        }
        /// <summary>
        /// 通用方式。将数据存储在ram中
        /// </summary>
        /// <param name="k7Type"></param>
        /// <param name="patternIndex"></param>
        /// <param name="patternDeep"></param>
        /// <param name="startAddr"></param>
        /// <returns></returns>
        public byte[] GetRamMemPageBytes(K7Type k7Type, int patternIndex, int patternDeep, int startAddr)
        {
            MemoryCommand memoryCommandClass = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();

            memoryCommandClass.K7Types = k7Type;//根据不同的K7类型设置
            memoryCommandClass.MemoryTypes = MemoryType.RAM;
            memoryCommandClass.MemAddr = (patternIndex * 2) + 1;
            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_Bram;
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = (uint)startAddr;
            // patternDeep fills the count field and startAddr the BRAM address directly, without
            // any sector scaling.
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = patternDeep;
            memoryCommandClass.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            // Framing is delegated to _patternHardware rather than to this class's GetMemBytes.
            return _patternHardware.GetMemBytes(memoryCommandClass, 0, (ushort)MemReadByteLen.ONOR_K7);
        }
    }
}
