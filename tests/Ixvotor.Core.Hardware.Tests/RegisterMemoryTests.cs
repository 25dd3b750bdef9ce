/*
 * Pins the byte layout of the register, memory, union and memory-log command builders. Each fact
 * builds a command or data object with initializers or fluent setters, asks for its bytes and
 * compares them with literal arrays. The union test also checks that three collection shapes
 * holding the same per-board frame lists merge to identical frames. The last tests pin which board
 * types lack a read code and which error IDs guard the region, type and address range of a log
 * read.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware;
using Ixvotor.Core.Hardware.Command.ReadMemory;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Hardware.Model.Memory;
using Ixvotor.Core.Hardware.Model.RegConfig;
using Ixvotor.Core.Hardware.Model.RegConfigV3;
using Ixvotor.Core.Hardware.Model.RegListClassNew;
using Ixvotor.Core.Model.Pattern;
using Xunit;

namespace Ixvotor.Core.Hardware.Tests
{
    public class RegisterMemoryTests
    {
        [Fact]
        public void RegisterAndMemoryCommandsBuildTheOldFrames()
        {
            var reg = new RegCommand { K7Types = K7Type.LV_7681, RegListTypes = RegListType.RAZWBITFX };
            // Writes use opcode 0x50 and a trailing 01, and this board type contributes the byte
            // 160.
            Assert.Equal(new byte[] { 0x0E, 0x50, 160, 0x01 }, reg.GetRegCmd());
            Assert.Equal(new byte[] { 0, 0, 0, 0x92 }, reg.GetRegListTypesBytes());
            // The data length is a big-endian 16-bit word.
            Assert.Equal(new byte[] { 0x00, 0x20 }, reg.GetDataLenBytes(32));
            reg.IsWrite = false;
            // Clearing IsWrite switches the opcode to 0x51 and the trailing byte to 00.
            Assert.Equal(new byte[] { 0x0E, 0x51, 160, 0x00 }, reg.GetRegCmd());

            var mem = new MemoryCommand { K7Types = K7Type.KC_7410, MemoryTypes = MemoryType.NOR, MemAddr = 0x1000, MemDataBytes = new byte[11] };
            // The NOR write carries address 0x1000 as four big-endian bytes, then a length field
            // and four 0xFF bytes, and the 11 data bytes come after them.
            Assert.Equal(new byte[] { 0x0E, 0x11, 0x01, 0x01, 0, 0, 0x10, 0, 0x00, 0x58, 0xFF, 0xFF, 0xFF, 0xFF }.Concat(new byte[11]), mem.GetMemBytes());
            mem.IsWrite = false;
            // A read sends the given length (32, 0x20) and appends no data.
            Assert.Equal(new byte[] { 0x0E, 0x12, 0x01, 0x00, 0, 0, 0x10, 0, 0x00, 0x20, 0xFF, 0xFF, 0xFF, 0xFF }, mem.GetMemBytes(0, 32));
        }

        [Fact]
        public void NewRegisterBuildersGiveOneBoardTheSameMask()
        {
            var cfg = new RegBaseConfigNew();
            cfg.SeReg(0x0183);
            // The register 0x0183 goes out as 01 83, and the joint parameter 0x12345678 as four
            // big-endian bytes.
            Assert.Equal(new byte[] { 0x0E, 0xE6, 24, 0x01, 0x83, 0x02, 0x12, 0x34, 0x56, 0x78 }, cfg.Setk7_mask(K7Type.Group1).SetJointPara(0x12345678).GetCmd());
            // The board byte follows the opcode: Group1 gave 24 in the write, and Group3 gives 48
            // here.
            Assert.Equal(new byte[] { 0x0E, 0xE6, 48, 0x00, 0x85, 0x08 }, new RegBaseReadNew().SetReg(0x85).Setk7_mask(K7Type.Group3).GetCmd());
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x82, 0x02, 0xAA, 0x01, 0x04, 0x04 }, new SystemClkRegConfigNew().Setk7_mask(K7Type.K7_IO).SetJointPara(new byte[] { 0xAA, 0x01, 0x04, 0x04 }).GetCmd());

            var memCfg = new MemoryConfigNew().Setk7_mask(K7Type.K7_4VCC).SetMemAddr(new byte[] { 0, 0, 0, 7 }).SetMemData(new byte[] { 0xAB });
            memCfg.SeMemNum((ushort)MemoryType.RAM);
            // Address bytes are copied as given, and the data byte follows them.
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x19, 0x0F, 160, 0, 0, 0, 7, 0xAB }, memCfg.GetCmd());
            var memRead = new MemoryReadNew().Setk7_mask(K7Type.Inf);
            memRead.SeMemNum((ushort)MemoryType.NOR);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 49, 0x01, 0x01, 0, 0, 0, 0 }, memRead.GetCmd());

            // The default edge configuration expands into 16 separate commands.
            Assert.Equal(16, new SEdgeDefalutCfg().GetMultiCmd().Count);
            // 100000 is sent as the three big-endian bytes 0186A0.
            Assert.Equal(new byte[] { 0x0E, 0xA0, 0x02, 0x01, 0x86, 0xA0 }, new Clock_Config().Clock_ConfigSetCmd(100000));
            var points = new DriveOnPointConfig().SetOnePoint(3, 2).SetOnePoint(1, 5).GetCmd();
            // Points are sorted by their first value and preceded by a 16-bit count, so (1,5)
            // comes before (3,2) even though it was set second.
            Assert.Equal(new byte[] { 0x00, 0x02, 0x01, 0x05, 0x03, 0x02 }, points.Skip(points.Length - 6));
        }

        [Fact]
        public void RegisterDataAndMemoryCellsPackTheirFields()
        {
            Assert.Equal(new byte[] { 0x55, 0x01, 0x04, 0x04 }, new SystemClkConfig().GetBytes());
            Assert.Equal(new byte[] { 0x80, 0x00, 0x20, 0x00 }, new AteSoc64ChxConfig().GetBytes());
            Assert.Equal(new byte[] { 0xA2, 0x6F, 0x02, 0x00 }, new MiscClkConfig().GetBytes());
            Assert.Equal(new byte[] { 0x60, 0x00, 0x60, 0x09 }, new FreeRunClkConfig().GetBytes());
            Assert.Equal(new byte[] { 0x5C, 0x10, 0x00, 0x01 }, new SampleConfig().GetBytes());
            Assert.Equal(new byte[] { 0x00, 0x06, 0x28, 0x08 }, new SampleConfigOsrOdr().GetBytes());
            Assert.Equal(new byte[] { 0x00, 0x05, 0x05, 0x06 }, new SlvSyncPhaseCfgBaseClass().GetBytes());
            // 300 sits in the low two bytes as 012C.
            Assert.Equal(new byte[] { 0x00, 0x00, 0x01, 0x2C }, new TfxConfig { ExecutionDepthOfTestItemMemForCurrentTf = 300 }.GetBytes());
            // Each reset flag set to 1 takes one of the three low bits, giving 0x07.
            Assert.Equal(new byte[] { 0, 0, 0, 0x07 }, new SocRstConfig { ResMst = 1, ResInf = 1, ResOnor = 1 }.GetBytes());

            var cell = new TestItemMemoryCellStructure { OperationType = 1, OnorStateCode = 0x24, OnorCmdCode = 0x9F60, ResidueSectorLinesInPatternOrConfigurationByte = 4, PatternSectorAddrOrblockEraseAddrOrBramAddr = 0x80000001 };
            // The fields are packed on nibble boundaries into 11 bytes: 1, 24 and 9F60 run on as
            // the nibbles 1 2 4 9 F 6 0.
            Assert.Equal(new byte[] { 0x12, 0x49, 0xF6, 0x08, 0x00, 0x00, 0x00, 0x10, 0x00, 0x00, 0x04 }, cell.GetBytes());

            var head = new PatternHeadCmd().GetBytes(new PatternHead { cycle_num = 0x1234, cpld_index = 0xAB, repeat_num = 0x0345678 });
            // cycle_num fills the first seven nibbles, cpld_index the next two (straddling bytes
            // as 4A B0), and repeat_num the last seven.
            Assert.Equal(new byte[] { 0x00, 0x01, 0x23, 0x4A, 0xB0, 0x34, 0x56, 0x78 }, head);
        }

        [Fact]
        public void UnionMergesBoardFramesIntoOne0E57Frame()
        {
            var handler = new CmdUnionHandler();
            var lists = new[]
            {
                new List<byte[]> { new byte[] { 0x0E, 0x0E, 0xA1 }, new byte[] { 0x0E, 0x0E, 0xA2 } },
                new List<byte[]> { new byte[] { 0x0E, 0x11, 0xB1 } },
                new List<byte[]> { new byte[] { 0x0E, 0x50, 0xC1 } },
                new List<byte[]> { new byte[] { 0x0E, 0x52, 0xD1 } },
            };
            var merged = handler.GetUnionk7Cmd(lists);
            // The two-byte header of each board frame is dropped, each payload byte is kept in
            // list order, and 0x0F flags all four lists as contributing.
            Assert.Equal(new byte[] { 0x0E, 0x57, 0x0F, 0xA1, 0xB1, 0xC1, 0xD1 }, merged[0]);
            // 短的一路用最长一路的命令补位，不置标志位
            Assert.Equal(new byte[] { 0x0E, 0x57, 0x08, 0xA2, 0xA2, 0xA2, 0xA2 }, merged[1]);

            // LinkedList input and index-keyed Dictionary input merge to the same frames as List
            // input.
            Assert.Equal(merged, handler.GetUnionk7Cmd(lists.Select(l => new LinkedList<byte[]>(l)).ToArray()));
            Assert.Equal(merged, handler.GetUnionk7Cmd(lists.Select(l => l.Select((c, i) => (c, i)).ToDictionary(x => x.i, x => x.c)).ToArray()));

            var linked = handler.GetLindk7Cmd(new[] { new byte[] { 0x0E, 0x54, 0x01 }, new byte[] { 0x0E, 0x70 } }).ToList();
            // A single 0E54 frame is spread to all four boards with flag 0x0F, while 0E70 passes
            // through untouched.
            Assert.Equal(new byte[] { 0x0E, 0x57, 0x0F, 0x01, 0x01, 0x01, 0x01 }, linked[0]);
            Assert.Equal(new byte[] { 0x0E, 0x70 }, linked[1]);
        }

        [Fact]
        public void ReadMemoryLogCommandsAreChunkedAt118Addresses()
        {
            var register = new ReadMemoryRegister(PatternVersion.K7SYNC_V2);
            Assert.Equal(0x0E, register.GetFirstCmd()[0]);
            var cmds = register.GetReadMemoryLogCmds(ReadMemoryFlag.Region2, ReadMemoryType.CAP, 1, 300);
            // Addresses 1..300 split into chunks of 118, namely 1..118, 119..236 and 237..300,
            // which gives three commands.
            Assert.Equal(3, cmds.Count);
            Assert.Equal(new byte[] { 0x0F, 0x02, 0x03, 0, 0, 0, 0x00, 0x01, 0, 0, 0x00, 0x76 }, cmds[0].Take(12));
            // The third chunk starts at 0x00ED = 237 and ends at 0x012C = 300.
            Assert.Equal(new byte[] { 0x00, 0xED, 0, 0, 0x01, 0x2C }, cmds[2].Skip(6).Take(6));
            // Each command is 24 bytes long and ends in CR LF.
            Assert.Equal(new byte[] { 0x0D, 0x0A }, cmds[2].Skip(22));
        }

        [Fact]
        public void ReadsOfBoardsWithoutAReadCodeThrow()
        {
            // These board types have no read opcode, so asking for a read frame throws.
            Assert.Throws<NotSupportEnumException<K7Type>>(() => new RegCommand { IsWrite = false, K7Types = K7Type.NF_7803 }.GetRegCmd());
            Assert.Throws<NotSupportEnumException<K7Type>>(() => new MemoryCommand { IsWrite = false, K7Types = K7Type.K90_ISP }.GetMemBytes());
        }

        [Theory]
        [InlineData(0, 2, 1, 1, "_10145")]
        [InlineData(5, 2, 1, 1, "_10145")]
        [InlineData(1, 1, 1, 1, "_10146")]
        [InlineData(1, 4, 1, 1, "_10146")]
        [InlineData(1, 2, 9, 8, "_10147")]
        [InlineData(1, 2, 0, 8, "_10148")]
        [InlineData(1, 2, 8000, 8193, "_10148")]
        public void GetLogCmdRefusesBadRegionTypeOrRange(byte region, byte type, int start, int end, string id)
        {
            // Region 1, type 2 and a range such as 1..8 pass the other checks, so each row breaks
            // one rule: region 0 or 5, type 1 or 4, a start above the end, or a start of 0 or an
            // end of 8193.
            var ex = Assert.Throws<IxvotorException>(() => new ReadMemoryRegister(PatternVersion.K7SYNC_V3).GetLogCmd(region, type, (ushort)start, (ushort)end));
            Assert.StartsWith(id, ex.Message);
        }
    }
}
