/*
 * Checks the byte frames of the three AC timing classes that Create picks by PatternVersion:
 * ActimingHardware for K7Origin, ActimingHardwareNew for K7SYNC_V2 and ActimingHardwareV3 for
 * K7SYNC_V3. Old and OldTail build the older register frame with a board code, and New builds the
 * V2 frame with a board mask. The Wave, Strobe and clock fixtures give inputs whose edges come out
 * to round tap counts. A second GetFPGABuffer call on the same instance skips channels already
 * written, so the order of calls within a test matters.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Hardware.Implementation.Actiming;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.ACTiming;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.FPGA;
using Ixvotor.Core.Model.Pattern;
using Xunit;

namespace Ixvotor.Core.Hardware.Tests
{
    public class ActimingTests
    {
        // 旧寄存器帧去掉板码后的部分：A0 01、寄存器号(4字节)、32位长度、写使能、数据
        private static byte[] OldTail(byte reg, params byte[] data)
        {
            // reg fills only the last of the four register-number bytes, so these helpers cannot
            // express registers above 255.
            return new byte[] { 0xA0, 0x01, 0, 0, 0, reg, 0x00, 0x20, 0xFF, 0xFF, 0xFF, 0xFF }.Concat(data).ToArray();
        }

        private static byte[] Old(byte k7, byte reg, params byte[] data)
        {
            // k7 is the board code after 0x0E; tests pass the code of the expected board, such as
            // 0x0E for channels 1 and 64, 0x11 for channel 65, and 0x54 for clock and DDS frames.
            return new byte[] { 0x0E, k7 }.Concat(OldTail(reg, data)).ToArray();
        }

        // V2 起的寄存器帧，掩码 0x0F 为四块板
        private static byte[] New(byte reg, params byte[] data)
        {
            // No board code is carried; the register byte and the mask follow a fixed three-byte
            // head and a zero byte.
            return new byte[] { 0x0E, 0xE6, 0x18, 0x00, reg, 0x0F }.Concat(data).ToArray();
        }

        private static byte[] Repeat(byte[] head, byte[] part, int times)
        {
            // Lays times copies of part after head; with an empty head the result is only the
            // repeats, used when a merged frame's head is added separately.
            return head.Concat(Enumerable.Repeat(part, times).SelectMany(p => p)).ToArray();
        }

        /// <summary>
        /// Any version other than K7SYNC_V2 or K7SYNC_V3 gets the old class.
        /// </summary>
        private static IActimingHardware Create(PatternVersion version)
        {
            var pattern = new PatternHardware(version);
            if (version == PatternVersion.K7SYNC_V3) return new ActimingHardwareV3(pattern);
            if (version == PatternVersion.K7SYNC_V2) return new ActimingHardwareNew(pattern);
            return new ActimingHardware(pattern);
        }

        private static ChannelInfo Ch(int no, FpgaInfo fpgaInfo = null)
        {
            // Without FpgaInfo the channel gets no compensation, which keeps the fixtures below at
            // round values.
            return new ChannelInfo { No = no, FpgaInfo = fpgaInfo };
        }

        private static FPGACHXInfo Wave(int no, FmtMode fmt = FmtMode.Nrz, double period = 80, NumberType data = NumberType.Zero, NumberType ret = NumberType.Pie)
        {
            // With coefficient 200, data Zero and return Pie give edges 0 and 100, the values in
            // the channel 1 and 65 frames of the buffer tests; IsSend true marks the channel for
            // GetFPGABuffer.
            return new FPGACHXInfo { ChannelInfo = Ch(no), Coefficient = 200, DriverOn = NumberType.Pie, DriverData = data, DriverReturn = ret, Fmt = fmt, Period = period, IsSend = true };
        }

        private static FPGACPXInfo Strobe(int no, NumberType open, ushort cross, bool isSend = false, double period = 80)
        {
            // isSend defaults to false, so a strobe pair reaches a buffer only when a test flags
            // one of its channels.
            return new FPGACPXInfo { ChannelInfo = Ch(no), Coefficient = 20, Open = open, Cross = cross, IsSend = isSend, Period = period };
        }

        /// <summary>
        /// A data edge of Zero triggers the case where the return point, 200*0.5=100, becomes the
        /// data tap and the full 200 becomes the return tap.
        /// </summary>
        private static readonly FPGACLKInfo HalfClock = new FPGACLKInfo { Coefficient = 200, DriverData = NumberType.Zero, DriverReturn = NumberType.Pie };
        /// <summary>
        /// LateClock's own taps are 100*0.5=50 and 100*1.0=100.
        /// </summary>
        private static readonly FPGACLKInfo LateClock = new FPGACLKInfo { Coefficient = 100, DriverData = NumberType.Pie, DriverReturn = NumberType.One_Double };

        [Fact]
        public void OldClassWritesChxAndCpxRegistersOfTheChannelsBoard()
        {
            var ac = new ActimingHardware(new PatternHardware(PatternVersion.K7Origin));
            // 通道1 比较模式：输出 40*(0.5+0.25)=30，输入 40*0.5=20，Toggle_Nrz 使能位1，时钟选择2，方向位1
            var compare = new FPGACHXInfo { ChannelInfo = Ch(1, new FpgaInfo { DriveOn = 0.25 }), Coefficient = 40, CompareMode = CompareMode.Compare, DriverOn = NumberType.Pie, Open = NumberType.Pie, Fmt = FmtMode.Toggle_Nrz, TapsType = 2 };
            Assert.Equal(Old(0x0E, 0, 0xA4, 0x0F, 0x50, 0x00), ac.ResultChx(compare));
            // 通道130 在第三块板(LV_7681)、寄存器1；非比较模式输入取 40/2/8=2，Vo 不写输出延时
            var drive = new FPGACHXInfo { ChannelInfo = Ch(130), Coefficient = 40, CompareMode = CompareMode.DC, DriverOn = NumberType.Vo, Open = NumberType.Pie, Fmt = FmtMode.Rz };
            Assert.Equal(Old(0x50, 1, 0x80, 0x00, 0x08, 0x00), ac.ResultChx(drive));

            // CPx 在64个CHx之后：通道64 → 127；比较补偿0.25：VOH 20*0.75=15，VOL 20*1.25=25
            var cpx = new FPGACPXInfo { ChannelInfo = Ch(64, new FpgaInfo { Compare = 0.25 }), Coefficient = 20, CompareMode = CompareMode.Compare, Open = NumberType.Pie, Close = NumberType.One_Double };
            Assert.Equal(Old(0x0E, 127, 0x01, 0xE0, 0x03, 0x20), ac.ResultCpx(cpx));
            // Channel 65 is the first channel of the next board, so its CPx register is 64+0=64
            // under board code 0x11; channel 64 was 64+63=127.
            Assert.Equal(Old(0x11, 64, 0x00, 0xC0, 0x00, 0xC0), ac.ResultCpx(new FPGACPXInfo { ChannelInfo = Ch(65), Coefficient = 20, CompareMode = CompareMode.DC, Open = NumberType.Pie }));
        }

        [Theory]
        [InlineData(PatternVersion.K7SYNC_V2)]
        [InlineData(PatternVersion.K7SYNC_V3)]
        public void NewClassesAddressChxCpxAndDrvFramesByChannel(PatternVersion version)
        {
            var ac = Create(version);
            var first = Wave(1, FmtMode.RH);
            // KeepAlive and RH are set only here, which is why two flag bytes read 1 where the
            // buffer tests' channel 1 frame has 0.
            first.KeepAlive = true;
            // 换值 0，回值 200*0.5=100；RH 置回高位
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x15, 0, 1, 0, 1, 1, 0, 0, 0, 0, 100, 0, 0 }, ac.ResultChx(first));
            // Channel 200 takes two big-endian bytes (0, 200); Toggle_Abt with data Pie and return
            // One_Double gives 200*0.5=100 and 200*1.0=200.
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x15, 0, 200, 0, 0, 0, 1, 0, 0, 100, 200, 0, 0 }, ac.ResultChx(Wave(200, FmtMode.Toggle_Abt, data: NumberType.Pie, ret: NumberType.One_Double)));

            // 高半为 low+1；延时为0时写1
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x16, 0, 66, 0, 1, 10, 0, 0, 2, 1, 0 }, ac.ResultCpx(Strobe(66, NumberType.Pie, 1), Strobe(65, NumberType.Zero, 2)));

            // 参数从高到低：通道号取第一个(132)，Ch3..Ch0 = 132..129，延时 32*沿，0 写成 1
            var drv = new[] { NumberType.Zero, NumberType.Pie, NumberType.One_Double, NumberType.Vo }
                .Select((on, i) => new FPGACHXInfo { ChannelInfo = Ch(129 + i), Coefficient = 32, DriverOn = on }).ToArray();
            // Byte trace: Ch3 (Vo) writes 1, Ch2 gives 32*1.0=32, Ch1 gives 32*0.5=16, and Ch0
            // (Zero) gives 0, which is written as 1.
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x17, 0, 132, 1, 32, 16, 1 }, ac.ResultDrv(drv[3], drv[2], drv[1], drv[0]));
        }

        [Theory]
        [InlineData(PatternVersion.K7Origin, ParameterType.Int3, ParameterType.Int4)]
        [InlineData(PatternVersion.K7SYNC_V2, ParameterType.DriverData, ParameterType.Driver_Return)]
        [InlineData(PatternVersion.K7SYNC_V3, ParameterType.DriveOnOff, ParameterType.DriveData)]
        public void FreeRunClocksWriteTheTapsOfTheirEdges(PatternVersion version, ParameterType dataEdge, ParameterType returnEdge)
        {
            var ac = Create(version);
            // V2 and later wrap clock register 0x84 in the masked frame; the old class sends it
            // under board code 0x54.
            var frame = version >= PatternVersion.K7SYNC_V2 ? (System.Func<byte[], byte[]>)(d => New(0x84, d)) : d => Old(0x54, 0x84, d);
            // 换值沿为 Zero：回值沿当换值点(100)，回值取整周期(200)；高两字节是默认的 96、0
            Assert.Equal(frame(new byte[] { 0x60, 0, 100, 200 }), ac.ResultFreeClk(HalfClock, K7Type.Continus4));
            // Overriding the data edge with 0.25 gives 100*0.25=25, while the return stays at
            // 100*1.0=100.
            Assert.Equal(frame(new byte[] { 0x60, 0, 25, 100 }), ac.ResultFreeClk(LateClock, K7Type.Continus4, 0.25, dataEdge));
            // Overriding the return edge with 0.75 keeps the data tap at 50 and gives 100*0.75=75.
            Assert.Equal(frame(new byte[] { 0x60, 0, 50, 75 }), ac.ResultFreeClk(LateClock, K7Type.Continus4, 0.75, returnEdge));
            // 换值沿改成 0 也按 Zero 处理；Zero 的换值沿改成别的值就不再按 Zero 处理
            Assert.Equal(frame(new byte[] { 0x60, 0, 100, 100 }), ac.ResultFreeClk(LateClock, K7Type.Continus4, 0, dataEdge));
            // Moving HalfClock's data edge to 0.25 gives 200*0.25=50, and the Pie return gives
            // 100.
            Assert.Equal(frame(new byte[] { 0x60, 0, 50, 100 }), ac.ResultFreeClk(HalfClock, K7Type.Continus4, 0.25, dataEdge));
            // 三时钟的形式：本时钟的沿写 taps 0，第二对沿(系数 200，Zero/Pie)写 taps 1
            Assert.Equal(frame(new byte[] { 100, 200, 50, 100 }), ac.ResultFreeClk(LateClock, K7Type.Continus4, 200, NumberType.Zero, NumberType.Pie));
        }

        [Fact]
        public void OldClassSendsDdsRateThenClockAndSyncPhase()
        {
            var ac = new ActimingHardware(new PatternHardware(PatternVersion.K7Origin));
            // 1000/20*1000*8/8 = 50000
            var cmds = ac.GetDDSConfigCmd(20, 8, K7Type.K90_ISP, true);
            Assert.Equal(new byte[] { 0x0E, 0x0C, 0xC3, 0x50 }, cmds[0]);
            Assert.Equal(Old(0x54, 0x82, 0xAA, 0x01, 0, 0), cmds[1]);
            Assert.Equal(Old(0x54, 0xBB, 0, 5, 5, 5), cmds[2]);
            Assert.Equal(Old(0x54, 0x82, 0xAA, 0x01, 4, 4), cmds[3]);
            // 子周期乘入速率；自由时钟取 subsysNum 本身，帧用 V2 格式
            cmds = ac.GetDDSConfigCmd(50, 8, 2, K7Type.K90_ISP);
            Assert.Equal(new byte[] { 0x0E, 0x0C, 0x9C, 0x40 }, cmds[0]);
            Assert.Equal(New(0x82, 0xAA, 0x01, 2, 4), cmds[1]);
            // GetSlvSyncPhaseCfgCmd on its own still uses the old framing with board code 0x54.
            Assert.Equal(Old(0x54, 0xBB, 0, 2, 2, 2), ac.GetSlvSyncPhaseCfgCmd(1, K7Type.K90_ISP));
        }

        [Fact]
        public void NewClassSendsDdsRateThenClockAndSyncPhase()
        {
            var ac = new ActimingHardwareNew(new PatternHardware(PatternVersion.K7SYNC_V2));
            // The same arguments as the old class give the same payloads, only in New framing.
            var cmds = ac.GetDDSConfigCmd(20, 8, K7Type.K7_4VCC, true);
            Assert.Equal(new byte[] { 0x0E, 0x0C, 0xC3, 0x50 }, cmds[0]);
            Assert.Equal(New(0x82, 0xAA, 0x01, 0, 0), cmds[1]);
            Assert.Equal(New(0xBB, 0, 5, 5, 5), cmds[2]);
            Assert.Equal(New(0x82, 0xAA, 0x01, 4, 4), cmds[3]);
            // 不用 L2 系数时速率按子周期1算(20000)，自由时钟取 subsysNum 的一半
            cmds = ac.GetDDSConfigCmd(50, 8, 2, K7Type.K7_4VCC);
            Assert.Equal(new byte[] { 0x0E, 0x0C, 0x4E, 0x20 }, cmds[0]);
            // The free clock is 2/2 = 1, where the old class wrote 2.
            Assert.Equal(New(0x82, 0xAA, 0x01, 1, 4), cmds[1]);
        }

        [Fact]
        public void V3SendsSingleEdgeClockSetUpWithTheMiscRangeOfTheFlow()
        {
            var ac = new ActimingHardwareV3(new PatternHardware(PatternVersion.K7SYNC_V3));
            // Each ';'-separated range reads as [low,high,hfix,idelay,seed1) in MHz, as the trace
            // below uses it.
            ac.FlowConfiguration = new FlowConfiguration { ACTimingSingeEdgeRangeForMiSC = "[15,25,5,7,1);[25,100,3,4,0)" };
            // 50ns 为单沿：速率 1000/50*1000/8 = 2500，相位清零，主时钟0
            var cmds = ac.GetDDSConfigCmd(50, 8, K7Type.K7_4VCC);
            // The single-edge setup is a fixed list of 21 frames, the last being register 111 with
            // zero data.
            Assert.Equal(21, cmds.Count);
            Assert.Equal(new byte[] { 0x0E, 0x0C, 0x09, 0xC4 }, cmds[0]);
            Assert.Equal(New(0xBB, 0x56, 0, 0, 0), cmds[1]);
            // Here 0x82 sits where New has 0x18 and is followed directly by the mask, so the New
            // helper can't build this frame.
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x82, 0x0F, 0xAA, 0, 0, 0 }, cmds[2]);
            // 20MHz 落在 [15,25)：hfix 5、idelay 7、seed1 1；选择1、复位1、换值2、回值 8/2+2=6
            Assert.Equal(0x87, cmds[4][4]);
            Assert.Equal(new byte[] { 0x0F, 0x53, 0x67, 0x02, 0x06 }, cmds[4].Skip(5));
            Assert.Equal(New(111, 0, 0, 0, 0), cmds[20]);

            // With sub-period 2 and the trailing true, the list opens with rate 40000 and then the
            // clock, sync-phase and clock frames of the other classes, but the first clock frame
            // keeps the V3 layout.
            cmds = ac.GetDDSConfigCmd(50, 8, 2, K7Type.K7_4VCC, true);
            Assert.Equal(new byte[] { 0x0E, 0x0C, 0x9C, 0x40 }, cmds[0]);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x82, 0x0F, 0xAA, 0x01, 0, 0 }, cmds[1]);
            Assert.Equal(New(0xBB, 0, 5, 5, 5), cmds[2]);
            Assert.Equal(New(0x82, 0xAA, 0x01, 2, 4), cmds[3]);
        }

        [Fact]
        public void OldBufferMergesEachCommandIndexAcrossTheBoards()
        {
            var ac = new ActimingHardware(new PatternHardware(PatternVersion.K7Origin));
            var chx = new List<FPGACHXInfo>
            {
                new FPGACHXInfo { ChannelInfo = Ch(65), Coefficient = 40, CompareMode = CompareMode.DC, DriverOn = NumberType.Vo, IsSend = true },
                new FPGACHXInfo { ChannelInfo = Ch(1), Coefficient = 40, CompareMode = CompareMode.DC, DriverOn = NumberType.Pie, IsSend = true },
            };
            var cpx = new List<FPGACPXInfo> { new FPGACPXInfo { ChannelInfo = Ch(65), Coefficient = 20, CompareMode = CompareMode.DC, IsSend = true }, new FPGACPXInfo { ChannelInfo = Ch(1) } };
            var clocks = new List<FPGACLKInfo> { HalfClock };
            var frames = ac.GetFPGABuffer(chx, cpx, clocks, K7Type.K90_ISP).ToList();
            // 第一帧：板1(标志位3)与板2(位2)的CHx，缺的板3、4取最长的板2的命令
            var chx65 = OldTail(0, 0x80, 0x00, 0x08, 0x00);
            Assert.Equal(new byte[] { 0x0E, 0x57, 0x0C }.Concat(OldTail(0, 0x80, 0x0A, 0x08, 0x00)).Concat(Repeat(new byte[0], chx65, 3)), frames[0]);
            // Only channel 65's CPx is pending, so the flag is 0x04 and its register-64 command
            // fills all four slots.
            Assert.Equal(Repeat(new byte[] { 0x0E, 0x57, 0x04 }, OldTail(64, 0x00, 0xC0, 0x00, 0xC0), 4), frames[1]);
            // Clock frames go to every board, with flag 0x0F.
            Assert.Equal(Repeat(new byte[] { 0x0E, 0x57, 0x0F }, OldTail(0x84, 0x60, 0, 100, 200), 4), frames[2]);
            Assert.Equal(3, frames.Count);
            // 已发送的通道不再重发
            Assert.Single(ac.GetFPGABuffer(chx, cpx, clocks, K7Type.K90_ISP));
        }

        [Fact]
        public void NewBufferListsTheBoardsInOrderThenTheClocks()
        {
            var ac = new ActimingHardwareNew(new PatternHardware(PatternVersion.K7SYNC_V2));
            var chx = new List<FPGACHXInfo> { Wave(65), Wave(66), Wave(1), Wave(2) };
            // Only channels 1 and 65 stay pending for CHx.
            chx[1].IsSend = chx[3].IsSend = false;
            var cpx = new List<FPGACPXInfo> { Strobe(65, NumberType.Zero, 0, true), Strobe(66, NumberType.Pie, 0), Strobe(1, NumberType.Zero, 0), Strobe(2, NumberType.Zero, 0) };
            var clocks = new List<FPGACLKInfo> { HalfClock, new FPGACLKInfo { Coefficient = 200, DriverData = NumberType.Zero, DriverReturn = NumberType.Pie }, LateClock };
            var frames = ac.GetFPGABuffer(chx, cpx, clocks, K7Type.K7_4VCC).ToList();
            // Channel 1's board comes first even though channel 65 is listed first.
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x15, 0, 1, 0, 0, 0, 0, 0, 0, 0, 100, 0, 0 }, frames[0]);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x15, 0, 65, 0, 0, 0, 0, 0, 0, 0, 100, 0, 0 }, frames[1]);
            // The 65/66 CPx pair is written because strobe 65 is flagged; pair 1/2 has no flagged
            // strobe and produces no frame.
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x16, 0, 66, 0, 0, 10, 0, 0, 0, 1, 0 }, frames[2]);
            // 三个时钟：第一个单独，第三个带第二个的系数与沿
            Assert.Equal(New(0x84, 0x60, 0, 100, 200), frames[3]);
            Assert.Equal(New(0x84, 100, 200, 50, 100), frames[4]);
            // Five frames: two CHx, one CPx and two clock frames for the three clocks.
            Assert.Equal(5, frames.Count);
        }

        [Fact]
        public void V3BufferUsesCombinedFormatAndCompareEdgesForShortPeriods()
        {
            var ac = new ActimingHardwareV3(new PatternHardware(PatternVersion.K7SYNC_V3));
            var shortWave = Wave(1, FmtMode.RL, 50, ret: NumberType.One_Double);
            shortWave.Open = NumberType.Pie;
            shortWave.DriverDataValue = 0.25;
            shortWave.DriveReturnValue = 0.75;
            var chx = new List<FPGACHXInfo> { Wave(65), Wave(66), shortWave, Wave(2, period: 50) };
            chx[1].IsSend = chx[3].IsSend = false;
            // Strobe 1 is flagged, so board 1 gets a 0x14 compare-edge frame and then a 0x16 CPx
            // frame for the 1/2 pair.
            var cpx = new List<FPGACPXInfo> { Strobe(65, NumberType.Zero, 0, true), Strobe(66, NumberType.Pie, 0), Strobe(1, NumberType.Pie, 1, true, 50), Strobe(2, NumberType.Pie, 2, false, 50) };
            var frames = ac.GetFPGABuffer(chx, cpx, new List<FPGACLKInfo> { HalfClock }, K7Type.K7_4VCC).ToList();
            // 板1：周期 50ns 用复合格式(RL、用户占空比 2500/7500、驱动点 0.5*8=4、通道0)
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x23, 0, 0, 0, 50, 0, 2, 0x09, 0xC4, 0x1D, 0x4C, 4, 0, 1, 0 }, frames[0]);
            // 比较沿点取CHx的 Open(八分之一周期)，CPx 延时写0
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x14, 0, 2, 0, 4, 1, 0 }, frames[1]);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x16, 0, 2, 0, 2, 0, 0, 0, 1, 0, 0 }, frames[2]);
            // 板2：周期 80ns 用 CHx/CPx 寄存器，之后是时钟
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x15, 0, 65, 0, 0, 0, 0, 0, 0, 0, 100, 0, 0 }, frames[3]);
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x16, 0, 66, 0, 0, 10, 0, 0, 0, 1, 0 }, frames[4]);
            Assert.Equal(New(0x84, 0x60, 0, 100, 200), frames[5]);
            // Six frames: three for board 1, two for board 2 and one clock frame.
            Assert.Equal(6, frames.Count);
        }

        [Fact]
        public void V3ShortPeriodWithEdgesHalfAPeriodApartUsesDutyCycleMode()
        {
            var ac = new ActimingHardwareV3(new PatternHardware(PatternVersion.K7SYNC_V3));
            // These edges are the half-period-apart case, so the user duty bytes stay zero.
            var chx = new List<FPGACHXInfo> { Wave(1, FmtMode.RL, 50, NumberType.Pie, NumberType.One_Double), Wave(2), Wave(3), Wave(4) };
            chx[1].IsSend = chx[2].IsSend = chx[3].IsSend = false;
            var cpx = Enumerable.Range(1, 4).Select(no => Strobe(no, NumberType.Pie, 0)).ToList();
            // 模式 0 为50%占空比，不带用户百分比
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x23, 0, 0, 0, 50, 0, 0, 0, 0, 0, 0, 4, 0, 1, 0 }, ac.GetFPGABuffer(chx, cpx, new List<FPGACLKInfo>(), K7Type.K7_4VCC).First());
        }

        [Theory]
        [InlineData(PatternVersion.K7Origin, ParameterType.Int4)]
        [InlineData(PatternVersion.K7SYNC_V2, ParameterType.Driver_Return)]
        [InlineData(PatternVersion.K7SYNC_V3, ParameterType.DriveData)]
        public void ReturnEdgeNotAfterDataEdgeIsRefused(PatternVersion version, ParameterType returnEdge)
        {
            var ac = Create(version);
            // Equal data and return edges (both Pie) are refused.
            var flat = new FPGACLKInfo { Coefficient = 200, DriverData = NumberType.Pie, DriverReturn = NumberType.Pie };
            Assert.Throws<System.ArgumentException>(() => ac.ResultFreeClk(flat, K7Type.Continus4));
            // Moving LateClock's return edge to 0.5 makes it equal its Pie data edge, 50.
            Assert.Throws<System.ArgumentException>(() => ac.ResultFreeClk(LateClock, K7Type.Continus4, 0.5, returnEdge));
            // In the three-clock form, a second pair with its return before its data raises
            // ArgumentNullException instead.
            Assert.Throws<System.ArgumentNullException>(() => ac.ResultFreeClk(LateClock, K7Type.Continus4, 100, NumberType.One_Double, NumberType.Pie));
        }

        [Theory]
        [InlineData(PatternVersion.K7Origin)]
        [InlineData(PatternVersion.K7SYNC_V2)]
        [InlineData(PatternVersion.K7SYNC_V3)]
        public void TapCountPastItsBitWidthThrows(PatternVersion version)
        {
            var ac = Create(version);
            // 300*1.0 超过8位
            var wide = new FPGACLKInfo { Coefficient = 300, DriverData = NumberType.Pie, DriverReturn = NumberType.One_Double };
            Assert.StartsWith("位宽溢出", Assert.Throws<System.Exception>(() => ac.ResultFreeClk(wide, K7Type.Continus4)).Message);
            // 三时钟形式的第二对沿同样不能超过8位
            Assert.StartsWith("位宽溢出", Assert.Throws<System.Exception>(() => ac.ResultFreeClk(LateClock, K7Type.Continus4, 300, NumberType.Pie, NumberType.One_Double)).Message);
            // Only V2 and later check the CHx width; a 300*1.0 return edge overflows there and
            // raises ArgumentException.
            if (version >= PatternVersion.K7SYNC_V2)
            {
                var chx = Wave(1, ret: NumberType.One_Double);
                chx.Coefficient = 300;
                Assert.Throws<System.ArgumentException>(() => ac.ResultChx(chx));
            }
        }

        [Fact]
        public void FormsAClassDoesNotOfferThrow()
        {
            var pattern = new PatternHardware(PatternVersion.K7SYNC_V2);
            var cpx = Strobe(1, NumberType.Pie, 0);
            // 单通道的 CPx 须成对配置
            Assert.StartsWith("_70139", Assert.Throws<IxvotorException>(() => new ActimingHardwareNew(pattern).ResultCpx(cpx)).Message);
            Assert.StartsWith("_70139", Assert.Throws<IxvotorException>(() => new ActimingHardwareV3(pattern).ResultCpx(cpx)).Message);
            var old = new ActimingHardware(pattern);
            // The old class instead refuses the two-strobe overload and ResultDrv, with the same
            // code.
            Assert.StartsWith("_70139", Assert.Throws<IxvotorException>(() => old.ResultCpx(cpx, cpx)).Message);
            Assert.StartsWith("_70139", Assert.Throws<IxvotorException>(() => old.ResultDrv(null, null, null, null)).Message);
        }

        [Fact]
        public void V3AllZeroChannelSendsTheExpectFormatFrame()
        {
            var ac = new ActimingHardwareV3(new PatternHardware(PatternVersion.K7SYNC_V3));
            var zero = new FPGACHXInfo { ChannelInfo = Ch(70), Coefficient = 200, Fmt = FmtMode.RH };
            // With nothing driven and no compensation, channel 70 is all-zero, so the 0x24
            // ExpectFormatConfig frame goes out with RH as return_high 1.
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x24, 0, 70, 1 }, ac.ResultChx(zero));
            // FPGA 的驱动开启补偿使它不再全零
            zero.ChannelInfo.FpgaInfo = new FpgaInfo { DriveOn = 0.25 };
            Assert.Equal(new byte[] { 0x0E, 0xE6, 0x15, 0, 70, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0 }, ac.ResultChx(zero));
        }
    }
}
