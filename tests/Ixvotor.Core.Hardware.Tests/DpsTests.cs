using System;
using System.Collections.Generic;
using Ixvotor.Core.Common;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.HardWare.Implementation;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Hardware.Implementation.DPS;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.Dps;
using Ixvotor.Core.Model.Enums;
using Ixvotor.Core.Model.Measure;
using Xunit;

namespace Ixvotor.Core.Hardware.Tests
{
    public class DpsTests
    {
        private static RangeDouble Window(double min = -1, double max = 10) => new RangeDouble { Min = min, Max = max };

        // The shipped boards list only F* modes; a board that lists a C* mode reaches the per-channel branch.
        private class ChannelBoard : DpsHardwareBase
        {
            public ChannelBoard() { Initialize(new[] { DpsMode.CVMV }, new[] { DpsIRange.I2mA }, Window(), 8, false, false); }
        }

        [Fact]
        public void ForceFramesForAllChannelsAndForChosenChannels()
        {
            // head 0E 01, internal 00, FV/MI/range 000 = 20 13 00, DAC FV + (65536*2.25 + 17.5*42130)/22.5 = 0x0FCD9999, repeat off
            var all = new DpsHardware_32(Window(), false, false).GetDPSCmd(new[] { 1, 2 }, DpsMode.FVMI, 2.25, DpsIRange.IR4000mA, VRange.Default);
            Assert.Equal(new byte[] { 0x0E, 0x01, 0x00, 0x20, 0x13, 0x00, 0xCD, 0x99, 0x99, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 }, all);
            // 全通道模式不看通道，空数组也一样
            Assert.Equal(all, new DpsHardware_32(Window(), false, false).GetDPSCmd(new int[0], DpsMode.FVMI, 2.25, DpsIRange.IR4000mA, VRange.Default));
            // 阻抗模式的 DAC 用模式寄存器的名字 FZFV/FZFI 与用 FZ 一样
            var parser = new DpsHardwareRegParser();
            Assert.Equal(parser.GetDacReg("FZ", 1, DpsIRange.I2mA, 0), parser.GetDacReg("FZFI", 1, DpsIRange.I2mA, 0));

            // offset head 38 and system register; FV/MV/2mA = 21 B3 00; DAC 1 V = 0x8B60; 4 repeats, 100/20, offset 0.5 V = 1456; channels 3, 1
            var chosen = new ChannelBoard().GetDPSCmd(new[] { 3, 1, 3 }, DpsMode.CVMV, 1.0, DpsIRange.I2mA, VRange.Default, true, 4, 100, 0.5);
            Assert.Equal(new byte[] { 0x0E, 0x38, 0x00, 0x00, 0x3F, 0xE4, 0xA0, 0x21, 0xB3, 0x00, 0xCD, 0x8B, 0x60, 0x00, 0x04, 0x00, 0x05, 0x05, 0xB0, 0x02, 0x03, 0x01 }, chosen);
        }

        [Fact]
        public void ClampRelayAverageAndReadBackFrames()
        {
            var board = new DpsHardware_32(Window(), false, false);
            Assert.Equal(new byte[] { 0x0E, 0x2B, 0x01, 0x2C }, board.GetDPSClampCmd(300));
            // voltage force: current clamp 0.5 over 10 ohm = 47331 (B8 E3), low clamp 212
            Assert.Equal(new byte[] { 0x0E, 0x01, 0x00, 0x20, 0x13, 0x00, 0xD4, 0xB8, 0xE3, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 },
                board.GetDPSClampCmd(null, DpsMode.FVMI, DpsIRange.IR4000mA, VRange.Default, 0.5, false));
            // current force: voltage clamp 1 V = 8B 60, high clamp 221, channels 2 and 5
            Assert.Equal(new byte[] { 0x0E, 0x05, 0x00, 0x28, 0x33, 0x00, 0xDD, 0x8B, 0x60, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00, 0x02, 0x02, 0x05 },
                board.GetDPSClampCmd(new[] { 2, 2, 5 }, DpsMode.CIMV, DpsIRange.IR4000mA, VRange.Default, 1.0, true));

            var high = board.GetDPSClampCmdByValueAndMode(DpsClampMode.CVCLAMP_MI_HIGH_CLAMP, 1.0);
            Assert.Equal(new byte[] { 0x0E, 0x28, 0x01 }, high[0]);
            Assert.Equal(new byte[] { 0x0E, 0x01, 0x00, 0xDD, 0x91, 0x11, 0xD5, 0x8B, 0x60, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 }, high[1]);
            // 1 mA in the 2 mA band: 65536 * 0.001 * 500 * 10 / 22.5 + 32768 = 47331
            Assert.Equal(new byte[] { 0x0E, 0x01, 0x00, 0x22, 0x33, 0x00, 0xD4, 0xB8, 0xE3, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 },
                board.GetDPSClampCmdByValueAndMode(DpsClampMode.CVCLAMP_MI_LOW_CLAMP, 0.001)[1]);

            Assert.Equal(new byte[] { 0x0E, 0x07, 0x01, 0x02, 0x04, 0x02 }, Assert.Single(board.GetDPSRelayCmd(new[] { 4, 2, 4 }, DpsRelayState.OpenChannel)));
            Assert.Equal(new byte[] { 0x0E, 0x07, 0x03, 0x01, 0x07 }, Assert.Single(board.GetDPSRelayCmd(new[] { 7 }, DpsRelayState.CloseTest)));

            Assert.Equal(new byte[] { 0x0E, 0x32, 0x2C, 0x03, 0xE8 }, board.GetReadAverageCmd(300, 1000));

            var readBack = board.GetDPSContinuousReadBackCmd(1.5, 3.0, 0.25, 100, 20, MeasureMode.DPS_6FVMV, new[] { 1, 3 }, out int resistance);
            Assert.Equal(new byte[] { 0x0E, 0x2E, 0x05, 0xDC, 0x0B, 0xB8, 0x00, 0xFA, 0, 0, 0, 0x64, 0, 0, 0, 0x14, 0x03, 0x02, 0x01, 0x03 }, readBack);
            Assert.Equal(10, resistance);
        }

        [Fact]
        public void AnalogReadIsParsedPerTypeAndMonitorIsConfigured()
        {
            var board = new DpsHardware_32(Window(), false, false);
            var type = MeasureType.Current | MeasureType.Voltage;
            // 10 reads, 300 apart, type 3, chosen channels 2 and 9 = bits 1 and 8
            Assert.Equal(new byte[] { 0x0E, 0x3B, 0x01, 0x00, 0x0A, 0x01, 0x2C, 0x03, 0x01, 0, 0, 0, 0, 0, 0, 0x01, 0x02 },
                board.GetReadDPSAnalogDataCmd(new[] { 2, 9 }, 10, 300, type));
            // 不给通道即读全部通道：标志 0，掩码全 0
            Assert.Equal(new byte[] { 0x0E, 0x3B, 0x01, 0x00, 0x0A, 0x01, 0x2C, 0x03, 0x00, 0, 0, 0, 0, 0, 0, 0, 0 },
                board.GetReadDPSAnalogDataCmd(new int[0], 10, 300, type));

            var parsed = board.ParserAnalogRawData(new byte[] { 0x11, 0x12, 0x91, 0x92, 0x21, 0x22, 0x29, 0x2A }, new[] { 2, 9 }, type);
            Assert.Equal(new[] { MeasureType.Current, MeasureType.Voltage }, parsed.measureType);
            var current = new byte[128];
            current[2] = 0x11; current[3] = 0x12; current[16] = 0x91; current[17] = 0x92;
            var voltage = new byte[128];
            voltage[2] = 0x21; voltage[3] = 0x22; voltage[16] = 0x29; voltage[17] = 0x2A;
            Assert.Equal(new[] { current, voltage }, parsed.result);

            // channel 9 = 01 00; sample on sent as 0; 2.5 V on 5 V span = 56212.5; 0.5 V = 29998.5; 10 mA at 1 ohm = 23707.14
            var config = new DpsCurrentMonitorConfigInfo { EnSample = true, ClearDPSError = true, SampleIntervalsMs = 300, OverVoltageThresholdValue = 2.5, UnderVoltageThresholdValue = 0.5, CurrentThresholdValue = 0.01 };
            Assert.Equal(new byte[] { 0x0E, 0x3D, 0x01, 0x01, 0x00, 0x00, 0x01, 0x01, 0x2C, 0xDB, 0x94, 0x75, 0x2E, 0x5C, 0x9B },
                board.GetDpsCurrentMonitorConfigCmd(9, DpsIRange.IR4000mA, VRange.Low, config, 23445, 23445, 1));
        }

        [Fact]
        public void ChannelListIsDeduplicatedAndLimitedToTheBoard()
        {
            var board = new DpsHardware_4(Window(), false, false);
            Assert.Equal(new[] { 4, 1 }, board.CheckChannelMax(new[] { 4, 1, 4, 4, 4 }));
            Assert.Contains("Channel length=5", Assert.Throws<ArgumentOutOfRangeException>(() => board.CheckChannelMax(new[] { 0, 1, 2, 3, 4 })).Message);
            Assert.Contains("Max channel=5", Assert.Throws<ArgumentOutOfRangeException>(() => board.CheckChannelMax(new[] { 1, 5 })).Message);
        }

        [Fact]
        public void ModeAndRangeTheBoardLacksAreRefused()
        {
            Assert.StartsWith("_30015", Assert.Throws<IxvotorException>(() => new DpsHardware_40(Window(), false, false).CheckDpsMode(DpsMode.FVMV)).Message);
            Assert.StartsWith("_30022", Assert.Throws<IxvotorException>(() => new DpsHardware_12(Window(), false, false).CheckDpsRange(DpsIRange.I60mA)).Message);
        }

        [Theory]
        [InlineData(DpsMode.FVMI, -1, 0, 0, 5, "_30013")] // voltage force below the window
        [InlineData(DpsMode.FVMI, 1, 0, 0, -1, "_30014")] // window Min above Max
        [InlineData(DpsMode.FIMV, 3, 4, 1, 5, "_30012")] // stepped end 7 above Max
        [InlineData(DpsMode.FIMV, 1, 1, -0.5, 5, "_30023")] // negative step
        public void ForceOutsideTheWindowIsRefused(DpsMode mode, double force, int steps, double stepOffset, double max, string id)
        {
            var board = new DpsHardware_32(Window(0, max), false, false);
            var ex = Assert.Throws<IxvotorException>(() => board.CheckForceModeRange(mode, force, DpsIRange.IR4000mA, VRange.Default, steps, 1920, stepOffset));
            Assert.StartsWith(id, ex.Message);
        }

        [Fact]
        public void PerChannelModeWithNoChannelsGivesAnEmptyFrame()
        {
            var board = new DpsHardware_32(Window(), false, false);
            Assert.Empty(board.GetDPSCmd(new int[0], DpsMode.CVMI, 1, DpsIRange.IR4000mA, VRange.Default));
            Assert.Empty(board.GetDPSClampCmd(new int[0], DpsMode.CIMV, DpsIRange.IR4000mA, VRange.Default, 1, true));
        }

        [Fact]
        public void HighVoltageModeChangesTheDacOffset()
        {
            // (65536 * 2.25 + 17.5 * 32768) / 22.5 = 32039.8, rounded 0x7D28; the repeat offset stays 0
            var frame = new DpsHardware_32(Window(), true, false).GetDPSCmd(new[] { 1 }, DpsMode.FVMI, 2.25, DpsIRange.IR4000mA, VRange.Default);
            Assert.Equal(new byte[] { 0x0E, 0x01, 0x00, 0x20, 0x13, 0x00, 0xCD, 0x7D, 0x28, 0x00, 0x01, 0x00, 0x60, 0x00, 0x00 }, frame);
        }
    }
}
