using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Model.ACTiming;
using Ixvotor.Core.Model.Pattern;
using Xunit;

namespace Ixvotor.Core.Hardware.Tests
{
    public class PatternTests
    {
        private static readonly byte[] Ff4 = { 0xFF, 0xFF, 0xFF, 0xFF };

        private static byte[] Bytes(params object[] parts)
        {
            return parts.SelectMany(p => p is byte[] b ? b : new[] { (byte)(int)p }).ToArray();
        }

        [Fact]
        public void PowerUpAndRegisterSetUpFollowTheVersion()
        {
            var u1 = new PatternHardware(PatternVersion.K7U1);
            var master = u1.K7PowerUpCfg(K7Type.SPEED_K7_1, 4, 1, 2, 3, 4, 5, 6, 7, 0, false);
            var slave = u1.K7PowerUpCfg(K7Type.SPEED_K7_1, 4, 1, 2, 3, 4, 5, 6, 7, 0, false, true);
            // 主板先复位四个控制器(8帧)，从板不复位
            Assert.Equal(28, master.Count);
            Assert.Equal(master.Skip(8).Take(12), slave.Take(12));
            Assert.Equal(Bytes(0x0E, 0x0E, 0xA0, 0x01, 0, 0, 0, 0x82, 0x00, 0x20, Ff4, 0xAA, 0x01, 0x04, 0x04), slave[0]);
            Assert.Equal(u1.GetOnorIOConfig(K7Type.SPEED_K7_1, RegListType.ONOR7DDRIO, 1, 2, 31, 4, 0, 6, 0, 0), slave[12]);
            Assert.Equal(Bytes(0x0E, 0x54, 0xA0, 0x01, 0, 0, 0, 0x80, 0x00, 0x20, Ff4, 0, 0, 0, 1), master.Last());

            var v2 = new PatternHardware(PatternVersion.K7SYNC_V2).K7PowerUpCfg(K7Type.K7_4VCC, 4, 1, 2, 3, 4, 5, 6, 7, 0, true);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x82, 0x0F, 0xAA, 0x01, 0x04, 0x04 }, v2[2]);
            Assert.Same(DefaultCmd.flow_cfg_syn_ls_cmp_clock, v2[5]);
            Assert.DoesNotContain(v2, f => f.Length > 4 && f[4] >= (byte)RegListType.ONOR7DDRIO);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x80, 0x0F, 0, 0, 0, 1 }, v2.Last());

            var v3 = new PatternHardware(PatternVersion.K7SYNC_V3);
            var v3Up = v3.K7PowerUpCfg(K7Type.K7_4VCC, 4, 1, 2, 3, 4, 5, 6, 7, 0, false);
            Assert.Equal(new byte[] { 0x0E, 0x0C, 0x0F, 0xA0 }, v3Up[2]);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x82, 0x0F, 0xAA, 0x00, 0x00, 0x00 }, v3Up[3]);
            Assert.Contains(v3Up, f => f.SequenceEqual(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x85, 0x0F, 0x03, 0xBF, 0x00, 0x00 }));

            var actiming = new List<byte[]> { new byte[] { 0x0E, 0xAB } };
            var v3Slave = v3.K7RegConfig(K7Type.K7_4VCC, 4, 1, 2, 3, 4, 5, 6, 7, 0, false, true, 15, 160, actiming);
            var v3Master = v3.K7RegConfig(K7Type.K7_4VCC, 4, 1, 2, 3, 4, 5, 6, 7, 0, false);
            Assert.Equal(new byte[] { 0x0E, 0x0C, 15, 160 }, v3Master[1]);
            // V3 主板的系统时钟用 SystemClkRegConfigNew；从板只插入 AC timing 命令
            Assert.Contains(v3Master, f => f.SequenceEqual(new byte[] { 0x0E, 0xE6, 0x82, 0x0F, 0x55, 0x01, 0x04, 0x04 }));
            Assert.Contains(actiming[0], v3Slave);
            Assert.DoesNotContain(v3Slave, f => f.Length > 2 && f[2] == 0x82);
            Assert.Same(PatternHardware.Flow_Cfg_Syn_Voh_Cmp, v3Master[8]);
            var v2Slave = new PatternHardware(PatternVersion.K7SYNC_V2).K7RegConfig(K7Type.K7_4VCC, 4, 1, 2, 3, 4, 5, 6, 7, 0, false, true, 15, 160, actiming);
            Assert.Contains(v2Slave, f => f.SequenceEqual(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x82, 0x0F, 0xAA, 0x01, 0x04, 0x04 }));
        }

        [Fact]
        public void NorFlashOrdersEraseReadAndCheckTheReply()
        {
            var v2 = new PatternHardware(PatternVersion.K7SYNC_V2);
            var erase = v2.GetChipAllEraseOrders(K7Type.K7_4VCC);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x19, 0x0F, 0x01, 0, 0, 0, 0, 0x41, 0x10, 0x6F, 0x90, 0, 0, 0, 0, 0, 0x10, 0x00 }, erase[0]);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x92, 0x0F, 0x00, 0x00, 0x00, 0x02 }, erase[2]);

            var u1 = new PatternHardware(PatternVersion.K7U1);
            var sector = u1.OnorErase(K7Type.SPEED_K7_9, 3, 2, 0x1000);
            Assert.Equal(Bytes(0x0E, 0x54, 0x01, 0x01, 0, 0, 0, 4, 0x00, 0x58, Ff4, 0x4C, 0x0D, 0xC2, 0x30, 0x00, 0x03, 0x00, 0x00, 0x00, 0x20, 0x00), sector[0]);
            Assert.Equal(u1.GetStart(K7Type.SPEED_K7_9), sector[2]);

            var ff = u1.ReadFF(K7Type.KC_7410, 2, 1);
            Assert.Equal(Bytes(0x0E, 0x11, 0x01, 0x01, 0, 0, 0, 7, 0x00, 0x58, Ff4, 0x40, 0x90, 0xC0, 0xC0, 0x00, 0x02, 0x00, 0x00, 0x00, 0x10, 0x00), ff[0]);
            Assert.Equal(u1.GetStart(K7Type.K7_1), ff[2]);
            Assert.Equal(14, u1.GetReadOsrId(K7Type.KC_7325).Count);
            Assert.Equal(Bytes(0x0E, 0x0F, 0xA0, 0x00, 0, 0, 0, 0xD3, 0x00, 0x20, Ff4), u1.ReadCrcReg(K7Type.KC_7325)[0]);
            Assert.Equal(16, u1.OnorAccess(K7Type.KC_7325).Count);

            v2.ResetSpiRecv();
            Assert.True(v2.CheckSpiRecv("A", "A,B"));
            Assert.True(v2.CheckSpiRecv("A", "A,B"));
            Assert.False(v2.CheckSpiRecv("B", "A,B"));
            v2.ResetSpiRecv();
            Assert.False(v2.CheckSpiRecv("B", "B"));
        }

        [Fact]
        public void PatternStartAndPagesPointTheBoardsAtTheirItems()
        {
            var u1 = new PatternHardware(PatternVersion.K7U1);
            // 参数存储器在使能字节后多一个0，长度按 (11+1)*8 位计
            Assert.Equal(Bytes(0x0E, 0x54, 0x04, 0x01, 0, 0, 0, 4, 0x00, 0x60, Ff4, 0x00, 0x30, 0, 0, 0, 0, 0, 0x38, 0, 0, 0x30, 0), u1.GetPatternPreSetting(K7Type.SPEED_K7_9, 2));

            var v3 = new PatternHardware(PatternVersion.K7SYNC_V3);
            var config = new FlowConfiguration { StartK7Type = K7Type.K7_4VCC, PAT_SECTOR_SIZE_BYTES = 512, PAT_SECTOR_SIZE_LINES = 128 };
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x19, 0x0F, 0xA0, 0, 0, 0, 3, 0x00, 0x20, 0xCE, 0xE1, 0x10, 0, 0, 0x60, 0, 0, 0x40, 0x58 }, v3.GetPatDriver(1, 3, 600, config));
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x19, 0x0F, 0xA0, 0, 0, 0, 3, 0x00, 0x10, 0, 0, 0, 0, 0, 0x10, 0, 0, 0x50, 0 }, v3.GetPatDriverFromRam(K7Type.K7_4VCC, 1, 5, 0x100));
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x92, 0x01, 0x00, 0xAA, 0x00, 0x02 }, v3.GetStartPatternPage(K7Type.Inf, 170, 2));
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x80, 0x02, 0, 0, 0, 1 }, v3.GetStart(K7Type.Group1));

            var channels = new[] { 1, 66, 64 };
            var pages = u1.GetChannelPageCMD("pat", channels, K7Type.KC_7325, FmtMode.Toggle_Nrz, 3, 4);
            Assert.Equal(new[] { 1, 2, 64 }, channels);
            Assert.Equal(new byte[] { 0, 0, 0, 63 }, pages[64].Skip(4).Take(4));
            u1.GetVolVohPageCMD(pages, channels, K7Type.KC_7325, 5, 6);
            // CPx 寄存器是 64..127：通道1 → 64，通道64 → 127
            Assert.Equal(new byte[] { 0, 0, 0, 64 }, pages[1].Skip(4).Take(4));
            Assert.Equal(new byte[] { 0, 0, 0, 127 }, pages[64].Skip(4).Take(4));

            var v2 = new PatternHardware(PatternVersion.K7SYNC_V2);
            var defaults = new LinkedList<byte[]>();
            v2.GetDefaultConfig(K7Type.K7_4VCC, defaults);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x18, 0x00, (byte)RegListType.SYSCLKSMP, 0x0F, 0x5C, 0x10, 0x00, 0x01 }, defaults.First());
            Assert.Equal(5, defaults.Count);
            // 电压页每帧一对通道：高比较的通道号 2、4 … 64
            var volVoh = new LinkedList<byte[]>();
            v2.GetVolVohPage(K7Type.K7_4VCC, volVoh);
            Assert.Equal(Enumerable.Range(1, 32).Select(n => (byte)(2 * n)), volVoh.Select(f => f[4]));
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x19, 0x0F, 0x01, 0, 0, 0, 0, 0x80, 0, 0, 0, 0, 0, 0x20, 0, 0, 0xC0, 0 }, v2.GetDirectionSum(12, K7Type.K7_4VCC));
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x19, 0x0F, 0x03, 0, 0, 0, 5, 0xF0, 0x0F }, v2.GetDirections(5, new byte[] { 0x0F, 0xF0 }, K7Type.K7_4VCC));
        }

        [Theory]
        [InlineData(PatternVersion.K7Origin)]
        [InlineData(PatternVersion.K7U1)]
        [InlineData(PatternVersion.K7OnorF)]
        [InlineData(PatternVersion.K7SYNC_V2)]
        [InlineData(PatternVersion.K7SYNC_V3)]
        public void ErrorMemoryAndMergingGoThroughTheSpeedVariant(PatternVersion version)
        {
            var hw = new PatternHardware(version);
            var v2OrLater = version >= PatternVersion.K7SYNC_V2;
            var clear4 = hw.ClearErrorMemoryCMD(4).Single();
            var clearHead = v2OrLater ? new byte[] { 0x0E, 0xE6, 0x19, 0x0F, 0x02, 0, 0, 0, 0 } : Bytes(0x0E, 0x54, 0x02, 0x01, 0, 0, 0, 0, 0x00, 0x60, Ff4);
            Assert.Equal(clearHead.Concat(Enumerable.Repeat((byte)0xFF, 12)), clear4);
            // 两块板：旧构造器用板码 0x21，V2/V3 用掩码 0x0F
            var clear2 = (v2OrLater ? clearHead : Bytes(0x0E, 0x21, 0x02, 0x01, 0, 0, 0, 0, 0x00, 0x60, Ff4)).Concat(Enumerable.Repeat((byte)0xFF, 12));
            Assert.Equal(clear2, hw.ClearErrorMemoryCMD(2).Single());
            Assert.Equal(clear2, hw.ClearErrorMemoryAllCMD(2)[3]);
            Assert.Equal(v2OrLater ? new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x80, 0x0F, 0, 0, 0, 1 } : Bytes(0x0E, 0x54, 0xA0, 0x01, 0, 0, 0, 0x80, 0x00, 0x20, Ff4, 0, 0, 0, 1), hw.ClearErrorMemoryAllCMD(4)[2]);
            Assert.Equal(new byte[] { 0x0E, 0xB1, 0x01 }, hw.GetSendK7Cmd(4));

            var lists = new[] { new List<byte[]> { new byte[] { 0x0E, 0x0E, 0xA1 } }, new List<byte[]> { new byte[] { 0x0E, 0x11, 0xB1 } } };
            var starts = new[] { new byte[] { 0x0E, 0x54, 0x01 } };
            if (version == PatternVersion.K7Origin)
            {
                Assert.Equal(new byte[] { 0x0E, 0x57, 0x0C, 0xA1, 0xB1, 0xA1, 0xA1 }, hw.GetUnionK7Cmd(lists).Single());
                Assert.Equal(new byte[] { 0x0E, 0x57, 0x0F, 0x01, 0x01, 0x01, 0x01 }, hw.GetLindK7Cmd(starts).Single());
                // 按通道编号为键的页字典：短的板取最长板同一位置的帧
                var pages = new[] { new Dictionary<int, byte[]> { [1] = lists[0][0], [2] = new byte[] { 0x0E, 0x0E, 0xA2 } }, new Dictionary<int, byte[]> { [65] = lists[1][0] } };
                Assert.Equal(new[] { new byte[] { 0x0E, 0x57, 0x0C, 0xA1, 0xB1, 0xA1, 0xA1 }, new byte[] { 0x0E, 0x57, 0x08, 0xA2, 0xA2, 0xA2, 0xA2 } }, hw.GetUnionK7Cmd(pages));
            }
            else
            {
                Assert.Equal(lists.SelectMany(l => l), hw.GetUnionK7Cmd(lists));
                Assert.Equal(lists.SelectMany(l => l), hw.GetUnionK7Cmd(lists.Select(l => new LinkedList<byte[]>(l)).ToArray()));
                Assert.Equal(starts, hw.GetLindK7Cmd(starts));
            }
        }

        [Fact]
        public void UnsupportedBoardCountsAndFormatsThrow()
        {
            foreach (PatternVersion version in System.Enum.GetValues(typeof(PatternVersion)))
            {
                var hw = new PatternHardware(version);
                Assert.StartsWith("_10015", Assert.Throws<IxvotorException>(() => hw.GetSendK7Cmd(3)).Message);
                Assert.StartsWith("_10054", Assert.Throws<IxvotorException>(() => hw.ClearErrorMemoryCMD(3)).Message);
                Assert.StartsWith("_10054", Assert.Throws<IxvotorException>(() => hw.ClearErrorMemoryAllCMD(1)).Message);
            }
            var ex = Assert.Throws<IxvotorException>(() => new PatternHardware(PatternVersion.K7U1).GetChannelPageCMD("pat", new[] { 1 }, K7Type.KC_7325, FmtMode.RH, 0, 0));
            Assert.StartsWith("_10036", ex.Message);
        }

        [Fact]
        public void SyncV3BranchesDifferFromTheOlderVersions()
        {
            var v2 = new PatternHardware(PatternVersion.K7SYNC_V2);
            var v3 = new PatternHardware(PatternVersion.K7SYNC_V3);
            // V3 的 onor 控制周期为 0x1D
            Assert.Equal(new byte[] { 0x00, 0x0C, 0x00, 0x63 }, v2.GetDelayTimingConfig(K7Type.K7_4VCC).Skip(6));
            Assert.Equal(new byte[] { 0x00, 0x1D, 0x00, 0x63 }, v3.GetDelayTimingConfig(K7Type.K7_4VCC).Skip(6));
            // V3 直接进入SPI测试项，不发时钟与IO调整
            Assert.Equal(14, v2.GetReadOsrId(K7Type.K7_4VCC).Count);
            Assert.Equal(4, v3.GetReadOsrId(K7Type.K7_4VCC).Count);
            // V3 的系统时钟写使用 0E E6 82
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x82, 0x0F, 0x55, 0x01, 0x04, 0x04 }, v2.GetSysClk(K7Type.K7_4VCC, 0x55));
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x82, 0x0F, 0x55, 0x01, 0x04, 0x04 }, v3.GetSysClk(K7Type.K7_4VCC, 0x55));
            // V3 的默认配置用固定帧代替采样配置，且不写 ONOR3OSR
            var defaults = new LinkedList<byte[]>();
            v3.GetDefaultConfig(K7Type.K7_4VCC, defaults);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x18, 0x00, 0x83, 0x0F, 0x3C, 0x10, 0x00, 0x01 }, defaults.First());
            Assert.Equal(v3.GetOsrSampleConfig(K7Type.K7_4VCC, RegListType.ONOR4OSR), defaults.Last());
            Assert.Equal(5, defaults.Count);
        }
    }
}
