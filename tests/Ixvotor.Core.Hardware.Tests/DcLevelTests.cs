/*
 * Checks the command frames of the DC level boards: DcLevelHardwareV1, V2 and V3 built by Board,
 * plus the TTR board, all sharing the channel range 1..300. Frames compares lists of frames as hex
 * strings in order, and H turns spaced hex into bytes. V1 writes flow levels as register frames
 * repeated for four K7s, wrapped by Four and Pair, while V2 and V3 send short 0E E5 start frames.
 * Tests also cover all-channel commands, default lists, tmux and compare source switches, range
 * checks and the calls each board rejects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.DCLevel;
using Xunit;

namespace Ixvotor.Core.Hardware.Tests
{
    public class DcLevelTests
    {
        private static readonly RangeInt Range = new RangeInt { Min = 1, Max = 300 };
        /// <summary>
        /// The two channels sit at both ends of Range, so 1 and 300 (012C) appear in the expected
        /// frames.
        /// </summary>
        private static readonly int[] Channels = { 1, 300 };

        private static IDCLevelHardware Board(int version)
        {
            // Any version besides 1 and 2 builds V3.
            return version == 1 ? new DcLevelHardwareV1(Range) : version == 2 ? new DcLevelHardwareV2(Range) : new DcLevelHardwareV3(Range);
        }

        private static byte[] H(string hex) => Convert.FromHexString(hex.Replace(" ", ""));

        private static void Frames(IEnumerable<IEnumerable<byte>> actual, params string[] hex)
        {
            // Both the frame count and their order must match.
            Assert.Equal(hex.Select(h => h.Replace(" ", "")), actual.Select(f => Convert.ToHexString(f.ToArray())));
        }

        // V1 流程帧：去掉 0E 和板卡头后重复 4 次，加 0E 57 0F；开始帧和延时帧原样
        private static string Four(string body) => "0E570F" + string.Concat(Enumerable.Repeat(body, 4));
        /// <summary>
        /// Fg opens every V1 VIH/VIL flow and the VOHVOL flow, but not VOH-only or VOL-only flows;
        /// Begin follows each address pair.
        /// </summary>
        private const string Fg = "A001000000820020FFFFFFFFAA010404", Begin = "0E0EA001000000800020FFFFFFFF00000001";

        private static IEnumerable<string> Pair(string vohAddr, string volAddr, string delay)
        {
            // vohAddr and volAddr are the four hex digits of the cell address written into the
            // 0xAA and 0xAB register frames; the 0x92 frame and Begin follow.
            var frames = new List<string> { Four("0101000000AA0058FFFFFFFFB00000000000" + vohAddr + "001000"),
                Four("0101000000AB0058FFFFFFFFB00000000000" + volAddr + "001000"), Four("A001000000920020FFFFFFFF00AA0002"), Begin };
            // A null delay leaves the delay frame out, as happens when both flow delay switches
            // are on.
            if (delay != null) frames.Add(delay);
            return frames;
        }

        [Fact]
        public void V1LevelsByChannelTakeTheGainsInTheInterfaceOrder()
        {
            var v1 = Board(1);
            // 通道、VIL×vilGain、VIH×vihGain，各两字节
            Frames(v1.GetVihVilCmdByChannel(1.5, 0.5, Channels, 2, 1), "0E 29 06 0001 01F4 0BB8", "0E 29 06 012C 01F4 0BB8");
            // One frame covers both channels: 00 or 01 picks VOH or VOL, 1.5 becomes 05DC, and the
            // frame ends with channels 0001 and 012C.
            string voh = "0E 29 0F 00 0001 05DC 0002 0001 012C", vol = "0E 29 0F 01 0001 01F4 0002 0001 012C";
            Frames(v1.GetVohVolCmdByChannel(1.5, 0.5, Channels, VOHVOL.VOHVOL), voh, vol);
            Frames(v1.GetVohVolCmdByChannel(1.5, 0.5, Channels, VOHVOL.VOH), voh);
            Frames(v1.GetVohVolCmdByChannel(1.5, 0.5, Channels, VOHVOL.VOL), vol);
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        public void V2AndV3LevelsByChannelAndForAllChannels(int version)
        {
            var hw = Board(version);
            // V2 and V3 send VIH (01) before VIL (00), each as one frame for both channels.
            Frames(hw.GetVihVilCmdByChannel(1.5, 0.5, Channels, 2, 1), "0E 29 05 01 0001 0BB8 0002 0001 012C", "0E 29 05 00 0001 01F4 0002 0001 012C");
            // A VOH-only request still returns three frames: VOH, a 0E 61 frame, then VOL at 0.5
            // (01F4).
            Frames(hw.GetVohVolCmdByChannel(1.5, 0.5, Channels, VOHVOL.VOH),
                "0E 29 0F 00 0001 05DC 0002 0001 012C", "0E 61 000005DC", "0E 29 0F 01 0001 01F4 0002 0001 012C");
            // 0.8 gives 800 (0320), for channel 5 alone.
            Assert.Equal(H("0E 29 0F 01 0001 0320 0001 0005"), hw.GetCmdByChannel(DCLevelParaType.VOL, 0.8, new[] { 5 }));
            // 全通道不乘增益
            Frames(hw.GetAPISetAllChannelCmd(DCLevelParaType.VIH, 1.5, 2, 1), "0E 29 08 F0 B0 05DC", "0E E5 06 01");
            Frames(hw.GetAPISetAllChannelCmd(DCLevelParaType.VIL, 0.5, 2, 1), "0E 29 08 0F B0 01F4", "0E E5 07 01");
            Frames(hw.GetAPISetAllChannelCmd(DCLevelParaType.VOH, 1.5, 2, 1), "0E 29 0D 00 05DC", "0E E5 08 01");
            Frames(hw.GetAPISetAllChannelCmd(DCLevelParaType.VOL, 0.5, 2, 1), "0E 29 0D 01 01F4", "0E E5 09 01");
        }

        [Fact]
        public void V1FlowLevelsWriteFourK7CellsAndDelays()
        {
            var v1 = Board(1);
            // With the VIH flag true, both values use gain 2: 1.5 gives 3000 (0BB8) and 0.5 gives
            // 1000 (03E8).
            Assert.Equal(H("0E 29 00 F0 B0 02 0BB8 03E8"), v1.GetPrepareVihVilCmds(new List<double> { 1.5, 0.5 }, true, 2, 1));
            // False selects VIL with gain 1, so 0.5 gives 500.
            Assert.Equal(H("0E 29 00 0F B0 01 01F4"), v1.GetPrepareVihVilCmds(new List<double> { 0.5 }, false, 2, 1));
            Assert.Equal(H("0E 29 01 01 0F 05"), v1.GetPrepareVohVolCmds(new List<VohVol> { new VohVol { Voh = 1.5, Vol = 0.5 } }));

            // This is the delay frame for 100 (0x64), the last argument of the flow calls.
            string d = "0E6100000064";
            Frames(v1.GetFlowDcLevelVihVilCmd(0, true, 4, 100), new[] { Four(Fg) }.Concat(Pair("2800", "2810", d)).ToArray());
            // Index 1 with VIL uses the 2A10/2A20 pair.
            Frames(v1.GetFlowDcLevelVihVilCmd(1, false, 2, 100), new[] { Four(Fg) }.Concat(Pair("2A10", "2A20", d)).ToArray());
            // VOH-only writes two pairs without Fg, VOL-only writes the next two, and VOHVOL
            // writes all four after Fg.
            Frames(v1.GetFlowDcLevelVohVolCmd(0, VOHVOL.VOH, 4, 100), Pair("2AE0", "2AF0", d).Concat(Pair("2B00", "2B10", d)).ToArray());
            Frames(v1.GetFlowDcLevelVohVolCmd(0, VOHVOL.VOL, 4, 100), Pair("2B20", "2B30", d).Concat(Pair("2B40", "2B50", d)).ToArray());
            Frames(v1.GetFlowDcLevelVohVolCmd(0, VOHVOL.VOHVOL, 4, 100),
                new[] { Four(Fg) }.Concat(Pair("2AE0", "2AF0", d)).Concat(Pair("2B00", "2B10", d)).Concat(Pair("2B20", "2B30", d)).Concat(Pair("2B40", "2B50", d)).ToArray());
            // VOH/VOL 窗口 686..749：起点 742 写到 749 为止，743 起会写出窗口
            Frames(v1.GetFlowDcLevelVohVolCmd(56, VOHVOL.VOHVOL, 4, 100).TakeLast(5), Pair("2EC0", "2ED0", d).ToArray());
            // VOH alone at index 57 is refused too.
            Assert.Throws<ArgumentOutOfRangeException>(() => v1.GetFlowDcLevelVohVolCmd(57, VOHVOL.VOH, 4, 100));

            v1.CloseDcLevelFlowDelay(true);
            // CloseDcLevelFlowDelay alone still keeps the delay: Fg, four pair frames and the
            // delay make 6.
            Assert.Equal(6, v1.GetFlowDcLevelVihVilCmd(0, true, 4, 100).Count);
            v1.SetCloseFlowDelay(true);
            // Once both switches are on, the delay frame is gone.
            Frames(v1.GetFlowDcLevelVihVilCmd(0, true, 4, 100), new[] { Four(Fg) }.Concat(Pair("2800", "2810", null)).ToArray());
        }

        [Theory]
        [InlineData(2, "0E0C0FA0", "0E54A001000000820020FFFFFFFFAA010404", "0E610000000A")]
        [InlineData(3, "0E0C0FA0", "0E54A001000000820020FFFFFFFFAA010000", "0E54A001000000BB0020FFFFFFFF00050505", "0E54A001000000820020FFFFFFFFAA010404", "0E610000000A")]
        public void V2AndV3FlowLevelsAreStartFrames(int version, params string[] defaults)
        {
            var hw = Board(version);
            Assert.Equal(H("0E 29 00 F0 B0 02 0BB8 03E8"), hw.GetPrepareVihVilCmds(new List<double> { 1.5, 0.5 }, true, 2, 1));
            Assert.Equal(H("0E 29 0E 01 05DC 01F4"), hw.GetPrepareVohVolCmds(new List<VohVol> { new VohVol { Voh = 1.5, Vol = 0.5 } }));
            // 短的一边补 0
            Assert.Equal(H("0E 29 0E 02 05DC 01F4 09C4 0000"), hw.GetPrepareVohVolCmds(new List<double> { 1.5, 2.5 }, new List<double> { 0.5 }));
            Assert.Equal(H("0E 29 0E 02 0000 01F4 0000 0320"), hw.GetPrepareVohVolCmds(new List<double>(), new List<double> { 0.5, 0.8 }));

            // V2/V3 start frames carry a parameter code and the index; VIH is 02.
            Frames(hw.GetStartDCLevelCmd(DCLevelParaType.VIH, 3), "0E E5 02 03");
            Frames(hw.GetFlowDcLevelVihVilCmd(3, false, 4, 100), "0E E5 03 03");
            // A VOL flow sends two start frames, 04 and 05.
            Frames(hw.GetFlowDcLevelVohVolCmd(3, VOHVOL.VOL, 4, 100), "0E E5 04 03", "0E E5 05 03");
            hw.SetCloseFlowDelay(true);
            hw.CloseDcLevelFlowDelay(true);
            // With delays off, the true VIH flow is the single 02 start frame.
            Frames(hw.GetFlowDcLevelVihVilCmd(3, true, 4, 100), "0E E5 02 03");

            // Defaults come only when asked for with true; V3's list has two more frames than
            // V2's.
            Frames(hw.GetDCLevelDefaultCmds(true), defaults);
            Assert.Empty(hw.GetDCLevelDefaultCmds(false));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void TmuxAndCompareSourceSwitches(int version)
        {
            var hw = Board(version);
            // Every board version shares these switch frames: true clears the eight mask bytes and
            // false sets them to FF.
            Frames(hw.GetDcLevelTmuxCmds(true), "0E 29 03 0000000000000000");
            Frames(hw.GetDcLevelTmuxCmds(false), "0E 29 03 FFFFFFFFFFFFFFFF");
            Frames(hw.GetDcLevelCompareSourceCmd(true), "0E 55 9F 38");
            Frames(hw.GetDcLevelCompareSourceCmd(false), "0E 56 AD A3");
        }

        [Fact]
        public void TtrBoardSendsTheLevelShiftBorderAndParsesRegisters()
        {
            IDCLevelHardware ttr = new DcLevelTTRHardware(Range);
            // 2.5 gives 2500 (09C4).
            Assert.Equal(H("0E 29 11 09C4"), ttr.GetVIHLevelShiftBorderValueCmd(2.5));

            var parser = new DCLevelTTRRegParser();
            // The TTR parser gives 1.5*2 as 0BB8, 0.5 as 01F4, and each channel as two bytes, with
            // 300 as 012C.
            Assert.Equal(H("0BB8"), parser.GetVIHVILDACRegValue(1.5, 2));
            Assert.Equal(H("01F4"), parser.GetVOHVOLDacRegValue(0.5));
            Assert.Equal(H("012C 0000"), parser.GetChannlsDataCmd(new[] { 300, 0 }));
        }

        [Theory]
        [InlineData(1, 0)]
        [InlineData(1, 301)]
        [InlineData(2, 301)]
        [InlineData(3, 0)]
        public void ChannelOutsideTheRangeThrows(int version, int channel)
        {
            var hw = Board(version);
            // Channels 0 and 301 fall just outside Range 1..300, and both by-channel calls reject
            // them.
            Assert.Throws<ArgumentOutOfRangeException>(() => hw.GetVihVilCmdByChannel(1, 0, new[] { 1, channel }, 1, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => hw.GetVohVolCmdByChannel(1, 0, new[] { 1, channel }, VOHVOL.VOL));
        }

        [Fact]
        public void V2AndV3RefuseTheLevelShiftBorder()
        {
            // V2 and V3 throw NotSupportedException here, while V1 throws IxvotorException _70139
            // and the TTR board builds a frame.
            Assert.Throws<NotSupportedException>(() => Board(2).GetVIHLevelShiftBorderValueCmd(2.5));
            Assert.Throws<NotSupportedException>(() => Board(3).GetVIHLevelShiftBorderValueCmd(2.5));
        }

        [Fact]
        public void V1UnsupportedCallsThrow70139()
        {
            var v1 = new DcLevelHardwareV1(Range);
            // V1 implements none of these calls, and every one must raise _70139.
            var calls = new Action[]
            {
                () => v1.GetStartDCLevelCmd(DCLevelParaType.VIH, 0),
                () => v1.GetDCLevelDefaultCmds(true),
                () => v1.GetCmdByChannel(DCLevelParaType.VOH, 1, Channels),
                () => v1.GetAPISetAllChannelCmd(DCLevelParaType.VIL, 1, 1, 1),
                () => v1.GetAPISetAllChannelCmd(DCLevelParaType.VIL, 1),
                () => v1.GetPrepareVohVolCmds(new List<double> { 1 }, new List<double> { 0 }),
                () => v1.GetPrepareVohVolCmds(new List<double> { 1 }, true),
                () => v1.GetVIHLevelShiftBorderValueCmd(1),
            };
            foreach (var call in calls)
            {
                Assert.StartsWith("_70139", Assert.Throws<IxvotorException>(call).Message);
            }
        }
    }
}
