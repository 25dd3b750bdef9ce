/*
 * Builds the byte command frames used to load, start and clear K7 pattern memory in the V2 sync
 * flow. Each frame builder fills a TestItemMemoryCellStructure with an operation code and sector
 * or BRAM fields, serializes it into a MemoryCommand aimed at a RAM slot, and passes that to
 * GetMemBytes. GetMemBytes reverses the address bytes and wraps address and data in a
 * MemoryConfigNew write frame or a MemoryReadNew read frame. The GetUnionK7Cmd overloads and
 * GetLindK7Cmd merge command groups into one sequence. The clear methods choose a command set by
 * K7 count. The only shared state is the injected _patternHardware.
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
    /// <summary>
    ///  K7SPeed 的，K7同步处理，适用于 V2 版本
    /// </summary>
    public class PatternK7SpeedForK7SyncV2 : IPatternK7Speed
    {
        /// <summary>
        /// Source of the configuration, start, page and clear-error commands, and of the framing
        /// used by GetRamMemPageBytes; it is assigned once in the constructor and is not
        /// null-checked here.
        /// </summary>
        private IPatternHardware _patternHardware;

        public PatternK7SpeedForK7SyncV2(IPatternHardware patternHardware)
        {
            this._patternHardware = patternHardware;
        }
        /// <summary>
        /// K7的复位，3次调用，CPU复制到K7的普通内存1，CPU复制到K7的普通内存2，CPU复制到K7的普通内存3
        /// </summary>
        public void AddRstK7(List<byte[]> listByteArray, int k7MaxCount)
        {
            // Entries are appended to the caller's list, which keeps its earlier entries; the
            // register reset always lands before the K7 reset.
            listByteArray.Add(DefaultCmd.Rst_RegV2);
            listByteArray.Add(DefaultCmd.Rst_K7V2);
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

            // The target K7 comes from the flow configuration here, whereas GetPatDriver takes it
            // as an argument.
            memoryCommandClass.K7Types = config.StartK7Type;
            memoryCommandClass.MemoryTypes = MemoryType.RAM;
            // Launch entries use the odd RAM slot of a pattern's pair: patIndex 3 gives address 7,
            // and GetPatternPreSetting writes the even slot 6.
            memoryCommandClass.MemAddr = (patIndex * 2) + 1;
            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_Nor;//对nor读
            testItemMemoryCellStructure.OnorStateCode = 12;
            testItemMemoryCellStructure.OnorCmdCode = 60945;
            // startAddr is a sector number scaled to a byte offset; the product is formed before
            // the uint cast, so under the default unchecked context a negative or overflowing
            // result wraps instead of throwing.
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = (uint)(startAddr * config.PAT_SECTOR_SIZE_BYTES);
            // The line count is split into whole sectors plus a remainder: 1000 lines at 256 lines
            // per sector gives 3 sectors and 232 residue lines.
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
            // The raw item value is used as the RAM address, not the doubled pattern slot, so the
            // caller chooses the exact slot.
            memoryCommandClass.MemAddr = item;
            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_SREC;
            testItemMemoryCellStructure.OnorStateCode = 0x24;
            testItemMemoryCellStructure.OnorCmdCode = 0x9F60;
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = 0;
            // No sector address is assigned, so that field keeps the structure's default; only a
            // zero sector count and a residue or configuration value of 4 are written.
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
            // This is the same odd-slot rule as GetPatDriverFromNor, so both builders write the
            // same slot for the same patIndex.
            memoryCommandClass.MemAddr = (patIndex * 2) + 1;
            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_Nor;//对nor读
            testItemMemoryCellStructure.OnorStateCode = 12;
            testItemMemoryCellStructure.OnorCmdCode = 60945;
            // The sector geometry comes from the arguments rather than from a FlowConfiguration.
            // The field encoding is otherwise the same as in GetPatDriverFromNor.
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = (uint)(startSector * patSectorSize);
            // patSectorLines is an int, so a value of zero throws DivideByZeroException here
            // before any frame is built.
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
            // Whatever the caller passes, the preset always targets TT_V2.
            k7Type = K7Type.TT_V2; // 一次设置，可以都生效
            MemoryCommand memoryCommandClass = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();

            memoryCommandClass.K7Types = k7Type;
            memoryCommandClass.MemoryTypes = MemoryType.RAM;
            // Presets go in the even slot of the pair, just below the odd launch slot; the default
            // patIndex 0 writes address 0.
            memoryCommandClass.MemAddr = patIndex * 2;
            testItemMemoryCellStructure.OperationType = (ushort)OperationType.WR_PAT;
            // The address and count are fixed, so presets for different indices differ only in the
            // RAM slot that receives them.
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = 0x380U;
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = 0x3;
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
            // The serialized structure bytes are used as the payload as they are, except for the
            // RAM-write case below.
            byte[] memDataBytes = memoryCommondClass.MemDataBytes;

            // RAM writes get one zero byte placed before the payload, so a 16-byte structure goes
            // out as 17 data bytes.
            if (memoryCommondClass.MemoryTypes.Equals(MemoryType.RAM) && memoryCommondClass.IsWrite)
            {
                List<byte> setDataList = new List<byte> { 0 };
                setDataList.AddRange(memDataBytes);
                memDataBytes = setDataList.ToArray();
            }
            // IsWrite alone picks the frame type: a write frame carries address and data, and a
            // read frame carries only the address, so MemDataBytes is ignored on reads.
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
            // Reversing the BitConverter output gives most-significant-byte-first order on a
            // little-endian host; a 32-bit address of 7 becomes 00 00 00 07.
            byte[] memAddr32 = BitConverter.GetBytes(memoryCommandClass.MemAddr);
            Array.Reverse(memAddr32);
            return memAddr32;
        }
        public LinkedList<byte[]> GetUnionK7Cmd(Dictionary<int, byte[]>[] dicSendBytes)
        {
            LinkedList<byte[]> linkedList = new LinkedList<byte[]>();
            // The groups are flattened in array order. Within each dictionary, entries follow its
            // enumeration order, not a key sort.
            foreach (var cmds in dicSendBytes)
            {
                foreach (var kvp in cmds)
                {
                    // Keys are dropped. Only the command arrays are kept, by reference, not
                    // copied.
                    linkedList.AddLast(kvp.Value);
                }
            }
            return linkedList;
        }
        public LinkedList<byte[]> GetUnionK7Cmd(LinkedList<byte[]>[] linkedListValidBytes)
        {
            LinkedList<byte[]> linkedList = new LinkedList<byte[]>();
            // The lists are concatenated in array order, and each byte array is shared with its
            // source list.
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
            // This copies any sequence into a new linked list in the same order. Later edits to
            // the list do not change the source, but the arrays are shared.
            foreach (var member in linkedListStartPattern)
            {
                linkedList.AddLast(member);
            }
            return linkedList;
        }
        public List<byte[]> GetUnionK7Cmd(List<byte[]>[] linkedListValidBytes)
        {
            List<byte[]> cmdList = new List<byte[]>();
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
            // All eight commands for both K7 types are built before the count is checked, so both
            // types are queried on every call, even though only one set is returned.
            byte[] TTV2configStart = _patternHardware.GetCommandConfigurationFPGA(K7Type.TT_V2);
            byte[] TTV2PatternADDR = _patternHardware.GetStartPatternPage(K7Type.TT_V2, 200, 1);
            byte[] TTV2Start = _patternHardware.GetStart(K7Type.TT_V2);
            byte[] ClearLoopMemoryTTV2 = _patternHardware.GetCommandClearErrorMemory(K7Type.TT_V2);
            byte[] DD1configStart = _patternHardware.GetCommandConfigurationFPGA(K7Type.DD_K1);
            byte[] DD1PatternADDR = _patternHardware.GetStartPatternPage(K7Type.DD_K1, 200, 1);
            byte[] DD1Start = _patternHardware.GetStart(K7Type.DD_K1);
            byte[] ClearLoopMemoryDD1 = _patternHardware.GetCommandClearErrorMemory(K7Type.DD_K1);
            // The single-slice count selects the DD_K1 set, and the speed count selects TT_V2.
            // Each set is configuration, start pattern page, start, then clear error memory, in
            // that order.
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
                // Any other count raises error code "_10054" with the count as its argument, and
                // no list is returned.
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
            // Both clear commands are built before the count is checked; only the one matching
            // k7Count is returned, as a single-entry list.
            byte[] TTV2ClearLoopMemory = _patternHardware.GetCommandClearErrorMemory(K7Type.TT_V2);
            byte[] DDK1ClearLoopMemory = _patternHardware.GetCommandClearErrorMemory(K7Type.DD_K1);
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
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = patternDeep;
            memoryCommandClass.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            // Framing goes through _patternHardware.GetMemBytes rather than this class's
            // GetMemBytes, so the bytes of this page command depend on that implementation.
            return _patternHardware.GetMemBytes(memoryCommandClass, 0, (ushort)MemReadByteLen.ONOR_K7);
        }
    }
}
