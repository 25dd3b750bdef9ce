/*
 * Builds sample command frames with the library's builders and prints each as one line of
 * space-separated hex, with the label left-aligned in 16 columns; nothing is sent to hardware.
 */
using System;
using System.Collections.Generic;
using Ixvotor.Core.Common;
using Ixvotor.Core.Hardware;
using Ixvotor.Core.Hardware.Command.ReadMemory;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Model.MixSignal;
using Ixvotor.Core.Model.Pattern;

// 构造几条命令帧并以十六进制打印；发送给板卡是调用方的事
var reg = new RegCommand { K7Types = K7Type.KC_7325, RegListTypes = RegListType.RAZWBITFX, RegDataBytes = new byte[] { 0x00, 0xAA, 0x00, 0x02 } };
// The register write frame is these five byte arrays concatenated in this order.
Print("register write", reg.GetRegCmd(), reg.GetRegListTypesBytes(), reg.GetDataLenBytes(32), reg.WriteEnable, reg.RegDataBytes);

// Merges two boards' command lists; only the first resulting frame is printed.
var merged = new CmdUnionHandler().GetUnionk7Cmd(new[]
{
    new List<byte[]> { new byte[] { 0x0E, 0x0E, 0x01 } },
    new List<byte[]> { new byte[] { 0x0E, 0x11, 0x02 } },
});
Print("merged frame", merged[0]);

// K7_4VCC has value 0, the all-boards code, so this starts every board.
Print("pattern start", new PatternHardware(PatternVersion.K7SYNC_V3).GetStart(K7Type.K7_4VCC));
// Sets VIH to 1.8 on channels 1 and 2 and prints all resulting frames joined as one line.
Print("level VIH", new DcLevelHardwareV3(new RangeInt { Min = 1, Max = 256 }).GetCmdByChannel(DCLevelParaType.VIH, 1.8, new[] { 1, 2 }).ToArray());
Print("mixed signal", new MixSignalHardware().GetConnectCmd(new[] { 1, 2 }, Direction.OUTPUT, Direction.INPUT, Direction.GND, Direction.HIZ).ToArray());
// Only the first command of the returned list is printed.
Print("read memory", new ReadMemoryRegister(PatternVersion.K7SYNC_V3).GetReadMemoryLogCmds(ReadMemoryFlag.Region1, ReadMemoryType.READ, 1, 100)[0]);

// Concatenates every part into one frame before formatting, so multi-part commands print as a
// single line.
static void Print(string name, params byte[][] parts)
{
    var frame = new List<byte>();
    foreach (var part in parts) frame.AddRange(part);
    Console.WriteLine($"{name,-16}{HexHelper.ByteToHexStr(frame.ToArray(), true)}");
}
