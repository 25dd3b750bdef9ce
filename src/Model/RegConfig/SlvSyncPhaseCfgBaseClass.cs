/*
 * Packs three sync-phase settings and a reserved byte into a 32-bit register image, one byte each,
 * and returns the bytes reversed from host order. The packing order differs from the declaration
 * order: SyncPhaseU2 fills bits 0-7, U3 bits 8-15, U4 bits 16-23 and Reserved bits 24-31. Unlike
 * the other config types here it is an unsealed class that declares no interface and no
 * constructor. Instances start from the field defaults 5, 5, 6 and 0.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// 时钟相关配置类
    /// 用于自定义时钟满格，修正时钟按匹配数据走线，配置差分数据等
    /// 齿数按照FPGA移相PLL计算出来的空闲齿数确定，FPGA移相PLL配置如下：
    ///                                phase_shift_plls.main =                   
    /// { 0, 20000, 96, 9, {50,  0}, { 1,  6}, { 4,  4}, { 1,  6},       
    ///   { 2,  7}, { 3,  7}, { 4,  4}, { 5,  4},                         
    ///   { 6,  4}, {90, 90}, 0, 0, 0, 0, 0, 0, 0, 0, 4, 5 };            
    /// 
    ///              phase_shift_plls.free_return0 =                       
    /// { 0, 20000, 96, 9, {50, 51}, { 1,  6}, { 4,  4}, { 1,  6},  
    ///   { 2,  7}, { 3,  7}, { 4,  4}, { 5,  4},                    
    ///   { 6,  4}, {90, 90}, 0, 0, 0, 0, 0, 0, 0, 0, 5, 5 };    
    /// 
    ///              phase_shift_plls.free_change0 =                       
    /// { 0, 20000, 96, 9, {50,  0}, { 1,  6}, { 3,  5}, { 1,  6},  
    ///   { 2,  7}, { 3,  7}, { 4,  4}, { 5,  4},                   
    ///   { 6,  4}, {90, 90}, 0, 0, 0, 0, 0, 0, 0, 0, 3, 5 };   
    ///                                                           
    ///              phase_shift_plls.free_return1 =            
    ///{ 0, 20000, 96, 9, {50, 83}, { 1,  6}, { 4,  4}, { 1,  6},    
    ///  { 2,  7}, { 3,  7}, { 4,  4}, { 5,  4},            
    ///  { 6,  4}, {90, 90}, 0, 0, 0, 0, 0, 0, 0, 0, 5, 5 };   
    ///  
    /// phase_shift_plls.free_change1 =  
    /// { 0, 20000, 96, 9, {50, 16}, { 1,  6}, { 4,  5}, { 1,  6},   
    ///   { 2,  7}, { 3,  7}, { 4,  4}, { 5,  4},                    
    ///   { 6,  4}, {90, 90}, 0, 0, 0, 0, 0, 0, 0, 0, 4, 5 };   
    ///                                                             
    /// phase_shift_plls.onor =                                               
    ///{ 0, 20000, 96, 9, {50, 36}, { 1,  6}, { 4,  4}, { 1,  6},   
    ///  { 2,  7}, { 3,  7}, { 4,  4}, { 5,  4},                    
    ///  { 6,  4}, {90, 90}, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1 };   
    /// 
    /// </summary>
    public class SlvSyncPhaseCfgBaseClass
    {
        /// <summary>
        /// The default 5 is packed into the third byte, bits 16-23, although this field is declared
        /// first.
        /// </summary>
        private ushort syncPhaseU4 = 5;
        /// <summary>
        /// U4.1 – U4.0
        /// 这个配置了soc输出的差分数据trailer同步到pattern数据的相位关系，可以改变该值来修正d2w同步的问题。
        /// </summary>
        public ushort SyncPhaseU4 { get => syncPhaseU4; set => syncPhaseU4 = value; }

        private ushort syncPhaseU3 = 5;
        /// <summary>
        /// 配置的是时钟同步到数据上所有pattern的移动量，一般对齐全为1，代表pattern都移动90度，即0, 1cycles
        /// </summary>
        public ushort SyncPhaseU3 { get => syncPhaseU3; set => syncPhaseU3 = value; }

        /// <summary>
        /// The default 6 is packed into the lowest byte, bits 0-7.
        /// </summary>
        private ushort syncPhaseU2 = 6;
        /// <summary>
        /// 配置的是差分数据同步到soc自有方向的多bit data的相位关系, 当差分数据为pattern时修改该值移位相位，默认值为6
        /// 一般情况下 默认把这个配置为反接到Soc自有方向data的差分LCLK的相位，差分数据发送会循环指令从循环中的顺序脉冲序列开始作为差分数据和自有方向正常数据的同步脉冲。
        /// </summary>
        public ushort SyncPhaseU2 { get => syncPhaseU2; set => syncPhaseU2 = value; }

        /// <summary>
        /// Packed into the top byte, so any value set here up to 255 is written to the register as
        /// is.
        /// </summary>
        private ushort reserved;
        /// <summary>
        /// 保留，禁止随便改动
        /// </summary>
        public ushort Reserved { get => reserved; set => reserved = value; }

        /// <summary>
        /// Each call builds a new vector from the current properties, and values above 255 keep
        /// only their low byte.
        /// </summary>
        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            // The section created first takes bit 0, so moving these assignments reorders the
            // bytes sent.
            BitVector32.Section i1 = BitVector32.CreateSection(255);
            bitVector32[i1] = SyncPhaseU2;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(255, i1);
            bitVector32[i2] = SyncPhaseU3;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(255, i2);
            bitVector32[i3] = SyncPhaseU4;//assign
            BitVector32.Section i24 = BitVector32.CreateSection(255, i3);
            bitVector32[i24] = Reserved;//assign
            // The defaults U2 6, U3 5, U4 5 and Reserved 0 give 0x00050506, which a little-endian
            // host returns as 00 05 05 06.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            Array.Reverse(bits);
            return bits;
        }
    }
}
