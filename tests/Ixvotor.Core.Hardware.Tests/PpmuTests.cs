/*
 * Checks the PPMU command builders and parsers byte for byte against fixed frames. Each test
 * builds a board over the shared force window (-8 V to 13 V) and channel window (1 to 256), calls
 * one builder or parser, and compares the result with hex written inline. PpmuHardware_256 and
 * PpmuHardware_Share128 get the same inputs, which shows where channel numbering and grouping
 * differ between them. The last tests pin the error IDs raised for values outside their windows
 * and the DAC shift on the high-voltage board.
 */
using System;
using System.Linq;
using Ixvotor.Core.Common;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Hardware.Implementation.PPMU;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.Enums;
using Ixvotor.Core.Model.Ppmu;
using Xunit;

namespace Ixvotor.Core.Hardware.Tests
{
    public class PpmuTests
    {
        /// <summary>
        /// Every board in these tests gets this window; the refusal test relies on 13 V being its
        /// upper edge and 14 V lying outside it.
        /// </summary>
        private static RangeDouble ForceRange => new RangeDouble { Min = -8, Max = 13 };
        /// <summary>
        /// Channels 1 to 256 are accepted, so 0 and 257 serve as the out-of-window channels later.
        /// </summary>
        private static RangeInt ChannelRange => new RangeInt { Min = 1, Max = 256 };
        /// <summary>
        /// highVoltage selects the DAC offset checked in the last test; the fourth argument is
        /// false in every test.
        /// </summary>
        private static IPpmuHardware Board256(bool highVoltage = false) => new PpmuHardware_256(ForceRange, ChannelRange, highVoltage, false);
        private static IPpmuHardware Share128() => new PpmuHardware_Share128(ForceRange, ChannelRange, false, false);
        /// <summary>
        /// Spaces are stripped first because Convert.FromHexString accepts only an even count of
        /// hex digits with no separators.
        /// </summary>
        private static byte[] Hex(string hex) => Convert.FromHexString(hex.Replace(" ", ""));

        [Fact]
        public void ForceAndMeasureSettingsBuildTheirFrames()
        {
            IPpmuHardware b256 = Board256(), s128 = Share128();
            // Force all: system, mode/range, flag and DAC registers, no channel list
            Assert.Equal(Hex("0E02 003FE4A00F 2193 000F CD8B60"), b256.GetPpmuCmd(new[] { 1, 2 }, PpmuMode.ForceV, 1.0, PpmuIRange.I2mA, VRange.Default, 0, 0, 0));
            // Per channel, with a repeat of 2 every 400 ns stepping 0.1 V; channel 70 goes out as 134
            var perChannel = b256.GetPpmuCmd(new[] { 2, 70 }, PpmuMode.FVMI, 1.0, PpmuIRange.I2mA, VRange.Default, 0, 0, 0, false, 2, 400, 0.1);
            // Compared with the force-all frame, the trailing 0F of the first register and of the
            // flag field are gone; after the DAC code come the repeat fields, then a count 02 and
            // the channels as 0002 and 0086, where 0x86 is 134.
            Assert.Equal(Hex("0EC2 003FE4A0 2193 00 CD8B60 0002 0014 0123 02 0002 0086"), perChannel);
            // The shared boards name each group of four by its highest channel
            var shared = s128.GetPpmuCmd(new[] { 2, 70 }, PpmuMode.FVMI, 1.0, PpmuIRange.I2mA, VRange.Default, 0, 0, 0, false, 2, 400, 0.1);
            // The first 18 bytes, from the header through the repeat fields, match the 256 board,
            // and only the channel list differs: channel 2 lies in group 1..4 and is sent as 4,
            // while channel 70 becomes 134 and its group 133..136 is sent as 0x88.
            Assert.Equal(perChannel.Take(18).Concat(Hex("02 0004 0088")), shared);
            // A null channel array in a per-channel mode gives an empty command, as an empty one does
            Assert.Empty(b256.GetPpmuCmd(null, PpmuMode.FVMI, 1.0, PpmuIRange.I2mA, VRange.Default, 0, 0, 0));
            // Without a callback the parser takes the channels as given
            var parser = new PpmuHardware_Share256(ForceRange, ChannelRange, false, false).HarewareRegParser;
            // The duplicate 3 is counted once, so the count field reads 0002.
            Assert.Equal(Hex("0002 0204"), parser.GetPPMUSettingChannelConfig(new[] { 3, 3, 5 }, null));
            // Here channels are named by the top of their group of four: 3 becomes 4 and 5 becomes
            // 8.
            Assert.Equal(Hex("02 0004 0008"), parser.GetChannelConfig(new[] { 3, 5 }, null));

            Assert.Equal(Hex("0E03 00 003FE4A00F 2193 000F CD8B60"), b256.GetPpmuSettingCmd(PpmuMode.FVMI, 1.0, PpmuIRange.I2mA, PpmuSettingMeasureMode.OSD));
            // Passing a measure time (100.0, sent as 0064) switches the opcode from 0E03 to 0EEB
            // and appends that time after the DAC code.
            Assert.Equal(Hex("0EEB00 003FE4A00F 2193 000F CD8B60 0064"), b256.GetPpmuSettingCmd(PpmuMode.FVMI, 1.0, PpmuIRange.I2mA, PpmuSettingMeasureMode.OSD, 100.0));
            // The overload without a measure mode sends 01 in the byte where OSD sent 00.
            Assert.Equal(Hex("0EEB01 003FE4A00F 2193 000F CD8B60 0064"), b256.GetPpmuSettingCmd(PpmuMode.FVMI, 1.0, PpmuIRange.I2mA, 100.0));
            // The two channels, 3 and 130, follow the count 0002 as one byte each.
            Assert.Equal(Hex("0EEE 003FE4A0 219300 CD8B60 0064 0002 02 41"), s128.GetPinToPinPpmuSettingCmd(new[] { 3, 130 }, PpmuMode.ForceV, 1.0, PpmuIRange.I2mA, 100));
            // Other pin at 1.5 V is sent as 1500 mV; 1 mA in the 2 mA range
            Assert.Equal(Hex("0EB3 01 05DC 003FE420 29B3 00 CBB8E4 0064 0001 04"),
                b256.GetPPMUSettingCmd(new[] { 5 }, PpmuMode.FIMV, 1e-3, PpmuIRange.I2mA, VRange.VRange0to5V, 100, TestMode.Voltage, 1.5));

            // The mask holds 256 bits, with the last byte covering the lowest channels, and a
            // cleared bit marks a selected channel: physical channel 134 is bit index 133, which
            // is bit 5 of byte 31 - 16 = 15, so 0xFF becomes 0xDF.
            byte[] tristate = Enumerable.Repeat((byte)0xFF, 32).ToArray();
            tristate[15] = 0xDF; // channel 70 (134)
            tristate[31] = 0xFE; // channel 1
            // After the mask come 32 zero bytes and the fields 0001 0001.
            Assert.Equal(Hex("0EE2").Concat(tristate).Concat(new byte[32]).Concat(Hex("0001 0001")), b256.GetPpmuSettingMarkCmd(new[] { 1, 70 }, true));

            // The single-value clamp overload returns exactly one frame, which Assert.Single
            // enforces.
            Assert.Equal(Hex("0E02 003FE4A00F DD9111 0F DD 96C1"), Assert.Single(s128.GetPpmuClampCmd(PpmuClampMode.V_PPMU_CLAMP, 2.0)));
            // Forcing voltage clamps the current (0xDC high), forcing current clamps the voltage (0xD5 low)
            Assert.Equal(Hex("0EC2 003FE4A0 2193 00 DC B8E4 000100600000 01 0002"),
                Assert.Single(b256.GetPpmuClampCmd(new[] { 2 }, PpmuMode.FVMI, PpmuIRange.I2mA, VRange.Default, 1e-3, true, false)));
            // The channel fields at the end differ by board: 01 0002 for channel 2 on the 256
            // board, and 02 0001 0009 for channels 2 and 12 on the shared board.
            Assert.Equal(Hex("0EC2 003FE4A0 29B3 00 D5 96C1 000100600000 02 0001 0009"),
                Assert.Single(s128.GetPpmuClampCmd(new[] { 2, 12 }, PpmuMode.FIMV, PpmuIRange.I2mA, VRange.Default, 2.0, false, true)));

            // The offset 1000 is written as the big-endian word 03E8.
            Assert.Equal(Hex("0EE0 12 03E8"), b256.GetForceOffsetConfigCmd(1000));
            // 16 and 300 become 0010 and 012C.
            Assert.Equal(Hex("0EE0 13 0010 012C"), b256.GetForceOffsetReadConfigCmd(16, 300));
        }

        [Fact]
        public void TriggerReadAndParse()
        {
            IPpmuHardware b256 = Board256(), s128 = Share128();
            // The channel array {3, 1, 3} contains a duplicate; 4 and 500 appear at the end as 04
            // and 01F4.
            Assert.Equal(Hex("0EE8 02 00 02 04 01F4"), b256.GetPpmuTriggerCmd(new[] { 3, 1, 3 }, 4, 500));
            Assert.Equal(Hex("0EE9"), b256.GetPpmuTriggerReadCmd());
            // With the flag true, both 300s are sent as the 16-bit 012C under 0E3A; with it false,
            // the opcode is 0E31 and the first value keeps only its low byte 0x2C.
            Assert.Equal(Hex("0E3A 012C 012C"), b256.GetReadAverageCmd(300, 300, true));
            Assert.Equal(Hex("0E31 2C 012C"), b256.GetReadAverageCmd(300, 300, false));
            Assert.Equal(Hex("0E30"), b256.GetPPMUReadCmd());
            Assert.Equal(Hex("0E30"), s128.GetPPMUReadCmd());
            Assert.Equal(Hex("0E30"), new PpmuHardware_Share256(ForceRange, ChannelRange, false, false).GetPPMUReadCmd());
            // The board with no PPMU returns an empty read command in place of 0E30.
            Assert.Empty(new PpmuHardware_None(ForceRange, ChannelRange, false, false).GetPPMUReadCmd());

            byte[] mask = new byte[32];
            mask[15] = 0x20; // channel 70 (134)
            mask[31] = 0x01; // channel 1
            // When channels are given, the select byte is 01 and a 32-byte mask follows, laid out
            // like the tristate mask but with set bits; Voltage | Current gives 03, and the final
            // argument 1 gives 01.
            Assert.Equal(Hex("0E3B02 01 000A 0014 03 01").Concat(mask), b256.GetPPMUReadAnalogCmd(new[] { 1, 70 }, 10, 20, MeasureType.Voltage | MeasureType.Current, 1));
            // With no channels, the select byte is 00 and no mask follows; when the final argument
            // is left out, it is sent as 02 on the 256 board and 00 on the shared board.
            Assert.Equal(Hex("0E3B02 00 000A 0014 01 02"), b256.GetPPMUReadAnalogCmd(new int[0], 10, 20, MeasureType.Voltage));
            Assert.Equal(Hex("0E3B02 00 000A 0014 01 00"), s128.GetPPMUReadAnalogCmd(new int[0], 10, 20, MeasureType.Voltage));

            // 64 shared values spread over 4 channels each; channels 65..128 and 129..192 swap places
            byte[] raw128 = new byte[128];
            raw128[0] = 0x12; raw128[1] = 0x34; raw128[32] = 0x56; raw128[33] = 0x78;
            // Each two-byte value fills a group of four channels, so value 0 fills bytes 0..7;
            // value 16 (bytes 32..33) belongs to channels 65..68, which swap to 129..132 and land
            // at byte 256, leaving byte 128 zero.
            byte[] expanded = b256.ParseMeasureRawData(raw128, true);
            Assert.Equal(512, expanded.Length);
            Assert.Equal(Hex("1234123412341234"), expanded.Take(8));
            Assert.Equal(Hex("5678567856785678"), expanded.Skip(256).Take(8));
            Assert.Equal(0, expanded[128]);
            byte[] raw512 = new byte[512];
            raw512[128] = 0xAA;
            // With false, the data is already per channel and only the swap applies, so byte 128
            // moves to byte 256.
            byte[] swapped = b256.ParseMeasureRawData(raw512, false);
            Assert.Equal(0xAA, swapped[256]);
            Assert.Equal(0, swapped[128]);

            byte[] raw256 = new byte[256];
            raw256[2] = 0x01;
            raw256[64] = 0xFF; raw256[65] = 0xFF; raw256[66] = 0xFF; raw256[67] = 0xFE;
            // Averages are four-byte signed big-endian values: bytes 0..3 read 00000100 = 256 and
            // fill channels 1..4, and FFFFFFFE at value 16 is -2, swapped from channels 65..68 to
            // index 128.
            var (data, average) = b256.ParseAverageMeasureRawData(raw256, true);
            // With the flag true, only the averages come back and the data array is null; with
            // false, it is the other way round.
            Assert.Null(data);
            Assert.Equal(new double[] { 256, 256, 256, 256 }, average.Take(4));
            Assert.Equal(-2, average[128]);
            Assert.Equal(0, average[64]);
            (data, average) = b256.ParseAverageMeasureRawData(raw512, false);
            Assert.Equal(0xAA, data[256]);
            Assert.Null(average);

            // Two flag bytes, then the current block before the voltage block, one value per group
            var (result, measureType) = s128.ParserAnalogRawData(Hex("FFFF 0001 0002 0003 0004"), new[] { 1, 6 }, MeasureType.Voltage | MeasureType.Current);
            // Requesting two measure types gives two arrays, with current ahead of voltage.
            Assert.Equal(new[] { MeasureType.Current, MeasureType.Voltage }, measureType);
            // Each array holds two bytes per group of four channels, 64 groups here: channel 1
            // sits at offset 0, and channel 6, in group 5..8, at offset 2.
            Assert.Equal(128, result[0].Length);
            Assert.Equal(Hex("00010002"), result[0].Take(4));
            Assert.Equal(Hex("00030004"), result[1].Take(4));
            (result, measureType) = b256.ParserAnalogRawData(Hex("FFFF 1122 3344"), new[] { 2, 70 }, MeasureType.Voltage);
            // The 256 board keeps two bytes per channel in logical order, so channel 2 is at
            // offset 2 and channel 70 at (70 - 1) * 2 = 138, not at the 134 used on the wire.
            Assert.Equal(512, result[0].Length);
            Assert.Equal(Hex("1122"), result[0].Skip(2).Take(2));
            Assert.Equal(Hex("3344"), result[0].Skip(138).Take(2));
        }

        [Fact]
        public void AnalogFigureCollectionAndSignalGenerator()
        {
            IPpmuAnalogHardware analog = new PpmuHardware_Share256(ForceRange, ChannelRange, false, false).PpmuAnalogHardware;
            // 1000 samples at interval 8 are capped to 4096 / 8 = 512
            Assert.Equal(Hex("0E4501 02 0200 0008"), analog.GetStartFigureCollectionCmd(3, 1000, 8));
            Assert.Equal(Hex("0E4502 02"), analog.GetFigureCollectionStatisticCmd(3));
            // The value index 5 follows the channel byte as 05.
            Assert.Equal(Hex("0E4503 02 05"), analog.GetFigureCollectionValueCmd(3, 5));
            // 1000 Hz, 1.5 V (1500 mV), 0.25 V offset (250 mV); only the square wave keeps its duty 0.5 (5000)
            Assert.Equal(Hex("0E4401 01 01 000003E8 000005DC 000000FA 00000000"), analog.GetStartSignalGenneratorConfigCmd(SignalType.Sawtooth, 1000, 1.5, 0.25, 0.5, 2));
            Assert.Equal(Hex("0E4401 01 02 000003E8 000005DC 000000FA 00001388"), analog.GetStartSignalGenneratorConfigCmd(SignalType.Square, 1000, 1.5, 0.25, 0.5, 2));
            Assert.Equal(Hex("0E4401 01 03 000003E8 000005DC 000000FA 00000000"), analog.GetStartSignalGenneratorConfigCmd(SignalType.Triangle, 1000, 1.5, 0.25, 0.5, 2));
            // Stopping channel 2 likewise sends 01.
            Assert.Equal(Hex("0E4402 01"), analog.GetStopSignalGenneratorCmd(2));
        }

        [Fact]
        public void ForceChannelAndReadSettingsOutsideTheirRangesAreRefused()
        {
            IPpmuHardware board = Board256();
            // Each refusal must be an IxvotorException whose message starts with the given error
            // ID.
            void Refused(string id, Action act) => Assert.StartsWith(id, Assert.Throws<IxvotorException>(act).Message);
            Refused("_20012", () => board.GetPpmuCmd(new[] { 1 }, PpmuMode.FVMI, 14, PpmuIRange.I2mA, VRange.Default, 0, 0, 0));
            // 12 V stepped twice by 1 V ends at 14 V, past the window
            Refused("_20012", () => board.GetPpmuCmd(new[] { 1 }, PpmuMode.FVMI, 12, PpmuIRange.I2mA, VRange.Default, 0, 0, 0, repeatCount: 2, repeatOffset: 1));
            // A negative repeat step is refused under its own ID even though every value stays
            // inside the window.
            Refused("_20031", () => board.GetPpmuCmd(new[] { 1 }, PpmuMode.FVMI, 1, PpmuIRange.I2mA, VRange.Default, 0, 0, 0, repeatOffset: -0.1));
            // RANGE100_07V only in a mode that measures voltage
            Refused("_20013", () => board.GetPpmuCmd(new[] { 1 }, PpmuMode.FVMI, 1, PpmuIRange.I2mA, VRange.RANGE100_07V, 0, 0, 0));
            // Channel 257 is one past the channel window.
            Refused("_20020", () => board.GetPpmuCmd(new[] { 1, 257 }, PpmuMode.FVMI, 1, PpmuIRange.I2mA, VRange.Default, 0, 0, 0));
            // Channel 0 is below the window, and the read-analog builder refuses it too.
            Refused("_20025", () => board.GetPPMUReadAnalogCmd(new[] { 0, 1 }, 10, 20, MeasureType.Voltage));
            // 100 bytes matches neither the 256 nor the 512 that the other tests parse, and the
            // averaging parser refuses it.
            Refused("_20011", () => board.ParseAverageMeasureRawData(new byte[100], true));
        }

        [Fact]
        public void UnknownClampModeIsRefused()
        {
            // A cast value outside the defined clamp modes is refused with _20014.
            Assert.StartsWith("_20014", Assert.Throws<IxvotorException>(() => Share128().GetPpmuClampCmd((PpmuClampMode)99, 1)).Message);
        }

        [Fact]
        public void HighVoltageSwitcherChangesTheDacOffset()
        {
            // 0 V is DAC code 0x8000 with the low-voltage offset 42130 and 0x638E with the high-voltage offset 32768
            Assert.Equal(Hex("0E02 003FE4A00F 2193 000F CD8000"), Board256(false).GetPpmuCmd(new[] { 1 }, PpmuMode.ForceV, 0, PpmuIRange.I2mA, VRange.Default, 0, 0, 0));
            Assert.Equal(Hex("0E02 003FE4A00F 2193 000F CD638E"), Board256(true).GetPpmuCmd(new[] { 1 }, PpmuMode.ForceV, 0, PpmuIRange.I2mA, VRange.Default, 0, 0, 0));
            // 高压板的设置帧复制与低压板相同的字节：模式/量程字节，然后是它自己的DAC码
            Assert.Equal(Hex("0E03 00 003FE4A00F 2193 000F CD6EEF"), Board256(true).GetPpmuSettingCmd(PpmuMode.FVMI, 1.0, PpmuIRange.I2mA, PpmuSettingMeasureMode.OSD));
            // The measure-time frame carries the same high-voltage code CD6EEF, where the
            // low-voltage board sends CD8B60 for 1.0 V.
            Assert.Equal(Hex("0EEB01 003FE4A00F 2193 000F CD6EEF 0064"), Board256(true).GetPpmuSettingCmd(PpmuMode.FVMI, 1.0, PpmuIRange.I2mA, 100.0));
        }
    }
}
