/*
 * Builds the byte frames that configure and drive the K7 pattern hardware: register writes and
 * reads, item-memory writes, and the ordered command lists for power-up, register setup, erase, ID
 * reads and pattern presets. The constructor picks an IPatternK7Speed strategy from the
 * PatternVersion. Memory frames and several list builders are passed to that strategy. Register
 * frames are encoded locally in GetCfgBytes, which uses a newer frame format for K7SYNC_V2 and
 * later. Most multi-step sequences write operations into numbered item slots, then point a start
 * page at those slots and append a start command. The only mutable state is the strategy, fixed at
 * construction, and the SPI receive-tracking dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Hardware.Model.Memory;
using Ixvotor.Core.Hardware.Model.RegConfig;
using Ixvotor.Core.Hardware.Model.RegListClassNew;
using Ixvotor.Core.Hardware.Rr;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.ACTiming;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// Version branches here compare PatternVersion with &lt;, &lt;= and &gt;=. They therefore
    /// depend on the declared order of the PatternVersion enum, not only on its names.
    /// </summary>
    public class PatternHardware : IPatternHardware, IHardware
    {
        private PatternVersion _patternHardwareVersion;
        private IPatternK7Speed _patternK7Speed;



        /// <summary>
        /// These prefix arrays are static and shared by every instance. The public properties below
        /// return the same array object, so a caller that writes into one changes it for all later
        /// users.
        /// </summary>
        static readonly byte[] start_pat = new byte[] { 0x0e, 0x70 };
        static readonly byte[] command_mode = new byte[] { 0x0e, 0x80 };
        static readonly byte[] file_mode = new byte[] { 0x0e, 0x81 };
        static readonly byte[] str_dmapt_u9 = new byte[] { 0x0e, 0x71 };
        /// <summary>
        /// Differs from cmd_4K7 only in its last byte. GetSendK7Cmd picks between the two by K7
        /// count.
        /// </summary>
        static readonly byte[] cmd_2K7 = new byte[] { 0x0e, 0xb1, 0x00 };
        static readonly byte[] cmd_4K7 = new byte[] { 0x0e, 0xb1 ,0x01 };
        /// <summary>
        /// Exposed through the static Flow_Cfg_Syn_Voh_Cmp property. K7RegConfig sends it on
        /// K7SYNC_V3 and later when clock sync is off.
        /// </summary>
        static readonly byte[] flow_cfg_syn_voh_cmp = new byte[] { 0x0e, 0x56 };


        /// <summary>
        /// Get-only and assigned once in the constructor. Every version branch in this class reads
        /// this property, so a hardware version cannot change after construction.
        /// </summary>
        public PatternVersion PatternVersion { get; }

        public PatternHardware(PatternVersion patternHardwareVersion)
        {
            PatternVersion = patternHardwareVersion;
            _patternHardwareVersion = patternHardwareVersion;
            // The return value is discarded. The factory's side effect of assigning
            // _patternK7Speed is what the delegating members below rely on.
            PatternK7SpeedFactroy(patternHardwareVersion);
        }

        /// <summary>
        /// Maps each known version to its speed strategy and passes this instance in so the
        /// strategy can call back. A version not listed in the switch leaves _patternK7Speed null.
        /// </summary>
        private IPatternK7Speed PatternK7SpeedFactroy(PatternVersion version)
        {
            switch (version)
            {
                case PatternVersion.K7Origin:
                    _patternK7Speed = new PatternK7SpeedForOrigin(this);
                    break;
                case PatternVersion.K7U1:
                    _patternK7Speed = new PatternK7SpeedForK7U1(this);
                    break;
                // K7OnorF deliberately shares the K7U1 strategy class.
                case PatternVersion.K7OnorF:
                    _patternK7Speed = new PatternK7SpeedForK7U1(this);
                    break;
                case PatternVersion.K7SYNC_V2:
                    _patternK7Speed = new PatternK7SpeedForK7SyncV2(this);
                    break;
                case PatternVersion.K7SYNC_V3:
                    _patternK7Speed = new PatternK7SpeedForK7SyncV3(this);
                    break;
            }
            return _patternK7Speed;
        }

        /// <summary>
        /// Keys are received SPI/CRC strings. The value records whether CheckSpiRecv has already
        /// matched that key since the last ResetSpiRecv. Lookups are exact string compares, with no
        /// trimming or case folding.
        /// </summary>
        ConcurrentDictionary<string, bool> SNOR_SPI_RECVSTR_BYTES = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Empties the tracking set. Call it before a new round of CheckSpiRecv calls, or matches
        /// from the previous round still count.
        /// </summary>
        public void ResetSpiRecv()
        {
            SNOR_SPI_RECVSTR_BYTES.Clear();
        }


        /// <summary>
        /// Returns true only if crcBytes is a registered key and it is the only key matched so far.
        /// Example after a reset: target "A,B" with crc "A" registers A and B, marks A, finds one
        /// match and returns true. A later call with crc "B" marks B, finds two matches and returns
        /// false. Repeating "A" keeps the match count at one.
        /// </summary>
        public bool CheckSpiRecv(string crcBytes, string target)
        {
            // Keys are registered only when target contains a comma. A single-value target such as
            // "A" adds nothing, so it can match only a key registered by an earlier call.
            if (target.Contains(","))
            {
                target.Split(',').ToList().ForEach(x =>
                {
                    if (!SNOR_SPI_RECVSTR_BYTES.ContainsKey(x))
                    {
                        SNOR_SPI_RECVSTR_BYTES.TryAdd(x, false);
                    }
                });
            }
            // An unknown crcBytes returns false before anything is marked, so it never changes the
            // match count.
            if (!SNOR_SPI_RECVSTR_BYTES.ContainsKey(crcBytes))
            {
                return false;
            }
            if (SNOR_SPI_RECVSTR_BYTES.ContainsKey(crcBytes)) SNOR_SPI_RECVSTR_BYTES[crcBytes] = true;

            // Counts matched entries across the whole dictionary, not just the keys named in this
            // call's target.
            if (SNOR_SPI_RECVSTR_BYTES.Where(x => x.Value).Count() > 1)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// The GetUnionK7Cmd/GetLindK7Cmd overloads only forward to the version strategy, which
        /// owns how per-K7 command sets are merged or linked.
        /// </summary>
        public List<byte[]> GetUnionK7Cmd(List<byte[]>[] linkedListValidBytes)
        {
            return _patternK7Speed.GetUnionK7Cmd(linkedListValidBytes);
        }

        public LinkedList<byte[]> GetLindK7Cmd(IEnumerable<byte[]> linkedListStartPattern)
        {
            return _patternK7Speed.GetLindK7Cmd(linkedListStartPattern);
        }

        public LinkedList<byte[]> GetUnionK7Cmd(LinkedList<byte[]>[] linkedListValidBytes)
        {
            return _patternK7Speed.GetUnionK7Cmd(linkedListValidBytes);
        }
        public LinkedList<byte[]> GetUnionK7Cmd(Dictionary<int, byte[]>[] dicSendBytes)
        {
            return _patternK7Speed.GetUnionK7Cmd(dicSendBytes);
        }

        /// <summary>
        /// Every memory frame built in this class ends up here or in the strategy's GetMemBytes
        /// directly. readLen defaults to the ONOR_K7 value of MemReadByteLen.
        /// </summary>
        public byte[] GetMemBytes(MemoryCommand memoryCommondClass, ushort writeLen = 0, ushort readLen = (ushort)MemReadByteLen.ONOR_K7)
        {
            return _patternK7Speed.GetMemBytes(memoryCommondClass, writeLen, readLen);
        }
        /// <summary>
        /// Writes a NOR item at address 200 with operation type 9 and a zero
        /// residue/configuration-byte field. The other fields keep TestItemMemoryCellStructure
        /// defaults.
        /// </summary>
        public byte[] GetCommandConfigurationFPGA(K7Type k7Type)
        {
            MemoryCommand mem = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            testItemMemoryCellStructure.ResidueSectorLinesInPatternOrConfigurationByte = 0;
            testItemMemoryCellStructure.OperationType = 9;
            mem.IsWrite = true;
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.NOR;
            mem.MemAddr = 200;
            mem.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }
        /// <summary>
        /// Writes twelve 0xff bytes at address 0 of the Error memory for the given K7s.
        /// </summary>
        public byte[] GetCommandClearErrorMemory(K7Type k7Type)
        {
            MemoryCommand mem = new MemoryCommand();
            mem.IsWrite = true;
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.Error;
            mem.MemAddr = 0;
            mem.MemDataBytes = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            return GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Appends in a fixed order: 64 channel-page frames, then the voltage pages (32 frames on
        /// K7SYNC_V2 and later, 64 before), then the default clock/sample configuration.
        /// </summary>
        public LinkedList<byte[]> GetPatternDefault(K7Type k7Type)
        {
            LinkedList<byte[]> rt = new LinkedList<byte[]>();
            GetChannelPage(k7Type, rt);
            GetVolVohPage(k7Type, rt);
            GetDefaultConfig(k7Type, rt);
            return rt;
        }

        /// <summary>
        /// Appends into the caller's list rather than returning a new one, so it can follow
        /// GetChannelPage and GetVolVohPage in the same list.
        /// </summary>
        public void GetDefaultConfig(K7Type k7Type, LinkedList<byte[]> linkedList)
        {
            byte[] sysClk, prbs, onor0, onor1;
            if (PatternVersion == PatternVersion.K7SYNC_V3)
            {
                // The first fixed frame is the same loop-back sampling frame that K7PowerUpCfg and
                // K7RegConfig send on K7SYNC_V3. On this version it replaces the SYSCLKSMP
                // register write.
                linkedList.AddLast(new byte[10] { 0x0e, 0xe6, 0x18, 0x00, 0x83, 0x0f, 0x3c, 0x10, 0x00, 0x01 });
                linkedList.AddLast(new byte[10] { 0x0e, 0xe6, 0x18, 0x00, 0x85, 0x0f, 0x03, 0xe0, 0x00, 0x00 });
            }
            else
            {
                // Resolves to the single-argument overload, which sets IsWrite and uses
                // SampleConfig defaults.
                byte[] sample = GetSampleConfig(k7Type);
                linkedList.AddLast(sample);
            }
            sysClk = GetDelayTimingConfig(k7Type);
            prbs = GetPrbsConfig(k7Type, 0);
            onor0 = GetOsrSampleConfig(k7Type, RegListType.ONOR3OSR);
            onor1 = GetOsrSampleConfig(k7Type, RegListType.ONOR4OSR);

            linkedList.AddLast(sysClk);
            linkedList.AddLast(prbs);
            // onor0 is always built, but it is appended only for versions up to K7SYNC_V2. onor1
            // is appended for every version.
            if (PatternVersion <= PatternVersion.K7SYNC_V2) linkedList.AddLast(onor0);
            linkedList.AddLast(onor1);
        }
        /// <summary>
        /// 调试用
        /// </summary>
        public void GetDefaultConfigDebug(K7Type k7Type, LinkedList<byte[]> linkedList)
        {
            // Passing 0 picks the ushort overload with subNum != 1, so ClkIodelaySelect becomes 1.
            // The non-debug path uses the one-argument overload instead.
            byte[] sample = GetSampleConfig(k7Type, 0);
            byte[] sysClk = GetDelayTimingConfig(k7Type);
            byte[] prbs = GetPrbsConfig(k7Type, 0);
            byte[] onor0 = GetOsrSampleConfig(k7Type, RegListType.ONOR3OSR);
            byte[] onor1 = GetOsrSampleConfig(k7Type, RegListType.ONOR4OSR);
            linkedList.AddLast(sample);
            linkedList.AddLast(sysClk);
            linkedList.AddLast(prbs);
            linkedList.AddLast(onor0);
            linkedList.AddLast(onor1);
        }

        /// <summary>
        /// On K7SYNC_V2 and later it emits 32 paired high/low CPx commands. Older versions get one
        /// register write per CPx register from 64 to 127, all carrying default AteSoc64CpxConfig
        /// bytes.
        /// </summary>
        public void GetVolVohPage(K7Type k7Type, LinkedList<byte[]> linkedList)
        {
            if (PatternVersion >= PatternVersion.K7SYNC_V2)
            {
                // Only even indices from 64 to 126 produce a command, giving 32 commands. Each
                // command carries both a High and a Low setting, for channels i - 62 and i - 63.
                for (int i = 64; i < 128; i++)
                {
                    if (i != 127 && i % 2 == 0)
                    {
                        AteSoc64CPxConfigNew list64Cpx = new AteSoc64CPxConfigNew();
                        // Example: i = 64 sets Chx 2, and i = 126 sets Chx 64.
                        list64Cpx.SetChx((ushort)(i - 62));
                        list64Cpx.SetExtendedCmpCycleHigh(false);
                        list64Cpx.SetExtendedSmpCycleHigh(0);
                        list64Cpx.SetInputdelayForVohVolHigh(0x06);
                        list64Cpx.SetIdelaye2TapForVohVolHigh(0x00);
                        list64Cpx.SetExtendedCmpCycleLow(false);
                        list64Cpx.SetExtendedSmpCycleLow(0);
                        list64Cpx.SetInputdelayForVohVolLow(0x06);
                        list64Cpx.SetIdelaye2TapForVohVolLow(0x00);
                        linkedList.AddLast(list64Cpx.GetCmd());
                    }
                }
                return;
            }
            // One RegCommand object is reused for every register. This works because GetCfgBytes
            // encodes it immediately, before the next iteration changes RegListTypes.
            RegCommand reg = new RegCommand();
            AteSoc64CpxConfig ateSoc64CpxConfig = new AteSoc64CpxConfig();
            reg.K7Types = k7Type;
            for (int j = 64; j < 128; j++)
            {
                // RegListType values 64 to 127 are used directly as the CPx register numbers.
                reg.RegListTypes = (RegListType)j;
                reg.RegDataBytes = ateSoc64CpxConfig.GetBytes();
                linkedList.AddLast(GetCfgBytes(reg));
            }
        }

        /// <summary>
        /// RegListType values 0 to 63 are the per-channel registers. Each gets the same default
        /// AteSoc64ChxConfig payload, and the frames are appended in channel order.
        /// </summary>
        public void GetChannelPage(K7Type k7Type, LinkedList<byte[]> linkedList)
        {
            RegCommand reg = new RegCommand();
            AteSoc64ChxConfig ateSoc64ChxConfig = new AteSoc64ChxConfig();
            reg.K7Types = k7Type;
            for (int i = 0; i < 64; i++)
            {
                reg.RegListTypes = (RegListType)i;
                reg.RegDataBytes = ateSoc64ChxConfig.GetBytes();
                linkedList.AddLast(GetCfgBytes(reg));
            }
        }

        /// <summary>
        /// Both error-memory clear lists come from the strategy and are sized by k7Count.
        /// </summary>
        public List<byte[]> ClearErrorMemoryAllCMD(int k7Count)
        {
            return _patternK7Speed.ClearErrorMemoryAllCMD(k7Count);
        }

        public List<byte[]> ClearErrorMemoryCMD(int k7Count)
        {
            return _patternK7Speed.ClearErrorMemoryCMD(k7Count);
        }

        /// <summary>
        /// Builds either a register read or a write with no payload set, depending on writeEnable.
        /// Any data bytes come from RegCommand's own default.
        /// </summary>
        public byte[] GetCfgBytes(bool writeEnable, K7Type k7Type, RegListType regListType)
        {
            RegCommand reg = new RegCommand();
            reg.IsWrite = writeEnable;
            reg.K7Types = k7Type;
            reg.RegListTypes = regListType;
            return GetCfgBytes(reg);
        }

        /// <summary>
        /// Fast-reads sectorDeep sectors into item 7, starting at byte address startSector *
        /// patBlockSize. For example, sector 3 with 0x1000-byte blocks starts at 0x3000. It then
        /// runs that single item and starts it on startK7Type, which defaults to K7_1.
        /// </summary>
        public List<byte[]> ReadFF(K7Type k7Type, int startSector, int sectorDeep, int patBlockSize = 0x1000, int surplusLines = 0, K7Type startK7Type = K7Type.K7_1)
        {
            List<byte[]> cmdList = new List<byte[]>();
            cmdList.Add(GetSpiFastRead_FF(k7Type, 7, startSector, sectorDeep, surplusLines, patBlockSize));
            cmdList.Add(GetStartPatternPage(k7Type, 7, 1));
            cmdList.Add(GetStart(startK7Type));
            return cmdList;
        }

        /// <summary>
        /// Produces the ordered power-up list. It runs K7 reset (master only), clock and sample
        /// setup, delay, sync mode, PRBS, OSR sampling, and the version-specific IO tuning. It
        /// finishes with a read-ID program in items 208 to 210, which is started immediately. The
        /// tap parameters only affect versions below K7SYNC_V2.
        /// </summary>
        public List<byte[]> K7PowerUpCfg(K7Type k7Type, int maxK7Count, ushort osrbdf, ushort osrace, ushort dqsbdf, ushort dqsace, ushort siidelayebdf, ushort siidelayeace, ushort bitsbdf, ushort bitsace, bool isclockSync, bool isSlv = false)
        {
            List<byte[]> rt = new List<byte[]>();
            if (!isSlv)
            {
                // A slave skips the K7 reset, so the reset frames appear only in the master's
                // list.
                AddRstK7(rt, maxK7Count);
            }

            if (PatternVersion == PatternVersion.K7SYNC_V3)
            {
                //1. 10mhz clk input
                rt.Add(new byte[] { 0x0e, 0x0c, 0x0f, 0xa0 });

                //2. 1.625mhz clk output

                rt.Add(new byte[10] { 0x0e, 0xe6, 0x18, 0x00, 0x82,
                                      0x0f, 0xaa, 0x00, 0x00, 0x00});
                //3. config loopback sampling clk
                rt.Add(new byte[10] { 0x0e, 0xe6, 0x18, 0x00, 0x83, 0x0f, 0x3c, 0x10, 0x00, 0x01 });
            }
            else
            {
                // 1. Device clk
                rt.Add(GetSysClk(k7Type, 0xaa));
                //2.  Sample
                rt.Add(GetSampleConfig(k7Type));
            }

            ////3.  sys delay
           rt.Add(GetDelayTimingConfig(k7Type));

            ////4.  ibus clock sync
            if (isclockSync)
            {
                // The sync-mode choice here does not depend on version. K7RegConfig has an extra
                // K7SYNC_V3 case for the non-clock path.
                rt.Add(DefaultCmd.flow_cfg_syn_ls_cmp_clock);
            }
            else
            {
                rt.Add(DefaultCmd.flow_cfg_syn_ls_cmp);
            }
            //5. prbs
            rt.Add(GetPrbsConfig(k7Type, 0x0));

            ////6. oer sample
            if (PatternVersion < PatternVersion.K7SYNC_V3)
            {
                // ONOR3 OSR sampling is sent only below K7SYNC_V3. ONOR4 OSR is sent for every
                // version.
                rt.Add(GetOsrSampleConfig(k7Type, RegListType.ONOR3OSR));
            }
            rt.Add(GetOsrSampleConfig(k7Type, RegListType.ONOR4OSR));


            // On K7SYNC_V3 this fixed frame takes the place of the per-ONOR DDRIO writes that
            // older versions send.
            if (PatternVersion >= PatternVersion.K7SYNC_V3)
            {
                // oe
                rt.Add(new byte[10] {0x0e,0xe6,0x18,0x00,0x85,0x0f,0x03,0xbf,0x00,0x00});
            }

            if (PatternVersion <  PatternVersion.K7SYNC_V2)
            {
                // These slave overrides replace only the odd-group (13579bdf) DQS, SI-delay and
                // bit-slip values for ONOR7. The even-group values still come from the caller.
                ushort slaveDqsbdf = 0, slaveSiidelayebdf = 0, slaveBitsbdf = 0;
                // fpga 0~7
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR11DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR12DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR13DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR14DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR15DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                //crc err flag
                if (!isSlv)
                {
                    rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR7DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                }
                else
                {
                    // On a slave, ONOR7 uses DQS 31 with zero SI delay and bit slip on the bdf
                    // side.
                    slaveDqsbdf = 31; slaveSiidelayebdf = 0; slaveBitsbdf = 0;
                    rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR7DDRIO, osrbdf, osrace, slaveDqsbdf, dqsace, slaveSiidelayebdf, siidelayeace, slaveBitsbdf, bitsace));
                }
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR9DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR10DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
            }
            else if (PatternVersion == PatternVersion.K7SYNC_V2)
            {
                // K7SYNC_V2 takes its IO setup from the predefined PatternK7V2_8Line command set
                // instead of computed DDRIO frames.
                foreach (var cfgCmd in DefaultCmd.PatternK7V2_8Line)
                {
                    rt.Add(cfgCmd);
                }
            }
            else if (PatternVersion == PatternVersion.K7SYNC_V3)
            {
                // K7SYNC_V3 uses the predefined Pattern100MparamCmd set. K7RegConfig uses the same
                // set.
                foreach (var cfgCmd in DefaultCmd.Pattern100MparamCmd)
                {
                    rt.Add(cfgCmd);
                }
            }

            ////7. optional: nor onor0
            rt.Add(GetOnorReset(k7Type, 208));
            // Items 208, 209 and 210 hold reset, SPI enable and the 8-byte read ID. The start page
            // below runs them from head 208 with depth 3.
            rt.Add(GetEnableSpi(k7Type, 209, 2));
            rt.Add(GetReadId8(k7Type, 210));
            rt.Add(GetStartPatternPage(k7Type, 208, 3));
            // Starts on K7Type value 0, whichever K7 the caller configured.
            rt.Add(GetStart(0));
            // The DVMUX command sets go after the start frame, so they are queued behind the
            // read-ID run in the list.
            if (PatternVersion == PatternVersion.K7SYNC_V2)
            {
                foreach (var cfgCmd in DefaultCmd.DVMUX4CMDK7V2)
                {
                    rt.Add(cfgCmd);
                }
            }

            if (PatternVersion == PatternVersion.K7SYNC_V3)
            {
                foreach (var cfgCmd in DefaultCmd.DVMUX4CMD)
                {
                    rt.Add(cfgCmd);
                }
            }
            return rt;
        }
    

        /// <summary>
        /// Reads eight CFGMST registers, ONOR3 to ONOR10, each with read length 32. On K7SYNC_V2
        /// and later the read frame ignores readLen.
        /// </summary>
        public List<byte[]> ReadCrcReg(K7Type k7Type)
        {
            List<byte[]> rt = new List<byte[]>();
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR3CFGMST, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR4CFGMST, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR5CFGMST, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR6CFGMST, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR7CFGMST, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR8CFGMST, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR9CFGMST, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR10CFGMST, 32));
            return rt;
        }
        /// <summary>
        /// Reads all sixteen ONOR OSR registers in index order, 0 to 15, each with read length 32.
        /// </summary>
        public List<byte[]> OnorAccess(K7Type k7Type)
        {
            List<byte[]> rt = new List<byte[]>();
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR0OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR1OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR2OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR3OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR4OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR5OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR6OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR7OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR8OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR9OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR10OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR11OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR12OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR13OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR14OSR, 32));
            rt.Add(GetReadRegCfg(k7Type, RegListType.ONOR15OSR, 32));
            return rt;
        }


        /// <summary>
        /// Register-setup sequence used after DDS timing is set. Unlike K7PowerUpCfg, it always
        /// resets the K7s. It sends the DDRIO writes for every version below K7SYNC_V3, K7SYNC_V2
        /// included. It ends with a two-item program: ONOR reset in item 0 and read ID in item 1.
        /// </summary>
        public List<byte[]> K7RegConfig(K7Type k7Type, int maxK7Count, ushort osrbdf, ushort osrace, ushort dqsbdf, ushort dqsace, ushort siidelayebdf, ushort siidelayeace, ushort bitsbdf, ushort bitsace, bool isclockSync, bool isSlv = false, int ddsbefore = 15, int ddsafter = 160, List<byte[]> ActimingCmd = null)
        {
            List<byte[]> rt = new List<byte[]>();
            if (PatternVersion == PatternVersion.K7SYNC_V3)
            {
                // On K7SYNC_V3 the DDS frame is wrapped between the DDSBefore and DDSAfter
                // predefined commands.
                rt.Add(DefaultCmd.DDSBefore);
            }

            // The defaults 15 and 160 fit in a byte. DDS_Set truncates larger values, so 300 would
            // be sent as 44.
            rt.Add(DDS_Set(ddsbefore, ddsafter));
            if (PatternVersion == PatternVersion.K7SYNC_V3)
            {
                rt.Add(DefaultCmd.DDSAfter);
            }
            AddRstK7(rt, maxK7Count);

            if (isSlv)
            {
                // When isSlv is true, ActimingCmd must not be null, because List.AddRange throws
                // ArgumentNullException on null. The AC-timing frames are placed right after the
                // K7 reset.
                rt.AddRange(ActimingCmd);
                // A slave gets clock vector 0xaa only below K7SYNC_V3. A master always gets 0x55.
                if (PatternVersion < PatternVersion.K7SYNC_V3) rt.Add(GetSysClk(k7Type, 0xaa));
            }
            else
            {
                rt.Add(GetSysClk(k7Type, 0x55));
            }

            if (PatternVersion >= PatternVersion.K7SYNC_V3)
            {

                //哪个被采集
                rt.Add(new byte[10] {0x0e,0xe6,0x18,0x00,0x83,0x0f,0x3c,0x10,0x00,0x01
});
            }
            else
            {
                // The ushort overload with 0 sets ClkIodelaySelect to 1 and leaves IsWrite at
                // RegCommand's default.
                rt.Add(GetSampleConfig(k7Type, 0));
            }


            rt.Add(GetDelayTimingConfig(k7Type));
            if (isclockSync)
            {
                rt.Add(DefaultCmd.flow_cfg_syn_ls_cmp_clock);
            }
            else
            {
                if (PatternVersion >= PatternVersion.K7SYNC_V3)
                {
                    // With clock sync off, K7SYNC_V3 and later use the VOH compare flow frame, and
                    // older versions use the LS compare frame.
                    rt.Add(Flow_Cfg_Syn_Voh_Cmp);
                }
                else
                {
                    rt.Add(DefaultCmd.flow_cfg_syn_ls_cmp);
                }
            }

            if (PatternVersion >= PatternVersion.K7SYNC_V3)
            {
                // PRBS delay is 0 on K7SYNC_V3 and later and 2 on older versions. GetPrbsConfig
                // writes that same value to all sixteen ONOR delays.
                rt.Add(GetPrbsConfig(k7Type, 0));
            }
            else { rt.Add(GetPrbsConfig(k7Type, 2)); };
            if (PatternVersion >= PatternVersion.K7SYNC_V3)
            {
                rt.Add(new byte[10] {0x0e,0xe6,0x18,0x00,0x85,0x0f,0x03,0xbf,0x00,0x00
});
            }
            else
            {
                rt.Add(GetOsrSampleConfig(k7Type, RegListType.ONOR3OSR));
            }

            rt.Add(GetOsrSampleConfig(k7Type, RegListType.ONOR4OSR));

            // Unlike K7PowerUpCfg, ONOR7 here always uses the caller's values, because this
            // sequence has no slave override.
            if (PatternVersion < PatternVersion.K7SYNC_V3)
            {
                // fpga 0~7
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR11DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR12DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR13DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR14DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR15DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                //crc err flag
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR7DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR9DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                rt.Add(GetOnorIOConfig(k7Type, RegListType.ONOR10DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
            }
            else
            {
                foreach (var cfgCmd in DefaultCmd.Pattern100MparamCmd)
                {
                    rt.Add(cfgCmd);
                }
            }

            // Item 0 holds the ONOR reset and item 1 the read ID with type 4, state 0x48, command
            // 0x9F60 and 4 bytes. The start page runs head 0 with depth 2.
            rt.Add(GetOnorReset(k7Type, 0));
            rt.Add(GetReadId(k7Type, 1, 4, 0x48, 0x9F60, 4));
            rt.Add(GetStartPatternPage(k7Type, 0, 2));
            rt.Add(GetStart(0));
            return rt;
        }
        /// <summary>
        /// These getters return the shared static arrays themselves, not copies.
        /// </summary>
        public byte[] Start_Pat { get { return start_pat; } }

        public byte[] Command_Mode { get { return command_mode; } }

        public byte[] File_Mode { get { return file_mode; } }

        public byte[] Str_Dmapt_U9 { get { return str_dmapt_u9; } }

        /// <summary>
        /// Four-byte frame made of a fixed two-byte prefix and the two values, each cast to byte.
        /// </summary>
        public byte[] DDS_Set(int ddsbefore, int ddsafter)
        {
            return new byte[4] { 0x0e, 0x0c, (byte)ddsbefore, (byte)ddsafter };
        }

        /// <summary>
        /// Writes SYSCLKCFG with the given P8 vector. Callers in this class pass 0xaa or 0x55. On
        /// K7SYNC_V3 GetCfgBytes routes this register to SystemClkRegConfigNew.
        /// </summary>
        public byte[] GetSysClk(K7Type k7Type, byte sckP8Vector)
        {
            RegCommand regCommand = new RegCommand();
            SystemClkConfig systemClkConfig = new SystemClkConfig()
            {
                SckP8Vector = sckP8Vector
            };
            regCommand.IsWrite = true;
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.SYSCLKCFG;
            regCommand.RegDataBytes = systemClkConfig.GetBytes();
            return GetCfgBytes(regCommand);

        }

        /// <summary>
        /// Always a write, with default SampleConfig fields. The overload that takes subNum instead
        /// sets the clock-select fields explicitly.
        /// </summary>
        public byte[] GetSampleConfig(K7Type k7Type)
        {
            RegCommand regCommand = new RegCommand();
            SampleConfig sampleConfig = new SampleConfig();
            regCommand.IsWrite = true;
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.SYSCLKSMP;
            regCommand.RegDataBytes = sampleConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Central register encoder. On K7SYNC_V2 and later it hands the command to the newer
        /// config or read builders, which use the converted V130 register id and the K7 mask. Older
        /// versions get a concatenated legacy frame.
        /// </summary>
        public byte[] GetCfgBytes(RegCommand regCommand, ushort readLen = 32)
        {
            if (PatternVersion >= PatternVersion.K7SYNC_V2)
            {
                if (regCommand.IsWrite)
                {
                    // On K7SYNC_V3, SYSCLKCFG writes use a dedicated builder that takes the raw
                    // data bytes as its joint parameter, not a register id.
                    if(PatternVersion == PatternVersion.K7SYNC_V3 && regCommand.RegListTypes == RegListType.SYSCLKCFG )
                    {
                        SystemClkRegConfigNew systemClkRegConfigNew = new SystemClkRegConfigNew();
                        systemClkRegConfigNew.Setk7_mask(regCommand.K7Types);
                        systemClkRegConfigNew.SetJointPara(regCommand.RegDataBytes);
                        return systemClkRegConfigNew.GetCmd();
                    }
                    RegBaseConfigNew regBaseConfigNew = new RegBaseConfigNew();
                    // RegListTypeV130Converter maps the legacy register enum to the newer
                    // numbering before it is written into the frame.
                    regBaseConfigNew.SeReg((ushort)(RegListTypeV130Converter.RegListTypeToRegListTypeV130(regCommand.RegListTypes)));
                    regBaseConfigNew.Setk7_mask(regCommand.K7Types);
                    regBaseConfigNew.SetJointParaWithBytes(regCommand.RegDataBytes);
                    return regBaseConfigNew.GetCmd();
                }
                else
                {
                    // The newer read frame carries only register and mask, so readLen and
                    // RegDataBytes have no effect on this path.
                    RegBaseReadNew regBaseReadNew = new RegBaseReadNew();
                    regBaseReadNew.SetReg((ushort)(RegListTypeV130Converter.RegListTypeToRegListTypeV130(regCommand.RegListTypes)));
                    regBaseReadNew.Setk7_mask(regCommand.K7Types);
                    return regBaseReadNew.GetCmd();
                }
            }
            // Legacy frame layout: command bytes, register bytes, length, write-enable bytes, then
            // the payload, which is present only on writes.
            List<byte> bytes = new List<byte>();
            byte[] regCmd = regCommand.GetRegCmd();
            byte[] regType = regCommand.GetRegListTypesBytes();
            byte[] writeEnable = regCommand.WriteEnable;
            byte[] regData = regCommand.RegDataBytes;
            byte[] dataLen;
            if (regCommand.IsWrite)
            {
                // For writes, the length field is the payload size multiplied by
                // FixedNumer.BYTE_OF_BIT, not the raw byte count.
                dataLen = regCommand.GetDataLenBytes((ushort)(regCommand.RegDataBytes.Length * FixedNumer.BYTE_OF_BIT));
            }
            else
            {
                // For reads, the caller's readLen goes into the length field unchanged. The
                // default is 32.
                dataLen = regCommand.GetDataLenBytes(readLen);
            }

            bytes.AddRange(regCmd);
            bytes.AddRange(regType);
            bytes.AddRange(dataLen);
            bytes.AddRange(writeEnable);
            // A read frame ends after the write-enable bytes even if RegDataBytes was set, as in
            // GetOnorMasterStatus.
            if (regCommand.IsWrite)
            {
                bytes.AddRange(regData);
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Writes IOSCKP8P2DELAYCFGMST with the same output delay, num, for ONOR0 through ONORF.
        /// </summary>
        public byte[] GetPrbsConfig(K7Type k7Type, ushort num)
        {
            RegCommand regCommand = new RegCommand();

            PrbsConfig prbsConfig = new PrbsConfig
            {
                SckP8ToP2OutputDelayForOnor0 = num,
                SckP8ToP2OutputDelayForOnor1 = num,
                SckP8ToP2OutputDelayForOnor2 = num,
                SckP8ToP2OutputDelayForOnor3 = num,
                SckP8ToP2OutputDelayForOnor4 = num,
                SckP8ToP2OutputDelayForOnor5 = num,
                SckP8ToP2OutputDelayForOnor6 = num,
                SckP8ToP2OutputDelayForOnor7 = num,
                SckP8ToP2OutputDelayForOnor8 = num,
                SckP8ToP2OutputDelayForOnor9 = num,
                SckP8ToP2OutputDelayForOnora = num,
                SckP8ToP2OutputDelayForOnorb = num,
                SckP8ToP2OutputDelayForOnorc = num,
                SckP8ToP2OutputDelayForOnord = num,
                SckP8ToP2OutputDelayForOnore = num,
                SckP8ToP2OutputDelayForOnorf = num

            };
            regCommand.IsWrite = true;
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.IOSCKP8P2DELAYCFGMST;
            regCommand.RegDataBytes = prbsConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Writes default SampleConfigOsrOdr bytes to the chosen OSR register. IsWrite is left at
        /// RegCommand's default.
        /// </summary>
        public byte[] GetOsrSampleConfig(K7Type k7Type, RegListType regListType)
        {
            RegCommand regCommand = new RegCommand();
            SampleConfigOsrOdr sampleConfigOsrOdr = new SampleConfigOsrOdr();
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = regListType;
            regCommand.RegDataBytes = sampleConfigOsrOdr.GetBytes();
            return GetCfgBytes(regCommand);
        }


        /// <summary>
        /// The bdf arguments fill the 13579bdf fields and the ace arguments fill the 02468ace
        /// fields of the chosen DDRIO register.
        /// </summary>
        public byte[] GetOnorIOConfig(K7Type k7Type, RegListType regListType, ushort osrbdf, ushort osrace, ushort dqsbdf, ushort dqsace, ushort siidelayebdf, ushort siidelayeace, ushort bitsbdf, ushort bitsace)
        {
            RegCommand regCommand = new RegCommand();
            OnorIOConfig onorIOConfig = new OnorIOConfig();
            regCommand.IsWrite = true;
            regCommand.K7Types = k7Type;

            regCommand.RegListTypes = regListType;
            onorIOConfig.OsrShiftTapsForOnor13579bdf = osrbdf;
            onorIOConfig.DqsIdelaye2ForOnor13579bdf = dqsbdf;
            onorIOConfig.OsrShiftTapsForOnor02468ace = osrace;
            onorIOConfig.DqsIdelaye2ForOnor02468ace = dqsace;
            onorIOConfig.SiIdelaye2TapsForOnor13579bdf = siidelayebdf;
            onorIOConfig.BitsLipTapsForOnor13579bdf = bitsbdf;
            onorIOConfig.SiIdelaye2TapsForOnor02468ace = siidelayeace;
            onorIOConfig.BitsLipTapsForOnor02468ace = bitsace;
            regCommand.RegDataBytes = onorIOConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Stores a NOR item at slot item with operation type 4 and state 0x81. Sequences here
        /// place it first, in slot 0 or 208.
        /// </summary>
        public byte[] GetOnorReset(K7Type k7Type, int item)
        {
            MemoryCommand mem = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.NOR;
            mem.MemAddr = item;
            testItemMemoryCellStructure.OperationType = 4;
            testItemMemoryCellStructure.OnorStateCode = 0x81;
            mem.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Stores an SPI-enable item at slot item with state 0x05 and command 0x728D. residue goes
        /// into the residue/configuration-byte field; callers here pass 2.
        /// </summary>
        public byte[] GetEnableSpi(K7Type k7Type, int item, ushort residue = 0)
        {
            MemoryCommand mem = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.NOR;
            mem.MemAddr = item;
            testItemMemoryCellStructure.OperationType = 4;
            testItemMemoryCellStructure.OnorStateCode = 0x05;
            testItemMemoryCellStructure.OnorCmdCode = 0x728D;
            testItemMemoryCellStructure.ResidueSectorLinesInPatternOrConfigurationByte = residue;
            mem.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Fully parameterised read-ID item. K7RegConfig and ReadOsrId fill it with their own type,
        /// state, command and byte count.
        /// </summary>
        public byte[] GetReadId(K7Type k7Type, int item, ushort type, ushort state, ushort cmd, ushort bytes)
        {
            MemoryCommand mem = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.NOR;
            mem.MemAddr = item;
            testItemMemoryCellStructure.OperationType = type;
            testItemMemoryCellStructure.OnorStateCode = state;
            testItemMemoryCellStructure.OnorCmdCode = cmd;
            testItemMemoryCellStructure.ResidueSectorLinesInPatternOrConfigurationByte = bytes;
            mem.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Erase item with state 0xc0 and command 0xdc23, covering blockDeep blocks.
        /// </summary>
        public byte[] GetOnorSectorErase(K7Type k7Type, int item, int startBlock, int blockDeep, int patBlockSize)
        {
            MemoryCommand mem = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.NOR;
            mem.MemAddr = item;
            testItemMemoryCellStructure.OperationType = 4;
            testItemMemoryCellStructure.OnorStateCode = 0xc0;
            testItemMemoryCellStructure.OnorCmdCode = 0xdc23;
            // The start address is computed in int and then cast to uint. Example: block 2 with
            // 0x10000-byte blocks gives 0x20000.
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = (uint)(startBlock * patBlockSize);
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = blockDeep;
            mem.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Fast-read item with state 0x09 and command 0x0C0C. surplusLines is truncated to ushort
        /// for the residue field.
        /// </summary>
        public byte[] GetSpiFastRead_FF(K7Type k7Type, int item, int startSector, int sectorDeep, int surplusLines, int patBlockSize = 0x1000)
        {
            MemoryCommand mem = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.NOR;
            mem.MemAddr = item;
            testItemMemoryCellStructure.OperationType = 4;
            testItemMemoryCellStructure.OnorStateCode = 0x09;
            testItemMemoryCellStructure.OnorCmdCode = 0x0C0C;
            // The start address is computed the same way as in GetOnorSectorErase: startSector *
            // patBlockSize.
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = (uint)(startSector * patBlockSize);
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = sectorDeep;
            testItemMemoryCellStructure.ResidueSectorLinesInPatternOrConfigurationByte = (ushort)surplusLines;
            mem.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// The 8-byte read-ID item is version-specific, so the strategy builds it.
        /// </summary>
        public byte[] GetReadId8(K7Type k7Type, int item)
        {
            return _patternK7Speed.GetReadId8(k7Type, item);
        }

        /// <summary>
        /// Read frame for any register. readLen only affects the legacy frame layout.
        /// </summary>
        public byte[] GetReadRegCfg(K7Type k7Type, RegListType regList, ushort readLen = 32)
        {
            RegCommand regCommand = new RegCommand
            {
                IsWrite = false,
                K7Types = k7Type,
                RegListTypes = regList,
            };
            return GetCfgBytes(regCommand, readLen);
        }

        /// <summary>
        /// Writes RAZWBITFX with the head item and depth. Callers pair it with the slots they just
        /// filled, e.g. head 208 with depth 3 after items 208 to 210.
        /// </summary>
        public byte[] GetStartPatternPage(K7Type k7Type, int startItem, int itemDeep)
        {
            RegCommand regCommand = new RegCommand();
            TfxConfig tfxConfig = new TfxConfig();
            regCommand.IsWrite = true;
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.RAZWBITFX;
            tfxConfig.HeadOfCurrentTfInTestItemMem = startItem;
            tfxConfig.ExecutionDepthOfTestItemMemForCurrentTf = itemDeep;
            regCommand.RegDataBytes = tfxConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Writes FLOW_CFG_START_SET for the given K7s. Sequences here append it last, after the
        /// start page.
        /// </summary>
        public byte[] GetStart(K7Type k7Type)
        {
            RegCommand regCommand = new RegCommand
            {
                IsWrite = true,
                K7Types = k7Type,
                RegListTypes = RegListType.FLOW_CFG_START_SET,
                RegDataBytes = new byte[4] { 0x00, 0x00, 0x00, 0x01 }
            };
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// A read of ONOR0BUS. The SampleConfigOsrOdr bytes set here are not part of a read frame.
        /// </summary>
        public byte[] GetOnorMasterStatus(K7Type k7Type)
        {
            RegCommand regCommand = new RegCommand();
            SampleConfigOsrOdr sampleConfigOsrOdr = new SampleConfigOsrOdr();
            regCommand.IsWrite = false;
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.ONOR0BUS;
            regCommand.RegDataBytes = sampleConfigOsrOdr.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Write-enable item with state 0x11 and command 0x06f9, count 1. GetChipAllEraseOrders
        /// puts it in slot 0, before the erase.
        /// </summary>
        public byte[] GetOnorWen(K7Type k7Type, int item)
        {
            MemoryCommand mem = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.NOR;
            mem.MemAddr = item;
            testItemMemoryCellStructure.OperationType = 4;
            testItemMemoryCellStructure.OnorStateCode = 0x11;
            testItemMemoryCellStructure.OnorCmdCode = 0x06f9;
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = 1;
            mem.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Chip-erase item with state 0x11 and command 0x60c7, count 1, placed in slot 1 after the
        /// write enable.
        /// </summary>
        public byte[] GetOnorChipAllErase(K7Type k7Type, int item)
        {
            MemoryCommand mem = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.NOR;
            mem.MemAddr = item;
            testItemMemoryCellStructure.OperationType = 4;
            testItemMemoryCellStructure.OnorStateCode = 0x11;
            testItemMemoryCellStructure.OnorCmdCode = 0x60c7;
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = 1;
            mem.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }



        /// <summary>
        /// The getters return the shared static arrays.
        /// </summary>
        public byte[] Cmd_2K7 { get { return cmd_2K7; } }
        public byte[] Cmd_4K7 { get { return cmd_4K7; } }

        /// <summary>
        /// Static, so K7RegConfig and outside code can reach it without an instance.
        /// </summary>
        public static byte[] Flow_Cfg_Syn_Voh_Cmp { get { return flow_cfg_syn_voh_cmp; } }


        /// <summary>
        /// Reads the ID into item 208, runs that single item and starts on K7Type 0.
        /// </summary>
        public List<byte[]> ReadOsrId(K7Type k7Type)
        {
            List<byte[]> cmdList = new List<byte[]>();
            cmdList.Add(GetReadId(k7Type, 208, 4, 0x12, 0x9F60, 4));
            cmdList.Add(GetStartPatternPage(k7Type, 208, 1));
            cmdList.Add(GetStart(0));
            return cmdList;
        }

        /// <summary>
        /// Appends reset frames for up to k7MaxCount K7s, as built by the strategy, directly into
        /// the caller's list.
        /// </summary>
        public void AddRstK7(List<byte[]> listByteArray, int k7MaxCount)
        {
            _patternK7Speed.AddRstK7(listByteArray, k7MaxCount);
        }

        /// <summary>
        /// Order matters: the write enable in item 0 must precede the chip erase in item 1, and the
        /// start page runs both with head 0 and depth 2.
        /// </summary>
        public List<byte[]> GetChipAllEraseOrders(K7Type k7Type)
        {
            List<byte[]> cmdList = new List<byte[]>();
            cmdList.Add(GetOnorWen(k7Type, 0));
            cmdList.Add(GetOnorChipAllErase(k7Type, 1));
            cmdList.Add(GetStartPatternPage(k7Type, 0, 2));
            cmdList.Add(GetStart(0));
            return cmdList;
        }


 
        /// <summary>
        /// Erase item in slot 4, run with depth 1. Unlike most sequences here, it starts on k7Type
        /// rather than K7Type 0.
        /// </summary>
        public List<byte[]> OnorErase(K7Type k7Type, int startBlock, int blockDeep, int patBlockSize)
        {
            List<byte[]> cmdList = new List<byte[]>();
            cmdList.Add(GetOnorSectorErase(k7Type, 4, startBlock, blockDeep, patBlockSize));
            cmdList.Add(GetStartPatternPage(k7Type, 4, 1));
            cmdList.Add(GetStart(k7Type));
            return cmdList;
        }

        /// <summary>
        /// Below K7SYNC_V3 it first applies fixed clock, PRBS and DDRIO tuning. Then it places SPI
        /// enable in item 3 and the 8-byte read ID in item 4, and runs both.
        /// </summary>
        public List<byte[]> GetReadOsrId(K7Type k7Type)
        {
            List<byte[]> cmdList = new List<byte[]>();

            // Fixed taps used only by this sequence: OSR shift 4, DQS 0, SI delay 25 and bit slip
            // 1 on both ONOR groups.
            ushort osrbdf = 4, osrace = 4, dqsbdf = 0, dqsace = 0;
            ushort siidelayebdf = 25, siidelayeace = 25, bitsbdf = 1, bitsace = 1;

            if (PatternVersion < PatternVersion.K7SYNC_V3)
            {
                cmdList.Add(GetSysClk(k7Type, 0xaa));
                cmdList.Add(GetPrbsConfig(k7Type, 0x0));
                //fpga 0~7
                cmdList.Add(GetOnorIOConfig(k7Type, RegListType.ONOR11DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                cmdList.Add(GetOnorIOConfig(k7Type, RegListType.ONOR12DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                cmdList.Add(GetOnorIOConfig(k7Type, RegListType.ONOR13DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                cmdList.Add(GetOnorIOConfig(k7Type, RegListType.ONOR14DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                cmdList.Add(GetOnorIOConfig(k7Type, RegListType.ONOR15DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                cmdList.Add(GetOnorIOConfig(k7Type, RegListType.ONOR7DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                cmdList.Add(GetOnorIOConfig(k7Type, RegListType.ONOR9DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
                cmdList.Add(GetOnorIOConfig(k7Type, RegListType.ONOR10DDRIO, osrbdf, osrace, dqsbdf, dqsace, siidelayebdf, siidelayeace, bitsbdf, bitsace));
            }
            cmdList.Add(GetEnableSpi(k7Type, 3, 0x02));
            cmdList.Add(GetReadId8(k7Type, 4));
            cmdList.Add(GetStartPatternPage(k7Type, 3, 2));
            cmdList.Add(GetStart(0));
            return cmdList;
        }

        /// <summary>
        /// Only 2 and 4 K7s are supported. Any other count throws IxvotorException with resource id
        /// _10015 and the count.
        /// </summary>
        public byte[] GetSendK7Cmd(int k7MaxCount)
        {
            switch (k7MaxCount)
            {
                case 2: return Cmd_2K7;
                case 4: return Cmd_4K7;
                default: throw new IxvotorException(Level.Error, Module.Prt, ResxRecord.Id._10015, null, k7MaxCount);
            }
        }

        /// <summary>
        /// Both pattern-preset builders are version-specific and come from the strategy.
        /// </summary>
        public byte[] GetPatternPreSetting(K7Type k7Type, int patIndex = 0)
        {
            return _patternK7Speed.GetPatternPreSetting(k7Type, patIndex);
        }
        public byte[] GetPatDriver(int patIndex, int startAddr, int patLines, FlowConfiguration config)
        {
            return _patternK7Speed.GetPatDriverFromNor(patIndex, startAddr, patLines, config);
        }
        /// <summary>
        /// The three OB preset writes use consecutive addresses: 896 for direction data, 897 for
        /// the driver value and 898 for the CPLD value.
        /// </summary>
        public byte[] GetPatternPreSettingDir(byte[] dirData, K7Type k7Type)
        {
            MemoryCommand mem = new MemoryCommand();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.OB;
            mem.MemAddr = 896;
            mem.MemDataBytes = dirData;
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        public byte[] GetPatternPreSettingDriverValue(byte[] firstStr, K7Type k7Type)
        {
            MemoryCommand mem = new MemoryCommand();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.OB;
            mem.MemAddr = 897;
            mem.MemDataBytes = firstStr;
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Encodes cpld as an 8-byte long and reverses the bytes. On a little-endian host this
        /// gives big-endian order, so cpld = 1 becomes seven zero bytes followed by 0x01.
        /// </summary>
        public byte[] GetPatternPreSettingCPLD(int cpld, K7Type k7Type)
        {
            MemoryCommand mem = new MemoryCommand();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.OB;
            mem.MemAddr = 898;
            byte[] bytes = BitConverter.GetBytes((long)cpld);
            Array.Reverse(bytes);
            mem.MemDataBytes = bytes;
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }
        /// <summary>
        /// Builds a SYSCLKCFG frame with TotalTapsOfClockMain set to 0. TotalTapsOfClockFree
        /// changes only when subNum differs from 1. IsWrite is left at RegCommand's default.
        /// </summary>
        public byte[] GetSystemClkConfig(K7Type k7Type, ushort subNum = 1)
        {
            RegCommand regCommand = new RegCommand();
            SystemClkConfig systemClkConfig = new SystemClkConfig();
            if (subNum != 1)
            {
                systemClkConfig.TotalTapsOfClockFree = subNum;
            }
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.SYSCLKCFG;
            systemClkConfig.TotalTapsOfClockMain = 0;
            regCommand.RegDataBytes = systemClkConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Here only subsubNum changes TotalTapsOfClockFree. Everything else matches the
        /// two-argument overload.
        /// </summary>
        public byte[] GetSystemClkConfig(K7Type k7Type, ushort subNum = 1, ushort subsubNum = 1)
        {
            RegCommand regCommand = new RegCommand();
            SystemClkConfig systemClkConfig = new SystemClkConfig();
            if (subsubNum != 1)
            {
                systemClkConfig.TotalTapsOfClockFree = subsubNum;
            }
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.SYSCLKCFG;
            systemClkConfig.TotalTapsOfClockMain = 0;
            regCommand.RegDataBytes = systemClkConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// subNum 1 keeps ClkIodelaySelect 0. Any other value, e.g. 0, sets it to 1. ClkDqsSelect
        /// is 0 in both cases.
        /// </summary>
        public byte[] GetSampleConfig(K7Type k7Type, ushort subNum = 1)
        {
            RegCommand regCommand = new RegCommand();
            SampleConfig sampleConfig = new SampleConfig();

            if (subNum != 1)
            {
                sampleConfig.ClkIodelaySelect = 1;
                sampleConfig.ClkDqsSelect = 0;
            }
            else
            {
                sampleConfig.ClkIodelaySelect = 0;
                sampleConfig.ClkDqsSelect = 0;
            }
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.SYSCLKSMP;
            regCommand.RegDataBytes = sampleConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }



        /// <summary>
        /// On K7SYNC_V3 and later, CyclesCountToUsInOnorCtrl is set to 0x1D (29). Older versions
        /// keep the DelayTimingConfig default.
        /// </summary>
        public byte[] GetDelayTimingConfig(K7Type k7Type)
        {
            RegCommand regCommand = new RegCommand();
            DelayTimingConfig delayTimingConfig = new DelayTimingConfig();
            if (PatternVersion >= PatternVersion.K7SYNC_V3)
            {
                delayTimingConfig.CyclesCountToUsInOnorCtrl = 0x1D;
            }
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.SYSDLY;
            regCommand.RegDataBytes = delayTimingConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Sends default PrbsConfig bytes without setting per-ONOR delays. The overload taking num
        /// fills all sixteen and marks the frame as a write.
        /// </summary>
        public byte[] GetPrbsConfig(K7Type k7Type)
        {
            RegCommand regCommand = new RegCommand();
            PrbsConfig prbsConfig = new PrbsConfig();
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.IOSCKP8P2DELAYCFGMST;
            regCommand.RegDataBytes = prbsConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Always targets ONOR3OSR. The two-argument overload lets the caller choose the OSR
        /// register.
        /// </summary>
        public byte[] GetOsrSampleConfig(K7Type k7Type)
        {
            RegCommand regCommand = new RegCommand();
            SampleConfigOsrOdr sampleConfigOsrOdr = new SampleConfigOsrOdr();
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.ONOR3OSR;
            regCommand.RegDataBytes = sampleConfigOsrOdr.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Writes CLKFREE taps for index 0 only. The defaults are 0x60 for change taps and 0x09 for
        /// return taps.
        /// </summary>
        public byte[] GetFreeRunningClk(K7Type k7Type, ushort Change_taps = 0x60, ushort Return_taps = 0x09)
        {
            RegCommand regCommand = new RegCommand();
            FreeRunClkConfig freeRunClkConfig = new FreeRunClkConfig();
            regCommand.K7Types = k7Type;
            regCommand.RegListTypes = RegListType.CLKFREE;
            freeRunClkConfig.ClkFreeChangeTaps0 = Change_taps;
            freeRunClkConfig.ClkFreeReturnTaps0 = Return_taps;
            regCommand.RegDataBytes = freeRunClkConfig.GetBytes();
            return GetCfgBytes(regCommand);
        }

        /// <summary>
        /// Writes the fixed eight-byte payload to OB address 0.
        /// </summary>
        public byte[] GetOB(K7Type k7Type)
        {
            MemoryCommand mem = new MemoryCommand();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.OB;
            mem.MemAddr = 0;
            mem.MemDataBytes = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x0b };
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Returns one frame per channel, keyed by the normalised channel number 1 to 64. It
        /// rewrites channelArray in place. Dictionary.Add throws if two inputs normalise to the
        /// same channel, e.g. 1 and 65.
        /// </summary>
        public Dictionary<int, byte[]> GetChannelPageCMD(String patName, int[] channelArray, K7Type k7Type, FmtMode fmtMode, int inPutDelay, int outPutDelay)
        {
            RegCommand regCommand = new RegCommand();
            Dictionary<int, byte[]> dicChannelPage = new Dictionary<int, byte[]>();
            AteSoc64ChxConfig ateSoc64ChxConfig = new AteSoc64ChxConfig();
            regCommand.K7Types = k7Type;
            for (int i = 0; i < channelArray.Length; i++)
            {
                // Folds channels onto 1 to 64. Example: 65 becomes 1 (register 0), and 64 or 128
                // becomes 0 and then 64 (register 63).
                channelArray[i] = channelArray[i] % 64;
                if (channelArray[i] == 0) channelArray[i] = 0x40;
                // Channel registers are zero-based, so channel n writes register n - 1.
                regCommand.RegListTypes = (RegListType)(channelArray[i] - 1);
                ateSoc64ChxConfig.InputCoarseDelays = (ushort)inPutDelay;
                ateSoc64ChxConfig.OutputCoarseDelays = (ushort)outPutDelay;
                // Toggle_Nrz, Toggle_Abt and Roz set LowSpeedWfmEnb to 1. Rz, Nrz and Ab_Mode set
                // it to 0. Any other mode throws IxvotorException _10036 naming the pattern, K7
                // type and mode.
                switch (fmtMode)
                {
                    case FmtMode.Rz:
                        ateSoc64ChxConfig.LowSpeedWfmEnb = 0x00;
                        break;
                    case FmtMode.Nrz:
                        ateSoc64ChxConfig.LowSpeedWfmEnb = 0x00;
                        break;
                    case FmtMode.Toggle_Nrz:
                        ateSoc64ChxConfig.LowSpeedWfmEnb = 0x01;
                        break;
                    case FmtMode.Ab_Mode:
                        ateSoc64ChxConfig.LowSpeedWfmEnb = 0x00;
                        break;
                    case FmtMode.Toggle_Abt:
                        ateSoc64ChxConfig.LowSpeedWfmEnb = 0x01;
                        break;
                    case FmtMode.Roz:
                        ateSoc64ChxConfig.LowSpeedWfmEnb = 0x01;
                        break;
                    default:
                        throw new IxvotorException(Level.Error, Module.Prt, ResxRecord.Id._10036, null, patName, k7Type, fmtMode);
                }
                regCommand.RegDataBytes = ateSoc64ChxConfig.GetBytes();
                // The same AteSoc64ChxConfig object is reused, but every field changed here is
                // reassigned on each iteration before it is encoded.
                dicChannelPage.Add(channelArray[i], GetCfgBytes(regCommand));
            }
            return dicChannelPage;
        }
        /// <summary>
        /// Applies the same 1-to-64 channel folding to channelArray. It is idempotent, so an array
        /// already normalised by GetChannelPageCMD is unchanged.
        /// </summary>
        public void GetVolVohPageCMD(Dictionary<int, byte[]> dicChannelPage, int[] channelArray, K7Type k7Type, int inPutVol, int inPutVoh)
        {
            RegCommand regCommand = new RegCommand();
            AteSoc64CpxConfig ateSoc64CpxConfig = new AteSoc64CpxConfig();
            regCommand.K7Types = k7Type;
            for (int i = 0; i < channelArray.Length; i++)
            {
                channelArray[i] = channelArray[i] % 64;
                if (channelArray[i] == 0) channelArray[i] = 0x40;
                // Voltage pages are the CPx registers 64..127: channel 1 maps to register 64 and
                // channel 64 to register 127.
                regCommand.RegListTypes = (RegListType)(channelArray[i] + 63);
                ateSoc64CpxConfig.CoarseInputDelayForVolx = (ushort)inPutVol;
                ateSoc64CpxConfig.CoarseInputDelayForVohx = (ushort)inPutVoh;
                regCommand.RegDataBytes = ateSoc64CpxConfig.GetBytes();
                // The indexer replaces any entry stored under the same channel, including a
                // channel-page frame put there by GetChannelPageCMD.
                dicChannelPage[channelArray[i]] = GetCfgBytes(regCommand);
            }
        }

        /// <summary>
        /// NOR item 0 with operation type 8, BRAM address 0x200 and a count of dirSum.
        /// </summary>
        public byte[] GetDirectionSum(int dirSum, K7Type k7Type)
        {
            MemoryCommand mem = new MemoryCommand();
            TestItemMemoryCellStructure testItemMemoryCellStructure = new TestItemMemoryCellStructure();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.NOR;
            mem.MemAddr = 0;
            testItemMemoryCellStructure.OperationType = 0x8;
            testItemMemoryCellStructure.PatternSectorAddrOrblockEraseAddrOrBramAddr = 0x200;
            testItemMemoryCellStructure.PatternSectorsOrBlockEraseNumbersOrBramBytes = dirSum;
            mem.MemDataBytes = testItemMemoryCellStructure.GetBytes();
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);
        }

        /// <summary>
        /// Writes direction data to OB address dirIndex. It modifies the caller's dirData in place.
        /// </summary>
        public byte[] GetDirections(int dirIndex, byte[] dirData, K7Type k7Type)
        {
            MemoryCommand mem = new MemoryCommand();
            mem.K7Types = k7Type;
            mem.MemoryTypes = MemoryType.OB;
            mem.MemAddr = dirIndex;
            // NOTE: 为了上传的向量反向
            for (int i = 0; i < dirData.Length; i++)
            {
                // Bitwise inversion, so 0x0F is sent as 0xF0. Passing the same array in twice
                // restores the original bytes.
                dirData[i] = (byte)~dirData[i];
            }
            mem.MemDataBytes = dirData;
            return _patternK7Speed.GetMemBytes(mem, 0, (ushort)MemReadByteLen.ONOR_K7);

        }



        /// <summary>
        /// RAM pattern pages are built entirely by the version strategy from the pattern index,
        /// depth and start address.
        /// </summary>
        public byte[] GetPatDriverFromRam(K7Type k7Type, int patternIndex, int patternDeep, int startAddr)
        {
            return _patternK7Speed.GetRamMemPageBytes(k7Type, patternIndex, patternDeep, startAddr);
        }
    }
}
