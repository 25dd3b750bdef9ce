/*
 * Packs the sample-delay and sample-edge settings into one 32-bit register image. GetBytes puts
 * the three delay-cycle counts in the low three bytes and the eight single-bit options in the top
 * byte, at bits 24 to 31 in declaration order. The bytes are then returned reversed from host
 * order. The setters accept any ushort, so a delay above 255 keeps its low byte, and a flag value
 * of 2 packs as 0 because only bit 0 of each flag is kept.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// 采样寄存器配置
    /// 时钟相关的配置在将相应的cycle对应的时钟与正确的时钟相位对齐之后，如果要保证采样到正确的数据，需要考虑的是数据延迟同步的问题。
    /// 这里的数据延迟在FPGA以及普通Fx IP里面都会存在，他们的延迟在设计的时候是有理论计算值的。
    /// 但是这里仍然有可能还有另外的原因导致签名的采样沿采到的不是正确的数据，这就需要配置FPGA返回同步命令相关的寄存器，这些寄存器如下：
    /// PATTERN_SAMPLE_DELAY1	sample数据的cycle虽然对齐，但是可能由于电路、运算的负责，需要一个额外的cycle来延迟所有pin对应采到的数据，这个cycle的大小是写这个寄存器的值加1.
    /// ONOR_SPI_REG_SAMPLE_DELAY_CYCLES	参考PATTERN_SAMPLE_DELAY1，在采样onor数据之前，可以额外延迟一个cycle，用来同步sample数据以及onor数据，这个cycle的大小是写这个寄存器的值加1.
    /// ONOR_SPI_DATA_SAMPLE_DELAY_CYCLES	这个值所表示的额外延迟也和上面的两个类似，只不过它主要应用于使用非TF指令访问fx芯片寄存器然后读取数据的情况。
    /// </summary>
    public sealed class SampleConfig : IRegConfig
    {
        private ushort patternSampleDelayCycles = 1;
        public ushort PatternSampleDelayCycles { get => patternSampleDelayCycles; set => patternSampleDelayCycles = value; }

        /// <summary>
        /// Starts at 0, the only one of the three delay counts without a nonzero default, so it
        /// contributes nothing to bits 8-15 unless set.
        /// </summary>
        private ushort onorSpiRegSampleDelayCycles;
        public ushort OnorSpiRegSampleDelayCycles { get => onorSpiRegSampleDelayCycles; set => onorSpiRegSampleDelayCycles = value; }

        private ushort onorSpiDataSampleDelayCycles = 16;
        public ushort OnorSpiDataSampleDelayCycles { get => onorSpiDataSampleDelayCycles; set => onorSpiDataSampleDelayCycles = value; }

        /// <summary>
        /// pattern是上升沿采样还是下降沿采样，0-上升沿采样，1-下降沿采样
        /// 如果在FD模式下发现上升沿采不到正确的数据，需要设置该选项为1
        /// </summary>
        private ushort patternSamplePhase;
        public ushort PatternSamplePhase { get => patternSamplePhase; set => patternSamplePhase = value; }

        /// <summary>
        /// onor是上升沿采样还是下降沿采样，0-上升沿采样，1-下降沿采样
        /// </summary>
        private ushort onorSamplePhase;
        public ushort OnorSamplePhase { get => onorSamplePhase; set => onorSamplePhase = value; }

        /// <summary>
        /// 对读取到的fx芯片寄存器的crc做16个bit的移位操作
        /// </summary>
        private ushort crcX16IntoAccessRegisters = 1;
        public ushort CrcX16IntoAccessRegisters { get => crcX16IntoAccessRegisters; set => crcX16IntoAccessRegisters = value; }

        /// <summary>
        /// 移位4个字节的地址偏移
        /// </summary>
        private ushort fourBytesIntoAccessRegisters = 1;
        public ushort FourBytesIntoAccessRegisters { get => fourBytesIntoAccessRegisters; set => fourBytesIntoAccessRegisters = value; }

        /// <summary>
        /// 向sample ram里面写入读取到的芯片内部数据的时候跳过4k的内容
        /// 这里需要解释一下，如果这里置位表示跳过，会将读取到的fx内部第一组16bit的ats加载到内部fpga的sample指令相关ram里面偏移4k的地方
        /// 如果这里没有被置位，刚加载到的地方就是偏移0的地方,剩下的16bit的ats会加载到偏移4的00001地方，以此类推。
        /// </summary>
        private ushort fourKSectorContentsIntoSampleMemory = 1;
        /// <summary>
        /// This and FourBytesIntoAccessRegisters both default to 1, so a new instance has bits 27
        /// and 28 set.
        /// </summary>
        public ushort FourKSectorContentsIntoSampleMemory { get => fourKSectorContentsIntoSampleMemory; set => fourKSectorContentsIntoSampleMemory = value; }

        /// <summary>
        /// onor和pattern数据的在时钟上升沿采样还是下降沿采样
        /// 默认在PAT分支会选择DQSY分支
        /// 模块默认是在dqsx上升沿采样，如果设置为0，会在时钟下降沿采样
        /// 如果在FD模式下发现上升沿采不到正确的数据，则这里需要设置为0，即在下降沿采样
        /// </summary>
        private ushort clkDqsSelect;
        public ushort ClkDqsSelect { get => clkDqsSelect; set => clkDqsSelect = value; }

        /// <summary>
        /// 设置为1，表示在clk上采样，设置为0，在clk180上采样
        /// 模块默认是在clk上升沿采样，如果设置为0，会在clk180下降沿采样
        /// 如果在FD模式下发现上升沿采不到正确的数据，则这里需要设置为0，即在下降沿采样
        /// </summary>
        private ushort clkIodelaySelect = 1;
        public ushort ClkIodelaySelect { get => clkIodelaySelect; set => clkIodelaySelect = value; }

        /// <summary>
        /// 设置为1，表示在clk_x8上采样，设置为0，在clk_x8_dqs上采样，如果在FD模式下发现上升沿采不到正确的数据，则这里需要设置为0，即在下降沿采样
        /// </summary>
        private ushort clkOnorSelect;
        public ushort ClkOnorSelect { get => clkOnorSelect; set => clkOnorSelect = value; }

        public SampleConfig() { }

        /// <summary>
        /// Builds a new vector from the current properties on every call. The order of the
        /// assignments below fixes the bit layout, so reordering them or inserting a field moves
        /// every later field.
        /// </summary>
        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            // PatternSampleDelayCycles fills bits 0-7, OnorSpiRegSampleDelayCycles bits 8-15 and
            // OnorSpiDataSampleDelayCycles bits 16-23.
            BitVector32.Section i1 = BitVector32.CreateSection(255);
            bitVector32[i1] = PatternSampleDelayCycles;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(255, i1);
            bitVector32[i2] = OnorSpiRegSampleDelayCycles;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(255, i2);
            bitVector32[i3] = OnorSpiDataSampleDelayCycles;//assign
            // CreateSection(1) is a single bit. From here each flag takes the next bit:
            // PatternSamplePhase 24, OnorSamplePhase 25, CrcX16 26, FourBytes 27, FourKSector 28,
            // ClkDqsSelect 29, ClkIodelaySelect 30 and ClkOnorSelect 31.
            BitVector32.Section i4 = BitVector32.CreateSection(1, i3);
            bitVector32[i4] = PatternSamplePhase;//assign
            BitVector32.Section i5 = BitVector32.CreateSection(1, i4);
            bitVector32[i5] = OnorSamplePhase;//assign
            BitVector32.Section i6 = BitVector32.CreateSection(1, i5);
            bitVector32[i6] = CrcX16IntoAccessRegisters;//assign
            BitVector32.Section i7 = BitVector32.CreateSection(1, i6);
            bitVector32[i7] = FourBytesIntoAccessRegisters;//assign
            BitVector32.Section i8 = BitVector32.CreateSection(1, i7);
            bitVector32[i8] = FourKSectorContentsIntoSampleMemory;//assign
            BitVector32.Section i9 = BitVector32.CreateSection(1, i8);
            bitVector32[i9] = ClkDqsSelect;//assign
            BitVector32.Section i10 = BitVector32.CreateSection(1, i9);
            bitVector32[i10] = ClkIodelaySelect;//assign
            // ClkOnorSelect in bit 31 is the sign bit of Data, so setting it makes Data negative
            // without changing the packed bytes.
            BitVector32.Section i11 = BitVector32.CreateSection(1, i10);
            bitVector32[i11] = ClkOnorSelect;//assign
            // The defaults give 1 | 16<<16 plus bits 26, 27, 28 and 30, that is 0x5C100001, which
            // a little-endian host returns as 5C 10 00 01.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            Array.Reverse(bits);
            return bits;
        }
    }
}
