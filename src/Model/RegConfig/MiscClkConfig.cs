using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// T_MISC_CLK结构体
    /// </summary>
    public class MiscClkConfig : IRegConfig
    {
        private ushort returnTapForCpldSck;
        private ushort changeTapForCpldSck = 2;
        private ushort cpldSckIdelaye2Tap = 15;
        private ushort cpidSckPhaseSelectSeed0 = 1;
        private ushort cpidSckPhaseSelectSeed1 = 1;
        private ushort cpidSckPhaseSelectSeed2;
        private ushort cpldSckSelect;
        private ushort cpldSckResetValue = 1;
        private ushort cpld_hfix_para =10;
        /// <summary>
        /// 高速接收校准点
        /// j在Idelaye2Tap每次加加到31时，returnTapForCpldSck加1，直到单bit校准结束
        /// </summary>
        public ushort ReturnTapForCpldSck
        {
            get { return returnTapForCpldSck; }
            set { returnTapForCpldSck = value; }
        }
        /// <summary>
        /// 测试值，上升沿解窗口校准的补偿因子
        /// </summary>
        public ushort ChangeTapForCpldSck
        {
            get { return changeTapForCpldSck; }
            set { changeTapForCpldSck = value; }
        }
        /// <summary>
        /// 测试码，Idelaye2Tap延时长度（1-31）
        /// </summary>
        public ushort CpldSckIdelaye2Tap
        {
            get { return cpldSckIdelaye2Tap; }
            set { cpldSckIdelaye2Tap = value; }
        }
        /// <summary>
        /// 实际SCK配置时（180）CPID_SCK产生相位的选择较正系数有关
        /// true：使用校准得到的相位选择系数60(96)
        /// false 60(96)是相位选择系数 和时钟驱动能力也有关系 60(96)是35 Mpatterns/s时校准得到的值 速率升高 60(96)值也要上升
        /// </summary>
        public ushort CpidSckPhaseSelectSeed0
        {
            get { return cpidSckPhaseSelectSeed0; }
            set { cpidSckPhaseSelectSeed0 = value; }
        }
        /// <summary>
        /// CpidSckPhaseSelectSeed0等于0时启用
        /// true：直接配置CpldSckPhaseSelectSeed的值
        /// false 
        /// </summary>
        public ushort CpidSckPhaseSelectSeed1
        {
            get { return cpidSckPhaseSelectSeed1; }
            set { cpidSckPhaseSelectSeed1 = value; }
        }
        /// <summary>
        /// CpidSckPhaseSelectSeed0等于1时启用1时校准
        /// true：重新校准32bit窗口
        /// false 
        /// </summary>
        public ushort CpidSckPhaseSelectSeed2
        {
            get { return cpidSckPhaseSelectSeed2; }
            set { cpidSckPhaseSelectSeed2 = value; }
        }
        public ushort CpldSckSelect
        {
            get { return cpldSckSelect; }
            set { cpldSckSelect = value; }
        }
        public ushort CpldSckResetValue
        {
            get { return cpldSckResetValue; }
            set { cpldSckResetValue = value; }
        }
        /// <summary>
        /// 应对某Cpld故障引起的PatternScanError不见问题
        /// </summary>
        public ushort CpldHfixPara
        {
            get { return cpld_hfix_para; }
            set { cpld_hfix_para = value; }
        }
        /// <summary>
        /// 根据配置参数 得到寄存器的字节数组
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // Layout from bit 0: two 8-bit taps, 5-bit delay tap, five 1-bit flags, 2 zero bits,
            // 4-bit hfix, filling 32 bits.
            BitVector32 regData = new BitVector32(0);

            // 2^4*2^4-1 = 255, an 8-bit mask.
            BitVector32.Section section1 =
                BitVector32.CreateSection((short)(Math.Pow(2, 4) * Math.Pow(2, 4) - 1));
            regData[section1] = ReturnTapForCpldSck;

            BitVector32.Section section2 =
                BitVector32.CreateSection((short)(Math.Pow(2, 4) * Math.Pow(2, 4) - 1), section1);
            regData[section2] = ChangeTapForCpldSck;

            // Bits 16-20; values above 31 lose their high bits.
            BitVector32.Section section3 = BitVector32.CreateSection((short)(Math.Pow(2, 5) - 1), section2);
            regData[section3] = CpldSckIdelaye2Tap;

            // Bits 21-25 take the three seeds, select and reset in that order; only bit 0 of each
            // is kept.
            BitVector32.Section section4 = BitVector32.CreateSection((short)(Math.Pow(2, 1) - 1), section3);
            regData[section4] = CpidSckPhaseSelectSeed0;

            BitVector32.Section section5 = BitVector32.CreateSection((short)(Math.Pow(2, 1) - 1), section4);
            regData[section5] = CpidSckPhaseSelectSeed1;

            BitVector32.Section section6 = BitVector32.CreateSection((short)(Math.Pow(2, 1) - 1), section5);
            regData[section6] = CpidSckPhaseSelectSeed2;

            BitVector32.Section section7 = BitVector32.CreateSection((short)(Math.Pow(2, 1) - 1), section6);
            regData[section7] = CpldSckSelect;

            BitVector32.Section section8 = BitVector32.CreateSection((short)(Math.Pow(2, 1) - 1), section7);
            regData[section8] = CpldSckResetValue;

            //reserved
            BitVector32.Section section9 = BitVector32.CreateSection((short)(Math.Pow(2, 2) - 1), section8);
            regData[section9] = 0;

            // Bits 28-31 of a 32-bit word: the top bit is the sign bit, so hfix values of 8 or
            // more make Data negative, which still serializes bit-for-bit.
            BitVector32.Section section10 = BitVector32.CreateSection((short)(Math.Pow(2, 4) - 1), section9);
            regData[section10] = CpldHfixPara;

            // Big-endian; defaults (taps 0 and 2, delay 15, seeds 1,1,0, reset 1) plus hfix 10
            // give 0xA26F0200, sent A2 6F 02 00.
            byte[] cmdBytes = BitConverter.GetBytes(regData.Data);
            Array.Reverse(cmdBytes);

            return cmdBytes;
        }
    }
}
